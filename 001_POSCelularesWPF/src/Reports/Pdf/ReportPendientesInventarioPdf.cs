/*
 * Builds a PDF inventory report of the articles in ReportData.Articulos, grouped either by stock
 * level or by supplier. The constructor registers the "Agrupar por" parameter, LoadReportData
 * stamps the date after the base load, and AddContents writes a shaded title box followed by one
 * grouped table. CalculateFunctions turns the parameter value into a sort key and a grouping key.
 * The articles are sorted by the first key and grouped by the second, so the sort key decides the
 * order of the groups, while rows inside each group are re-sorted by stock and full name.
 */
using System;
using System.Linq;
using MigraDoc.DocumentObjectModel;
using MigraDoc.DocumentObjectModel.Tables;
using POSCelulares_WPF.Models;

namespace POSCelulares_WPF.Reports.Pdf
{
    public class ReportPendientesInventarioPdf : BaseReportPdf<ReportDataPendientesInventario>
    {
        /// <summary>
        /// Created once in the constructor; the table builder reads its Articulos and the title box
        /// reads the Fecha that LoadReportData sets.
        /// </summary>
        public override ReportDataPendientesInventario ReportData { get; }
        public override string? UserTitle => "REPORTE DE PENDIENTES EN INVENTARIO";
        public override string UserDescription => "Muestra los artículos agotados y los que están por debajo de la existencia mínima al momento de generar este reporte.";
        public override string Category => CategoryInventario;

        public ReportPendientesInventarioPdf()
        {
            ReportData = new ReportDataPendientesInventario();

            // The stored Value "Nivel de existencias" is the default grouping; CalculateFunctions
            // matches these option strings literally, so renaming an option here needs the same
            // change in its switch.
            Parameters.Add(new ReportDataParameter()
            {
                Name = "Agrupar por",
                UserDescription = "Elige el criterio de agrupación.",
                Value = "Nivel de existencias",
                DataType = "StringArray",
                ValueOptions = ["Nivel de existencias", "Proveedor"]
            });
        }

        public override void LoadReportData()
        {
            base.LoadReportData();
            // Set after the base load and cut to midnight by .Date, so the title box shows only
            // the day the report was generated.
            ReportData.Fecha = DateTime.Now.Date;
        }

        protected override void AddContents(Section section)
        {
            AddReportInfo(section);
            AddPendientesBitacora(section);
        }

        private void AddReportInfo(Section section)
        {
            var t = section.AddTable();
            t.Shading.Color = new Color(243, 243, 243);
            t.Rows.LeftIndent = 0;
            t.LeftPadding = ReportHelper.Size.TableCellPadding;
            t.TopPadding = ReportHelper.Size.TableCellPadding;
            t.RightPadding = ReportHelper.Size.TableCellPadding;
            t.BottomPadding = ReportHelper.Size.TableCellPadding;
            // A single full-width column makes the shaded box span the section; the title and the
            // date are two paragraphs in its only cell.
            t.AddColumn(ReportHelper.Size.GetWidth(section));
            t.AddRow();
            var cell = t.Rows[0].Cells[0];
            var p = cell.AddParagraph();
            p.Style = "Emphasis";
            p.AddText(UserTitle);
            cell.AddParagraph().AddFormattedText($"{ReportData.Fecha.ToLongDateString()}", TextFormat.Italic);
        }

