/*
 * Builds a PDF report that counts how often brands, brand-model pairs and services appear among
 * the log entries of a date range, with one section per device type. The constructor creates the
 * data holder and registers date-interval parameters whose start is six months before today.
 * LoadReportData reads the dates back from those parameters, stores them and narrows the folios
 * already placed in ReportData. AddContents then writes a shaded title box and, for each type, a
 * heading followed by three two-column count tables. The folios must be set first, LoadReportData
 * run next and rendering last.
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
    public class ReportPopularidadBitacoraPdf : BaseReportPdf<ReportDataPopularidadBitacora>
    {
        public override ReportDataPopularidadBitacora ReportData { get; }
        public override string UserTitle => "REPORTE DE POPULARIDAD EN BITÁCORA";
        public override string UserDescription =>
            "Muestra un listado de las marcas, modelos y servicios más populares en Bitácora por tipo de dispositivo en un rango de fechas.";
        public override string Category => CategoryBitacora;

        public ReportPopularidadBitacoraPdf()
        {
            ReportData = new ReportDataPopularidadBitacora();
            AddDateIntervalParameters(DateTime.Today.AddMonths(-6));
        }

        /// <summary>
        /// Writes both dates into the named parameters so that the parameterless overload reads
        /// them back, which keeps the parameters as the one source of the range.
        /// </summary>
        public void LoadReportData(DateTime fechaInicial, DateTime fechaFinal)
        {
            GetParameter("Fecha inicial").Value = fechaInicial;
            GetParameter("Fecha final").Value = fechaFinal;
            LoadReportData();
        }

        public override void LoadReportData()
        {
            base.LoadReportData();

            var fechaInicio = GetParameterValue<DateTime>("Fecha inicial");
            var fechaFin = GetParameterValue<DateTime>("Fecha final");

            ReportData.Fecha = fechaInicio;
            ReportData.FechaFinal = fechaFin;
            // Compares calendar dates only, so every entry on the final day is included whatever
            // its time. It narrows the folios the caller put in ReportData, so they must be set
            // before this call.
            ReportData.Folios = ReportData.Folios.Where(x => x.FechaHora.Date >= fechaInicio.Date && x.FechaHora.Date <= fechaFin.Date).OrderBy(x => x.FechaHora);
        }

        protected override void AddContents(Section section)
        {
            AddReportInfo(section);
            // Types are merged ignoring case, so "Celular" and "celular" give one heading spelled
            // as first met. AddDetailsTable matches with OrdinalIgnoreCase, so folios under both
            // spellings land in that section.
            var tipos = ReportData.Folios.Select(x => x.Tipo).Distinct(StringComparer.CurrentCultureIgnoreCase).OrderBy(x => x);

            foreach (var tipo in tipos)
            {
                AddDetailsTable(section, tipo);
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
            // FechaFinal is nullable, so a null end date prints nothing after the dash.
            dateParagraph.AddFormattedText(ReportData.IsInterval()
                ? $"{ReportData.Fecha.ToLongDateString()} - {ReportData.FechaFinal?.ToLongDateString()}"
                : $"{ReportData.Fecha.ToLongDateString()}", TextFormat.Bold);
        }

        private void AddDetailsTable(Section section, string tipo)
        {
            var heading = section.AddParagraph(tipo.ToUpper(), "Heading2");
            // Keeps the heading on the same page as the table after it.
            heading.Format.KeepWithNext = true;

            // Materialized once so the three groupings below reuse this list instead of
            // re-filtering all folios.
            var folios = ReportData.Folios.Where(x => x.Tipo.Equals(tipo, StringComparison.OrdinalIgnoreCase)).ToList();

            IOrderedEnumerable<ReportDataPopularidadBitacoraItem> rowsMarcas = folios.GroupBy(x => x.Marca).Select(x => new ReportDataPopularidadBitacoraItem(x.Key, x.Count())).OrderByDescending(x => x.Count);
            AddTable(section, "Marcas", rowsMarcas);

            // Grouping on the pair keeps equal model names under different brands apart; the label
            // joins brand and model with a space.
            IOrderedEnumerable<ReportDataPopularidadBitacoraItem> rowsModelos =
                folios.GroupBy(x => new { x.Marca, x.Modelo }).Select(x => new ReportDataPopularidadBitacoraItem($"{x.Key.Marca} {x.Key.Modelo}", x.Count())).OrderByDescending(x => x.Count);

            // Si son más de 50 modelos únicos, muestra solo los que se repiten más de una vez.
            IEnumerable<ReportDataPopularidadBitacoraItem> rowsModelos2 = rowsModelos.Count() <= 50 ? rowsModelos : rowsModelos.TakeWhile(x => x.Count > 1);
            // The cut relies on the descending sort: with 60 unique models, TakeWhile stops at the
            // first count of 1 and drops it and every row after. With 50 or fewer, all rows pass.
            AddTable(section, "Modelos", rowsModelos2);

            var rowsServicios = folios.GroupBy(x => x.Servicio).Select(x => new ReportDataPopularidadBitacoraItem(x.Key, x.Count())).OrderByDescending(x => x.Count);

            // Si son más de 50 servicios únicos, muestra solo los que se repiten más de una vez.
            IEnumerable<ReportDataPopularidadBitacoraItem> rowsServicios2 = rowsServicios.Count() <= 50 ? rowsServicios : rowsServicios.TakeWhile(x => x.Count > 1);
            // Same rule as models: TakeWhile drops services that appear once only when there are
            // more than 50 of them.
            AddTable(section, "Servicios", rowsServicios2);

            // Builds a header row, up to 100 item rows, a 2 pt bottom border, alternating shading
            // and a 10 pt spacer row, then sets page-break links between rows.
            Table AddTable(Section s, string title, IEnumerable<ReportDataPopularidadBitacoraItem> collection)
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
                // With an empty collection the last row is the header, so it gets the 2 pt border.
                table.Rows[table.Rows.Count - 1].Borders.Bottom.Width = Unit.FromPoint(2);
                ReportHelper.AlternateRowShading(table);

                // Agrega una fila vacía para el espaciado entre secciones
                Row emptyRow = table.AddRow();
                emptyRow.HeightRule = RowHeightRule.Exactly;
                emptyRow.Height = Unit.FromPoint(10);

                // The row before the spacer is the last item row, or the header when nothing was
                // added. KeepWith = 1 keeps it on the same page as the spacer.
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
                // Splits the usable width 85/15. For example, 17 cm gives a 14.45 cm name column
                // and a 2.55 cm count column.
                t.AddColumn(width * 0.85);
                t.AddColumn(width * 0.15);
                Row columnHeaders = t.AddRow();
                columnHeaders.Borders.Bottom.Width = 1;
                var i = 0;
                // i++ fills cell 0 with the caller's title and cell 1 with the count header.
                ReportHelper.WriteColumnHeader(columnHeaders.Cells[i++], title);
                ReportHelper.WriteColumnHeader(columnHeaders.Cells[i++], "Apariciones");
                return columnHeaders;
            }
        }

        private void AddSummary(Section section)
        {
        }
    }
}
