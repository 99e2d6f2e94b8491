/*
 * Builds a PDF listing every repair-log folio in ReportData.Folios, grouped by a criterion the
 * user picks through the "Agrupar por" parameter. The constructor registers that parameter with
 * three options, and LoadReportData stamps today's date. AddContents first writes the title and
 * date box, then one detail table. The table code asks CalculateFunctions for a grouping key and
 * an ordering key, sorts by the ordering key, groups by the grouping key, and writes one merged
 * heading row per group, each followed by that group's folios.
 */
using MigraDoc.DocumentObjectModel;
using MigraDoc.DocumentObjectModel.Tables;
using POSCelulares_WPF.Converters;
using POSCelulares_WPF.Extensions;
using POSCelulares_WPF.Models;
using System;
using System.Linq;

namespace POSCelulares_WPF.Reports.Pdf
{
    public class ReportPendientesBitacoraPdf : BaseReportPdf<ReportDataPendientesBitacora>
    {
        public override ReportDataPendientesBitacora ReportData { get; }
        public override string UserTitle => "REPORTE DE PENDIENTES EN BITÁCORA";
        public override string UserDescription => "Muestra todos los pendientes que hay en Bitácora al momento de generar este reporte.";
        public override string Category => BaseReport.CategoryBitacora;

        public ReportPendientesBitacoraPdf() : base()
        {
            ReportData = new ReportDataPendientesBitacora();

            // The default Value and the three ValueOptions must match the case labels in
            // CalculateFunctions character for character; renaming an option here without changing
            // its case makes report generation throw InvalidOperationException.
            Parameters.Add(new ReportDataParameter
            {
                Name = "Agrupar por",
                UserDescription = "Elige el criterio de agrupación.",
                Value = "Recibidos por usuario",
                DataType = "StringArray",
                ValueOptions = new string[]
                {
                    "Recibidos por usuario",
                    "Asignados a técnico",
                    "Requieren pieza para refacción",
                },
            });
        }

        public override void LoadReportData()
        {
            base.LoadReportData();

            // Only the date part is kept, so the header shows the day the report was generated,
            // not a time.
            ReportData.Fecha = DateTime.Now.Date;
        }

        /// <summary>
        /// The title box comes before the table, so it is the first element of the section.
        /// </summary>
        protected override void AddContents(Section section)
        {
            AddReportInfo(section);

            AddPendientesBitacora(section);
        }

        private void AddReportInfo(Section section)
        {
            // Tabla para contener los datos del reporte (título, fecha).
            var reportInfoTable = section.AddTable();
            reportInfoTable.Shading.Color = new Color(243, 243, 243);
            reportInfoTable.Rows.LeftIndent = 0;
            reportInfoTable.LeftPadding = ReportHelper.Size.TableCellPadding;
            reportInfoTable.TopPadding = ReportHelper.Size.TableCellPadding;
            reportInfoTable.RightPadding = ReportHelper.Size.TableCellPadding;
            reportInfoTable.BottomPadding = ReportHelper.Size.TableCellPadding;
            reportInfoTable.AddColumn(ReportHelper.Size.GetWidth(section));
            var reportInfoRow = reportInfoTable.AddRow();
            var reportInfoCell = reportInfoRow.Cells[0];

            // Título.
            var titleParagraph = reportInfoCell.AddParagraph();
            titleParagraph.Style = "Emphasis";
            titleParagraph.AddText(UserTitle);

            // Fecha a la que corresponden los datos del reporte.
            reportInfoCell.AddParagraph().AddFormattedText(ReportData.Fecha.ToLongDateString(), TextFormat.Bold);
        }

