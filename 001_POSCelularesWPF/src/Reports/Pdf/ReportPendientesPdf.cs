/*
 * Builds the global PDF report of pending items: a shaded title box, a table of pending service
 * folios grouped by who received them, and a table of pending inventory articles grouped by brand
 * or by name. The constructor registers a Boolean grouping parameter. LoadReportData stamps
 * today's date after the base load, and AddContents writes the three parts in a fixed order.
 * CalculateFunctions returns the inventory grouping key plus a sort key that only decides the
 * order in which the groups appear. Both tables follow one pattern: a header row, a merged label
 * row per group, detail rows, a heavier closing border, shading, then KeepWith rules.
 */
using System;
using System.Linq;
using MigraDoc.DocumentObjectModel;
using MigraDoc.DocumentObjectModel.Tables;
using POSCelulares_WPF.Converters;
using POSCelulares_WPF.Models;

namespace POSCelulares_WPF.Reports.Pdf
{
    public class ReportPendientesPdf : BaseReportPdf<ReportDataPendientes>
    {
        public ReportPendientesPdf()
        {
            ReportData = new ReportDataPendientes();

            // Defaults to false, so inventory is grouped by Nombre unless the user turns this on.
            Parameters.Add(new ReportDataParameter()
            {
                Name = "Agrupar inventario por marcas",
                UserDescription = "Activa esta opción si deseas agrupar el inventario por marcas, o desactívala para agrupar por nombre de artículo.",
                Value = false,
                DataType = "Boolean"
            });
        }

        /// <summary>
        /// Created in the constructor; LoadReportData sets its Fecha, and the two tables read
        /// FoliosPendientes and ArticulosPendientes from it.
        /// </summary>
        public override ReportDataPendientes ReportData { get; }
        public override string? UserTitle => "REPORTE GLOBAL DE PENDIENTES";
        public override string UserDescription => "Muestra todos los pendientes que hay al momento de generar este reporte.";
        public override string Category => CategoryOtros;

        public override void LoadReportData()
        {
            base.LoadReportData();
            ReportData.Fecha = DateTime.Now.Date;
        }

        /// <summary>
        /// The sort key is always the field not used for grouping. GroupBy keeps first-appearance
        /// order, so with marcas on, {Marca "Zeta", Nombre "Adaptador"} and {Marca "Alfa", Nombre
        /// "Cable"} give the Zeta group before Alfa, because Adaptador sorts first. Rows inside a
        /// group are re-sorted later, so orderFunc only sets the group order.
        /// </summary>
        private void CalculateFunctions(out Func<Articulo, string> selector, out Func<Articulo, string> orderFunc)
        {
            var agruparPorMarcas = GetParameterValue<bool>("Agrupar inventario por marcas");

            Func<Articulo, string> groupByMarca = x => x.Marca;
            Func<Articulo, string> groupByNombre = x => x.Nombre;

            selector = agruparPorMarcas ? groupByMarca : groupByNombre;
            orderFunc = agruparPorMarcas ? groupByNombre : groupByMarca;
        }

        /// <summary>
        /// The order of these calls is the order of the parts in the PDF.
        /// </summary>
        protected override void AddContents(Section section)
        {
            AddReportInfo(section);
            AddPendientesBitacora(section);
            AddPendientesInventario(section);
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
            t.AddColumn(ReportHelper.Size.GetWidth(section));
            t.AddRow();
            var cell = t.Rows[0].Cells[0];
            var p = cell.AddParagraph();
            p.Style = "Emphasis";
            p.AddText(UserTitle);
            // Long date of the stamped Fecha, in the current culture's format.
            cell.AddParagraph().AddFormattedText($"{ReportData.Fecha.ToLongDateString()}", TextFormat.Italic);
        }

