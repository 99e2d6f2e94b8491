/*
 * The inventory screen of the point-of-sale app, with a main tab for browsing articles, a
 * step-by-step tab for creating a new article and a restocking tab. Almost all state and work
 * lives in an InventarioViewModel taken from the service container, and the control turns UI
 * events into calls on it. Grid selection is copied into ViewModel.SelectedArticulos, which the
 * context-menu and toolbar actions then read. Slow calls are wrapped in Misc.DoWithBusyWindow.
 * Function keys reach the same handlers through Misc.PerformClick, but only when the tab that owns
 * the button is selected.
 */
using Microsoft.Extensions.DependencyInjection;
using POSCelulares_WPF.ContentDialogs;
using POSCelulares_WPF.Extensions;
using POSCelulares_WPF.Interfaces;
using POSCelulares_WPF.Internal;
using POSCelulares_WPF.Models;
using POSCelulares_WPF.Windows;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using ToastNotifications.Messages;
using Key = System.Windows.Input.Key;
using MessageBox = System.Windows.MessageBox;
using Misc = POSCelulares_WPF.Internal.Misc;

namespace POSCelulares_WPF.UserControls
{
    /// <summary>
    /// Lógica de interacción para Inventario.xaml
    /// </summary>
    public partial class Inventario : UserControl, IMainMenuItem, ILockable
    {
        /// <summary>
        /// The view model is resolved and set as DataContext before InitializeComponent, so
        /// bindings built while the XAML loads can find it at once.
        /// </summary>
        public Inventario()
        {
            // GetRequiredService throws if InventarioViewModel is not registered, so the control
            // cannot be built without it.
            ViewModel = App.Current.ServiceProvider.GetRequiredService<InventarioViewModel>();
            DataContext = ViewModel;

            InitializeComponent();

            // Read on every visit (PrepareAsync runs once), so a change in Configuración applies.
            Loaded += (s, e) => MenuItemAgregarExistencias.IsEnabled = App.Current.TallerSettings.ReadBoolean("DisableContextMenuAddStock") != true;
        }

        /// <summary>
        /// Every public property and handler below reads from or forwards to this instance.
        /// </summary>
        public InventarioViewModel ViewModel { get; set; }

        #region IMainMenuItem

        /// <summary>
        /// The window reference is stored on the view model, not on the control, so the control and
        /// the view model share one reference.
        /// </summary>
        public MainWindow MainWindow
        {
            get { return this.ViewModel.MainWindow; }
            set { this.ViewModel.MainWindow = value; }
        }

        /// <summary>
        /// A plain stored value that nothing in this control reads.
        /// </summary>
        public bool CanGoBack { get; set; }

        public string DisplayName { get { return ViewModel.DisplayName; } }

        public string Glyph { get { return ViewModel.Glyph; } }

        #endregion IMainMenuItem

        #region ILockable

        /// <summary>
        /// Locking is the inverse of editing: setting IsLocked to true sets IsEditEnabled to false,
        /// and the reverse.
        /// </summary>
        public bool IsLocked
        {
            get { return !ViewModel.IsEditEnabled; }
            set { ViewModel.IsEditEnabled = !value; }
        }

        #endregion

        public Task GoBack()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Each shortcut acts only when its tab is selected, so a key pressed on another tab cannot
        /// trigger a hidden button. F1, F2 and F5 belong to the view tab, and F6 and F12 to the
        /// restocking tab. F3, F4 and all other keys do nothing, and the returned task is always
        /// already complete.
        /// </summary>
        public Task OnKeyDown(Key key)
        {
            switch (key)
            {
                case Key.F1:
                    if (TabItemVer.IsSelected)
                        Misc.PerformClick(AppBarButtonAgregarExistencias);
                    break;
                case Key.F2:
                    if (TabItemVer.IsSelected)
                        Misc.PerformClick(AppBarButtonEdit);
                    break;
                case Key.F3:
                case Key.F4:
                    break;
                case Key.F5:
                    if (TabItemVer.IsSelected)
                        Misc.PerformClick(AppBarButtonRefresh);
                    break;
                case Key.F6:
                    if (TabItemReabastecimiento.IsSelected)
                        Misc.PerformClick(AppBarButtonHistorialReabastecimiento);
                    break;
                case Key.F12:
                    if (TabItemReabastecimiento.IsSelected)
                        Misc.PerformClick(ButtonAceptarReabastecimiento);
                    break;
            }

            return Task.CompletedTask;
        }

