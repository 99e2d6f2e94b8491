/*
 * Builds a cash-register PDF listing the income (entradas) and expenses (salidas) for a date
 * range, followed by a block of totals. LoadReportData sorts the Entradas and Salidas the caller
 * has loaded by timestamp and copies the date parameters into ReportData. AddContents then writes
 * a header box, the entradas table, the salidas table and the summary, in that order. The two
 * tables share one column layout. The summary reads its amounts from ReportData properties and
 * from its GetTotalCategoria lookup rather than computing them here, so this class only decides
 * their order and layout.
 */
using System;
using System.Linq;
using MigraDoc.DocumentObjectModel;
using MigraDoc.DocumentObjectModel.Tables;
using POSCelulares_WPF.Extensions;
using POSCelulares_WPF.Models;

namespace POSCelulares_WPF.Reports.Pdf;

public class ReportEntradasSalidasPdf : BaseReportPdf<ReportDataEntradasSalidas>
{
    public ReportEntradasSalidasPdf() : base()
    {
        ReportData = new ReportDataEntradasSalidas();
        AddDateIntervalParameters();
    }

    public override ReportDataEntradasSalidas ReportData { get; }

    public override string UserTitle => "REPORTE DE ENTRADAS Y SALIDAS (PDF)";
    public override string UserDescription => "Muestra las entradas y salidas que se hayan registrado en la fecha especificada. El resumen al final incluye el total de entradas a crédito, en efectivo, total de salidas por categoría y el corte en efectivo en caja.";
    public override string Category => CategoryCorteDeCaja;

    /// <summary>
    /// Both date parameters get the same value, so this overload reports on a single day.
    /// </summary>
    public void LoadReportData(DateTime fecha)
    {
        GetParameter("Fecha inicial").Value = fecha;
        GetParameter("Fecha final").Value = fecha;

        // Delegates so that the sorting and date copying stay in one place.
        LoadReportData();
    }

    public override void LoadReportData()
    {
        // The caller fills Entradas and Salidas; they must exist before the sorting below. The
        // base call only stamps the shop name.
        base.LoadReportData();

        var fechaInicial = this.GetParameterValue<DateTime>("Fecha inicial");
        var fechaFinal = this.GetParameterValue<DateTime>("Fecha final");

        // OrderBy returns a deferred sequence, so the sort actually runs when a table enumerates
        // it. A null collection would throw here.
        ReportData.Entradas = ReportData.Entradas.OrderBy(x => x.FechaHora);
        ReportData.Salidas = ReportData.Salidas.OrderBy(x => x.FechaHora);

        // Report data
        ReportData.Fecha = fechaInicial;
        ReportData.FechaFinal = fechaFinal;
    }

    #region ##### Content #####