        /// <summary>
        /// Writes the "Detalles" heading and the article table; with no articles the loop adds
        /// nothing, so the closing width-2 border lands on the header row.
        /// </summary>
        private void AddPendientesBitacora(Section section)
        {
            #region AddColumnsAndHeaders
            Row AddColumnsAndHeaders(Table t)
            {
                var width = ReportHelper.Size.GetWidth(t.Section);

                // The four fractions add up to 1.00, so the columns fill exactly the width
                // returned by GetWidth.
                t.AddColumn(width * 0.64);
                t.AddColumn(width * 0.12);
                t.AddColumn(width * 0.1);
                t.AddColumn(width * 0.14);

                var r = t.AddRow();
                r.Borders.Bottom.Width = 1;

                ReportHelper.WriteColumnHeader(r.Cells[0], "Artículo");
                ReportHelper.WriteColumnHeader(r.Cells[1], "Existencias");
                ReportHelper.WriteColumnHeader(r.Cells[2], "Stock mínimo");
                ReportHelper.WriteColumnHeader(r.Cells[3], "Proveedor");

                return r;
            }
            #endregion

            #region Inventario

            // Título
            section.AddParagraph("Detalles", "Heading2").Format.KeepWithNext = true;

            // Crear la tabla
            Table t1 = ReportHelper.CreateStandardTable(section, ReportHelper.CustomStyles.CellSmall);
            Row columnTitles = AddColumnsAndHeaders(t1);

            // Sorting before GroupBy matters because GroupBy yields groups in the order their keys
            // first appear; for "Nivel de existencias" the "0" sort key puts the "Agotados" group
            // ahead of "Por debajo del stock mínimo".
            CalculateFunctions(out var selector, out var orderFunc);

            // Llenar la tabla
            foreach (var group in ReportData.Articulos.OrderBy(orderFunc).GroupBy(selector))
            {
                var row = t1.AddRow();
                row.VerticalAlignment = VerticalAlignment.Center;

                row.Cells[0].AddParagraph(group.Key).Style = ReportHelper.CustomStyles.ColumnHeader;
                // Cells.Count is 4 here, so MergeRight = 3 spreads the group label across every
                // column.
                row.Cells[0].MergeRight = row.Cells.Count - 1;

                // Lowest Existencias first, ties broken by NombreCompleto; for example stocks 2,
                // 0, 2 come out as 0, then the two 2s in name order.
                foreach (var item in group.OrderBy(x => x.Existencias).ThenBy(x => x.NombreCompleto))
                {
                    var r = t1.AddRow();
                    r.VerticalAlignment = VerticalAlignment.Center;

                    r.Cells[0].AddParagraph(item.ToString());
                    r.Cells[1].AddParagraph(item.Existencias.ToString());
                    r.Cells[2].AddParagraph(item.ExistenciasMin.ToString());
                    r.Cells[3].AddParagraph(item.Proveedor);
                }

                // KeepWith tiene que ser el número de filas que se deben mantener juntas
                // de modo que, si hay una fila, sólo tiene que ser 1
                if (t1.Rows.Count > 1)
                {
                    // Keeps the group label row on the same page as the row after it.
                    row.KeepWith = 1;
                }
            }

            // Línea al final de la tabla
            t1.Rows[t1.Rows.Count - 1].Borders.Bottom.Width = 2;

            // Sombrear filas
            ReportHelper.AlternateRowShading(t1);

            // Keep with por si la tabla tiene sólo un registro
            if (t1.Rows.Count > 1)
            {
                // Ties the column headers to the first group label, so the headers don't sit alone
                // at a page end.
                columnTitles.KeepWith = 1;
            }
            #endregion
        }

        /// <summary>
        /// Maps the "Agrupar por" value to a grouping key (selector) and a sort key (orderFunc),
        /// both read by AddPendientesBitacora.
        /// </summary>
        private void CalculateFunctions(out Func<Articulo, string> selector, out Func<Articulo, string> orderFunc)
        {
            var agrupararPor = GetParameterValue<string>("Agrupar por");

            Func<Articulo, string> groupByProveedor = x => x.Proveedor;
            Func<Articulo, string> groupByTipo = x => x.Tipo;
            Func<Articulo, string> groupByNivelExistencias = x => x.HayExistencias ? "Por debajo del stock mínimo" : "Agotados";

            switch (agrupararPor)
            {
                // The same key sorts and groups, so supplier groups appear in ascending string
                // order.
                case "Proveedor":
                    selector = groupByProveedor;
                    orderFunc = groupByProveedor;

                    break;
                case "Tipo":
                    selector = groupByTipo;
                    orderFunc = groupByTipo;
                    break;
                // "HayExistencias" is accepted as an alias for this grouping, and "Tipo" above is
                // accepted although it is not among the parameter's ValueOptions.
                case "Nivel de existencias" or "HayExistencias":
                    selector = groupByNivelExistencias;
                    // Sorts by "0" when HayExistencias is false and "1" when true, so the Agotados
                    // group comes first whatever the label text says.
                    orderFunc = x => x.HayExistencias ? "1" : "0";
                    break;
                default:
                    // Any other value lands here, as does a null returned value, which matches no
                    // case; the report build then stops with this exception.
                    throw new InvalidOperationException("Invalid value for parameter");
            }
        }
    }
}
