/*
 * Runs the cash register for one day. The control handles the keys, buttons, menus and the history
 * date picker, and hands the data work to CorteCajaViewModel. The view model loads the day's
 * entries and exits from the API, links them to objects other screens hold, and rebuilds Totales
 * whenever either list changes. Each action that changes the register goes through EjecutarAsync,
 * which locks the control and, when LockCorteCaja is on, asks for the admin password. Most of
 * those actions then call ExecuteApiAsync, which shows a busy window and turns API errors into a
 * dialog. PrepareAsync has to finish before the opening check in UserControl_Loaded does anything,
 * because that check needs IsPrepared.
 */
using Microsoft.Extensions.DependencyInjection;
using ModernWpf.Controls;
using POSCelulares_WPF.ContentDialogs;
using POSCelulares_WPF.Extensions;
using POSCelulares_WPF.Interfaces;
using POSCelulares_WPF.Internal;
using POSCelulares_WPF.Models;
using POSCelulares_WPF.Printable;
using POSCelulares_WPF.Reports;
using POSCelulares_WPF.Services;
using POSCelulares_WPF.Windows;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using MivoRio.Persistence.Common.Enums.dbo;
using ToastNotifications.Messages;
using UserControl = System.Windows.Controls.UserControl;

namespace POSCelulares_WPF.UserControls;

/// <summary>
/// Lógica de interacción para CorteCaja.xaml: entradas, salidas y totales de un día.
/// </summary>
public partial class CorteCaja : UserControl, IMainMenuItem, ILockable
{
    /// <summary>
    /// Set by the first Loaded that passes the checks. Loaded can fire again whenever the control
    /// returns to the visual tree, so this flag keeps the opening prompt to at most once per
    /// instance.
    /// </summary>
    private bool _aperturaVerificada;

    public CorteCaja()
    {
        // Set before InitializeComponent so the bindings find the view model on their first pass.
        ViewModel = new CorteCajaViewModel(App.Current.ServiceProvider.GetRequiredService<IDialogMessagesService>());
        DataContext = ViewModel;
        InitializeComponent();
    }

    /// <summary>
    /// Setting this property does not change DataContext, which keeps the instance made in the
    /// constructor.
    /// </summary>
    public CorteCajaViewModel ViewModel { get; set; }

    #region 'Public Properties from View Model'

    public MainWindow MainWindow
    {
        get => ViewModel.MainWindow;
        set => ViewModel.MainWindow = value;
    }

    public DateTime Fecha
    {
        get => ViewModel.Fecha;
        set => ViewModel.Fecha = value;
    }

    public ObservableCollection<CategoriaSalida> CategoriasSalidaCollection => ViewModel.CategoriasSalidaCollection;

    public bool CanGoBack { get; set; }

    public string DisplayName => ViewModel.DisplayName;
    public string Glyph => ViewModel.Glyph;

    #endregion

    #region ILockable

    /// <summary>
    /// Like Inventario: locking disables the actions that change the register.
    /// </summary>
    public bool IsLocked
    {
        // Because the value is inverted onto IsEditEnabled, locking also turns CanRegistrar false,
        // since CanRegistrar depends on IsEditEnabled.
        get => !ViewModel.IsEditEnabled;
        set => ViewModel.IsEditEnabled = !value;
    }

    #endregion

    #region 'IMainMenuItem Members'

    public Task GoBack() => Task.CompletedTask;

    /// <summary>
    /// Each key goes through the button's PerformClick, so a key takes the same path as a click,
    /// including locking and the password check. Keys other than F1, F2 and F5 are ignored.
    /// </summary>
    public Task OnKeyDown(Key key)
    {
        switch (key)
        {
            case Key.F1:
                AppBarButtonEntradaLibre.PerformClick();
                break;
            case Key.F2:
                AppBarButtonNuevaSalida.PerformClick();
                break;
            case Key.F5:
                AppBarButtonRefresh.PerformClick();
                break;
        }

        return Task.CompletedTask;
    }

    /// <summary>
    /// Loads the categories, then the movements. Exceptions reach the caller, and IsPrepared is set
    /// only if both loads succeed.
    /// </summary>
    public Task PrepareAsync() => ViewModel.PrepareAsync();

