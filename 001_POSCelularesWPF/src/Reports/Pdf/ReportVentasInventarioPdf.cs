/*
 * Produces a PDF of inventory sales in a chosen date interval. It holds a shaded box with the
 * title and interval, a table with one row per entrada, and right-aligned totals for cost, amount
 * sold and profit. The constructor registers the interval and LoadReportData copies the chosen
 * dates into ReportData. AddContents then reads ReportData in three steps, and the Ventas list and
 * the three totals are only read here, never computed.
 */
using MigraDoc.DocumentObjectModel;
using MigraDoc.DocumentObjectModel.Tables;
using POSCelulares_WPF.Extensions;
using System;
using System.Linq;
using Color = MigraDoc.DocumentObjectModel.Color;

namespace POSCelulares_WPF.Reports.Pdf
{
    public class ReportVentasInventarioPdf : BaseReportPdf<ReportDataVentasInventario>
    {
        public override ReportDataVentasInventario ReportData { get; }

        public override string UserTitle => "REPORTE DE VENTAS DE INVENTARIO";

        public override string UserDescription => "Muestra las ventas de inventario realizadas en el periodo " +
            "seleccionado. Incluye costo y utilidad.";

        public override string Category => CategoryInventario;

        public ReportVentasInventarioPdf()
        {
            ReportData = new();
            // The start date defaults to three months before today and is passed to the shared
            // date-interval setup.
            AddDateIntervalParameters(DateTime.Today.AddMonths(-3));
        }

        public override void LoadReportData()
        {
            base.LoadReportData();

            DateTime fecha = GetParameterValue<DateTime>("Fecha inicial");
            DateTime fechaFinal = GetParameterValue<DateTime>("Fecha final");

            ReportData.Fecha = fecha;
            ReportData.FechaFinal = fechaFinal;
        }

        protected override void AddContents(Section section)
        {
            AddReportInfo(section);
            AddDetailsTable(section);
            AddSummary(section);
        }

        private void AddReportInfo(Section section)
        {
            Table table = section.AddTable();

            // Fondo del encabezado...
            var grayColor = new Color(243, 243, 243);
            table.Shading.Color = grayColor;

            // Eliminar margen izquierdo...
            table.Rows.LeftIndent = 0;

            // Padding del recuadro...
            table.LeftPadding = ReportHelper.Size.TableCellPadding;
            table.TopPadding = ReportHelper.Size.TableCellPadding;
            table.RightPadding = ReportHelper.Size.TableCellPadding;
            table.BottomPadding = ReportHelper.Size.TableCellPadding;

            table.AddColumn(ReportHelper.Size.GetWidth(section));
            table.AddRow();

            var lastCell = table.Rows[0].Cells[0];

            var paragraphTitle = lastCell.AddParagraph();
            paragraphTitle.Style = "Emphasis";
            paragraphTitle.AddText(UserTitle);

            var paragraphInterval = lastCell.AddParagraph();

            // For an interval both dates are printed as "start - end"; otherwise only the start
            // date is printed. FechaFinal is nullable, hence the ?. operator.
            string interval = ReportData.IsInterval() ?
                $"{ReportData.Fecha.ToLongDateString()} - {ReportData.FechaFinal?.ToLongDateString()}" :
                $"{ReportData.Fecha.ToLongDateString()}";

            paragraphInterval.AddFormattedText(interval, TextFormat.Bold);
        }

        private void AddDetailsTable(Section section)
        {
            section.AddParagraph("Detalle", "Heading2").Format.KeepWithNext = true;

            var table = ReportHelper.CreateStandardTable(section, null);
            AddColumnsAndHeaders(table);

            // Grouping by EntradaId turns several sale lines of the same entrada into a single
            // row, and ordering first makes the rows follow EntradaId.
            var ventasAgrupadas = ReportData.Ventas
                .OrderBy(x => x.EntradaId)
                .GroupBy(x => x.EntradaId);

            // If Ventas is empty, no data rows are added and the closing border set below falls on
            // the header row.
            foreach (var ventaAgrupada in ventasAgrupadas)
            {
                var row = table.AddRow();
                row.VerticalAlignment = VerticalAlignment.Center;
                // Every item in a group has the key as its EntradaId, so this returns the group's
                // first item. Its date, description, total and user stand for the whole entrada,
                // and the other items' values are not shown.
                var venta = ventaAgrupada.First(x => x.EntradaId == ventaAgrupada.Key);

                row.Cells[0].AddParagraph($"{venta.FechaHora:g}");
                row.Cells[1].AddParagraph(venta.Descripcion);
                row.Cells[2].AddParagraph($"{venta.Total:C}");
                row.Cells[3].AddParagraph(venta.Usuario);
            }

            // A local function can be called before its declaration, so the table gets its columns
            // and header before the loop above adds rows. The widths 0.12+0.57+0.13+0.18 add up to
            // the full section width.
            Row AddColumnsAndHeaders(Table t)
            {
                Unit tableWidth = ReportHelper.Size.GetWidth(t.Section);

                t.AddColumn(tableWidth * 0.12);
                t.AddColumn(tableWidth * 0.57);
                t.AddColumn(tableWidth * 0.13);
                t.AddColumn(tableWidth * 0.18);

                var headerRow = t.AddRow();
                headerRow.Borders.Bottom.Width = 1;

                ReportHelper.WriteColumnHeader(headerRow.Cells[0], "Fecha");
                ReportHelper.WriteColumnHeader(headerRow.Cells[1], "Descripción");
                ReportHelper.WriteColumnHeader(headerRow.Cells[2], "Total");
                ReportHelper.WriteColumnHeader(headerRow.Cells[3], "Usuario");

                return headerRow;
            }

            // Con línea al final...
            table.Rows[table.Rows.Count - 1].Borders.Bottom.Width = 2;

            ReportHelper.AlternateRowShading(table);
        }

        private void AddSummary(Section section)
        {
            // The first AddParagraph adds a blank spacer paragraph. Its Section property leads
            // back to the section, where the Costo paragraph is added after the spacer.
            var costoP = section.AddParagraph().Section.AddParagraph();
            // KeepWithNext ties each summary line to the paragraph after it. The right-aligned tab
            // stop at the full section width, reached through AddTab, pushes the text to the right
            // edge.
            costoP.Format.KeepWithNext = true;
            costoP.Format.AddTabStop(ReportHelper.Size.GetWidth(section), TabAlignment.Right);
            costoP.AddTab();
            costoP.AddText($"Costo: {ReportData.TotalCosto:C}");

            var ventaP = section.AddParagraph();
            ventaP.Format.KeepWithNext = true;
            ventaP.Format.AddTabStop(ReportHelper.Size.GetWidth(section), TabAlignment.Right);
            ventaP.AddTab();
            ventaP.AddText($"Vendido: {ReportData.TotalVendido:C}");

            // A blank paragraph separates the Costo and Vendido lines from the bold Utilidad line.
            section.AddParagraph();

            var utilidadP = section.AddParagraph();
            utilidadP.Format.KeepWithNext = true;
            utilidadP.Format.AddTabStop(ReportHelper.Size.GetWidth(section), TabAlignment.Right);
            utilidadP.AddTab();
            utilidadP.AddFormattedText($"Utilidad: {ReportData.TotalUtilidad:C}", TextFormat.Bold);
        }
    }
}
