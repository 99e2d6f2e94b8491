/*
 * Shows two filtered lists of pending work in WPF. The first holds folios whose IsPendiente is
 * true, and the second holds articles whose ExistenciasDebajoMin is true. Both are served through
 * CollectionViewSources taken from the control's XAML resources. Item counts are kept in notifying
 * properties for binding, and the user can regroup either list, jump to the selected item in the
 * Bitacora or Inventario section, and build PDF reports from the current views to save or email.
 * The constructor must run before PrepareAsync, which hooks the views' change events and enables
 * counting.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using Microsoft.Extensions.DependencyInjection;
using POSCelulares_WPF.ContentDialogs;
using POSCelulares_WPF.Interfaces;
using POSCelulares_WPF.Internal;
using POSCelulares_WPF.Models;
using POSCelulares_WPF.Models.Enums;
using POSCelulares_WPF.Reports;
using POSCelulares_WPF.Reports.Pdf;
using POSCelulares_WPF.Windows;
using ToastNotifications.Messages;

namespace POSCelulares_WPF.UserControls
{
    /// <summary>
    /// Lógica de interacción para Pendientes.xaml
    /// </summary>
    public partial class Pendientes : UserControl, INotifyPropertyChanged, IMainMenuItem
    {
        public Pendientes()
        {
            InitializeComponent();
            this.DataContext = this;
            // The resources only exist after InitializeComponent has loaded the XAML, so the
            // lookups must come after it; a missing key or a non-CollectionViewSource value throws
            // here.
            _pendientesBitacoraCvs = (CollectionViewSource)Resources["PendientesBitacoraCVS"];
            _pendientesInventarioCvs = (CollectionViewSource)Resources["PendientesInventarioCVS"];
        }

        /// <summary>
        /// Stays false until PrepareAsync runs, so UpdateCounts does nothing before the view change
        /// handlers are attached.
        /// </summary>
        private bool _prepareComplete;

        private readonly CollectionViewSource _pendientesBitacoraCvs;
        private readonly CollectionViewSource _pendientesInventarioCvs;

        private FolioBitacora _selectedPendienteBitacora;
        /// <summary>
        /// The setter compares by reference and raises PropertyChanged only when a different folio,
        /// or null, is assigned.
        /// </summary>
        public FolioBitacora SelectedPendienteBitacora
        {
            get => _selectedPendienteBitacora;
            set
            {
                if (_selectedPendienteBitacora != value)
                {
                    _selectedPendienteBitacora = value;
                    NotifyPropertyChanged(nameof(SelectedPendienteBitacora));
                }
            }
        }

        /// <summary>
        /// The setter behaves like SelectedPendienteBitacora: it notifies only on a real change,
        /// and null means nothing is selected.
        /// </summary>
        private Articulo _selectedPendienteInventario;
        public Articulo SelectedPendienteInventario
        {
            get => _selectedPendienteInventario;
            set
            {
                if (_selectedPendienteInventario != value)
                {
                    _selectedPendienteInventario = value;
                    NotifyPropertyChanged(nameof(SelectedPendienteInventario));
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        public void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
            => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));

        private int _bitacoraCount;
        /// <summary>
        /// TotalPendientesCount is derived from this value, so both notifications are raised; for
        /// example, going from 3 to 4 with InventarioCount at 2 reports a total change from 5 to 6.
        /// </summary>
        public int BitacoraCount
        {
            get => _bitacoraCount;
            set
            {
                if (value != _bitacoraCount)
                {
                    _bitacoraCount = value;
                    NotifyPropertyChanged();
                    NotifyPropertyChanged(nameof(TotalPendientesCount));
                }
            }
        }

        private int _inventarioCount;
        /// <summary>
        /// This setter mirrors BitacoraCount and also re-announces TotalPendientesCount, because
        /// that property has no backing field of its own.
        /// </summary>
        public int InventarioCount
        {
            get => _inventarioCount;
            set
            {
                if (value != _inventarioCount)
                {
                    _inventarioCount = value;
                    NotifyPropertyChanged();
                    NotifyPropertyChanged(nameof(TotalPendientesCount));
                }
            }
        }

        public int TotalPendientesCount => BitacoraCount + InventarioCount;

        /// <summary>
        /// Reads Login.BitacoraEnabled on every get, but this class never raises a change
        /// notification for it.
        /// </summary>
        public bool CurrentUserHasBitacoraPermission => Login.BitacoraEnabled;

        public MainWindow MainWindow { get; set; }
        
        #region IMainMenuItem

        public bool CanGoBack { get; set; }

        public string DisplayName => "Pendientes";

        public string Glyph => "\xE8FD";

        /// <summary>
        /// Callers must not invoke this; it always throws NotSupportedException.
        /// </summary>
        public Task GoBack()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Key presses are ignored, and the returned task is already completed.
        /// </summary>
        public Task OnKeyDown(Key key)
        {
            return Task.CompletedTask;
        }

        public Task PrepareAsync()
        {
            // The handlers are attached before the flag is set, and counting then runs once, so
            // the counts start correct and follow later changes to the filtered views.
            _pendientesBitacoraCvs.View.CollectionChanged += View_CollectionChanged;
            _pendientesInventarioCvs.View.CollectionChanged += View_CollectionChanged;
            _prepareComplete = true;
            UpdateCounts();
            return Task.CompletedTask;
        }

        private void RefreshCollectionCount(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            UpdateCounts();
        }

        private void UpdateCounts()
        {
            // Any call made before PrepareAsync leaves both counts at their current values.
            if (_prepareComplete)
            {
                CountPendientesBitacora();
                CountPendientesInventario();
            }
        }

        private void CountPendientesBitacora()
        {
            var view = _pendientesBitacoraCvs.View;
            // Enumerating the view counts only the items the filter accepted, not the whole
            // source; a null view yields 0.
            BitacoraCount = view?.Cast<object>().Count() ?? 0;
        }

        private void CountPendientesInventario()
        {
            var view = _pendientesInventarioCvs.View;
            // The count follows the same rule as for the folios: only accepted articles are
            // counted, and a null view yields 0.
            InventarioCount = view?.Cast<object>().Count() ?? 0;
        }

        private void View_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            UpdateCounts();
        }

        #endregion

        #region
        private async void MenuItemVerEnBitacora_Click(object sender, RoutedEventArgs e)
        {
            // Si hay un folio seleccionado en la lista de pendientes, ir a bitácora, mostrar y hacer scroll a dicho folio
            if (SelectedPendienteBitacora != null)
            {
                // The folio is handed to Bitacora before navigation starts.
                MainWindow.Bitacora.MostrarFolioBitacora(SelectedPendienteBitacora.Folio);
                await MainWindow.Navigate(MainWindow.Bitacora);
            }
        }

        private async void MenuItemVerEnInventario_Click(object sender, RoutedEventArgs e)
        {
            // Si hay un artículo seleccionado en la lista de pendientes, ir a inventario y mostrar dicho artículo
            if (SelectedPendienteInventario != null)
            {
                // The selected Articulo instance itself is handed to Inventario before navigation.
                MainWindow.Inventario.MostrarArticulo(SelectedPendienteInventario);
                await MainWindow.Navigate(MainWindow.Inventario);
            }
        }

        private void MenuItemBitacoraAgruparPor_Click(object sender, RoutedEventArgs e)
        {
            // Agrupar por valor
            var propiedadAAgrupar = ((MenuItem)sender).Tag.ToString();
            ((PropertyGroupDescription)_pendientesBitacoraCvs.GroupDescriptions[0]).PropertyName = propiedadAAgrupar;
            // For example, a Tag of "RequiereRefaccion" sorts descending, so groups with true come
            // before false; any other property sorts ascending.
            ListSortDirection sortDirection = propiedadAAgrupar == nameof(FolioBitacora.RequiereRefaccion) ?
                ListSortDirection.Descending : ListSortDirection.Ascending;
            _pendientesBitacoraCvs.SortDescriptions.RemoveAt(0);
            _pendientesBitacoraCvs.SortDescriptions.Insert(0, new SortDescription(propiedadAAgrupar, sortDirection));
        }

        private void MenuItemInventarioAgruparPor_Click(object sender, RoutedEventArgs e)
        {
            // Agrupar por valor
            var propiedadAAgrupar = ((MenuItem)sender).Tag.ToString();
            ((PropertyGroupDescription)_pendientesInventarioCvs.GroupDescriptions[0]).PropertyName = propiedadAAgrupar;
            // Only the first sort entry is swapped, so any later sort descriptions still order the
            // items within each group.
            _pendientesInventarioCvs.SortDescriptions.RemoveAt(0);
            _pendientesInventarioCvs.SortDescriptions.Insert(0, new SortDescription(propiedadAAgrupar, ListSortDirection.Ascending));
        }

        #endregion

        #region Reportes

        private async void MenuItemGuardarReporte_Click(object sender, RoutedEventArgs e)
        {
            // The flyout is closed before the busy window appears; any exception from building or
            // exporting the report is shown in FeedbackWindow instead of escaping the async void
            // handler.
            AppBarButtonGenerarReporte.Flyout.Hide();
            await Misc.DoWithBusyWindow(this, async () =>
            {
                try
                {
                    var report = GenerarReporteActual();
                    var path = await ReportHelper.ExportReportToPdfFile(report);
                    // The path is null when the user cancelled the save dialog; otherwise it is
                    // opened with the shell's default handler for the file.
                    if (path != null)
                    {
                        Process.Start(path);
                    }
                }
                catch (Exception ex)
                {
                    FeedbackWindow.MostrarError(MainWindow, ex);
                }
            });
        }

        private async void MenuItemEnviarReporte_Click(object sender, RoutedEventArgs e)
        {
            AppBarButtonGenerarReporte.Flyout.Hide();
            await Misc.DoWithBusyWindow(this, async () =>
            {
                try
                {
                    // The mail result is passed to ReportHelper, which reports it against
                    // MainWindow.
                    await ReportHelper.ShowMailResultAsync(await EnviarReporteGlobalPorEmail(), MainWindow);
                }
                catch (Exception ex)
                {
                    FeedbackWindow.MostrarError(MainWindow, ex);
                }
            });
        }


        public async Task EnviarReporteGlobalAuto()
        {
            // The body runs on the UI thread through the Dispatcher, so callers on other threads
            // can use this method. The Task returned by the async lambda is what gets awaited.
            await Dispatcher.Invoke(async () =>
            {
                try
                {
                    var result = await EnviarReporteGlobalPorEmail();
                    switch (result)
                    {
                        // Only these three results produce a toast; any other MailResult ends
                        // silently.
                        case MailResult.OK:
                            MainWindow.Notifier.ShowSuccess("Reporte de Pendientes enviado correctamente.");
                            break;
                        case MailResult.EmptyAddress:
                        case MailResult.WrongAddress:
                            MainWindow.Notifier.ShowError("No se pudo enviar el reporte de Pendientes. Comprueba que las direcciones email configuradas sean correctas.");
                            break;
                        default:
                            break;
                    }
                }
                catch (Exception ex)
                {
                    FeedbackWindow.MostrarError(MainWindow, ex);
                }
            }).ConfigureAwait(false);
        }

        private async Task<MailResult> EnviarReporteGlobalPorEmail()
        {
            // The raw setting string is passed through unparsed.
            var emailsString = App.Current.TallerSettings.ReadString("MailReportsTo");
            // Always the combined report, whichever tab is selected.
            var report = GenerarReporteGlobal(new ReportPendientesPdf());
            return await ReportHelper.SendReportToEmailAsync(report, emailsString);
        }

        /// <summary>
        /// Tab index 0 gives the Bitacora report and index 1 the Inventario report. Any other
        /// index, including -1 when no tab is selected, falls back to the combined report.
        /// </summary>
        private BaseReport GenerarReporteActual() => TabControlPendientes.SelectedIndex switch
        {
            _ when TabControlPendientes.SelectedIndex == 0 => GenerarReporteBitacora(),
            _ when TabControlPendientes.SelectedIndex == 1 => GenerarReporteInventario(),
            _ => GenerarReporteGlobal(new ReportPendientesPdf())
        };

        public ReportPendientesPdf GenerarReporteGlobal(ReportPendientesPdf reportPendientes)
        {
            // Cast is deferred, so these sequences read the views' current filter and sort at the
            // moment they are enumerated, not here.
            var foliosPendientes = _pendientesBitacoraCvs.View.Cast<FolioBitacora>();
            var articulosPendientes = _pendientesInventarioCvs.View.Cast<Articulo>();
            reportPendientes.ReportData.FoliosPendientes = foliosPendientes;
            reportPendientes.ReportData.ArticulosPendientes = articulosPendientes;
            // Both data properties are assigned before LoadReportData is called on the report.
            reportPendientes.LoadReportData();
            return reportPendientes;
        }

        public ReportPendientesBitacoraPdf GenerarReporteBitacora(ReportPendientesBitacoraPdf reportPendientesBitacora)
        {
            var foliosPendientes = _pendientesBitacoraCvs.View.Cast<FolioBitacora>();
            reportPendientesBitacora.ReportData.Folios = foliosPendientes;
            reportPendientesBitacora.LoadReportData();
            return reportPendientesBitacora;
        }

        private ReportPendientesBitacoraPdf GenerarReporteBitacora()
        {
            var reportPendientesBitacora = new ReportPendientesBitacoraPdf();
            // The report's "Agrupar por" parameter gets the property the list is currently grouped
            // by.
            reportPendientesBitacora.GetParameter("Agrupar por").Value = ((PropertyGroupDescription)_pendientesBitacoraCvs.GroupDescriptions[0]).PropertyName;

            return GenerarReporteBitacora(reportPendientesBitacora);
        }

        public ReportPendientesInventarioPdf GenerarReporteInventario(ReportPendientesInventarioPdf reportPendientes)
        {
            var articulosPendientes = _pendientesInventarioCvs.View.Cast<Articulo>();
            reportPendientes.ReportData.Articulos = articulosPendientes;
            reportPendientes.LoadReportData();
            return reportPendientes;
        }

        public ReportPendientesInventarioPdf GenerarReporteInventario()
        {
            var reportPendientesIventario = new ReportPendientesInventarioPdf();
            // The same grouping property is recorded for the Inventario list, so the report
            // matches what is on screen.
            reportPendientesIventario.GetParameter("Agrupar por").Value = ((PropertyGroupDescription)_pendientesInventarioCvs.GroupDescriptions[0]).PropertyName;

            return GenerarReporteInventario(reportPendientesIventario);
        }

        #endregion

        private void FilterPendientesFoliosBitacora(object sender, FilterEventArgs e)
        {
            // The view calls this for each source item; the direct cast throws if an item is not a
            // FolioBitacora.
            var folio = (FolioBitacora)e.Item;
            e.Accepted = folio.IsPendiente;
        }

        private void FilterPendientesInventario(object sender, FilterEventArgs e)
        {
            var articulo = (Articulo)e.Item;
            // Only articles whose ExistenciasDebajoMin is true stay in the Inventario view and its
            // count.
            e.Accepted = articulo.ExistenciasDebajoMin;
        }

        private void AppBarButtonHelp_Click(object sender, RoutedEventArgs e)
        {
            // Opens the fixed help address with the shell's default handler.
            Process.Start("https://youtu.be/xxH7Ts_UO_8");
        }

        private void TabControl_Loaded(object sender, RoutedEventArgs e)
        {
            TabControl control = (TabControl)sender;
            // Selects the first visible tab. If every tab is hidden, the selection becomes null,
            // and GenerarReporteActual then falls to its combined-report branch.
            control.SelectedItem = control.Items.OfType<TabItem>()
                .FirstOrDefault(tab => tab.Visibility == Visibility.Visible);
        }
    }
}