    #endregion

    public Task RegistrarEntrada(Entrada entrada) => ViewModel.RegistrarEntrada(entrada);

    public void SetEntradaProperties(Entrada entrada) => ViewModel.SetEntradaProperties(entrada);

    public void SetSalidaProperties(Salida salida) => ViewModel.SetSalidaProperties(salida);

    public Task GetCategoriasSalida() => ViewModel.GetCategoriasSalida();

    /// <summary>
    /// Dialogs of the history window are shown over that window, not over MainWindow.
    /// </summary>
    private Window OwnerWindow => Window.GetWindow(this) ?? MainWindow;

    /// <summary>
    /// The service passed to the view model's constructor, used for every dialog this control
    /// shows.
    /// </summary>
    private IDialogMessagesService Dialogs => ViewModel.DialogMessagesService;

    /// <summary>
    /// Every action that changes the register runs locked, as Inventario's edit does; with the
    /// LockCorteCaja setting on it also needs the admin password.
    /// </summary>
    private Task EjecutarAsync(Func<Task> action)
    {
        // The whole action runs inside Misc.LockAndExecute for this control, so the password
        // dialog and the action share the same locked span.
        return Misc.LockAndExecute(this, async () =>
        {
            // ReadBoolean is compared with true, so a missing or null setting counts as off and no
            // password is asked.
            if (App.Current.TallerSettings.ReadBoolean("LockCorteCaja") == true)
            {
                // The action runs through Login.DoWithAuthorization. The second delegate shows the
                // admin password dialog over OwnerWindow, and the third shows the denial
                // notification.
                await Login.DoWithAuthorization(action,
                    async () => await MyInputDialog.VerifyAdminPasswordDialog(OwnerWindow, false),
                    () => MainWindow.Notifier.ShowError("Acceso denegado: contraseña incorrecta."));
            }
            else
            {
                await action();
            }
        });
    }

    /// <summary>
    /// Catches only API.ApiException and shows it under errorTitle. Any other exception leaves this
    /// method and reaches the async void handler. When the action throws, the caller's flag is
    /// never set, so callers see false and show no success.
    /// </summary>
    private async Task ExecuteApiAsync(Func<Task> action, string errorTitle)
    {
        try
        {
            await this.DoWithBusyWindow(action);
        }
        catch (API.ApiException ex)
        {
            await Dialogs.ShowErrorDialog(errorTitle, "Detalles: " + ex.Message);
        }
    }

    #region 'Apertura de caja'

    /// <summary>
    /// The first time the day's register is shown without an opening, PreferenciaAperturaDeCaja
    /// decides: "Automático" asks for the opening amount at once, "Preguntar" asks first whether
    /// to open, "Manual" leaves it to the button.
    /// </summary>
    private async void UserControl_Loaded(object sender, RoutedEventArgs e)
    {
        // Skips the check when it has already run, when the movements are not loaded yet
        // (HasAperturaDeCaja would be false on an empty list and the prompt would appear by
        // mistake), or when a past day is shown.
        if (_aperturaVerificada || !ViewModel.IsPrepared || !ViewModel.IsFechaHoy)
        {
            return;
        }
        // Set before the awaits below, so a second Loaded while a dialog is open does not prompt
        // again.
        _aperturaVerificada = true;
        if (ViewModel.HasAperturaDeCaja)
        {
            return;
        }

        // Any other value, "Manual" included, does nothing here.
        switch (App.Current.TallerSettings.ReadString("PreferenciaAperturaDeCaja"))
        {
            case "Automático":
                await EjecutarAsync(AbrirCajaAsync);
                break;
            case "Preguntar":
                // Only an explicit yes opens the register; a null result (dialog closed) counts as
                // no.
                if (true == await Dialogs.ShowQuestionDialog("Apertura de caja", "Aún no se ha hecho la apertura de caja de hoy. ¿Deseas hacerla ahora?", "Sí, abrir caja", "No"))
                {
                    await EjecutarAsync(AbrirCajaAsync);
                }
                break;
        }
    }

