/*
 * Lists the frequent clients in a searchable grid and lets the user add, edit, print, activate or
 * deactivate them. The control creates its view model from the service provider, uses it as
 * DataContext, and forwards MainWindow to it. Edits and new clients go through ClienteDialog, then
 * the view model validates them and sends them to the API. The grid's CollectionViewSource filters
 * ClientesCollection by SearchValue. Activating or deactivating first asks for the admin password
 * through Login.DoWithAuthorization.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using Microsoft.Extensions.DependencyInjection;
using POSCelulares_WPF.API;
using POSCelulares_WPF.ContentDialogs;
using POSCelulares_WPF.Interfaces;
using POSCelulares_WPF.Internal;
using POSCelulares_WPF.Models;
using POSCelulares_WPF.Printable;
using POSCelulares_WPF.Windows;
using MivoRio.Persistence.Common.Enums.dbo;
using ModernWpf.Controls;
using ModernWpf;
using POSCelulares_WPF.Services;
using POSCelulares_WPF.Extensions;
using ToastNotifications.Messages;

namespace POSCelulares_WPF.UserControls
{
    public partial class Clientes : UserControl, IMainMenuItem
    {
        public Clientes() {
            // The view model is assigned before InitializeComponent so the bindings built by the
            // XAML resolve against it from the start.
            DataContext = ViewModel = App.Current.ServiceProvider.GetService<ClientesViewModel>();
            InitializeComponent();
        }

        public ClientesViewModel ViewModel { get; set; }

        /// <summary>
        /// Stored on the view model, because its toast calls for printing and status changes go
        /// through MainWindow.Notifier; it must be set before those run.
        /// </summary>
        public MainWindow MainWindow
        {
            get => ViewModel.MainWindow;
            set => ViewModel.MainWindow = value;
        }

        public bool CanGoBack { get; set; }

        public string DisplayName
            => ViewModel.DisplayName;

        public string Glyph
            => ViewModel.Glyph;

        /// <summary>
        /// Back navigation does nothing here, whatever CanGoBack holds.
        /// </summary>
        public Task GoBack() => Task.CompletedTask;

        /// <summary>
        /// F2 clicks the edit button and F5 clicks the refresh button, so keyboard use runs the
        /// same handlers as the mouse; any other key is ignored.
        /// </summary>
        public Task OnKeyDown(Key key) {
            switch( key) {
                case Key.F2:
                    Internal.Misc.PerformClick(AppBarButtonEdit, false, false);

                    break;
                case Key.F5:
                    Internal.Misc.PerformClick(AppBarButtonRefresh, false, false);

                    break;
            }

            return Task.CompletedTask;
        }

        public async Task PrepareAsync()
            => await ViewModel.PrepareAsync();

        private void AutoSuggestBoxSearch_QuerySubmitted(AutoSuggestBox sender, AutoSuggestBoxQuerySubmittedEventArgs args) {
            PerformSearch();
        }

        /// <summary>
        /// Refreshing the view re-runs CollectionViewSource_Filter for every client against the
        /// current SearchValue; if ItemsSource is not an ICollectionView nothing happens.
        /// </summary>
        private void PerformSearch() {
            (dgvClientes.ItemsSource as ICollectionView)?.Refresh();
        }

        private void DgvClientes_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // When Misc.HitTest reports the click against DataGridRow, any pending row edit is
            // committed and the selection is cleared.
            if (Internal.Misc.HitTest((DependencyObject)e.OriginalSource, typeof(DataGridRow)))
            {
                dgvClientes.CommitEdit(DataGridEditingUnit.Row, true);
                dgvClientes.UnselectAll();
            }
        }

        private async void AppBarButtonEdit_Click(object sender, RoutedEventArgs e) {
            var dialog = new ClienteDialog();

            // Changes are kept with EndEdit only after the API update succeeds. A failed
            // validation or an API error rolls the edited fields back with CancelEdit before
            // showing the error.
            if (ContentDialogResult.Primary == await dialog.ShowEditAsync(ViewModel.ClienteSeleccionado)) {
                try {
                    var guardado = false;
                    // The result is captured through the lambda because DoWithBusyWindow only
                    // awaits the delegate and returns no value.
                    await this.DoWithBusyWindow(async () => guardado = await ViewModel.UpdateCliente());

                    if (!guardado) {
                        ViewModel.ClienteSeleccionado.CancelEdit();
                        MainWindow.Notifier.ShowError("No se guardaron los cambios: el cliente tiene datos no válidos.");
                        return;
                    }

                    MainWindow.Notifier.ShowSuccess("Cambios guardados correctamente");

                    ViewModel.ClienteSeleccionado.EndEdit();
                } catch (Exception ex) {
                    ViewModel.ClienteSeleccionado.CancelEdit();

                    // Exceptions from the API update end up here with the fields already rolled
                    // back.
                    FeedbackWindow.MostrarError(MainWindow, ex, false);
                }
            }
        }

        private void MenuItemVerCredito_Click(object sender, RoutedEventArgs e) {
            // The context menu actions do nothing when no client is selected.
            if (ViewModel.ClienteSeleccionado == null) {
                return;
            }

            MainWindow.ShowWindowAsDialog(new VerCreditoCliente(ViewModel.ClienteSeleccionado));
        }

        private void MenuItemAbrirControlBeneficios_Click(object sender, RoutedEventArgs e) {
            if (ViewModel.ClienteSeleccionado == null) {
                return;
            }

            MainWindow.ShowWindowAsDialog(new BeneficiosClienteWindow(ViewModel.ClienteSeleccionado) { Owner = MainWindow });
        }

        private void MenuItemImprimirDatos_Click(object sender, RoutedEventArgs e) {
            if (ViewModel.ClienteSeleccionado == null) {
                return;
            }

            ViewModel.ImprimirTicketDatosCliente(ViewModel.ClienteSeleccionado);
        }

        private async void AppBarButtonNew_Click(object sender, RoutedEventArgs e) {
            var dialog = new ClienteDialog();

            if (ContentDialogResult.Primary == await dialog.ShowAsync()) {
                // SaveNuevoCliente reads NuevoCliente, so the dialog's client has to be stored
                // there first.
                ViewModel.NuevoCliente = dialog.Cliente;

                try {
                    var registrado = false;
                    await this.DoWithBusyWindow(async () => registrado = await ViewModel.SaveNuevoCliente());

                    // Only a failed validation returns false; API errors arrive as exceptions in
                    // the catch below.
                    if (!registrado) {
                        MainWindow.Notifier.ShowError("No se registró el cliente: tiene datos no válidos.");
                    }
                } catch (Exception ex) {
                    FeedbackWindow.MostrarError(MainWindow, ex, false);
                }
            }
        }

        private async void AppBarButtonRefresh_Click(object sender, RoutedEventArgs e) {
            try {
                // Refresh reloads the whole list through PrepareAsync; a failure leaves the
                // current rows, as LoadClientes clears only after fetching.
                await this.DoWithBusyWindow(async () => await PrepareAsync());
            } catch (Exception ex) {
                FeedbackWindow.MostrarError(MainWindow, ex, false);
            }
        }

        /// <summary>
        /// A blank search accepts every client. Otherwise a client passes if Nombre or NombreTaller
        /// contains the text ignoring case under the current culture, or if Telefono contains it;
        /// for example "ana" matches the name "Mariana", while the phone check is a plain
        /// String.Contains.
        /// </summary>
        private void CollectionViewSource_Filter(object sender, FilterEventArgs e) {
            var item = (Cliente)e.Item;
            var value = ViewModel.SearchValue;

            e.Accepted = Internal.Misc.NullOrWhitespace(value, false)
                || Internal.Misc.Contains(item.Nombre, value, StringComparison.CurrentCultureIgnoreCase, true)
                || (item.NombreTaller != null && Internal.Misc.Contains(item.NombreTaller, value, StringComparison.CurrentCultureIgnoreCase, true))
                || item.Telefono.Contains(value);

        }

        /// <summary>
        /// SearchValue follows every keystroke, but the grid is refreshed here only when the box
        /// becomes blank, which restores the full list; a non-blank search is applied when the
        /// query is submitted.
        /// </summary>
        private void AutoSuggestBoxSearch_TextChanged(AutoSuggestBox sender, AutoSuggestBoxTextChangedEventArgs args) {
            ViewModel.SearchValue = sender.Text;
            if (Internal.Misc.NullOrWhitespace(ViewModel.SearchValue, false)) {
                PerformSearch();
            }
        }

        private void AppBarButtonHelp_Click(object sender, RoutedEventArgs e) {
            Process.Start("https://youtu.be/umXcUQBQ6E0");
        }

        private async void MenuItemActivar_Click(object sender, RoutedEventArgs e) {
            if (ViewModel.ClienteSeleccionado == null) {
                return;
            }
            await ViewModel.ChangeClienteEstatus(Estatus.Activo);
            // The view source is refreshed afterwards so the grid shows the new status, or the
            // restored one after a rollback.
            dgvClientes.RefreshViewSource();
        }

        private async void MenuItemDesactivar_Click(object sender, RoutedEventArgs e) {
            if (ViewModel.ClienteSeleccionado == null) {
                return;
            }
            await ViewModel.ChangeClienteEstatus(Estatus.Inactivo);
            dgvClientes.RefreshViewSource();
        }
    }

    /// <summary>
    /// Holds the loaded clients, the selected client, the client being created and the search text,
    /// and performs the API calls for the control.
    /// </summary>
    public class ClientesViewModel: ViewModelBase {
        public ObservableCollection<Cliente> ClientesCollection { get; set; } = new ObservableCollection<Cliente>();

        private readonly IDialogMessagesService _dialogMessagesService;

        /// <summary>
        /// With this constructor _dialogMessagesService stays unset, while SaveNuevoCliente and
        /// ChangeClienteEstatus call it.
        /// </summary>
        public ClientesViewModel() { }

        public ClientesViewModel(IDialogMessagesService dialogMessagesService) : this() {
            _dialogMessagesService = dialogMessagesService;
        }

        private Cliente _clienteSeleccionado;

        private Cliente _nuevoCliente = new Cliente(true);

        private string _searchValue;
        /// <summary>
        /// Reads the license flag from App on every access.
        /// </summary>
        public bool IsBeneficiosClienteEnabled => App.Current.IsLicenciaPaga;

        public MainWindow MainWindow
        {
            get;
            set;
        }

        public string DisplayName
            => "Clientes frecuentes";

        public string Glyph
            => "\uE902";

        public Cliente ClienteSeleccionado
        {
            get => _clienteSeleccionado;
            set => SetProperty(ref _clienteSeleccionado, value);
        }

        public Cliente NuevoCliente
        {
            get => _nuevoCliente;
            set => SetProperty(ref _nuevoCliente, value);
        }

        public string SearchValue
        {
            get => _searchValue;
            set => SetProperty(ref _searchValue, value);
        }

        public async Task PrepareAsync() {
            await LoadClientes();
        }


        public async Task LoadClientes() {
            // The same collection instance is cleared and refilled rather than replaced, because
            // the CollectionViewSource holds this instance. It is cleared only once the clients
            // have arrived, so a failed load leaves the list as it was.
            var clientes = await App.PriveNiaApi.Clientes.GetAll(true);
            ClientesCollection.Clear();

            foreach (var cliente in clientes) {
                ClientesCollection.Add(cliente);
            }
        }

        /// <summary>
        /// Validation runs before any API call; with errors it returns false and nothing is sent or
        /// added to the list.
        /// </summary>
        public async Task<bool> SaveNuevoCliente() {
            var cliente = NuevoCliente;

            cliente.ValidateAllProperties();
            //check if there are validation errors:
            if (cliente.HasErrors) {
                return false;
            }

            await RegistrarCliente(cliente);
            await _dialogMessagesService.ShowSuccessDialog("Cliente registrado", $"ID asignado al cliente: {cliente.Id}");
            return true;
        }

        private async Task RegistrarCliente(Cliente cliente) {
            // The object returned by Insert, not the one from the dialog, is what gets added to
            // the grid.
            var clienteRegistrado = await App.PriveNiaApi.Clientes.Insert(cliente);
            AddClienteToCollection(clienteRegistrado);
        }

        private void AddClienteToCollection(Cliente cliente) {
            ClientesCollection.Add(cliente);
        }

        /// <summary>
        /// Validates and updates ClienteSeleccionado; API exceptions are not caught here and reach
        /// the caller, which rolls back its own changes.
        /// </summary>
        public async Task<bool> UpdateCliente() {
            var cliente = ClienteSeleccionado;

            cliente.ValidateAllProperties();
            //check if there are validation errors:
            if (cliente.HasErrors) {
                return false;
            }

            await UpdateCliente(ClienteSeleccionado);
            return true;
        }

        /// <summary>
        /// Sends the client to the API; the collection is not touched, since the edited object is
        /// already the one held in it.
        /// </summary>
        public async Task UpdateCliente(Cliente cliente) {
            await App.PriveNiaApi.Clientes.Update(cliente);
        }


        /// <summary>
        /// Prints only when the ticket reports printing as enabled; otherwise an information toast
        /// tells the user to check the print settings.
        /// </summary>
        public void ImprimirTicketDatosCliente(Cliente cliente) {
            var ticketDatosCliente = new TicketDatosCliente(cliente);

            if (ticketDatosCliente.IsPrintingEnabled()) {
                ticketDatosCliente.Print();
            } else {
                MainWindow.Notifier.ShowInformation("La impresión de tickets está desactivada. Verifica la configuración de impresión.");
            }
        }

        public Task ChangeClienteEstatus(Estatus estatus) {
            // The status is changed only inside the authorized action, after the admin password
            // dialog succeeds. A wrong password shows the error toast and leaves Estatus
            // untouched, and so does a failed validation or API update.
            return Login.DoWithAuthorization(async () => {
                // The previous status is kept so both the validation failure and the exception
                // paths can restore it.
                var cliente = ClienteSeleccionado;
                var estatusAnterior = cliente.Estatus;
                cliente.Estatus = estatus;
                try {
                    if (!await UpdateCliente()) {
                        cliente.Estatus = estatusAnterior;
                        MainWindow.Notifier.ShowError("No se pudo cambiar el estatus: el cliente tiene datos no válidos.");
                    }
                } catch (Exception ex) {
                    cliente.Estatus = estatusAnterior;
                    await _dialogMessagesService.ShowErrorDialog("No se pudo cambiar el estatus", "Detalles: " + ex.Message);
                }
            }, async () => await _dialogMessagesService.ShowAdminPasswordVerificationDialog(false), () => {
                MainWindow.Notifier.ShowError("Acceso denegado: contraseña incorrecta.");
            });
        }
    }
}
