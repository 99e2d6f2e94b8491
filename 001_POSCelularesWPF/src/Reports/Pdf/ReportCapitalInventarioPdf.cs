/*
 * Builds a PDF listing inventory articles and the capital they hold, with one table per article
 * type followed by per-type subtotals and a grand total. A boolean parameter, on by default,
 * decides whether rows inside each type table sit under brand headings or under article-name
 * headings. CalculateFunctions turns that flag into the grouping key that AddTablaTipo uses.
 * AddContents walks the distinct types alphabetically, draws a table for each, and then writes the
 * totals through AddSummary. LoadReportData sets the report date to today, which AddReportInfo
 * prints.
 */
namespace POSCelulares_WPF.Reports.Pdf
{
    using System;
    using System.Linq;
    using MigraDoc.DocumentObjectModel;
    using MigraDoc.DocumentObjectModel.Tables;
    using POSCelulares_WPF.Extensions;
    using POSCelulares_WPF.Models;

    /// <summary>
    /// Represents a report about inventory capital.
    /// Group the results by Marca about the Category specified.
    /// </summary>
    public class ReportCapitalInventarioPdf : BaseReportPdf<ReportDataCapitalInventario>
    {
        /// <summary>
        /// The grouping flag is stored and read back under this name, so the constructor and
        /// CalculateFunctions depend on the same string.
        /// </summary>
        private readonly string _parameterNameAgruparPorMarcas = "Agrupar por marcas";

        /// <summary>
        /// Initializes a new instance of the <see cref="ReportCapitalInventarioPdf"/> class.
        /// </summary>
        public ReportCapitalInventarioPdf()
        {
            ReportData = new ReportDataCapitalInventario();

            // set default report parameters
            Parameters.Add(new ReportDataParameter
            {
                Name = _parameterNameAgruparPorMarcas,
                UserDescription = "Activa esta opción si deseas agrupar por marcas, o desactívala para agrupar por nombre de artículo.",
                Value = true,
                DataType = "Boolean",
            });
        }

        /// <inheritdoc/>
        public override ReportDataCapitalInventario ReportData { get; }

        /// <inheritdoc/>
        public override string UserTitle => "REPORTE DE CAPITAL EN INVENTARIO";

        /// <inheritdoc/>
        public override string UserDescription => "Muestra todos los artículos que hay en el inventario y cuál es el capital existente. Incluye existencias y precio unitario.";

        /// <inheritdoc/>
        public override string Category => CategoryInventario;

        /// <inheritdoc/>
        public override void LoadReportData()
        {
            base.LoadReportData();

            // The report is a snapshot of current stock, so its date is today with the time part
            // dropped.
            ReportData.Fecha = DateTime.Now.Date;
            ReportData.Inventario = ReportData.Inventario;
        }

        /// <summary>
        /// Grouping by brand makes Marca the selector and Nombre the other function; turning the
        /// flag off swaps the two.
        /// </summary>
        private void CalculateFunctions(out Func<Articulo, string> selector, out Func<Articulo, string> orderFunc)
        {
            var agruparPorMarca = GetParameterValue<bool>(_parameterNameAgruparPorMarcas);

            Func<Articulo, string> selectMarca = x => x.Marca;
            Func<Articulo, string> selectNombreCompleto = x => x.Nombre;

            selector = agruparPorMarca ? selectMarca : selectNombreCompleto;
            orderFunc = agruparPorMarca ? selectNombreCompleto : selectMarca;
        }

        /// <inheritdoc/>
        protected override void AddContents(Section section)
        {
            AddReportInfo(section);

            // Tables
            var tipos = ReportData.Inventario
                .Select(x => x.Tipo)
                .Distinct(StringComparer.CurrentCultureIgnoreCase)
                .OrderBy(x => x);
            // Types are deduplicated ignoring case under the current culture and then sorted, so
            // "Cargador" and "cargador" produce a single table.
            foreach (var tipo in tipos)
            {
                AddTablaTipo(section, tipo);
            }

            // Summary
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
            var p = cell.AddParagraph();
            p.Style = "Emphasis";
            p.AddText(UserTitle);
            cell.AddParagraph().AddFormattedText(ReportData.Fecha.ToLongDateString(), TextFormat.Bold);
        }