        /// <summary>
        /// With no pending folios the loop adds no rows, so the closing width-2 border lands on the
        /// header row instead of a data row.
        /// </summary>
        private void AddPendientesBitacora(Section section)
        {
            #region AddColumnsAndHeaders
            Row AddColumnsAndHeaders(Table t)
            {
                var width = ReportHelper.Size.GetWidth(t.Section);

                // Eight fractions that add up to 1.00 span the section width; Servicio gets the
                // widest share.
                t.AddColumn(width * 0.05);
                t.AddColumn(width * 0.24);
                t.AddColumn(width * 0.13);
                t.AddColumn(width * 0.11);
                t.AddColumn(width * 0.10);
                t.AddColumn(width * 0.10);
                t.AddColumn(width * 0.12);
                t.AddColumn(width * 0.15);

                var r = t.AddRow();
                r.Borders.Bottom.Width = 1;

                ReportHelper.WriteColumnHeader(r.Cells[0], "Folio");
                ReportHelper.WriteColumnHeader(r.Cells[1], "Servicio");
                ReportHelper.WriteColumnHeader(r.Cells[2], "Técnico");
                ReportHelper.WriteColumnHeader(r.Cells[3], "Marca");
                ReportHelper.WriteColumnHeader(r.Cells[4], "Modelo");
                ReportHelper.WriteColumnHeader(r.Cells[5], "Color");
                ReportHelper.WriteColumnHeader(r.Cells[6], "Recibido");
                ReportHelper.WriteColumnHeader(r.Cells[7], "Cliente");

                return r;
            }
            #endregion

            #region Bitácora

            // Título
            section.AddParagraph($"Bitácora ({ReportData.FoliosPendientes.Count()})", "Heading2").Format.KeepWithNext = true;

            // Crear la tabla
            Table t1 = ReportHelper.CreateStandardTable(section, ReportHelper.CustomStyles.CellSmall);
            // The header row is kept in a variable so that its KeepWith can be set after the table
            // is filled.
            Row columnTitles = AddColumnsAndHeaders(t1);

            // One converter instance is reused for every Recibido cell.
            var converter = new DateTimeConverter();

            // Llenar la tabla
            foreach (var group in ReportData.FoliosPendientes.GroupBy(x => x.Recibio))
            {
                // The folios are not sorted first, so groups appear in the order each Recibio
                // value first occurs in FoliosPendientes. Matching uses the equality of Recibio's
                // type, and the label shows its Nombre.
                var row = t1.AddRow();
                row.VerticalAlignment = VerticalAlignment.Center;

                row.Cells[0].AddParagraph(group.Key.Nombre).Style = ReportHelper.CustomStyles.ColumnHeader;
                row.Cells[0].MergeRight = row.Cells.Count - 1;

                // Oldest reception first within each group.
                foreach (var item in group.OrderBy(x => x.FechaHora))
                {
                    var r = t1.AddRow();
                    r.VerticalAlignment = VerticalAlignment.Center;

                    r.Cells[0].AddParagraph(item.Folio.ToString());
                    r.Cells[1].AddParagraph(item.Servicio);
                    r.Cells[2].AddParagraph(item.Tecnico.Nombre);
                    r.Cells[3].AddParagraph(item.Marca);
                    r.Cells[4].AddParagraph(item.Modelo);
                    r.Cells[5].AddParagraph(item.Color);
                    // Converted with string as the target type and no parameter or culture; the
                    // interpolation turns a null result into an empty cell.
                    r.Cells[6].AddParagraph($"{converter.Convert(item.FechaHora, typeof(string), null, null)}");
                    r.Cells[7].AddParagraph(item.NombreCliente);
                }

                // KeepWith tiene que ser el número de filas que se deben mantener juntas
                // de modo que, si hay una fila, sólo tiene que ser 1
                if (t1.Rows.Count > 1)
                {
                    // Keeps each receiver's label row on the same page as the folio row after it.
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
                // Ties the column headers to the first group label, so the headers don't end a
                // page on their own.
                columnTitles.KeepWith = 1;
            }
            #endregion
        }

        /// <summary>
        /// Same table pattern as the folio table, fed by ArticulosPendientes, with the grouping
        /// chosen by CalculateFunctions.
        /// </summary>
        private void AddPendientesInventario(Section section)
        {
            #region AddColumnsAndHeaders
            Row AddColumnsAndHeaders(Table t)
            {
                var width = ReportHelper.Size.GetWidth(t.Section);

                // 70/15/15 adds up to 1.00; this table has no Proveedor column, so the article
                // text gets most of the width.
                t.AddColumn(width * 0.70);
                t.AddColumn(width * 0.15);
                t.AddColumn(width * 0.15);

                var r = t.AddRow();
                r.Borders.Bottom.Width = 1;

                ReportHelper.WriteColumnHeader(r.Cells[0], "Artículo");
                ReportHelper.WriteColumnHeader(r.Cells[1], "Existencias");
                ReportHelper.WriteColumnHeader(r.Cells[2], "Stock mínimo");

                return r;
            }
            #endregion

            #region Inventario

            // Título
            section.AddParagraph($"Inventario ({ReportData.ArticulosPendientes.Count()})", "Heading2").Format.KeepWithNext = true;

            // Crear la tabla
            Table t1 = ReportHelper.CreateStandardTable(section, ReportHelper.CustomStyles.CellSmall);
            Row columnTitles = AddColumnsAndHeaders(t1);

            // Reads the Boolean parameter once; both returned functions key on plain strings,
            // Marca or Nombre.
            CalculateFunctions(out var selector, out var orderFunc);

            // Llenar la tabla
            foreach (var group in ReportData.ArticulosPendientes.OrderBy(orderFunc).GroupBy(selector))
            {
                var row = t1.AddRow();
                row.VerticalAlignment = VerticalAlignment.Center;

                // group.Key is the Marca or the Nombre string, depending on the parameter.
                row.Cells[0].AddParagraph(group.Key).Style = ReportHelper.CustomStyles.ColumnHeader;
                row.Cells[0].MergeRight = row.Cells.Count - 1;

                // Re-sorted here by stock, then by full name, so the earlier OrderBy has no effect
                // on rows inside a group, only on which group comes first.
                foreach (var item in group.OrderBy(x => x.Existencias).ThenBy(x => x.NombreCompleto))
                {
                    var r = t1.AddRow();
                    r.VerticalAlignment = VerticalAlignment.Center;

                    r.Cells[0].AddParagraph(item.ToString());
                    r.Cells[1].AddParagraph(item.Existencias.ToString());
                    r.Cells[2].AddParagraph(item.ExistenciasMin.ToString());
                }

                // KeepWith tiene que ser el número de filas que se deben mantener juntas
                // de modo que, si hay una fila, sólo tiene que ser 1
                if (t1.Rows.Count > 1)
                {
                    // Keeps the group label with the first article row below it.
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
                // Same rule as the folio table: the header stays with the first group label
                // whenever any group was written.
                columnTitles.KeepWith = 1;
            }
            #endregion
        }
    }
}
