/*
 * Builds a PDF report of expenses (salidas) over a date range, grouped by category, as a pie chart
 * and a detail table. LoadReportData reads the two date parameters and folds the Salidas the
 * caller has already loaded into per-category totals in TotalesCategoria, sorted largest first.
 * AddContents then writes a shaded header box, the chart and the detail table, in that order. The
 * chart and the table both read that one list, so LoadReportData must run before rendering. The
 * overload that takes dates writes them into the named parameters and then delegates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MigraDoc.DocumentObjectModel;
using MigraDoc.DocumentObjectModel.Shapes.Charts;
using MigraDoc.DocumentObjectModel.Tables;
using POSCelulares_WPF.Extensions;

namespace POSCelulares_WPF.Reports.Pdf;

public class ReportEgresosPorCategoriaPdf : BaseReportPdf<ReportDataEgresosPorCategoria>
{
    public override ReportDataEgresosPorCategoria ReportData { get; }

    public override string UserTitle => "REPORTE DE EGRESOS POR CATEGORÍA";
    public override string UserDescription => "Presenta una gráfica de los egresos generados entre dos fechas, desglosadas por su categoría asignada.";
    public override string Category => CategoryCorteDeCaja;

    public ReportEgresosPorCategoriaPdf() : base()
    {
        ReportData = new ReportDataEgresosPorCategoria();
        // Only the start is given here, so by default the range begins 30 days before today.
        AddDateIntervalParameters(fechaInicial: DateTime.Today.AddDays(-30));
    }

    /// <summary>
    /// Stores the dates under the same parameter names that LoadReportData reads back, so both
    /// sides must be renamed together.
    /// </summary>
    public void LoadReportData(DateTime fechaInicial, DateTime fechaFinal)
    {
        GetParameter("Fecha inicial").Value = fechaInicial;
        GetParameter("Fecha final").Value = fechaFinal;

        LoadReportData();
    }

    public override void LoadReportData()
    {
        // The caller fills Salidas beforehand, which the category totals below are computed from;
        // the base call only stamps the shop name.
        base.LoadReportData();

        var fechaInicial = this.GetParameterValue<DateTime>("Fecha inicial");
        var fechaFinal = this.GetParameterValue<DateTime>("Fecha final");

        // Report data
        ReportData.Fecha = fechaInicial;
        ReportData.FechaFinal = fechaFinal;

        // Cleared first so that reloading rebuilds the totals instead of appending a second set
        // after the old one.
        ReportData.TotalesCategoria.Clear();

        // Each distinct category gets the sum of the salidas whose CategoriaId matches its Id. For
        // example, two salidas sharing category A for 100 and 50 and one without a category for 20
        // give A = 150 and Sin categoría = 20.
        foreach (var categoria in ReportData.Salidas.Select(x => x.Categoria).Distinct())
        {
            var total = ReportData.Salidas
                .Where(x => x.CategoriaId == categoria?.Id)
                .Sum(x => x.Total);

            ReportData.TotalesCategoria.Add(new KeyValuePair<string, decimal>(categoria?.Descripcion ?? "Sin categoría", total));
        }

        // Sorted by amount, descending, so the chart slices and the detail rows both run from the
        // largest category to the smallest.
        ReportData.TotalesCategoria = ReportData.TotalesCategoria
            .OrderByDescending(x => x.Value)
            .ToList();
    }

    protected override void AddContents(Section section)
    {
        AddReportInfo(section);
        AddChart(section);
        AddSummary(section);
    }

    private void AddReportInfo(Section section)
    {
        var table = section.AddTable();

        table.Shading.Color = new Color(243, 243, 243);
        table.Rows.LeftIndent = 0;
        table.LeftPadding = ReportHelper.Size.TableCellPadding;
        table.TopPadding = ReportHelper.Size.TableCellPadding;
        table.RightPadding = ReportHelper.Size.TableCellPadding;
        table.BottomPadding = ReportHelper.Size.TableCellPadding;
        table.AddColumn(ReportHelper.Size.GetWidth(section));
        table.AddRow();

        var cell = table.Rows[0].Cells[0];
        var paragraphTitle = cell.AddParagraph();
        paragraphTitle.Style = "Emphasis";
        paragraphTitle.AddText(UserTitle);

        var paragraphDate = cell.AddParagraph();
        // Shows "start - end" when the data is an interval, otherwise only the start date in long
        // format.
        string date = ReportData.IsInterval() ? $"{ReportData.Fecha.ToLongDateString()} - {ReportData.FechaFinal?.ToLongDateString()}" : ReportData.Fecha.ToLongDateString() ?? "";
        paragraphDate.AddFormattedText(date, TextFormat.Bold);
    }

    private void AddChart(Section section)
    {
        var totalesCategoria = new Dictionary<string, double>();

        foreach (var totalCategoria in ReportData.TotalesCategoria)
        {
            // Goes through TryAddEgreso, which leaves out zero totals and merges entries whose
            // labels collide.
            TryAddEgreso(totalesCategoria, totalCategoria.Key, totalCategoria.Value);
        }

        if (totalesCategoria.Count == 0) return; // Do not add if there isn't data

        var chart = new Chart(ChartType.PieExploded2D)
        {
            Width = ReportHelper.Size.GetWidth(section),
            Height = Unit.FromCentimeter(15)
        };

        var series = chart.SeriesCollection.AddSeries();
        // Values and Keys come from the same dictionary and enumerate in matching order, so slice
        // i lines up with legend label i.
        series.Add(totalesCategoria.Values.ToArray());

        var xSeries = chart.XValues.AddXSeries();
        xSeries.Add(totalesCategoria.Keys.ToArray());

        chart.RightArea.AddLegend();
        // The chart works out each slice's percentage from the raw values and prints it outside
        // the slice.
        chart.DataLabel.Type = DataLabelType.Percent;
        chart.DataLabel.Position = DataLabelPosition.OutsideEnd;

        // ### Add chart
        section.Add(chart);
    }

    private void AddSummary(Section section)
    {
        section.AddParagraph("Detalle", "Heading2")
            .Format.KeepWithNext = true;

        var table = ReportHelper.CreateStandardTable(section);

        AddColumnsAndHeaders(table);
        foreach (var totalCategoria in ReportData.TotalesCategoria)
        {
            var row = table.AddRow();
            row.VerticalAlignment = VerticalAlignment.Center;
            row.Cells[0].AddParagraph(totalCategoria.Key);
            // The C format uses the current culture's currency symbol and decimals.
            row.Cells[1].AddParagraph($"{totalCategoria.Value:C}");
        }

        // Bottom border
        table.Rows[table.Rows.Count - 1].Borders.Bottom.Width = 2;

        ReportHelper.AlternateRowShading(table);

        // ### Add summary
        var paragraph = section.AddParagraph().Section.AddParagraph();
        paragraph.Style = "Emphasis";
        // A right-aligned tab stop at the full section width pushes the total to the right margin.
        paragraph.Format.AddTabStop(ReportHelper.Size.GetWidth(section), TabAlignment.Right);
        paragraph.AddTab();
        paragraph.AddText($"TOTAL: {ReportData.Total:C}");
    }

    private void AddColumnsAndHeaders(Table table)
    {
        var tableWidth = ReportHelper.Size.GetWidth(table.Section);

        // The split is 75 / 25 of the usable width, so the two columns fill the page exactly.
        table.AddColumn(tableWidth * 0.75f); // Categoría
        table.AddColumn(tableWidth * 0.25f); // Total

        var headerRow = table.AddRow();
        headerRow.Borders.Bottom.Width = 1;

        // ### Add headers to row
        ReportHelper.WriteColumnHeader(headerRow.Cells[0], "Categoría");
        ReportHelper.WriteColumnHeader(headerRow.Cells[1], "Total");
    }

    /// <summary>
    /// Zero totals are dropped so the pie has no empty slices. A repeated key adds to the existing
    /// value. For example, "Sin categoría" 20 followed by another "Sin categoría" 5 becomes 25.
    /// Amounts are converted to double because the chart series takes double values.
    /// </summary>
    private static void TryAddEgreso(Dictionary<string, double> egresos, string key, decimal value)
    {
        if (value == 0M) return;

        if (egresos.ContainsKey(key))
            egresos[key] += Convert.ToDouble(value);
        else
            egresos.Add(key, Convert.ToDouble(value));
    }
}