        /// <summary>
        /// Forwards to the view model. As the constructor comment notes, this preparation runs
        /// once, unlike the Loaded handler.
        /// </summary>
        public Task PrepareAsync()
        {
            return ViewModel.PrepareAsync();
        }

        /// <summary>
        /// Options 0 and 1 choose the step of the new-article wizard, and option 3 returns the main
        /// tabs to the first tab. Option 2 and any other value change nothing. For example, after a
        /// save, calling 3 and then 0 shows the first main tab with the wizard reset to its first
        /// step.
        /// </summary>
        public void ChangeTabControl(int option)
        {
            switch (option)
            {
                case 0:
                    TabControlNuevoSteps.SelectedIndex = 0;
                    break;
                case 1:
                    TabControlNuevoSteps.SelectedIndex = 1;
                    break;
                case 2:
                    break;
                case 3:
                    TabControlMain.SelectedIndex = 0;
                    break;
            }
        }

        /// <summary>
        /// Navegar a la pestaña "Ver" y mostrar el artículo dado.
        /// </summary>
        /// <param name="articulo"></param>
        public void MostrarArticulo(Models.Articulo articulo)
        {
            TabControlMain.SelectedItem = TabItemVer;
            ViewModel.MostrarArticulo(articulo);
        }

        /// <summary>
        /// The result is captured from inside the busy-window lambda and read only after that await
        /// has finished. Only printer exceptions are caught here; any other exception escapes this
        /// async void handler.
        /// </summary>
        private async void ButtonGuardarNuevo_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                bool saveSuccess = false;

                await Misc.DoWithBusyWindow(this, async () =>
                {
                    saveSuccess = await ViewModel.SaveNuevoArticulo();
                });

                // When the save fails, the wizard stays on its current step so the entered data is
                // kept.
                if (!saveSuccess)
                    return;

                //Ir a la vista inicial y mostrar datos ingresados
                if (!ViewModel.IsQuickCaptureActive)
                    ChangeTabControl(3);

                // In quick-capture mode the user stays on the new-article tab, and the wizard goes
                // back to its first step for the next article.
                ChangeTabControl(0);
            }
            catch (System.Drawing.Printing.InvalidPrinterException printerEx)
            {
                MessageBox.Show("Parece que ocurrió un error con la impresora.\nDETALLES: " + printerEx.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// The selected node is stored first, because RefreshTreeFilter filters by it. When the
        /// selection becomes null, the filter still refreshes, but the placeholder keeps its
        /// previous text and the grid selection is left as it was.
        /// </summary>
        private void TreeViewInventario_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            var tree = (TreeView)sender;
            ViewModel.TreeViewSelectedNode = (Internal.SimpleTreeViewNode)tree.SelectedItem;

            ViewModel.RefreshTreeFilter();

            if (ViewModel.TreeViewSelectedNode != null)
            {
                ViewModel.SearchBoxPlaceholder = "Busca en " + ViewModel.TreeViewSelectedNode.Text + "...";
                // Clearing the grid selection also empties SelectedArticulos through the grid's
                // SelectionChanged handler.
                dataGridViewDetalles.UnselectAllCells();
            }
        }

        /// <summary>
        /// Removes the selected article inside a busy window.
        /// </summary>
        private async void MenuItemDarDeBaja_Click(object sender, RoutedEventArgs e)
        {
            await Misc.DoWithBusyWindow(this, async () =>
            {
                await ViewModel.EliminarSelectedArticulo();
            });
        }

        /// <summary>
        /// The four lists form a cascade. A type filters the names, a name filters the brands, and
        /// a brand filters the models.
        /// </summary>
        private void ListViewTiposArticulo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ViewModel.FiltrarNombres();
            TryGoNextStep();
        }