    private async void AppBarButtonAperturaCaja_Click(object sender, RoutedEventArgs e)
    {
        await EjecutarAsync(AbrirCajaAsync);
    }

    private async Task AbrirCajaAsync()
    {
        // A null amount means the dialog was cancelled, and nothing is posted.
        decimal? monto = await MyInputDialog.ShowPagoDialog(0m, "Ingresa el efectivo con el que se abre la caja.", "Apertura de caja");
        if (!monto.HasValue)
        {
            return;
        }

        bool registrada = false;
        // registrada stays false if validation fails in the view model or the API throws.
        await ExecuteApiAsync(async () => registrada = await ViewModel.RegistrarAperturaDeCaja(monto.Value), "No se pudo registrar la apertura de caja");
        if (registrada)
        {
            MainWindow.Notifier.ShowSuccess("Apertura de caja registrada.");
        }
    }

    #endregion

    #region 'Entradas'

    private async void AppBarButtonEntradaLibre_Click(object sender, RoutedEventArgs e)
    {
        await EjecutarAsync(async () =>
        {
            var dialog = new VentaAgregarEntradaLibreDialog();
            // Any result other than Primary cancels.
            if (await dialog.ShowAsync() != ContentDialogResult.Primary)
            {
                return;
            }

            bool registrada = false;
            await ExecuteApiAsync(async () => registrada = await ViewModel.RegistrarEntradaLibre(dialog.EntradaLibre), "No se pudo registrar la entrada");
            if (registrada)
            {
                MainWindow.Notifier.ShowSuccess("Entrada registrada.");
                // Printing runs after the busy window closes but still inside the lock.
                await ViewModel.ImprimirCuponEntradaLibre();
            }
        });
    }

    private async void DataGridEntradas_MouseDoubleClick(object sender, MouseButtonEventArgs e)
    {
        // ContainerFromElement finds the row that holds the clicked element, so double-clicks on a
        // header or on empty space do nothing.
        if (ItemsControl.ContainerFromElement((DataGrid)sender, (DependencyObject)e.OriginalSource) is DataGridRow)
        {
            await MostrarDetallesEntrada();
        }
    }

    private async void MenuItemDetallesEntrada_Click(object sender, RoutedEventArgs e)
    {
        await MostrarDetallesEntrada();
    }

    private async Task MostrarDetallesEntrada()
    {
        var entrada = ViewModel.EntradaSeleccionada;
        if (entrada == null)
        {
            return;
        }

        await new DetallesEntradaDialog(entrada) { Owner = OwnerWindow }.ShowAsync();
    }

    private async void MenuItemEliminarEntrada_Click(object sender, RoutedEventArgs e)
    {
        // The entry is captured before locking, so the one that was selected when the menu opened
        // is the one checked and deleted, even if the selection changes during the password
        // dialog.
        var entrada = ViewModel.EntradaSeleccionada;
        if (entrada == null)
        {
            return;
        }

        await EjecutarAsync(async () =>
        {
            // Entries tied to repair folios or credit payments are kept: CanDelete says which.
            if (!entrada.CanDelete)
            {
                await Dialogs.ShowInformationDialog("No se puede eliminar", "Esta entrada no se puede eliminar desde el corte de caja.");
                return;
            }
            // Any result other than true, null included, cancels the delete.
            if (true != await Dialogs.ShowWarningDialog("¿Seguro que deseas eliminar esta entrada?", "Esto no se puede revertir.", "Sí, eliminar", "No"))
            {
                return;
            }

            await ExecuteApiAsync(() => ViewModel.DeleteEntrada(entrada), "Error al intentar eliminar");
        });
    }

    #endregion

    #region 'Salidas'

