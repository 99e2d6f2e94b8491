/*
 * Lets the user pick a report, set its parameters, and save or mail it. PrepareAsync fills the
 * list once with one instance of each concrete BaseReport type found by reflection, sorted by
 * category and then by title. Saving (button or F12) and sending both check the report, then
 * LoadReportData fills its data: from other screens' collections, or from the API for the whole
 * days in its date parameters. The report is then exported to xlsx or pdf and opened, or mailed to
 * MailReportsTo. Choosing the restock report loads the restock list once, and that report needs
 * one restock selected. Both actions run under MainWindow.DoWhileBusyAsync and send any exception
 * to FeedbackWindow.MostrarError.
 */
using POSCelulares_WPF.ContentDialogs;
using POSCelulares_WPF.Interfaces;
using POSCelulares_WPF.Internal;
using POSCelulares_WPF.Models;
using POSCelulares_WPF.Reports;
using POSCelulares_WPF.Reports.Pdf;
using POSCelulares_WPF.Windows;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using UserControl = System.Windows.Controls.UserControl;

namespace POSCelulares_WPF.UserControls;

/// <summary>
/// Lógica de interacción para Reportes.xaml: lista los reportes por categoría, edita sus
/// parámetros y los guarda o envía por correo.
/// </summary>
public partial class Reportes : UserControl, INotifyPropertyChanged, IMainMenuItem
{
    private BaseReport _selectedReport;
    private Reabastecimiento _selectedReabastecimiento;

    public Reportes()
    {
        // Set before InitializeComponent so the list's CollectionViewSource finds the collection.
        DataContext = this;
        InitializeComponent();
    }