        private void AddTablaTipo(Section section, string tipo)
        {
            // The heading is kept with the table so a type title does not end up alone at the
            // bottom of a page.
            section.AddParagraph(tipo.ToUpper(), "Heading2").Format.KeepWithNext = true;
            var table = ReportHelper.CreateStandardTable(section, "CellSmall");

            // The header row is kept so its KeepWith can be set once the body rows exist.
            var newRow = AddColumnsAndHeaders(table);

            CalculateFunctions(out var selector, out var orderFunc);

            // The filter is ordinal and ignores case, and rows are sorted by the grouping key.
            // GroupBy keeps the order in which keys first appear, so the groups also come out
            // sorted.
            var datos = ReportData.Inventario
                .Where(x => x.Tipo.Equals(tipo, StringComparison.OrdinalIgnoreCase))
                .OrderBy(selector);

            // Group by
            var groups = datos.GroupBy(selector);

            // Filas agrupadas por Marca
            foreach (var group in groups)
            {
                var titleRow = table.AddRow();
                titleRow.VerticalAlignment = VerticalAlignment.Center;

                // The group heading spans all four columns, because MergeRight is the column count
                // minus one, which is 3 here.
                titleRow.Cells[0].AddParagraph(group.Key).Style = "ColumnHeader";
                titleRow.Cells[0].MergeRight = titleRow.Cells.Count - 1;

                // Filas de todos los artículos
                foreach (var item in group.OrderBy(x => x.NombreCompletoConBarcode))
                {
                    // Items within a group are ordered by their full name with barcode.
                    var row = table.AddRow();
                    row.VerticalAlignment = VerticalAlignment.Center;
                    row.Cells[0].AddParagraph(item.NombreCompletoConBarcode);
                    row.Cells[1].AddParagraph($"{item.Existencias}");
                    row.Cells[2].AddParagraph($"{item.Precio:C}");
                    // The line total is unit price times stock, formatted as currency; 3 units at
                    // 10.00 show 30.00 in the current culture's currency format.
                    row.Cells[3].AddParagraph($"{item.Precio * item.Existencias:C}");
                }

                // If only the header, keep together
                if (table.Rows.Count > 1)
                {
                    // KeepWith = 1 ties the group heading to the row after it, so a heading is not
                    // left alone at a page break.
                    titleRow.KeepWith = 1;
                }
            }

            // Make the last row bold
            table.Rows[table.Rows.Count - 1].Borders.Bottom.Width = 2;

            // Shade alternating rows
            ReportHelper.AlternateRowShading(table);

            // Keep the header with the table
            if (table.Rows.Count > 1)
            {
                // Ties the column header to the first body row for the same reason.
                newRow.KeepWith = 1;
            }
        }

        /// <summary>
        /// Writes one right-aligned subtotal line per type, in the same order as the tables, and
        /// then the grand total.
        /// </summary>
        private void AddSummary(Section section)
        {
            // Add the notes paragraph.
            var tipos = ReportData.Inventario
                .Select(x => x.Tipo)
                .Distinct(StringComparer.CurrentCultureIgnoreCase)
                .OrderBy(x => x);
            foreach (var tipo in tipos)
            {
                AddTotalTipo(tipo);
            }

            void AddTotalTipo(string tipo)
            {
                // Each subtotal comes from ReportData.GetTotalTipo rather than from the rendered
                // rows, so it does not depend on the grouping option.
                var capitalTipo = ReportData.GetTotalTipo(tipo);

                // Adding an empty paragraph and then another one through its Section leaves a
                // blank spacer line before each subtotal.
                var paragraph = section.AddParagraph().Section.AddParagraph();
                paragraph.Style = "Emphasis";
                // KeepWithNext chains each subtotal to the following paragraph, so the subtotal
                // lines stay together with the grand total.
                paragraph.Format.KeepWithNext = true;
                paragraph.Format.AddTabStop(ReportHelper.Size.GetWidth(section), TabAlignment.Right);
                paragraph.AddTab();
                paragraph.AddText($"Total {tipo}: {capitalTipo:C}");
            }

            // Add total
            var notesParagraph = section.AddParagraph().Section.AddParagraph();
            notesParagraph.Style = "Emphasis";
            notesParagraph.Format.AddTabStop(ReportHelper.Size.GetWidth(section), TabAlignment.Right);
            notesParagraph.AddTab();
            notesParagraph.AddText($"TOTAL: {ReportData.CapitalTotal:C}");
        }

        /// <summary>
        /// The widths of 65, 11, 12 and 12 percent add up to the full usable width. The header row
        /// is returned so the caller can set its KeepWith after the data rows are added.
        /// </summary>
        internal static Row AddColumnsAndHeaders(Table table)
        {
            var totalSpace = ReportHelper.Size.GetWidth(table.Section);

            table.AddColumn(totalSpace * 0.65);
            table.AddColumn(totalSpace * 0.11);
            table.AddColumn(totalSpace * 0.12);
            table.AddColumn(totalSpace * 0.12);

            var row = table.AddRow();

            // Make the header row bold.
            row.Borders.Bottom.Width = 1;

            // Set column data.
            ReportHelper.WriteColumnHeader(row.Cells[0], "Artículo");
            ReportHelper.WriteColumnHeader(row.Cells[1], "Existencias");
            ReportHelper.WriteColumnHeader(row.Cells[2], "Precio uni.");
            ReportHelper.WriteColumnHeader(row.Cells[3], "Total");

            return row;
        }
    }
}