    private async void AppBarButtonNuevaSalida_Click(object sender, RoutedEventArgs e)
    {
        await EjecutarAsync(async () =>
        {
            // Only null (cancel) stops here; an empty description goes on to the next dialogs.
            string descripcion = await MyInputDialog.ShowInputDialog("Describe la salida de efectivo.", "Nueva salida");
            if (descripcion == null)
            {
                return;
            }
            decimal? total = await MyInputDialog.ShowPagoDialog(0m, "Ingresa la cantidad que sale de la caja.", "Nueva salida");
            if (!total.HasValue)
            {
                return;
            }
            // Whether a missing category is allowed is decided later, in RegistrarSalida.
            var categoriaDialog = new SelectCategoriaSalidaDialog(ViewModel.CategoriasSalidaCollection);
            if (await categoriaDialog.ShowAsync() != ContentDialogResult.Primary)
            {
                return;
            }

            // The exit is built only after all three dialogs were accepted, and it is stamped with
            // the logged-in user.
            var salida = new Salida
            {
                Descripcion = descripcion,
                Total = total.Value,
                Categoria = categoriaDialog.SelectedCategoria,
                Usuario = Login.CurrentUser
            };
            bool registrada = false;
            await ExecuteApiAsync(async () => registrada = await ViewModel.RegistrarSalida(salida), "No se pudo registrar la salida");
            if (registrada)
            {
                MainWindow.Notifier.ShowSuccess("Salida registrada.");
            }
        });
    }

    private async void MenuItemRutaComprobanteSalida_Click(object sender, RoutedEventArgs e)
    {
        var salida = ViewModel.SalidaSeleccionada;
        if (salida == null)
        {
            return;
        }

        await EjecutarAsync(async () =>
        {
            var dialog = new RutaComprobanteSalidaDialog(salida) { Owner = OwnerWindow };
            await dialog.ShowAsync();
            // RutaComprobante stays null unless the dialog was accepted.
            if (dialog.RutaComprobante == null)
            {
                return;
            }

            // If the update fails, the view model restores the previous URL before the error
            // reaches ExecuteApiAsync.
            await ExecuteApiAsync(() => ViewModel.UpdateComprobanteSalida(salida, dialog.RutaComprobante), "No se pudo guardar el comprobante");
        });
    }

    /// <summary>
    /// This handler is not wrapped in EjecutarAsync, so it works while the control is locked and
    /// asks for no password.
    /// </summary>
    private void MenuItemAbrirComprobanteSalida_Click(object sender, RoutedEventArgs e)
    {
        var salida = ViewModel.SalidaSeleccionada;
        if (salida == null)
        {
            return;
        }
        if (!salida.HasComprobante)
        {
            MainWindow.Notifier.ShowInformation("Esta salida no tiene comprobante.");
            return;
        }

        try
        {
            // Only Win32Exception becomes a notification; any other exception leaves the handler.
            salida.AbrirComprobante();
        }
        catch (Win32Exception)
        {
            MainWindow.Notifier.ShowError("No se pudo abrir el comprobante.");
        }
    }

    private async void MenuItemEliminarSalida_Click(object sender, RoutedEventArgs e)
    {
        var salida = ViewModel.SalidaSeleccionada;
        if (salida == null)
        {
            return;
        }

        await EjecutarAsync(async () =>
        {
            if (true != await Dialogs.ShowWarningDialog("¿Seguro que deseas eliminar esta salida?", "Esto no se puede revertir.", "Sí, eliminar", "No"))
            {
                return;
            }
            // An exit made by a restock can take the restock with it.
            bool deleteReabastecimiento = false;
            // The extra question appears only for exits linked to a restock. Cancel (null) aborts
            // the whole delete, while Sí or No sets the flag.
            if (salida.ReabastecimientoId != null)
            {
                bool? res = await Dialogs.ShowQuestionDialog("Salida de un reabastecimiento", "¿Deseas eliminar también el reabastecimiento de esta salida?", "Sí", "No", "Cancelar");
                if (res == null)
                {
                    return;
                }
                deleteReabastecimiento = res.Value;
            }

            await ExecuteApiAsync(() => ViewModel.DeleteSalida(salida, deleteReabastecimiento), "Error al intentar eliminar");
        });
    }

    #endregion

    #region 'Historial'

    private async void AppBarButtonRefresh_Click(object sender, RoutedEventArgs e)
    {
        // Refresh is not locked. It reloads the categories and the movements for the current
        // Fecha.
        await ExecuteApiAsync(() => ViewModel.PrepareAsync(), "No se pudo cargar el corte de caja");
    }

