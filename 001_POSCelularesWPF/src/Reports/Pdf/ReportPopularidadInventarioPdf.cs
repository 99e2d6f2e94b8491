/*
 * Builds a PDF of the best-selling articles and brands for each inventory type over a date range.
 * The constructor registers date-interval parameters starting 90 days back and a Boolean option
 * for articles sold only once. LoadReportData stores the chosen dates. AddContents resolves each
 * sale to an inventory article by barcode, then writes an article table and a brand table under a
 * heading for every inventory type. Sales and inventory must already be in ReportData when
 * rendering starts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MigraDoc.DocumentObjectModel;
using MigraDoc.DocumentObjectModel.Shapes;
using MigraDoc.DocumentObjectModel.Tables;
using POSCelulares_WPF.Extensions;
using POSCelulares_WPF.Models;

namespace POSCelulares_WPF.Reports.Pdf
{
    public class ReportPopularidadInventarioPdf : BaseReportPdf<ReportDataPopularidadInventario>
    {
        public override ReportDataPopularidadInventario ReportData { get; }
        public override string UserTitle => "REPORTE DE ARTÍCULOS MÁS VENDIDOS";
        public override string UserDescription =>
            "Muestra un listado por tipo de los artículos y marcas más vendidos en un rango de fechas.";
        public override string Category => CategoryInventario;

        /// <summary>
        /// The same field names the parameter when it is registered and when it is read, so the two
        /// always match.
        /// </summary>
        private readonly string _parameterNameIncluirVentaUnica = "Incluir venta única";

        public ReportPopularidadInventarioPdf()
        {
            ReportData = new ReportDataPopularidadInventario();
            AddDateIntervalParameters(DateTime.Today.AddDays(-90));
            Parameters.Add(new ReportDataParameter
            {
                Name = _parameterNameIncluirVentaUnica,
                UserDescription =
                    "Activa esta opción si deseas incluir artículos que se hayan vendido 1 sola vez, de lo contrario, muestra solo aquellos con 2 ventas o más.",
                Value = false,
                DataType = nameof(Boolean)
            });
        }

        public void LoadReportData(DateTime fechaInicial, DateTime fechaFinal)
        {
            GetParameter("Fecha inicial").Value = fechaInicial;
            GetParameter("Fecha final").Value = fechaFinal;
            LoadReportData();
        }

        /// <summary>
        /// Records the range shown in the header. This method does not narrow ReportData.Ventas.
        /// </summary>
        public override void LoadReportData()
        {
            base.LoadReportData();

            var fechaInicio = GetParameterValue<DateTime>("Fecha inicial");
            var fechaFin = GetParameterValue<DateTime>("Fecha final");

            ReportData.Fecha = fechaInicio;
            ReportData.FechaFinal = fechaFin;
        }

        protected override void AddContents(Section section)
        {
            AddReportInfo(section);
            // Each sale yields the first inventory article with an equal barcode, and sales with
            // no match are dropped. An article sold three times appears three times, which the
            // later groupings count. The query is lazy and is re-run for each type.
            var articulosVendidos = ReportData.Ventas.Select(x => ReportData.Inventario.FirstOrDefault(y => y.Barcode == x.Barcode)).Where(x => x != null);
            // Types come from the inventory, not from the sales, so a type with no sales still
            // gets a heading and empty tables.
            var tipos = ReportData.Inventario.Select(x => x.Tipo).Distinct(StringComparer.CurrentCultureIgnoreCase).OrderBy(x => x);

            foreach (var tipo in tipos)
            {
                AddDetailsTable(section, tipo, articulosVendidos);
            }

            AddSummary(section);
        }

        private void AddReportInfo(Section section)
        {
            const byte shade = 243;

            MigraDoc.DocumentObjectModel.Tables.Table reportInfoTable = section.AddTable();
            reportInfoTable.Shading.Color = new Color(shade, shade, shade);
            reportInfoTable.Rows.LeftIndent = Unit.FromCentimeter(0);
            reportInfoTable.LeftPadding = ReportHelper.Size.TableCellPadding;
            reportInfoTable.TopPadding = ReportHelper.Size.TableCellPadding;
            reportInfoTable.RightPadding = ReportHelper.Size.TableCellPadding;
            reportInfoTable.BottomPadding = ReportHelper.Size.TableCellPadding;
            reportInfoTable.AddColumn(ReportHelper.Size.GetWidth(section));

            reportInfoTable.AddRow();
            Cell reportInfoCell = reportInfoTable.Rows[0].Cells[0];
            Paragraph paragraph = reportInfoCell.AddParagraph();
            paragraph.Style = "Emphasis";
            paragraph.AddText(UserTitle);

            Paragraph dateParagraph = reportInfoCell.AddParagraph();
            dateParagraph.AddFormattedText(ReportData.IsInterval()
                ? $"{ReportData.Fecha.ToLongDateString()} - {ReportData.FechaFinal?.ToLongDateString()}"
                : $"{ReportData.Fecha.ToLongDateString()}", TextFormat.Bold);
        }

        private void AddDetailsTable(Section section, string tipo, IEnumerable<Articulo> articulosVendidos)
        {
            var heading = section.AddParagraph(tipo.ToUpper(), "Heading2");
            heading.Format.KeepWithNext = true;

            // Materialized so the two groupings below do not re-run the barcode lookup.
            var articulosVendidosPorTipo = articulosVendidos.Where(x => x.Tipo.Equals(tipo, StringComparison.OrdinalIgnoreCase)).ToList();
            IOrderedEnumerable<ReportDataPopularidadInventarioItem> rowsArticulos = articulosVendidosPorTipo.GroupBy(x => x.NombreCompletoConBarcode).Select(x => new ReportDataPopularidadInventarioItem(x.Key, x.Count())).OrderByDescending(x => x.Count);
            bool incluirVentaUnica = GetParameterValue<bool>(_parameterNameIncluirVentaUnica);
            // Relies on the descending order: for counts 5, 3, 2, 1, 1 with the option off, the
            // threshold is 2 and the rows 5, 3 and 2 are kept. With it on, the threshold is 1 and
            // every row passes.
            IEnumerable<ReportDataPopularidadInventarioItem> filteredRows = rowsArticulos.TakeWhile(x => x.Count >= (incluirVentaUnica ? 1 : 2));
            AddTable(section, "Artículos", filteredRows);

            IOrderedEnumerable<ReportDataPopularidadInventarioItem> rowsMarcas = articulosVendidosPorTipo.GroupBy(x => x.Marca).Select(x => new ReportDataPopularidadInventarioItem(x.Key, x.Count())).OrderByDescending(x => x.Count);
            // Brands have no minimum count; only the 100-row cap in AddTable limits them.
            AddTable(section, "Marcas", rowsMarcas);

            // Builds a header row, up to 100 item rows, a 2 pt bottom border, alternating shading
            // and a 10 pt spacer row, then sets page-break links between rows.
            Table AddTable(Section s, string title, IEnumerable<ReportDataPopularidadInventarioItem> collection)
            {
                Table table = ReportHelper.CreateStandardTable(s);
                Row columnHeaders = AddColumnsAndHeaders(table, title);

                foreach (var item in collection.Take(100))
                {
                    Row row = table.AddRow();
                    row.VerticalAlignment = VerticalAlignment.Center;
                    row.Cells[0].AddParagraph(item.Name);
                    row.Cells[1].AddParagraph($"{item.Count}");
                }
                // If no article passed the filter, the last row is the header, and it takes the 2
                // pt border.
                table.Rows[table.Rows.Count - 1].Borders.Bottom.Width = Unit.FromPoint(2);
                ReportHelper.AlternateRowShading(table);

                // Agrega una fila vacía para el espaciado entre secciones
                Row emptyRow = table.AddRow();
                emptyRow.HeightRule = RowHeightRule.Exactly;
                emptyRow.Height = Unit.FromPoint(10);

                // The second-to-last row is the last item row, or the header when empty. It is
                // kept on the same page as the spacer.
                table.Rows[table.Rows.Count - 2].KeepWith = 1;

                if (table.Rows.Count > 1)
                {
                    columnHeaders.KeepWith = 1;
                }

                return table;
            }

            Row AddColumnsAndHeaders(Table t, string title)
            {
                Unit width = ReportHelper.Size.GetWidth(t.Section);
                // Name and sales columns share the usable width 85/15. For example, 17 cm gives
                // 14.45 cm and 2.55 cm.
                t.AddColumn(width * 0.85);
                t.AddColumn(width * 0.15);
                Row columnHeaders = t.AddRow();
                columnHeaders.Borders.Bottom.Width = 1;
                var i = 0;
                ReportHelper.WriteColumnHeader(columnHeaders.Cells[i++], title);
                ReportHelper.WriteColumnHeader(columnHeaders.Cells[i++], "Ventas");
                return columnHeaders;
            }
        }

        private void AddSummary(Section section)
        {
        }
    }
}