    protected override void AddContents(Section section)
    {
        AddReportInfo(section);
        AddEntradasTable(section);
        AddSalidasTable(section);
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

    private void AddEntradasTable(Section section)
    {
        section.AddParagraph("Entradas", "Heading2")
            .Format.KeepWithNext = true;

        var table = ReportHelper.CreateStandardTable(section);

        AddColumnsAndHeaders(table);

        foreach (var entrada in ReportData.Entradas)
        {
            var row = table.AddRow();
            row.VerticalAlignment = VerticalAlignment.Center;
            // Entradas paid on credit are shown in a lighter italic style, so they stand apart
            // from cash income. The summary also totals them on their own line.
            if (entrada.PagadoACredito)
            {
                row.Style = "ItalicLight";
            }
            // The "g" format is the culture's short date plus short time.
            row.Cells[0].AddParagraph(entrada.FechaHora.ToString("g"));
            row.Cells[1].AddParagraph(entrada.Descripcion);
            row.Cells[2].AddParagraph($"{entrada.Total:C}");
            // Each entrada must carry a Usuario; its Nombre is read without a null check.
            row.Cells[3].AddParagraph(entrada.Usuario.Nombre);
        }

        // Bottom border
        table.Rows[table.Rows.Count - 1].Borders.Bottom.Width = 2;

        ReportHelper.AlternateRowShading(table);
    }

    private void AddSalidasTable(Section section)
    {
        section.AddParagraph("Salidas", "Heading2")
            .Format.KeepWithNext = true;

        var table = ReportHelper.CreateStandardTable(section);

        AddColumnsAndHeaders(table);

        foreach (var salida in ReportData.Salidas)
        {
            var row = table.AddRow();
            row.VerticalAlignment = VerticalAlignment.Center;
            // Salidas have no credit flag, so every row uses the table's default style.
            row.Cells[0].AddParagraph(salida.FechaHora.ToString("g"));
            row.Cells[1].AddParagraph(salida.Descripcion);
            row.Cells[2].AddParagraph($"{salida.Total:C}");
            row.Cells[3].AddParagraph(salida.Usuario.Nombre);
        }

        // Bottom border
        table.Rows[table.Rows.Count - 1].Borders.Bottom.Width = 2;

        // Shading is applied after all rows exist so that it alternates across the full row set.
        ReportHelper.AlternateRowShading(table);
    }

    /// <summary>
    /// Shared by both tables so their columns line up on the page.
    /// </summary>
    private void AddColumnsAndHeaders(Table table)
    {
        var tableWidth = ReportHelper.Size.GetWidth(table.Section);

        // The fractions 0.12 + 0.6 + 0.1 + 0.18 add up to 1.0, so the four columns fill the usable
        // width exactly.
        table.AddColumn(tableWidth * 0.12); // Fecha
        table.AddColumn(tableWidth * 0.6); // Descripción
        table.AddColumn(tableWidth * 0.1); // Total
        table.AddColumn(tableWidth * 0.18); // Usuario

        var headerRow = table.AddRow();
        headerRow.Borders.Bottom.Width = 1;

        // ### Add headers to row
        ReportHelper.WriteColumnHeader(headerRow.Cells[0], "Fecha");
        ReportHelper.WriteColumnHeader(headerRow.Cells[1], "Descripción");
        ReportHelper.WriteColumnHeader(headerRow.Cells[2], "Total");
        ReportHelper.WriteColumnHeader(headerRow.Cells[3], "Usuario");
    }

    private void AddSummary(Section section)
    {
        // ### Add apertura de caja
        var paragraph1 = section.AddParagraph().Section.AddParagraph();
        // KeepWithNext on each line keeps this group of totals on one page with the lines that
        // follow it.
        paragraph1.Format.KeepWithNext = true;
        paragraph1.Format.AddTabStop(ReportHelper.Size.GetWidth(section), TabAlignment.Right);
        paragraph1.AddTab();
        paragraph1.AddText($"Apertura de caja: {ReportData.AperturaDeCaja:C}");

        // ### Add entradas a crédito
        var paragraph2 = section.AddParagraph();
        paragraph2.Format.KeepWithNext = true;
        paragraph2.Format.AddTabStop(ReportHelper.Size.GetWidth(section), TabAlignment.Right);
        paragraph2.AddTab();
        paragraph2.AddText($"Total entradas (crédito): {ReportData.EntradasCreditoTotal:C}");

        // ### Add entradas a saldo a cliente
        var paragraph4 = section.AddParagraph();
        paragraph4.Format.KeepWithNext = true;
        paragraph4.Format.AddTabStop(ReportHelper.Size.GetWidth(section), TabAlignment.Right);
        paragraph4.AddTab();
        paragraph4.AddText($"Total entradas (saldo cliente): {ReportData.EntradasSaldoClienteTotal:C}");

        // ### Add entradas en efectivo
        var paragraph3 = section.AddParagraph();
        paragraph3.Format.KeepWithNext = true;
        paragraph3.Format.AddTabStop(ReportHelper.Size.GetWidth(section), TabAlignment.Right);
        paragraph3.AddTab();
        // The crédito, saldo cliente and efectivo lines come before the bold overall total. This
        // class does not check that they add up to it.
        paragraph3.AddText($"Total entradas (efectivo): {ReportData.EntradasEfectivoTotal:C}");

        // ### Add entradas total
        var paragraph = section.AddParagraph();
        paragraph.Format.KeepWithNext = true;
        paragraph.Format.AddTabStop(ReportHelper.Size.GetWidth(section), TabAlignment.Right);
        paragraph.AddTab();
        paragraph.AddFormattedText($"Total entradas: {ReportData.EntradasTotal:C}", TextFormat.Bold);

        // This blank line has no KeepWithNext, so a page break may fall between the entradas
        // totals and the salidas totals.
        section.AddParagraph();

        // ### Add salidas por categoria
        foreach (var categoria in ReportData.Salidas.Where(x => x.Categoria != null).Select(x => x.Categoria).Distinct().OrderBy(x => x.Descripcion))
        {
            // The null-forgiving operator matches the Where filter just above, which has already
            // excluded null categories.
            AddTotalCategoria(categoria!);
        }

        // ### Add salidas sin categoria
        var paragraph9 = section.AddParagraph();
        paragraph9.Format.KeepWithNext = true;
        paragraph9.Format.AddTabStop(ReportHelper.Size.GetWidth(section), TabAlignment.Right);
        paragraph9.AddTab();
        paragraph9.AddText($"Total salidas (sin categoría): {ReportData.SalidasLibresTotal:C}");

        // ### Add salidas total
        var paragraph5 = section.AddParagraph();
        paragraph5.Format.KeepWithNext = true;
        paragraph5.Format.AddTabStop(ReportHelper.Size.GetWidth(section), TabAlignment.Right);
        paragraph5.AddTab();
        paragraph5.AddFormattedText($"Total salidas: {ReportData.SalidasTotal:C}", TextFormat.Bold);

        // A blank line separates the salidas totals from the corte line.
        section.AddParagraph();

        // ### Add corte
        var paragraph10 = section.AddParagraph();
        paragraph10.Format.KeepWithNext = true;
        paragraph10.Format.AddTabStop(ReportHelper.Size.GetWidth(section), TabAlignment.Right);
        paragraph10.AddTab();
        // Bold, like the two group totals, so the cash on hand stands out as the final figure.
        paragraph10.AddFormattedText($"Corte (efectivo en caja): {ReportData.CorteEfectivoTotal:C}", TextFormat.Bold);

        // A local function that uses the enclosing section and ReportData. It looks up the
        // category's amount by Id through GetTotalCategoria and writes one right-aligned line per
        // category.
        void AddTotalCategoria(CategoriaSalida categoria)
        {
            decimal totalCategoria = ReportData.GetTotalCategoria(categoria.Id);

            var paragraph = section.AddParagraph();
            paragraph.Format.KeepWithNext = true;
            paragraph.Format.AddTabStop(ReportHelper.Size.GetWidth(section), TabAlignment.Right);
            paragraph.AddTab();
            paragraph.AddText($"Total salidas ({categoria.Descripcion}): {totalCategoria:C}");
        }
    }

    #endregion ##### Content #####
}