    /// <summary>
    /// MaxDaysHistorialCorteCaja (-1 = sin límite) sets how far back the calendar goes; today is
    /// this screen, so the history ends yesterday.
    /// </summary>
    private void DatePickerHistorial_CalendarOpened(object sender, RoutedEventArgs e)
    {
        // With maxDays = 30, the calendar runs from 30 days before today up to yesterday. With -1
        // the start is null, so there is no lower limit.
        int maxDays = ViewModel.MaxDaysHistorial;
        DatePickerHistorial.DisplayDateEnd = DateTime.Today.AddDays(-1);
        DatePickerHistorial.DisplayDateStart = maxDays >= 0 ? DateTime.Today.AddDays(-maxDays) : null;
    }

    private void DatePickerHistorial_SelectedDateChanged(object sender, SelectionChangedEventArgs e)
    {
        // Clearing the selection below raises this handler again with null, and the check that
        // follows returns on it.
        DateTime? fecha = DatePickerHistorial.SelectedDate;
        if (fecha == null)
        {
            return;
        }
        // Cleared so that picking the same date again opens it again.
        DatePickerHistorial.SelectedDate = null;

        // Today is this screen itself; a typed date may also lie in the future.
        if (fecha.Value.Date >= DateTime.Today)
        {
            return;
        }
        // Covers typed dates that lie outside the calendar's range.
        if (!ViewModel.IsFechaHistorialPermitida(fecha.Value))
        {
            MainWindow.Notifier.ShowInformation($"Solo se pueden consultar los últimos {ViewModel.MaxDaysHistorial} días del corte de caja.");
            return;
        }

        // The date passes with its time part removed.
        HistorialCorteCaja.MostrarFecha(MainWindow, fecha.Value.Date);
    }

    #endregion
}

/// <summary>
/// Vista Modelo para <see cref="CorteCaja"/>.
/// </summary>
public class CorteCajaViewModel : ViewModelBase
{
    /// <summary>
    /// Only the constructor that takes a service sets this field.
    /// </summary>
    private readonly IDialogMessagesService _dialogMessagesService;
    /// <summary>
    /// Starts as today's date with no time part, so IsFechaHoy is true from the start.
    /// </summary>
    private DateTime _fecha = DateTime.Today;
    private bool _isEditEnabled = true;
    private Entrada _entradaSeleccionada;
    private Salida _salidaSeleccionada;
    private ReportDataEntradasSalidas _totales;

    /// <summary>
    /// Every add, remove or clear on either list rebuilds Totales. Loading 3 entries and 2 exits
    /// gives Clear + 3 adds + Clear + 2 adds, which is 7 rebuilds.
    /// </summary>
    public CorteCajaViewModel()
    {
        Entradas.CollectionChanged += (s, e) => UpdateTotales();
        Salidas.CollectionChanged += (s, e) => UpdateTotales();
        // Gives Totales a value before anything is loaded.
        UpdateTotales();
    }

    /// <summary>
    /// Chains to the parameterless constructor, so the collection handlers are attached in both
    /// cases.
    /// </summary>
    public CorteCajaViewModel(IDialogMessagesService dialogMessagesService) : this()
    {
        _dialogMessagesService = dialogMessagesService;
    }

    public IDialogMessagesService DialogMessagesService => _dialogMessagesService;

    public override string DisplayName => "Corte de caja";
    public override string Glyph => "\uE8C7";

    public MainWindow MainWindow { get; set; }

    /// <summary>
    /// The lists are get-only and refilled in place, so the handlers attached in the constructor
    /// stay attached.
    /// </summary>
    public ObservableCollection<Entrada> Entradas { get; } = [];
    public ObservableCollection<Salida> Salidas { get; } = [];

    /// <summary>
    /// The same instance is cleared and refilled, because Configuración's view source holds it.
    /// </summary>
    public ObservableCollection<CategoriaSalida> CategoriasSalidaCollection { get; } = [];

    public DateTime Fecha
    {
        get => _fecha;
        set
        {
            // The time part is removed, so setting today at 15:30 stores today at 00:00, which
            // equals DateTime.Today. Changing the date only recomputes Totales over the current
            // lists; the new day's data needs LoadMovimientos.
            if (SetProperty(ref _fecha, value.Date))
            {
                RaisePropertyChanged(nameof(IsFechaHoy));
                RaisePropertyChanged(nameof(CanRegistrar));
                UpdateTotales();
            }
        }
    }