        private void AddPendientesBitacora(Section section)
        {
            // KeepWithNext keeps the "Detalle" heading on the same page as the start of the table.
            var tSection = section.AddParagraph("Detalle", "Heading2");
            tSection.Format.KeepWithNext = true;

            // Cabecera de la tabla.
            Row AddColumnsAndHeaders(Table table)
            {
                var delimitador = ReportHelper.Size.GetWidth(table.Section);
                // The eight fractions add up to exactly 1.00 (0.05 + 0.24 + 0.13 + 0.11 + 0.10 +
                // 0.10 + 0.12 + 0.15), so the columns fill the usable section width. Any change to
                // one width needs a matching change to another.
                table.AddColumn(delimitador * 0.05); // Folio.
                table.AddColumn(delimitador * 0.24); // Servicio.
                table.AddColumn(delimitador * 0.13); // Técnico.
                table.AddColumn(delimitador * 0.11); // Marca.
                table.AddColumn(delimitador * 0.10); // Modelo.
                table.AddColumn(delimitador * 0.10); // Color.
                table.AddColumn(delimitador * 0.12); // Recibido.
                table.AddColumn(delimitador * 0.15); // Cliente.

                // Encabezados.
                var headerRow = table.AddRow();
                headerRow.Borders.Bottom.Width = 1;
                ReportHelper.WriteColumnHeader(headerRow.Cells[0], "Folio");
                ReportHelper.WriteColumnHeader(headerRow.Cells[1], "Servicio");
                ReportHelper.WriteColumnHeader(headerRow.Cells[2], "Técnico");
                ReportHelper.WriteColumnHeader(headerRow.Cells[3], "Marca");
                ReportHelper.WriteColumnHeader(headerRow.Cells[4], "Modelo");
                ReportHelper.WriteColumnHeader(headerRow.Cells[5], "Color");
                ReportHelper.WriteColumnHeader(headerRow.Cells[6], "Recibido");
                ReportHelper.WriteColumnHeader(headerRow.Cells[7], "Cliente");

                return headerRow;
            }

            var table = ReportHelper.CreateStandardTable(section, "CellSmall");
            Row headerRow = AddColumnsAndHeaders(table);

            // Agrupar los folios de bitácora por el criterio seleccionado y ordenarlos por folio.
            CalculateFunctions(out Func<Models.FolioBitacora, string> selector, out Func<Models.FolioBitacora, string> orderFunc);
            // GroupBy keeps groups in the order their first element appears, so sorting by
            // orderFunc first decides the order of the groups. Inside each group the folios are
            // sorted again by folio number.
            var agrupados =
                ReportData.Folios
                .OrderBy(orderFunc)
                .GroupBy(selector);
            // One converter instance serves every row. It is called directly rather than through a
            // binding.
            var dateConverter = new DateTimeConverter();
            foreach (var group in agrupados)
            {
                // Un renglón encabezando el nombre del grupo de folios.
                var grupoRow = table.AddRow();
                grupoRow.VerticalAlignment = VerticalAlignment.Center;
                // The group row holds only the key text, spread across all eight columns by the
                // merge below.
                grupoRow.Cells[0].AddParagraph(group.Key).Style = "ColumnHeader";
                // MergeRight counts the cells to the right, so the last one is Cells.Count - 1.
                grupoRow.Cells[0].MergeRight = grupoRow.Cells.Count - 1;

                // Los detalles: Folios dentro de ese grupo.
                foreach (var folio in group.OrderBy(x => x.Folio))
                {
                    // Each cell index must match the header written at the same index in
                    // AddColumnsAndHeaders.
                    var folioRow = table.AddRow();
                    folioRow.VerticalAlignment = VerticalAlignment.Center;
                    folioRow.Cells[0].AddParagraph(folio.Folio.ToString());
                    folioRow.Cells[1].AddParagraph(folio.Servicio);
                    // Tecnico must not be null for any folio, because its Nombre is read for every
                    // row whatever the grouping.
                    folioRow.Cells[2].AddParagraph(folio.Tecnico.Nombre);
                    folioRow.Cells[3].AddParagraph(folio.Marca);
                    folioRow.Cells[4].AddParagraph(folio.Modelo);
                    folioRow.Cells[5].AddParagraph(folio.Color);
                    // The interpolation turns a null converter result into an empty string instead
                    // of failing.
                    folioRow.Cells[6].AddParagraph($"{dateConverter.Convert(folio.FechaHora, typeof(string), null, null)}");
                    folioRow.Cells[7].AddParagraph(folio.NombreCliente);
                }

                // Mantener todas las filas del grupo junto (no permitir que se corten en medio).
                if (table.Rows.Count > 1)
                {
                    // KeepWith = 1 ties the group heading to the single row after it, so a heading
                    // is not left alone at the bottom of a page.
                    grupoRow.KeepWith = 1;
                }
            }

            // Poner borde inferior a la tabla por estética.
            table.Rows[table.Rows.Count - 1].Borders.Bottom.Width = 2;

            // Hacer que todas las filas segundas de cada par de filas tengan un borde inferior de todo el ancho de la tabla.
            ReportHelper.AlternateRowShading(table);

            // Mantener el encabezado de la tabla junto a la primera fila de datos (evitar que se corten).
            if (table.Rows.Count > 1)
            {
                // With no folios the table has only the header row, so it is not tied to a
                // following row.
                headerRow.KeepWith = 1;
            }
        }

        private void CalculateFunctions(out Func<Models.FolioBitacora, string> selector, out Func<Models.FolioBitacora, string> orderFunc)
        {
            // The value is matched exactly and case-sensitively by the switch below.
            string parameter = GetParameterValue<string>("Agrupar por");
            switch (parameter)
            {
                case "Recibidos por usuario":
                // Each labelled case accepts both the label shown to the user and the property-path
                // form, so either spelling selects the same grouping.
                case "Recibio.Nombre":
                    // The same function serves as grouping key and sort key, so groups come out
                    // ordered by receiving user's name under the current culture's string
                    // comparison. Recibio must not be null.
                    Func<Models.FolioBitacora, string> funcRecibio = x => x.Recibio.Nombre;
                    selector = funcRecibio;
                    orderFunc = funcRecibio;
                    break;

                case "Asignados a técnico":
                case "Tecnico.Nombre":
                    // Grouping by technician orders groups by technician name in the same way.
                    Func<Models.FolioBitacora, string> funcTecnico = x => x.Tecnico.Nombre;
                    selector = funcTecnico;
                    orderFunc = funcTecnico;
                    break;

                case "Requieren pieza para refacción":
                case "RequiereRefaccion":
                    Func<Models.FolioBitacora, string> funcRequiere =
                        x => x.RequiereRefaccion == null ? "No especificado si requiere pieza" : x.RequiereRefaccion == false ? "No requiere pieza" : "Requiere pieza";
                    selector = funcRequiere;
                    // The sort keys "0" < "1" < "2" put "Requiere pieza" first, then "No requiere
                    // pieza", then "No especificado si requiere pieza", instead of the
                    // alphabetical order of the labels.
                    orderFunc = x => x.RequiereRefaccion == null ? "2" : x.RequiereRefaccion == false ? "1" : "0";
                    break;

                // "Estado" is not one of the options offered in the constructor, so only a
                // parameter value set to exactly that string reaches this case.
                case "Estado":
                    Func<Models.FolioBitacora, string> funcEstado = x => x.Estado;
                    selector = funcEstado;
                    orderFunc = funcEstado;
                    break;

                // Any other value, including an empty string, stops generation here before any row
                // is written.
                default:
                    throw new InvalidOperationException("Invalid value for parameter");
            }
        }
    }
}
