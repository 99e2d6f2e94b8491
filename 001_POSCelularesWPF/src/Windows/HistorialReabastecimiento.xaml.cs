/*
 * A modal window lists every restock record fetched from App.PriveNiaApi. Each detail line is
 * linked to an article in the caller-supplied inventory by barcode, and each record to the user
 * who registered it. Inventario and Usuarios must be set, as the static ShowDialog does, before
 * Window_Loaded calls Load, which clears and refills the bound collection. Reverting a record
 * calls the API, reloads on success and sets a flag; Window_Closing returns that flag as
 * DialogResult so the caller can refresh its inventory. Each row can also open its stored receipt
 * file or export a PDF report and open that.
 */
using CSharpFunctionalExtensions;
using ModernWpf.Controls;
using POSCelulares_WPF.ContentDialogs;
using POSCelulares_WPF.Internal;
using POSCelulares_WPF.Models;
using POSCelulares_WPF.Reports;
using POSCelulares_WPF.Reports.Pdf;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;

namespace POSCelulares_WPF.Windows
{
    /// <summary>
    /// Lógica de interacción para HistorialReabastecimiento.xaml
    /// </summary>
    public partial class HistorialReabastecimiento : Window
    {
        public HistorialReabastecimiento()
        {
            // The collection is created here and never replaced in this window, so bindings
            // through DataContext = this keep the same instance that Load clears and refills.
            ReabastecimientosCollection = new ObservableCollection<Reabastecimiento>();

            InitializeComponent();

            DataContext = this;
        }

        /// <summary>
        /// The return value is true only if a reversal succeeded while the window was open, because
        /// Window_Closing copies _inventarioNeedsRefresh into DialogResult.
        /// </summary>
        public static bool? ShowDialog(IEnumerable<Articulo> inventario, IEnumerable<Usuario> usuarios)
        {
            var window = new HistorialReabastecimiento
            {
                Owner = App.Current.CurrentActiveWindow,
                Inventario = inventario,
                Usuarios = usuarios,
            };

            return window.ShowDialog();
        }

        #region PROPERTIES

        public ObservableCollection<Reabastecimiento> ReabastecimientosCollection { get; set; }

        public IEnumerable<Articulo> Inventario { get; set; }
        public IEnumerable<Usuario> Usuarios { get; set; }

        /// <summary>
        /// Set once a reversal succeeds and never cleared afterwards.
        /// </summary>
        private bool _inventarioNeedsRefresh = false;

        #endregion

        #region WINDOW EVENTS

        private async void Window_Loaded(object sender, RoutedEventArgs e)
        {
            await Misc.DoWithBusyWindow(this, async delegate
            {
                await Load();
            });
        }

        private async Task Load()
        {
            IEnumerable<Reabastecimiento> reabastecimientos = await App.PriveNiaApi.Reabastecimiento.GetAll();

            // Clearing first makes a reload after a reversal replace the list instead of appending
            // duplicate records.
            ReabastecimientosCollection.Clear();

            foreach (var reabastecimiento in reabastecimientos)
            {
                foreach (var detalle in reabastecimiento.Detalles)
                {
                    // Matching is delegated to Articulo.CompareBarcode; the first match wins, and
                    // a barcode with no match yields FirstOrDefault's default.
                    detalle.Articulo = Inventario.Where(x => Articulo.CompareBarcode(x.Barcode, detalle.BarcodeArticulo)).FirstOrDefault();
                }

                // An unknown RegistradoPorId likewise leaves RegistradoPor at the default value.
                reabastecimiento.RegistradoPor = Usuarios.Where(x => x.Id == reabastecimiento.RegistradoPorId).FirstOrDefault();
                
                ReabastecimientosCollection.Add(reabastecimiento);
            }
        }

        private async void MenuItemRevertir_Click(object sender, RoutedEventArgs e)
        {
            if (sender is MenuItem menuItem && menuItem.DataContext is Reabastecimiento selectedReabastecimiento)
            {
                var messageDialog = new MessageDialog
                {
                    Owner = this,
                };

                var result = await messageDialog.ShowQuestion("¿Seguro que quieres continuar?", $"Si reviertes este reabastecimiento (#{selectedReabastecimiento.Id}), también se eliminará su salida correspondiente en caso de que exista.", "Sí, revertir", "No");

                // Only the primary "Sí, revertir" button continues; "No" or closing the dialog
                // returns without calling the API.
                if (result != ContentDialogResult.Primary)
                {
                    return;
                }

                // Declared outside the delegate so the outcome can be checked after
                // DoWithBusyWindow finishes; it stays null if the call never assigns it.
                Result? reverseResult = null;

                await Misc.DoWithBusyWindow(this, async delegate
                {
                    reverseResult = await App.PriveNiaApi.Reabastecimiento.Reverse(selectedReabastecimiento);

                    if (reverseResult?.IsSuccess == true)
                    {
                        _inventarioNeedsRefresh = true;
                        // The reload fetches all records again from the API so the list reflects
                        // the reversal.
                        await Load();
                    }
                });

                if (reverseResult.HasValue && reverseResult.Value.IsFailure)
                {
                    // Only the error code "NegativeStock", matched ordinally and with case,
                    // produces a message; other failures show nothing here.
                    if (reverseResult.Value.Error.Equals("NegativeStock", StringComparison.Ordinal))
                    {
                        await new MessageDialog { Owner = this }.ShowError("No se puede revertir", "No es posible revertir este reabastecimiento porque ya no hay suficientes existencias (quedarían en negativo).");
                    }
                }
            }
        }

        private void ButtonAbrirComprobante_Click(object sender, RoutedEventArgs e)
        {
            if (sender is Button button && button.DataContext is Reabastecimiento reabastecimiento)
            {
                try
                {
                    // A record with a blank receipt path does nothing.
                    if (Misc.NullOrWhitespace(reabastecimiento.RutaComprobante))
                    {
                        return;
                    }

                    // Process.Start with a file path opens the file with its associated program; a
                    // Win32Exception, such as for a missing file, is reported in a message box.
                    System.Diagnostics.Process.Start(reabastecimiento.RutaComprobante);
                }
                catch (System.ComponentModel.Win32Exception)
                {
                    MessageBox.Show(this, "No se puede abrir el comprobante.", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                }
            }
        }

        #endregion

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            // Closing by any means reports whether any reversal succeeded, and that becomes
            // ShowDialog's return value.
            DialogResult = _inventarioNeedsRefresh;
        }

        private async void ButtonGenerarReporte_Click(object sender, RoutedEventArgs e)
        {
            if (sender is Button button && button.DataContext is Reabastecimiento reabastecimiento)
            {
                // The nested initializer assigns into the existing ReportData object rather than
                // creating a new one, and LoadReportData runs before the export.
                var report = new ReportReabastecimientoPdf
                {
                    ReportData =
                    {
                        Reabastecimiento = reabastecimiento
                    }
                };

                report.LoadReportData();

                string filePath = await ReportHelper.ExportReportToPdfFile(report);

                // A blank path from the export is skipped, so nothing is opened.
                if (!Misc.NullOrWhitespace(filePath))
                {
                    System.Diagnostics.Process.Start(filePath);
                }
            }
        }
    }
}