    /// <summary>
    /// DateTime.Today is read on every access, so after midnight a register opened the previous day
    /// is no longer today.
    /// </summary>
    public bool IsFechaHoy => Fecha == DateTime.Today;

    public bool IsEditEnabled
    {
        get => _isEditEnabled;
        set
        {
            if (SetProperty(ref _isEditEnabled, value))
            {
                RaisePropertyChanged(nameof(CanRegistrar));
            }
        }
    }

    /// <summary>
    /// New movements get the server's current time, so they are only made on today's register.
    /// </summary>
    public bool CanRegistrar => IsEditEnabled && IsFechaHoy;

    /// <summary>
    /// True once the day's movements have been loaded.
    /// </summary>
    public bool IsPrepared { get; private set; }

    public Entrada EntradaSeleccionada
    {
        get => _entradaSeleccionada;
        set => SetProperty(ref _entradaSeleccionada, value);
    }

    public Salida SalidaSeleccionada
    {
        get => _salidaSeleccionada;
        set => SetProperty(ref _salidaSeleccionada, value);
    }

    /// <summary>
    /// The day's totals, computed as the cash-close report computes them.
    /// </summary>
    public ReportDataEntradasSalidas Totales
    {
        get => _totales;
        private set => SetProperty(ref _totales, value);
    }

    /// <summary>
    /// Looks only at the loaded entries, so this is false until LoadMovimientos has run.
    /// </summary>
    public bool HasAperturaDeCaja => Entradas.Any(x => x.IsAperturaDeCaja);

    /// <summary>
    /// The setting is read and parsed on every access.
    /// </summary>
    public int MaxDaysHistorial => int.Parse(App.Current.TallerSettings.ReadString("MaxDaysHistorialCorteCaja"));

    public bool IsFechaHistorialPermitida(DateTime fecha)
    {
        int maxDays = MaxDaysHistorial;
        // With maxDays = 7, a date 7 days back gives TotalDays 7 and is allowed, while 8 days back
        // is refused. Any negative value allows every date.
        return maxDays < 0 || (DateTime.Today - fecha.Date).TotalDays <= maxDays;
    }

    private void UpdateTotales()
    {
        // A new instance each time, so the bindings to its computed totals are read again.
        Totales = new ReportDataEntradasSalidas { Fecha = Fecha, Entradas = Entradas, Salidas = Salidas };
    }

    public async Task PrepareAsync()
    {
        // Categories come first because SetSalidaProperties looks them up in
        // CategoriasSalidaCollection.
        await GetCategoriasSalida();
        await LoadMovimientos();
        IsPrepared = true;
    }

    public async Task GetCategoriasSalida()
    {
        // The data is fetched before the collection is cleared, so a failed call leaves the old
        // categories in place.
        var categorias = await App.PriveNiaApi.CategoriasSalida.GetAll();

        CategoriasSalidaCollection.Clear();
        foreach (var categoria in categorias)
        {
            CategoriasSalidaCollection.Add(categoria);
        }
    }

    public async Task LoadMovimientos()
    {
        // Built from the local start of the shown day.
        var fecha = new DateTimeOffset(Fecha);
        var entradas = await App.PriveNiaApi.Entradas.GetByDate(fecha);
        // Both lists are fetched before either is cleared, so a failed call leaves the current
        // movements untouched.
        var salidas = await App.PriveNiaApi.Salidas.GetByDate(fecha);

        Entradas.Clear();
        // Entries are added oldest first, and each one is linked before it joins the list.
        foreach (var entrada in entradas.OrderBy(x => x.FechaHora))
        {
            SetEntradaProperties(entrada);
            Entradas.Add(entrada);
        }

        Salidas.Clear();
        foreach (var salida in salidas.OrderBy(x => x.FechaHora))
        {
            SetSalidaProperties(salida);
            Salidas.Add(salida);
        }
    }