    public event PropertyChangedEventHandler PropertyChanged;
    /// <summary>
    /// CallerMemberName fills in the calling property's name when no name is passed.
    /// </summary>
    public void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
        => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));

    /// <summary>
    /// One instance of each report; the instance keeps the parameters the user edits.
    /// </summary>
    public ObservableCollection<BaseReport> ReportesCollection { get; } = new ObservableCollection<BaseReport>();

    public ObservableCollection<Reabastecimiento> ReabastecimientosCollection { get; } = new ObservableCollection<Reabastecimiento>();

    public BaseReport SelectedReport
    {
        get => _selectedReport;
        set
        {
            // The three flags derive from the selection, so each one is raised whenever it
            // changes.
            if (_selectedReport != value)
            {
                _selectedReport = value;
                NotifyPropertyChanged();
                NotifyPropertyChanged(nameof(IsReportSelected));
                NotifyPropertyChanged(nameof(IsNoReportSelected));
                NotifyPropertyChanged(nameof(IsReabastecimientoReport));
            }
        }
    }

    public bool IsReportSelected => SelectedReport != null;

    public bool IsNoReportSelected => SelectedReport == null;

    /// <summary>
    /// The restock report covers one restock, which the user picks from a list instead of a
    /// date range.
    /// </summary>
    public bool IsReabastecimientoReport => SelectedReport is ReportReabastecimientoPdf;

    public Reabastecimiento SelectedReabastecimiento
    {
        get => _selectedReabastecimiento;
        set
        {
            if (_selectedReabastecimiento != value)
            {
                _selectedReabastecimiento = value;
                NotifyPropertyChanged();
            }
        }
    }

    #region IMainMenuItem

    public MainWindow MainWindow { get; set; }

    public bool CanGoBack { get; set; }

    public string DisplayName => "Reportes";

    public string Glyph => "\uE9F9";

    public Task GoBack() => Task.CompletedTask;

    public Task OnKeyDown(Key key)
    {
        if (key == Key.F12)
        {
            // Only F12 is handled, and it goes through the save button's click.
            Misc.PerformClick(AppBarButtonGuardarReporte);
        }

        return Task.CompletedTask;
    }

    public Task PrepareAsync()
    {
        // Reports are created only once, so each instance and the parameters edited in it stay
        // across visits to this screen.
        if (ReportesCollection.Count == 0)
        {
            // Every report class in the application, so a new report joins the list by itself.
            var reportes = typeof(BaseReport).Assembly.GetTypes()
                .Where(x => x.IsClass && !x.IsAbstract && typeof(BaseReport).IsAssignableFrom(x))
                .Select(x => (BaseReport)Activator.CreateInstance(x))
                .OrderBy(x => x.Category)
                .ThenBy(x => x.UserTitle);

            // Activator.CreateInstance needs a public parameterless constructor on each report
            // class. Classes that derive from another concrete report are also included.
            foreach (var reporte in reportes)
            {
                ReportesCollection.Add(reporte);
            }
        }

        return Task.CompletedTask;
    }

    #endregion

    private async void ListBoxReportes_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        // Loads only while the list is empty, so the restocks are fetched the first time this
        // report is chosen. Errors are shown without closing the screen.
        if (ListBoxReportes.SelectedItem is ReportReabastecimientoPdf && ReabastecimientosCollection.Count == 0)
        {
            await MainWindow.DoWhileBusyAsync(async () =>
            {
                try
                {
                    await LoadReabastecimientos();
                }
                catch (Exception ex)
                {
                    FeedbackWindow.MostrarError(MainWindow, ex);
                }
            });
        }
    }

    private async Task LoadReabastecimientos()
    {
        // Newest restock first.
        var reabastecimientos = await App.PriveNiaApi.Reabastecimiento.GetAll();
        var inventario = MainWindow.Inventario.ViewModel.ArticulosCollection;

        ReabastecimientosCollection.Clear();
        // Linked as the restock history does: articles by barcode, the user by id.
        foreach (var reabastecimiento in reabastecimientos.OrderByDescending(x => x.FechaHora))
        {
            foreach (var detalle in reabastecimiento.Detalles)
            {
                // Unlike SetEntradaProperties, this sets Articulo to null when no article matches
                // the barcode.
                detalle.Articulo = inventario.FirstOrDefault(x => Articulo.CompareBarcode(x.Barcode, detalle.BarcodeArticulo));
            }

            // RegistradoPor is set to null when the id matches no user.
            reabastecimiento.RegistradoPor = MainWindow.UsuariosCollection.FirstOrDefault(x => x.Id == reabastecimiento.RegistradoPorId);

            ReabastecimientosCollection.Add(reabastecimiento);
        }
    }

    private async void AppBarButtonGuardarReporte_Click(object sender, RoutedEventArgs e)
    {
        var report = SelectedReport;
        // The restock check runs before the busy window, so its dialog is not hidden under it.
        if (report == null || !await IsReportReady(report))
        {
            return;
        }

        await MainWindow.DoWhileBusyAsync(async () =>
        {
            try
            {
                await LoadReportData(report);

                // An extension of "xlsx" gives an Excel file; any other value gives a PDF.
                var path = report.FileExtension == "xlsx"
                    ? await ReportHelper.ExportReportToExcelFile(report)
                    : await ReportHelper.ExportReportToPdfFile(report);

                // The path is null when the user cancelled the save dialog.
                if (path != null)
                {
                    // Opens the saved file with Process.Start.
                    Process.Start(path);
                }
            }
            catch (Exception ex)
            {
                FeedbackWindow.MostrarError(MainWindow, ex);
            }
        });
    }

    private async void AppBarButtonEnviarReporte_Click(object sender, RoutedEventArgs e)
    {
        var report = SelectedReport;
        if (report == null || !await IsReportReady(report))
        {
            return;
        }

        await MainWindow.DoWhileBusyAsync(async () =>
        {
            try
            {
                await LoadReportData(report);

                // MailReportsTo is passed on as a single string.
                var emailsString = App.Current.TallerSettings.ReadString("MailReportsTo");
                await ReportHelper.ShowMailResultAsync(await ReportHelper.SendReportToEmailAsync(report, emailsString), MainWindow);
            }
            catch (Exception ex)
            {
                FeedbackWindow.MostrarError(MainWindow, ex);
            }
        });
    }

    private async Task<bool> IsReportReady(BaseReport report)
    {
        // Only the restock report needs a selection; every other report is ready at once.
        if (report is ReportReabastecimientoPdf && SelectedReabastecimiento == null)
        {
            await new MessageDialog().ShowError("Elige un reabastecimiento", "Este reporte muestra un solo reabastecimiento; elige uno de la lista.");
            return false;
        }

        return true;
    }

    /// <summary>
    /// Fills the data the report reads (the reports fetch nothing themselves) and loads it.
    /// </summary>
    private async Task LoadReportData(BaseReport report)
    {
        // The number editor writes a double back into the parameter.
        foreach (var parameter in report.Parameters.Where(x => x.DataType == ReportDataParameter.IntDataType && x.Value is double))
        {
            // Convert.ToInt32 rounds to the nearest integer, with halves going to the even one:
            // 2.5 becomes 2 and 3.5 becomes 4.
            parameter.Value = Convert.ToInt32(parameter.Value);
        }

        // These reports use what the Bitácora and Inventario screens have already loaded, not
        // fresh data.
        var folios = MainWindow.Bitacora.ViewModel.FolioBitacoraCollection;
        var articulos = MainWindow.Inventario.ViewModel.ArticulosCollection;

        switch (report)
        {
            // The pending-items reports take what the Pendientes screen lists; these calls load
            // the report too.
            case ReportPendientesPdf pendientes:
                // return instead of break, so LoadReportData at the end is not called a second
                // time.
                MainWindow.Pendientes.GenerarReporteGlobal(pendientes);
                return;
            case ReportPendientesBitacoraPdf pendientesBitacora:
                MainWindow.Pendientes.GenerarReporteBitacora(pendientesBitacora);
                return;
            case ReportPendientesInventarioPdf pendientesInventario:
                MainWindow.Pendientes.GenerarReporteInventario(pendientesInventario);
                return;

            case ReportReabastecimientoPdf reabastecimiento:
                // IsReportReady has already made sure a restock is selected.
                reabastecimiento.ReportData.Reabastecimiento = SelectedReabastecimiento;
                break;

            // The Bitácora reports filter the folios to the chosen dates themselves.
            case BaseReport<ReportDataBitacora> bitacora:
                bitacora.ReportData.Folios = folios;
                break;
            case BaseReport<ReportDataBitacoraPorEstado> bitacoraPorEstado:
                bitacoraPorEstado.ReportData.Folios = folios;
                break;
            case BaseReport<ReportDataPopularidadBitacora> popularidadBitacora:
                popularidadBitacora.ReportData.Folios = folios;
                break;

            case BaseReport<ReportDataInventario> inventario:
                inventario.ReportData.Inventario = articulos;
                break;
            case BaseReport<ReportDataCapitalInventario> capitalInventario:
                capitalInventario.ReportData.Inventario = articulos;
                break;
            case BaseReport<ReportDataPopularidadInventario> popularidadInventario:
                // The popularity report needs both the sales in the date range and the current
                // inventory.
                popularidadInventario.ReportData.Ventas = await GetVentas(report);
                popularidadInventario.ReportData.Inventario = articulos;
                break;
            case BaseReport<ReportDataVentasInventario> ventasInventario:
                ventasInventario.ReportData.Ventas = await GetVentas(report);
                break;

            // Both the PDF and the Excel report.
            case BaseReport<ReportDataEntradasSalidas> entradasSalidas:
                entradasSalidas.ReportData.Entradas = await GetEntradas(report);
                entradasSalidas.ReportData.Salidas = await GetSalidas(report);
                break;
            case BaseReport<ReportDataIngresosPorTipo> ingresosPorTipo:
                ingresosPorTipo.ReportData.Entradas = await GetEntradas(report);
                break;
            case BaseReport<ReportDataEgresosPorCategoria> egresosPorCategoria:
                egresosPorCategoria.ReportData.Salidas = await GetSalidas(report);
                break;
        }

        // A report that matches no case still gets LoadReportData with whatever its data already
        // holds.
        report.LoadReportData();
    }

    /// <summary>
    /// The report's date range as whole days: from the start of the first day to the end of the
    /// last one.
    /// </summary>
    private static (DateTimeOffset inicio, DateTimeOffset fin) GetIntervalo(BaseReport report)
    {
        // The parameter names must match the report's own exactly. A range from day 3 at 14:00 to
        // day 5 becomes day 3 00:00 through day 5 23:59:59.9999999, so both end days are fully
        // covered.
        var inicio = report.GetParameterValue<DateTime>("Fecha inicial").Date;
        var fin = report.GetParameterValue<DateTime>("Fecha final").Date.AddDays(1).AddTicks(-1);

        return (new DateTimeOffset(inicio), new DateTimeOffset(fin));
    }

    private async Task<List<Entrada>> GetEntradas(BaseReport report)
    {
        var (inicio, fin) = GetIntervalo(report);
        // Copied to a List so that ForEach can link each entry.
        var entradas = (await App.PriveNiaApi.Entradas.GetByDate(inicio, fin)).ToList();

        // Links user, client, articles and folios as the cash register does.
        entradas.ForEach(MainWindow.CorteCaja.SetEntradaProperties);

        return entradas;
    }

    private async Task<List<Salida>> GetSalidas(BaseReport report)
    {
        var (inicio, fin) = GetIntervalo(report);
        var salidas = (await App.PriveNiaApi.Salidas.GetByDate(inicio, fin)).ToList();

        // Links user and category as the cash register does.
        salidas.ForEach(MainWindow.CorteCaja.SetSalidaProperties);

        return salidas;
    }

    private async Task<List<VentaArticulo>> GetVentas(BaseReport report)
    {
        var (inicio, fin) = GetIntervalo(report);

        // Sales are returned as the API gives them, without linking.
        return (await App.PriveNiaApi.Entradas.GetVentas(inicio, fin)).ToList();
    }
}