        private void ListViewNombre_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ViewModel.FiltrarMarcas();
            TryGoNextStep();
        }

        private void ListViewMarca_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ViewModel.FiltrarModelos();
            TryGoNextStep();
        }

        private void ListViewModelos_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            TryGoNextStep();
        }

        /// <summary>
        /// The wizard moves to the second step only once all four lists have a selection, so
        /// clearing any one of them keeps it on the first step.
        /// </summary>
        private void TryGoNextStep()
        {
            if (ListViewTiposArticulo.SelectedItem != null && ListViewNombres.SelectedItem != null && ListViewMarcas.SelectedItem != null && ListViewModelos.SelectedItem != null)
            {
                ChangeTabControl(1);
            }
        }

        /// <summary>
        /// Printing runs without a busy window, so the screen stays usable while it runs.
        /// </summary>
        private async void MenuItemPrintBarcode_Click(object sender, RoutedEventArgs e)
        {
            await ViewModel.ImprimirSelectedArticuloBarcode();
        }

        private async void Actualizar_Click(object sender, RoutedEventArgs e)
        {
            await Misc.DoWithBusyWindow(this, async () =>
            {
                await ViewModel.RefreshCollectionAndNodes();
            });
        }

        /// <summary>
        /// Auto tildar la casilla para imprimir la etiqueta del código de barras si ingresa un texto.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TextBoxBarcode_TextChanged(object sender, TextChangedEventArgs e)
        {
            // The checkbox follows the text on every edit. If the user unchecks it, it is checked
            // again as soon as they type a non-blank barcode.
            CheckBoxPrintBarcode.IsChecked = !TextBoxBarcode.Text.NullOrWhitespace();
        }

        /// <summary>
        /// Only the first selected article is used, even when several are selected.
        /// </summary>
        private void MenuItemVerHistorialVentas_Click(object sender, RoutedEventArgs e)
        {
            VerHistorialExistenciasArticulo.ShowDialog(MainWindow, ViewModel.FirstSelectedArticulo);
        }

        private void MenuItemVerHistorialCambios_Click(object sender, RoutedEventArgs e)
        {
            HistorialCambios.ShowDialog(ViewModel.FirstSelectedArticulo);
        }

        /// <summary>
        /// An empty selection does nothing and leaves the tab unchanged. Otherwise each article is
        /// added one at a time, each awaited before the next, and then the restocking tab is shown.
        /// </summary>
        private async void AgregarExistencias_Click(object sender, RoutedEventArgs e)
        {
            if (this.ViewModel.SelectedArticulos.Count == 0)
                return;

            foreach (var item in this.ViewModel.SelectedArticulos)
            {
                await this.ViewModel.AddArticuloToReabastecimientoBasket(item);
            }

            this.TabItemReabastecimiento.IsSelected = true;
        }

        /// <summary>
        /// The screen is locked while the user is asked to authorize. If the normal login fails, a
        /// separate admin-password dialog is tried, and the last delegate reports the denial. The
        /// dialog edits the first selected article, but the update is sent for the whole selection.
        /// </summary>
        private async void Editar_Click(object sender, RoutedEventArgs e)
        {
            if (ViewModel.FirstSelectedArticulo == null)
                return;

            await Misc.LockAndExecute(this, async () =>
            {
                await Login.DoWithAuthorization(async () =>
                {
                    //Mostrar la ventana de edición
                    var editArticuloDialog = new ArticuloDialog();
                    var dialogResult = await editArticuloDialog.ShowEditAsync(ViewModel.FirstSelectedArticulo);

                    if (dialogResult == ModernWpf.Controls.ContentDialogResult.Primary)
                    {
                        try
                        {
                            // The flag is read only after the busy-window await, once the update
                            // has set it.
                            bool updateSuccess = true;

                            await Misc.DoWithBusyWindow(this, async () =>
                            {
                                updateSuccess = await ViewModel.UpdateArticulo(ViewModel.SelectedArticulos);
                            });

                            // EndEdit runs only after a successful update. API errors are shown
                            // without the extra flag that is passed for other exceptions.
                            if (updateSuccess)
                            {
                                this.MainWindow.Notifier.ShowSuccess("Cambios guardados correctamente");
                                ViewModel.FirstSelectedArticulo?.EndEdit();
                            }
                        }
                        catch (POSCelulares_WPF.API.ApiException httpEx)
                        {
                            FeedbackWindow.MostrarError(MainWindow, httpEx);
                        }
                        catch (Exception ex)
                        {
                            FeedbackWindow.MostrarError(MainWindow, ex, true);
                        }
                    }
                }, async () =>
                {
                    //Si falla el login, comprobar que sea el administrador con otra contraseña que no esté en la BD
                    return await MyInputDialog.VerifyAdminPasswordDialog(MainWindow, false);
                }, new Action(() =>
                {
                    MainWindow.Notifier.ShowError("Acceso denegado: contraseña incorrecta.");
                }));
            });
        }

        /// <summary>
        /// Reloads the articles and the tree nodes inside a busy window, the same work as
        /// Actualizar_Click.
        /// </summary>
        private async void AppBarButtonRefresh_Click(object sender, RoutedEventArgs e)
        {
            await Misc.DoWithBusyWindow(this, async () => await ViewModel.RefreshCollectionAndNodes());
        }

        private void SearchBox_QuerySubmitted(ModernWpf.Controls.AutoSuggestBox sender, ModernWpf.Controls.AutoSuggestBoxQuerySubmittedEventArgs args)
        {
            ViewModel.PerformSearch();
        }

        /// <summary>
        /// Opens a help video that depends on the selected tab. The restocking tab has no help
        /// video, so nothing happens there.
        /// </summary>
        private void AppBarButtonHelp_Click(object sender, RoutedEventArgs e)
        {
            if (TabItemVer.IsSelected)
                Process.Start("https://youtu.be/8MmrHwN2Vug");
            else if (TabItemNuevo.IsSelected)
                Process.Start("https://youtu.be/E6gnLoxSle8");
        }

        /// <summary>
        /// The article comes from the button's DataContext, which is the row it sits in. A
        /// Win32Exception from opening the file becomes a notification instead of a crash.
        /// </summary>
        private void OpenImage_Click(object sender, RoutedEventArgs e)
        {
            var articulo = (Articulo)((Button)sender).DataContext;

            try
            {
                articulo.OpenPhoto();
            }
            catch (Win32Exception)
            {
                MainWindow.Notifier.ShowError("No se puede abrir la foto. Es probable que el archivo se haya eliminado o renombrado.");
            }
        }

        /// <summary>
        /// The question names the article and its stock only when one article is selected. Any
        /// answer other than the primary button cancels. The success notice appears only when the
        /// check returns true.
        /// </summary>
        private async void MenuItemVerificarExistencias_Click(object sender, RoutedEventArgs e)
        {
            if (ViewModel.SelectedArticulos.Count == 0)
                return;

            var caption = "Verificación de existencias";
            if (!ViewModel.IsSingleSelection)
                caption += " (múltiple)";

            string messageContent = ViewModel.IsSingleSelection ?
                $"¿El artículo {ViewModel.FirstSelectedArticulo} cuenta con {ViewModel.FirstSelectedArticulo.Existencias} existencias?" :
                "¿Los artículos seleccionados cuentan con la existencia correcta?";

            MessageDialog messageDialog = new MessageDialog();
            ModernWpf.Controls.ContentDialogResult result = await messageDialog.ShowQuestion(caption, messageContent, "Sí, confirmar", "No", null);

            if (result != ModernWpf.Controls.ContentDialogResult.Primary)
                return;

            try
            {
                await Misc.DoWithBusyWindow(this, async () =>
                {
                    if (await ViewModel.CheckExistenciasArticulo(ViewModel.SelectedArticulos) == true)
                    {
                        MainWindow.Notifier.ShowSuccess("Se verificaron las existencias.");
                    }
                });
            }
            catch (POSCelulares_WPF.API.ApiException httpEx)
            {
                FeedbackWindow.MostrarError(MainWindow, httpEx);
            }
            catch (Exception ex)
            {
                FeedbackWindow.MostrarError(MainWindow, ex, true);
            }
        }

        private async void ButtonCancelarNuevo_Click(object sender, RoutedEventArgs e)
        {
            if (await ViewModel.CancelNuevoArticulo())
                ChangeTabControl(0);
        }

        /// <summary>
        /// The list is rebuilt from scratch on every change so it always mirrors the grid. Cast
        /// requires every selected item to be an Articulo.
        /// </summary>
        private void dataGridViewDetalles_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var dataGrid = (DataGrid)sender;
            ViewModel.SelectedArticulos.Clear();

            foreach (var item in dataGrid.SelectedItems.Cast<Articulo>())
            {
                ViewModel.SelectedArticulos.Add(item);
            }
        }

        /// <summary>
        /// The help dialog for multi-selection is shown at most once for each instance of this
        /// control.
        /// </summary>
        bool _multipleSelectionInfoShown = false;
        private async void AppBarButtonMultiselect_Checked(object sender, RoutedEventArgs e)
        {
            // A checked toggle allows extended selection. An unchecked toggle, or one whose state
            // is unknown, goes back to single selection.
            ViewModel.ArticulosSelectionMode = (((ModernWpf.Controls.AppBarToggleButton)AppBarButtonMultiselect).IsChecked == true) ? DataGridSelectionMode.Extended : DataGridSelectionMode.Single;

            if (!_multipleSelectionInfoShown && ViewModel.ArticulosSelectionMode == DataGridSelectionMode.Extended)
            {
                _multipleSelectionInfoShown = true;
                var messageDialog = new MessageDialog();
                await messageDialog.ShowInfo("¿Cómo funciona la selección múltiple?", "Arrastra para seleccionar varios artículos al mismo tiempo. " +
                    "También puedes mantener presionanda la tecla Ctrl mientras das clic en los artículos que quieres seleccionar. " + "\n" +
                    "Para seleccionar todos los artículos mostrados, presiona la esquina superior izquierda de la tabla.");
            }
        }

        /// <summary>
        /// If the dialog is cancelled, ImageUrl keeps its current value. A chosen path is stored in
        /// URL-path form, not as the raw file name.
        /// </summary>
        private void ButtonOpenLocalFile_Click(object sender, RoutedEventArgs e)
        {
            var openDialog = new Microsoft.Win32.OpenFileDialog
            {
                Filter = "Imágenes (*.png;*.jpeg;*.gif;*.jpg;*.bmp;*.tiff;*.tif;*.webp;*.avif;*.jfif)|*.png;*.jpeg;*.gif;*.jpg;*.bmp;*.tiff;*.tif;*.webp;*.avif;*.jfif"
                            + "|Todos los archivos (*.*)|*.*"
            };

            var result = openDialog.ShowDialog();

            if (result == true)
            {
                this.ViewModel.NuevoArticulo.ImageUrl = Misc.EncodeAsUrlPath(openDialog.FileName);
            }
        }

        /// <summary>
        /// A chosen suggestion is added directly. Otherwise the typed text is treated as a barcode
        /// and matched with CompareBarcode, taking the first match. When nothing matches,
        /// FirstOrDefault gives null, and that null is passed on as it is.
        /// </summary>
        private async void AutoSuggestBoxScan_QuerySubmitted(ModernWpf.Controls.AutoSuggestBox sender, ModernWpf.Controls.AutoSuggestBoxQuerySubmittedEventArgs args) //Submit barcode
        {
            if (args.ChosenSuggestion is Articulo articulo2)
            {//Elección
                await this.ViewModel.AddArticuloToReabastecimientoBasket(articulo2);
            }
            else
            {//Escribir barcode
                // A chosen "no results" string is not an Articulo, so it falls through to this
                // branch and is handled as typed text.
                if (!args.QueryText.NullOrWhitespace())
                {
                    var barcode = args.QueryText;
                    var articulo = this.ViewModel.ArticulosCollection.FirstOrDefault(x => Articulo.CompareBarcode(x.Barcode, barcode));

                    await this.ViewModel.AddArticuloToReabastecimientoBasket(articulo);
                }
            }

            // The box is cleared, the list closed and focus returned so the next barcode scan goes
            // into an empty box.
            sender.Text = string.Empty;
            sender.IsSuggestionListOpen = false;
            AutoSuggestBoxAgregarArticuloReabastecimiento.Focus();
        }

        /// <summary>
        /// Only text the user types triggers a search, so the handler's own changes to the text do
        /// not trigger it again. Blank text closes the list, but the search still runs, returns
        /// nothing, and the no-results message becomes the source.
        /// </summary>
        private void AutoSuggestBoxScan_TextChanged(ModernWpf.Controls.AutoSuggestBox sender, ModernWpf.Controls.AutoSuggestBoxTextChangedEventArgs args)
        {
            if (args.Reason == ModernWpf.Controls.AutoSuggestionBoxTextChangeReason.UserInput)
            {
                if (sender.Text.NullOrWhitespace())
                    sender.IsSuggestionListOpen = false;

                var query = SearchArticulos(sender.Text);

                if (query.Count > 0)
                    sender.ItemsSource = query;
                else
                    sender.ItemsSource = new string[] { "No se encontaron resultados" };
            }
        }

        /// <summary>
        /// The search is a case-insensitive substring match on the name with its barcode, sorted by
        /// that text. For example, "sam" matches any article whose combined name contains "Sam". A
        /// blank query returns an empty list, never null.
        /// </summary>
        public List<Articulo> SearchArticulos(string query)
        {
            List<Articulo> retVal = new List<Articulo>();

            if (!query.NullOrWhitespace())
            {
                retVal = this.ViewModel.ArticulosCollection.Where(x => x.NombreCompletoConBarcode.IndexOf(query, StringComparison.CurrentCultureIgnoreCase) >= 0).OrderBy(x => x.NombreCompletoConBarcode).ToList();
            }

            return retVal;
        }

        /// <summary>
        /// Works the same way as the image picker, but stores the path of the restocking receipt.
        /// </summary>
        private void ButtonOpenLocalFileComprobante_Click(object sender, RoutedEventArgs e)
        {
            var openDialog = new Microsoft.Win32.OpenFileDialog
            {
                Filter = "Imágenes (*.png;*.jpeg;*.gif;*.jpg;*.bmp;*.tiff;*.tif;*.webp;*.avif;*.jfif)|*.png;*.jpeg;*.gif;*.jpg;*.bmp;*.tiff;*.tif;*.webp;*.avif;*.jfif"
                            + "|Todos los archivos (*.*)|*.*"
            };

            var result = openDialog.ShowDialog();

            if (result == true)
            {
                this.ViewModel.NuevoReabastecimiento.RutaComprobante = Misc.EncodeAsUrlPath(openDialog.FileName);
            }
        }

        /// <summary>
        /// OriginalSource is the clicked button, and its DataContext is the restocking line in that
        /// row, which is removed from the basket.
        /// </summary>
        private void ButtonRemoverArticuloReabastecimiento_Click(object sender, RoutedEventArgs e)
        {
            if (e.OriginalSource is Button btn)
            {
                if (btn.DataContext is ReabastecimientoDetalle item)
                {
                    this.ViewModel.NuevoReabastecimiento.Detalles.Remove(item);
                }
            }
        }

        private async void ButtonAceptarReabastecimiento_Click(object sender, RoutedEventArgs e)
        {
            // The button is disabled while the save runs, so a second click cannot start another
            // save in the meantime.
            this.ButtonAceptarReabastecimiento.IsEnabled = false;
            await this.ViewModel.SaveNuevoReabastecimiento();
            this.ButtonAceptarReabastecimiento.IsEnabled = true;
        }

        private async void ButtonCancelarReabastecimiento_Click(object sender, RoutedEventArgs e)
        {
            await this.ViewModel.CancelReabastecimientoActual();
        }

        /// <summary>
        /// A true result from the history dialog makes the article list reload, so changes made
        /// there show here.
        /// </summary>
        private async void AppBarButtonHistorialReabastecimiento_Click(object sender, RoutedEventArgs e)
        {
            if (HistorialReabastecimiento.ShowDialog(this.ViewModel.ArticulosCollection, this.MainWindow.UsuariosCollection) == true)
            {
                await this.ViewModel.LoadArticulosCollection(); //Si el usuario cambió algo en la ventana de Historial de Reabastecimientos
            }
        }

        /// <summary>
        /// Nothing happens without a selection. The dialog works on the first selected article. The
        /// success toast is shown whenever the user confirms, once the update has finished.
        /// </summary>
        private async void CambiarFoto_Click(object sender, RoutedEventArgs e)
        {
            if (ViewModel.SelectedArticulos.Count == 0)
                return;

            var dialog = new RutaFotoArticuloDialog(ViewModel.FirstSelectedArticulo);

            var dialogResult = await dialog.ShowAsync();

            if (dialogResult == ModernWpf.Controls.ContentDialogResult.Primary)
            {
                await Misc.DoWithBusyWindow(this, async () => await ViewModel.UpdateImageUrlSelectedArticulo(dialog.ArticuloImageUrl));
                ToastNotifications.Messages.SuccessExtensions.ShowSuccess(MainWindow.Notifier, "Foto actualizada.");
            }
        }
    }
}