    /// <summary>
    /// Links an entry loaded from the API to the objects the other screens hold. A link is only
    /// set when found, because setting an object also rewrites its id.
    /// </summary>
    public void SetEntradaProperties(Entrada entrada)
    {
        // When MainWindow or its collections are null, the ?. chain yields null and no link is
        // set.
        var usuario = MainWindow?.UsuariosCollection?.FirstOrDefault(x => x.Id == entrada.UsuarioId);
        if (usuario != null)
        {
            entrada.Usuario = usuario;
        }

        var clientes = MainWindow?.Clientes?.ViewModel.ClientesCollection;
        var articulos = MainWindow?.Inventario?.ViewModel.ArticulosCollection;
        var folios = MainWindow?.Bitacora?.ViewModel.FolioBitacoraCollection;

        // Entrada.ClienteId holds the client's GlobalId.
        var cliente = entrada.ClienteId == null ? null : clientes?.FirstOrDefault(x => x.GlobalId == entrada.ClienteId);
        if (cliente != null)
        {
            entrada.Cliente = cliente;
        }

        foreach (var detalle in entrada.Detalles)
        {
            // Articles are matched with Articulo.CompareBarcode instead of plain equality.
            var articulo = detalle.BarcodeArticulo == null ? null : articulos?.FirstOrDefault(x => Articulo.CompareBarcode(x.Barcode, detalle.BarcodeArticulo));
            if (articulo != null)
            {
                detalle.Articulo = articulo;
            }

            // Folios are matched by their Folio number.
            var folio = detalle.FolioFolioBitacora == null ? null : folios?.FirstOrDefault(x => x.Folio == detalle.FolioFolioBitacora);
            if (folio != null)
            {
                detalle.FolioBitacora = folio;
            }

            // EntradaDetalle.ClienteId holds the client's local Id.
            var clienteDetalle = detalle.ClienteId == null ? null : clientes?.FirstOrDefault(x => x.Id == detalle.ClienteId);
            if (clienteDetalle != null)
            {
                detalle.Cliente = clienteDetalle;
            }
        }
    }

    public void SetSalidaProperties(Salida salida)
    {
        var usuario = MainWindow?.UsuariosCollection?.FirstOrDefault(x => x.Id == salida.UsuarioId);
        if (usuario != null)
        {
            salida.Usuario = usuario;
        }

        // An exit with no CategoriaId skips the lookup.
        var categoria = salida.CategoriaId == null ? null : CategoriasSalidaCollection.FirstOrDefault(x => x.Id == salida.CategoriaId);
        if (categoria != null)
        {
            salida.Categoria = categoria;
        }
    }

    /// <summary>
    /// Posts the entry (a sale from Ventas, an opening or a free entry); it joins the list only
    /// when this register shows today. It already carries its linked objects (a sale's details
    /// keep the cart's copies the ticket prints), so it is not linked again.
    /// </summary>
    public async Task RegistrarEntrada(Entrada entrada)
    {
        // ??= keeps a user the caller has already set.
        entrada.Usuario ??= Login.CurrentUser;
        // The insert comes before the add, so a failed insert leaves the list unchanged. Entries
        // posted while a past day is shown are saved but not listed.
        await App.PriveNiaApi.Entradas.Insert(entrada);

        if (IsFechaHoy)
        {
            Entradas.Add(entrada);
        }
    }

    /// <summary>
    /// Subtotal and Pagado both take the amount, with the fixed AperturaCaja details. Returns false
    /// when validation fails.
    /// </summary>
    public async Task<bool> RegistrarAperturaDeCaja(decimal monto)
    {
        var apertura = new Entrada
        {
            Descripcion = "Apertura de caja",
            ModoPago = ModoPago.Apertura,
            Subtotal = monto,
            Pagado = monto,
            Usuario = Login.CurrentUser,
            Detalles = EntradaDetalle.AperturaCaja
        };
        return await ValidarYRegistrar(apertura);
    }

    public async Task<bool> RegistrarEntradaLibre(Entrada entradaLibre)
    {
        // Posted as cash, paid in full: Pagado is copied from Total.
        entradaLibre.ModoPago = ModoPago.EnEfectivo;
        entradaLibre.Pagado = entradaLibre.Total;
        entradaLibre.Usuario = Login.CurrentUser;
        entradaLibre.Detalles = EntradaDetalle.Libre;
        return await ValidarYRegistrar(entradaLibre);
    }

