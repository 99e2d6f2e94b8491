/*
 * Drives the repair-log screen: a "new" tab that walks through picking device type, brand, model
 * and service before the remaining fields, a "view" tab with a grid of existing orders, and an
 * "edit" tab that temporarily replaces the other two. Nearly all data and persistence live in the
 * view model resolved from the service provider, and the handlers here only translate UI events
 * into its calls and move focus or tabs afterwards. The quick-filter dialog shares that view
 * model, so its choices land in the same object the grid reads. Edit mode is entered only through
 * EnableEditMode and left through DisableEditMode, which must stay paired because they toggle tab
 * visibility and the main window's back flag together.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing.Printing;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;

using Microsoft.Extensions.DependencyInjection;
using Microsoft.Win32;

using ModernWpf.Controls;

using POSCelulares_WPF.ContentDialogs;
using POSCelulares_WPF.Internal;
using POSCelulares_WPF.Interfaces;
using POSCelulares_WPF.Models;
using POSCelulares_WPF.Windows;

using ToastNotifications.Messages;

using MivoRio.POSCelulares.Common.Models;

using static POSCelulares_WPF.Internal.Misc;

namespace POSCelulares_WPF.UserControls
{
    public partial class Bitacora : UserControl, IMainMenuItem
    {
        /// <summary>
        /// Created by the field initializer, before the constructor body runs, so it already exists
        /// when the constructor assigns its DataContext.
        /// </summary>
        private readonly FiltrosBitacoraDialog _filtrosDialog = new FiltrosBitacoraDialog();

        /// <summary>
        /// The view model is resolved and set as DataContext before InitializeComponent, so
        /// bindings created while the XAML loads already find their source.
        /// </summary>
        public Bitacora()
        {
            ViewModel = App.Current.ServiceProvider.GetRequiredService<BitacoraViewModel>();
            // The quick-filter dialog gets the same view model instance, which is why
            // RefreshQuickFilters can see what the user picked in it.
            _filtrosDialog.DataContext = DataContext = ViewModel;
            InitializeComponent();
        }

        public BitacoraViewModel ViewModel { get; set; }

        public MainWindow MainWindow
        {
            get => ViewModel.MainWindow;
            set => ViewModel.MainWindow = value;
        }

        public Queue<Internal.TimedAction> NotificationQueue
        {
            get => ViewModel.NotificationQueue;
            set => ViewModel.NotificationQueue = value;
        }

        public bool CanGoBack { get; set; }

        public string DisplayName => ViewModel.DisplayName;

        public string Glyph => ViewModel.Glyph;

        /// <summary>
        /// Going back here only means leaving edit mode; there is no other navigation state to
        /// undo.
        /// </summary>
        public Task GoBack()
        {
            DisableEditMode();
            return Task.CompletedTask;
        }

        /// <summary>
        /// Escape acts only when CanGoBack is set, and F2 and F5 act only while the view tab is
        /// selected, so the shortcuts never edit or refresh from the new or edit tabs.
        /// </summary>
        public async Task OnKeyDown(Key key)
        {
            switch (key)
            {
                case Key.Escape:
                    if (this.CanGoBack)
                        await GoBack();

                    return;

                case Key.F2:
                    if (TabItemVer.IsSelected)
                        PerformClick(AppBarButtonEdit);

                    return;

                case Key.F5:
                    if (TabItemVer.IsSelected)
                        PerformClick(AppBarButtonRefresh);

                    return;
            }
        }

        /// <summary>
        /// The view model loads its data first; both client boxes then get only the clients whose
        /// Estatus is Activo, so inactive clients cannot be picked for a new or edited order.
        /// </summary>
        public async Task PrepareAsync()
        {
            await ViewModel.PrepareAsync();
            AutoSuggestBoxCliente.Clientes = AutoSuggestBoxEditCliente.Clientes = ViewModel.Clientes.Where(x => x.Estatus == MivoRio.Persistence.Common.Enums.dbo.Estatus.Activo);
        }

        /// <summary>
        /// Reads the radio buttons into print counts: 0 when neither option is checked, 1 for
        /// single, 2 for double, separately for the note and the label.
        /// </summary>
        private async void ButtonGuardar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                short TipoEtiqueta = 0;
                short TipoNota = 0;


                if (RadioButtonUnaNota.IsChecked.GetValueOrDefault()) TipoNota = 1;
                else if (RadioButtonDobleNota.IsChecked.GetValueOrDefault()) TipoNota = 2;

                if (RadioButtonUnaEtiqueta.IsChecked.GetValueOrDefault()) TipoEtiqueta = 1;
                else if (RadioButtonDobleEtiqueta.IsChecked.GetValueOrDefault()) TipoEtiqueta = 2;

                // The form is cleared only when the save reports success, so a rejected save keeps
                // everything the user typed.
                if (await ViewModel.SaveNuevoFolioBitacora(TipoNota, TipoEtiqueta))
                {
                    ClearAndReset();
                }
            }
            catch (InvalidPrinterException printerEx)
            {
                MessageBox.Show($"Parece que ocurrió un error con la impresora.\nDETALLES: {printerEx.Message}", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        private void btn_cancelar_Click(object sender, RoutedEventArgs e)
        {
            ClearAndReset();
        }

        /// <summary>
        /// Returns the new-order form to its starting state: empty view-model data, no color, the
        /// first assignee option, no selection in the step lists, and both tab controls back on
        /// their first page.
        /// </summary>
        private void ClearAndReset()
        {
            ViewModel.ClearNuevoFolioBitacora();
            txt_color.SelectedIndex = -1;
            cb_asignar.SelectedIndex = 0;
            // Setting these selections to null raises their SelectionChanged handlers, but
            // TryGoNextStep then sees null items and does not advance.
            listViewServicios.SelectedItem = null;
            listViewTiposDispositivo.SelectedItem = null;
            listViewMarcas.SelectedItem = null;
            AutoSuggestBoxCliente.ClearText();
            TabControlNuevoSteps.SelectedIndex = 0;
            tabControl.SelectedIndex = 0;
        }

        private void dgvBitacora_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            //check if the click point is a datagridrow, we don't want to unselect cells if the click point is on scrollbars or header too
            if (HitTest((DependencyObject)e.OriginalSource, typeof(DataGridRow)))
            {
                dgvBitacora.UnselectAllCells();
                return;
            }
        }

        /// <summary>
        /// Marks every key as handled except the top-row digits, keypad digits, Backspace and Tab,
        /// so any other key, including Delete and the arrow keys, never reaches the text box.
        /// </summary>
        private void txt_tel_KeyDown(object sender, KeyEventArgs e)
        {
            e.Handled = e.Key >= Key.D0 && e.Key <= Key.D9 || e.Key >= Key.NumPad0 && e.Key <= Key.NumPad9 || e.Key == Key.Back || e.Key == Key.Tab ? false : true;
        }

        /// <summary>
        /// Choosing a device type narrows both the brand list and the service list to that type
        /// before checking whether the first step is complete.
        /// </summary>
        private void ListViewTiposDispositivo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ViewModel.FiltrarMarcas(ViewModel.NuevoFolioBitacora.Tipo);
            ViewModel.FiltrarServicios(ViewModel.NuevoFolioBitacora.Tipo);
            TryGoNextStep();
        }

        private void ListViewMarcas_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Models are filtered by both brand and type, since the same brand can offer models in
            // several device types.
            ViewModel.FiltrarModelos(ViewModel.NuevoFolioBitacora.Marca, ViewModel.NuevoFolioBitacora.Tipo);
            TryGoNextStep();
        }

        private void ListViewModelos_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            TryGoNextStep();
        }

        private void ListViewServicios_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            TryGoNextStep();
        }

        /// <summary>
        /// Advances to the second step only when all four lists have a selection, so the selections
        /// can be made in any order and whichever one comes last moves the form forward.
        /// </summary>
        private void TryGoNextStep()
        {
            if (listViewTiposDispositivo.SelectedItem != null &&
                listViewMarcas.SelectedItem != null &&
                listViewModelos.SelectedItem != null &&
                listViewServicios.SelectedItem != null)
            {
                TabControlNuevoSteps.SelectedIndex = 1;
                txt_imei.Focus();
            }
        }

        /// <summary>
        /// Shows a specific order by switching to the view tab and running the quick search with
        /// the folio number as its text, for example 1520 becomes the query "1520".
        /// </summary>
        public void MostrarFolioBitacora(int folio)
        {
            tabControl.SelectedItem = TabItemVer;
            ViewModel.BusquedaRapidaValue = folio.ToString();
            ViewModel.PerformQuickSearch();
        }

        private async void MenuItemCambiarEstado_Click(object sender, RoutedEventArgs e)
        {
            // The new state is the text of the clicked menu item's header, so the menu's captions
            // must match the state values the view model expects.
            var newValue = ((MenuItem)sender).Header.ToString();
            await ViewModel.UpdateEstadoSelectedFolioBitacora(newValue);
        }

        private async void MenuItemAsignarA_Click(object sender, RoutedEventArgs e)
        {
            // Reads the header from OriginalSource, the item actually clicked, which lets one
            // handler on a parent menu serve every technician entry under it.
            var newValue = ((MenuItem)e.OriginalSource).Header.ToString();
            await ViewModel.UpdateTecnicoSelectedFolioBitacora(newValue);
        }

        private async void MenuItemEntregarAContado_Click(object sender, RoutedEventArgs e)
        {
            await ViewModel.EntregarSelectedFolioBitacoraContado();
        }

        private async void MenuItemEntregarACredito_Click(object sender, RoutedEventArgs e)
        {
            await ViewModel.EntregarSelectedFolioBitacoraCredito();
        }

        private async void MenuItemEntregarASaldoCliente_Click(object sender, RoutedEventArgs e)
        {
            // Delivery against the client's balance is refused with an exception unless the
            // license flag reports it as paid.
            if (!ViewModel.IsLicenciaPaga)
                throw new InvalidOperationException("ARRIBA LAS MANOS");

            await ViewModel.EntregarSelectedFolioBitacoraSaldoCliente();
        }

        private void MenuItemImprimirNota_Click(object sender, RoutedEventArgs e)
        {
            ViewModel.ImprimirNotaSelectedFolioBitacora();
        }

        private void MenuItemImprimirEitqueta_Click(object sender, RoutedEventArgs e)
        {
            ViewModel.ImprimirEtiquetaSelectedFolioBitacora();
        }

        /// <summary>
        /// Edit mode opens only if the view model allows editing the selected order.
        /// </summary>
        private async void AppBarButtonEdit_Click(object sender, RoutedEventArgs e)
        {
            if (await ViewModel.CanEditSelectedFolioBitacora())
            {
                EnableEditMode();
            }
        }

        private void EnableEditMode()
        {
            // The edit tab is selected before the other two are collapsed, so the selected tab is
            // never one that is being hidden.
            tabControl.SelectedItem = tabItemEditar;
            tabItemEditar.Visibility = Visibility.Visible;
            TabItemVer.Visibility = Visibility.Collapsed;
            TabItemNuevo.Visibility = Visibility.Collapsed;
            // The edit client box is filled from the selected order before
            // BeginEditSelectedFolioBitacora runs.
            AutoSuggestBoxEditCliente.Text = ViewModel.SelectedFolioBitacora.NombreCliente;
            AutoSuggestBoxEditCliente.SelectedCliente = ViewModel.SelectedFolioBitacora.Cliente;
            ViewModel.BeginEditSelectedFolioBitacora();
            this.MainWindow.CanGoBack = true;
        }

        /// <summary>
        /// Mirrors EnableEditMode: restores the view and new tabs, hides the edit tab, discards
        /// pending edits in the view model and clears the main window's back flag.
        /// </summary>
        private void DisableEditMode()
        {
            tabControl.SelectedItem = TabItemVer;
            tabItemEditar.Visibility = Visibility.Collapsed;
            TabItemVer.Visibility = Visibility.Visible;
            TabItemNuevo.Visibility = Visibility.Visible;
            ViewModel.CancelEditSelectedFolioBitacora();
            this.MainWindow.CanGoBack = false;
        }

        private async void MenuItemEliminar_Click(object sender, RoutedEventArgs e)
        {
            await ViewModel.EliminarSelectedFolioBitacora();
        }

        /// <summary>
        /// Does nothing when no order is selected, since the history dialog needs an order to show.
        /// </summary>
        private void MenuItemVerHistorialCambios_Click(object sender, RoutedEventArgs e)
        {
            if (ViewModel.SelectedFolioBitacora != null)
            {
                HistorialCambios.ShowDialog(ViewModel.SelectedFolioBitacora);
            }
        }

        /// <summary>
        /// Hides technicians whose IsActive is false from the bound list; each item is cast to
        /// Tecnico, so the source must contain only that type.
        /// </summary>
        private void CollectionViewSource_Filter(object sender, FilterEventArgs e)
        {
            var tecnico = (Tecnico)e.Item; 
            e.Accepted = tecnico.IsActive;
        }

        /// <summary>
        /// With no existing client chosen, focus goes to the phone box so a new client's details
        /// can be typed; otherwise it skips ahead to the password.
        /// </summary>
        private void AutoSuggestBoxCliente_QuerySubmitted(object sender, AutoSuggestBoxQuerySubmittedEventArgs e)
        {
            if (ViewModel.NuevoFolioBitacoraCliente == null)
            {
                this.txt_tel.Focus();
                return;
            }

            txt_contraseña.Focus();
        }

        /// <summary>
        /// In the edit form, an unmatched client sends focus to the phone box; a matched one has
        /// its name, phone and email copied onto the order, and each becomes null if the order's
        /// Cliente is null.
        /// </summary>
        private void AutoSuggestBoxEditCliente_QuerySubmitted(object sender, AutoSuggestBoxQuerySubmittedEventArgs e)
        {
            if (ViewModel.EditFolioBitacoraCliente == null)
            {
                this.textBoxEditTelCliente.Focus();
                return;
            }

            ViewModel.SelectedFolioBitacora.NombreCliente = ViewModel.SelectedFolioBitacora.Cliente?.NombreDetallado;
            ViewModel.SelectedFolioBitacora.TelCliente = ViewModel.SelectedFolioBitacora.Cliente?.Telefono;
            ViewModel.SelectedFolioBitacora.EmailCliente = ViewModel.SelectedFolioBitacora.Cliente?.Email;
            textBoxEditContrasena.Focus();
        }

        /// <summary>
        /// Both report actions run inside DoWithBusyWindow and act on the interval currently
        /// selected in the view model.
        /// </summary>
        private async void MenuItemGuardarReporte_Click(object sender, RoutedEventArgs e)
        {
            await DoWithBusyWindow(this, async () =>
            {
                await ViewModel.GuardarReporteIntervaloSeleccionado();
            });
        }

        private async void MenuItemEnviarReporte_Click(object sender, RoutedEventArgs e)
        {
            await DoWithBusyWindow(this, async () =>
            {
                await ViewModel.EnviarReporteIntervaloSeleccionado();
            });
        }

        /// <summary>
        /// Public entry point so the automatic daily report can be sent without going through a
        /// menu.
        /// </summary>
        public async Task EnviarReporteDiarioAuto()
        {
            await ViewModel.EnviarReporteDiarioAuto();
        }

        private void buttonEditCancelar_Click(object sender, RoutedEventArgs e)
        {
            DisableEditMode();
        }

        private async void buttonEditGuardar_Click(object sender, RoutedEventArgs e)
        {
            await DoWithBusyWindow(this, async () =>
            {
                await SaveSelectedFolioBitacora();
            });
        }

        /// <summary>
        /// The list is reloaded and edit mode closed only after a successful update; on failure the
        /// edit tab stays open with the user's changes.
        /// </summary>
        private async Task SaveSelectedFolioBitacora()
        {
            if (await ViewModel.UpdateSelectedFolioBitacora())
            {
                await ViewModel.FillFolioBitacoraCollection();
                DisableEditMode();
            }
        }

        private async void AppBarButtonRefresh_Click(object sender, RoutedEventArgs e)
        {
            await ViewModel.FillFolioBitacoraCollection();
        }

        /// <summary>
        /// Filters are reapplied only when the dialog closes with its primary button; any other
        /// close leaves the current filtering unchanged.
        /// </summary>
        private async void ButtonFiltrosRapidos_Click(object sender, RoutedEventArgs e)
        {
            var result = await _filtrosDialog.ShowAsync();
            if (result == ContentDialogResult.Primary)
            {
                this.ViewModel.RefreshQuickFilters();
            }
        }

        /// <summary>
        /// Blank or whitespace queries are ignored so submitting an empty box does not run a
        /// search.
        /// </summary>
        private void TextBoxBusquedaRapida_QuerySubmitted(AutoSuggestBox sender, AutoSuggestBoxQuerySubmittedEventArgs args)
        {
            if (!Misc.NullOrWhitespace(args.QueryText))
            {
                this.ViewModel.PerformQuickSearch();
            }
        }

        /// <summary>
        /// Opens a help video chosen by the selected tab; with the edit tab selected nothing opens.
        /// </summary>
        private void AppBarButtonHelp_Click(object sender, RoutedEventArgs e)
        {
            if (TabItemNuevo.IsSelected == true)
            {
                Process.Start("https://youtu.be/7GVuGcg8qXQ");
            }
            else if (TabItemVer.IsSelected == true)
            {
                Process.Start("https://youtu.be/nSzkscrTgbA");
            }
        }

        private void MenuItemContactarCliente_Click(object sender, RoutedEventArgs e)
        {
            // The menu can open with no selected order, and an order may have no phone number;
            // either way there is no one to contact.
            if (ViewModel.SelectedFolioBitacora == null || Misc.NullOrWhitespace(ViewModel.SelectedFolioBitacora.TelCliente))
            {
                MainWindow.Notifier.ShowInformation("No hay un teléfono del cliente para contactar.");
                return;
            }

            // Numbers without a leading "+" get the WhatsApp code of the default country prefix,
            // whose index comes from the settings; a non-numeric setting makes int.Parse throw,
            // and an index beyond the prefix list makes ElementAt throw.
            var phoneNumber = ViewModel.SelectedFolioBitacora.TelCliente.Trim();
            var defaultPrefix = int.Parse(App.Current.TallerSettings.ReadString("DefaultIndexPrefijoTelefono"));

            if (!phoneNumber.StartsWith("+"))
            {
                phoneNumber = PrefijoTelefonico.Prefijos.ElementAt(defaultPrefix).WhatsAppCode + phoneNumber;
            }

            // All non-digits are then dropped: if the prefix code were "52", the phone "55
            // 1234-5678" becomes "525512345678", and "+52 55 1234" becomes "52551234".
            phoneNumber = new string(phoneNumber.Where(char.IsDigit).ToArray());

            Process.Start($"https://wa.me/{phoneNumber}");
        }

        private void ButtonOpenLocalFileComprobanteIngresoUrl_Click(object sender, RoutedEventArgs e)
        {
            // A cancelled picker returns null, so the order's evidence path is left unchanged.
            var filePath = OpenFileDialogReturnFileName();
            if (!string.IsNullOrEmpty(filePath))
            {
                // The chosen local path is stored in URL form through EncodeAsUrlPath so it can be
                // opened like the other evidence addresses.
                this.ViewModel.SelectedFolioBitacora.ComprobanteIngresoUrl = Misc.EncodeAsUrlPath(filePath);
            }
        }

        private void ButtonOpenLocalFileComprobanteEgresoUrl_Click(object sender, RoutedEventArgs e)
        {
            var filePath = OpenFileDialogReturnFileName();
            if (!string.IsNullOrEmpty(filePath))
            {
                this.ViewModel.SelectedFolioBitacora.ComprobanteEgresoUrl = Misc.EncodeAsUrlPath(filePath);
            }
        }

        private string OpenFileDialogReturnFileName()
        {
            var openFileDialog = new OpenFileDialog
            {
                Filter = "Imágenes (*.png;*.jpeg;*.gif;*.jpg;*.bmp;*.tiff;*.tif;*.webp;*.avif;*.jfif)|*.png;*.jpeg;*.gif;*.jpg;*.bmp;*.tiff;*.tif;*.webp;*.avif;*.jfif|Todos los archivos (*.*)|*.*"
            };

            // ShowDialog returns a nullable bool; a null result is treated the same as cancel.
            var result = openFileDialog.ShowDialog() ?? false;
            return result ? openFileDialog.FileName : null;
        }

        private void ButtonOpenComprobanteIngresoUrl_Click(object sender, RoutedEventArgs e)
        {
            // The order comes from the clicked button's DataContext, meaning the grid row, not
            // from the view model's selection.
            var folio = (FolioBitacora)((Button)sender).DataContext;
            try
            {
                // A Win32Exception here means the stored file could not be opened, so it becomes a
                // notification instead of an error escaping the handler; the same applies to the
                // egress and signed-receipt buttons below.
                TryToStartProcess(folio, x => x.ComprobanteIngresoUrl);
            }
            catch (System.ComponentModel.Win32Exception)
            {
                this.MainWindow.Notifier.ShowError("No se puede abrir el archivo. Es probable que se haya eliminado o renombrado.");
            }
        }

        private void ButtonOpenComprobanteEgresoUrl_Click(object sender, RoutedEventArgs e)
        {
            var folio = (FolioBitacora)((Button)sender).DataContext;
            try
            {
                TryToStartProcess(folio, x => x.ComprobanteEgresoUrl);
            }
            catch (System.ComponentModel.Win32Exception)
            {
                this.MainWindow.Notifier.ShowError("No se puede abrir el archivo. Es probable que se haya eliminado o renombrado.");
            }
        }

        private void ButtonOpenComprobanteFirmadoUrl_Click(object sender, RoutedEventArgs e)
        {
            var folio = (FolioBitacora)((Button)sender).DataContext;
            try
            {
                TryToStartProcess(folio, x => x.ComprobanteFirmadoUrl);
            }
            catch (System.ComponentModel.Win32Exception)
            {
                this.MainWindow.Notifier.ShowError("No se puede abrir el archivo. Es probable que se haya eliminado o renombrado.");
            }
        }

        /// <summary>
        /// The dialog edits the selected order's exit-evidence path; the change is saved only when
        /// it closes with its primary button, and the success message appears after the
        /// busy-wrapped save returns.
        /// </summary>
        private async void EditarEvidenciaSalida_Click(object sender, RoutedEventArgs e)
        {
            if (this.ViewModel.SelectedFolioBitacora == null)
                return;

            var dialog = new RutaEvidenciaFolioBitacora(this.ViewModel.SelectedFolioBitacora);
            var result = await dialog.ShowAsync();
            if (result == ContentDialogResult.Primary)
            {
                await DoWithBusyWindow(this, async () =>
                {
                    await this.ViewModel.UpdateComprobanteEgresoUrlSelectedFolioBitacora();
                });
                this.MainWindow.Notifier.ShowSuccess("Evidencia de salida actualizada.");
            }
        }

        /// <summary>
        /// Same flow as the exit evidence, applied to the signed receipt path and its own update
        /// call.
        /// </summary>
        private async void EditarComprobanteFirmado_Click(object sender, RoutedEventArgs e)
        {
            if (this.ViewModel.SelectedFolioBitacora == null)
                return;

            var dialog = new RutaComprobanteFirmadoBitacoraDialog(this.ViewModel.SelectedFolioBitacora);
            var result = await dialog.ShowAsync();
            if (result == ContentDialogResult.Primary)
            {
                await DoWithBusyWindow(this, async () =>
                {
                    await this.ViewModel.UpdateComprobanteFirmadoUrlSelectedFolioBitacora();
                });
                this.MainWindow.Notifier.ShowSuccess("Comprobante firmado actualizado.");
            }
        }
    }
}