    private async Task<bool> ValidarYRegistrar(Entrada entrada)
    {
        // On validation errors they are shown in one dialog, nothing is posted, and false is
        // returned, so the caller shows no success.
        entrada.ValidateAllProperties();
        if (entrada.HasErrors)
        {
            await _dialogMessagesService.ShowErrorDialog("Error", Misc.ValuesToString(entrada.Errors));
            return false;
        }

        await RegistrarEntrada(entrada);
        return true;
    }

    public async Task<bool> RegistrarSalida(Salida salida)
    {
        // The category rule is checked before the property validation, and a null setting counts
        // as off.
        if (salida.Categoria == null && App.Current.TallerSettings.ReadBoolean("DisableSalidasSinCategoria") == true)
        {
            await _dialogMessagesService.ShowErrorDialog("Categoría requerida", "No se permiten salidas sin categoría. Agrega una categoría en Configuración.");
            return false;
        }
        salida.ValidateAllProperties();
        if (salida.HasErrors)
        {
            await _dialogMessagesService.ShowErrorDialog("Error", Misc.ValuesToString(salida.Errors));
            return false;
        }

        // The insert comes before the add, so a failed insert leaves Salidas unchanged.
        await App.PriveNiaApi.Salidas.Insert(salida);
        Salidas.Add(salida);
        return true;
    }

    public async Task UpdateComprobanteSalida(Salida salida, string rutaComprobante)
    {
        // The previous URL is kept so the object can be restored when the server rejects the
        // change.
        string anterior = salida.ComprobanteUrl;
        salida.ComprobanteUrl = rutaComprobante;
        try
        {
            await App.PriveNiaApi.Salidas.Update(salida);
        }
        catch (API.ApiException)
        {
            salida.ComprobanteUrl = anterior;
            throw;
        }
        MainWindow.Notifier.ShowSuccess("Comprobante guardado.");
    }

    public async Task DeleteEntrada(Entrada entrada)
    {
        // The entry is removed from the list only after the API delete succeeds.
        await App.PriveNiaApi.Entradas.Delete(entrada);
        Entradas.Remove(entrada);
        MainWindow.Notifier.ShowSuccess("Se eliminó la entrada correctamente.");
    }

    public async Task DeleteSalida(Salida salida, bool deleteReabastecimiento)
    {
        // The flag decides whether the linked restock is deleted together with the exit.
        await App.PriveNiaApi.Salidas.Delete(salida, deleteReabastecimiento);
        Salidas.Remove(salida);
        MainWindow.Notifier.ShowSuccess("Se eliminó la salida correctamente.");
    }

    /// <summary>
    /// As the other coupon paths: coupons need a paid licence, and the preference
    /// CuponPreferenciaImpresionCorteCajaEntradaLibre says whether to print ("Siempre"), ask
    /// ("Preguntar") or not ("Nunca").
    /// </summary>
    public async Task ImprimirCuponEntradaLibre()
    {
        // Without a paid licence the method returns without a message.
        if (!App.Current.IsLicenciaPaga)
        {
            return;
        }

        // Any other value, "Nunca" included, prints nothing.
        switch (App.Current.TallerSettings.ReadString("CuponPreferenciaImpresionCorteCajaEntradaLibre"))
        {
            case "Siempre":
                PrintCupon();
                break;
            case "Preguntar":
                if (true == await _dialogMessagesService.ShowQuestionDialog("¿Deseas imprimir cupón?", string.Empty, "Sí, imprimir cupón", "No"))
                {
                    PrintCupon();
                }
                break;
        }
    }

    private void PrintCupon()
    {
        // Prints only when the printing configuration enables the coupon printable; otherwise
        // tells the user.
        if (PrintablesHelper.IsPrintingEnabled(new PrintableCupon()))
        {
            PrintableCupon.PrintCupon();
        }
        else
        {
            MainWindow.Notifier.ShowInformation("La impresión de cupones está desactivada. Verifica la configuración de impresión.");
        }
    }
}
