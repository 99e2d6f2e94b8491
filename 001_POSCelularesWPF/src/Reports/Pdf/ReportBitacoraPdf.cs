/*
 * Produces a landscape letter-size PDF that lists folios by date, followed by a count for each
 * status and an exploded pie chart. The LoadReportData overloads write the "Fecha inicial" and
 * "Fecha final" parameters, then filter and sort the folios already held in ReportData.Folios.
 * AddContents adds an info box, then the details table, then the status summary with its chart.
 * The chart's slice colors come from converting each status string back to its enum.
 */
using MigraDoc.DocumentObjectModel;
using MigraDoc.DocumentObjectModel.Shapes.Charts;
using MigraDoc.DocumentObjectModel.Tables;
using POSCelulares_WPF.Extensions;
using POSCelulares_WPF.Interfaces;
using POSCelulares_WPF.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using MivoRio.POSCelulares.Common.Extensions;
using static MigraDoc.DocumentObjectModel.StyleNames;
using static POSCelulares_WPF.Reports.ReportHelper;

namespace POSCelulares_WPF.Reports.Pdf
{
    /// <summary>
    /// Represents a report that contains information about entries and exits from a given period of time.
    /// </summary>
    public class ReportBitacoraPdf : BaseReportPdf<ReportDataBitacora>
    {
        /// <summary>
        /// Initializes a new instance of the ReportBitacoraPdf class.
        /// </summary>
        public ReportBitacoraPdf()
        {
            // ReportData is a get-only override, so the constructor is the only place it can be
            // assigned. It is set before AddDateIntervalParameters runs.
            ReportData = new ReportDataBitacora();

            AddDateIntervalParameters();
        }

        public override ReportDataBitacora ReportData { get; }

        public override string UserTitle => "REPORTE DE BITÁCORA";

        public override string UserDescription =>
            "Contiene los folios que se hayan registrado en Bitácora en el intervalo de fechas especificado.";

        public override string Category => CategoryBitacora;

        public void LoadReportData(DateTime fecha)
        {
            // In the single-day form both bounds are the same date, so only folios stamped on that
            // calendar day remain, whatever their time.
            GetParameter("Fecha inicial").Value = fecha;
            GetParameter("Fecha final").Value = fecha;

            LoadReportData();
        }

        public void LoadReportData(DateTime fechaInicial, DateTime fechaFinal)
        {
            GetParameter("Fecha inicial").Value = fechaInicial;
            GetParameter("Fecha final").Value = fechaFinal;

            LoadReportData();
        }

        public override void LoadReportData()
        {
            // The caller fills Folios beforehand; the base call only stamps the shop name. This
            // method then filters those folios down to the chosen days.
            base.LoadReportData();

            // The filter compares only the .Date parts. If the start value is day 3 at 5 PM, a
            // folio stamped on day 3 at 9 AM is still kept.
            var fechaInicio = GetParameterValue<DateTime>("Fecha inicial");
            var fechaFin = GetParameterValue<DateTime>("Fecha final");

            ReportData.Fecha = fechaInicio;
            ReportData.FechaFinal = fechaFin;

            var folios = ReportData.Folios.Where(x => x.FechaHora.Date >= fechaInicio.Date &&
                                              x.FechaHora.Date <= fechaFin.Date)
                                     .OrderBy(x => x.FechaHora);

            // Folios becomes a deferred, ordered query that wraps the previous sequence. It is
            // evaluated again each time it is enumerated: by the table, the grouping and Count. A
            // second call can only narrow the set, because a wider range cannot bring back folios
            // that an earlier call dropped.
            ReportData.Folios = folios;
        }

        protected override void SetUpLetterPage(Section section)
        {
            base.SetUpLetterPage(section);
            // Orientation is set after the base setup. Size.GetWidth then uses the long side of
            // the page minus the margins, which gives the ten detail columns more width.
            section.PageSetup.Orientation = Orientation.Landscape;
        }

        protected override void AddContents(Section section)
        {
            AddReportInfo(section);
            AddDetailsTable(section);
            AddSummary(section);
        }

        private void AddReportInfo(Section section)
        {
            var table = section.AddTable();
            // A light-gray box with one column across the full printable width holds the title and
            // the date range.
            table.Shading.Color = new Color(243, 243, 243);
            table.Rows.LeftIndent = 0;
            table.LeftPadding = Size.TableCellPadding;
            table.TopPadding = Size.TableCellPadding;
            table.RightPadding = Size.TableCellPadding;
            table.BottomPadding = Size.TableCellPadding;
            table.AddColumn(Size.GetWidth(section));

            table.AddRow();
            var cell = table.Rows[0].Cells[0];

            var nameParagraph = cell.AddParagraph();
            nameParagraph.Style = CustomStyles.Emphasis;
            nameParagraph.AddText(UserTitle);

            var additionalInfoParagraph = cell.AddParagraph();

            // FechaFinal is nullable. If it is null in the interval case, Concat treats it as
            // empty, and the text ends in " - ".
            var dateText = ReportData.IsInterval() ? string.Concat(ReportData.Fecha.ToLongDateString(), " - ", ReportData.FechaFinal?.ToLongDateString())
                                                   : ReportData.Fecha.ToLongDateString();

            additionalInfoParagraph.AddFormattedText(dateText, TextFormat.Bold);
        }

        private void AddDetailsTable(Section section)
        {
            // KeepWithNext stops the "Detalle" heading from being left alone at the bottom of a
            // page, away from its table.
            section.AddParagraph("Detalle", Heading2).Format.KeepWithNext = true;

            var table = CreateStandardTable(section);
            AddColumnsAndHeaders(table);

            // Sorting here keeps the rows in time order even if LoadReportData has not run.
            var sortedFolios = ReportData.Folios.OrderBy(x => x.FechaHora);

            foreach (var folio in sortedFolios)
            {
                var row = table.AddRow();
                row.VerticalAlignment = VerticalAlignment.Center;

                row.Cells[0].AddParagraph(folio.Folio.ToString());
                row.Cells[1].AddParagraph(folio.FechaHora.ToString("g"));
                row.Cells[2].AddParagraph(folio.Marca);
                row.Cells[3].AddParagraph(folio.Modelo);
                // A null IMEI is written as an empty cell.
                row.Cells[4].AddParagraph(folio.IMEI ?? string.Empty);
                row.Cells[5].AddParagraph(folio.NombreCliente);
                row.Cells[6].AddParagraph(folio.Servicio);
                // The price is formatted as currency in the current culture.
                row.Cells[7].AddParagraph($"{folio.Precio:C}");
                row.Cells[8].AddParagraph(folio.Recibio.Nombre);
                row.Cells[9].AddParagraph(folio.Estado);
            }

            // Underline last row.
            table.Rows[table.Rows.Count - 1].Borders.Bottom.Width = 2;

            // Shading starts at row 1 and colors only even indices. The header (row 0) and the
            // first data row stay plain, the second data row is shaded, and so on.
            AlternateRowShading(table);
        }

        private void AddColumnsAndHeaders(Table table)
        {
            Unit printableArea = Size.GetWidth(table.Section);
            Unit folioWidth = new(1.4, UnitType.Centimeter),
                 fechaWidth = new(2.4, UnitType.Centimeter);

            // The folio and date columns get fixed widths. The eight shares below add up to 1.00
            // of what remains, so Marca gets 14% of the width left after the 1.4 cm and 2.4 cm
            // columns.
            float availableWidth = (float)printableArea - (float)folioWidth - (float)fechaWidth;

            table.AddColumn(folioWidth);           // Folio 
            table.AddColumn(fechaWidth);           // Fecha recibido
            table.AddColumn(availableWidth * 0.14);  // Marca
            table.AddColumn(availableWidth * 0.13);  // Modelo
            table.AddColumn(availableWidth * 0.12);  // IMEI
            table.AddColumn(availableWidth * 0.15);  // Cliente
            table.AddColumn(availableWidth * 0.12);  // Servicio
            table.AddColumn(availableWidth * 0.08);  // Total
            table.AddColumn(availableWidth * 0.13);  // Recibió
            table.AddColumn(availableWidth * 0.13);  // Estatus

            var headerRow = table.AddRow();
            // The header is underlined with width 1, and the last row with width 2.
            headerRow.Borders.Bottom.Width = 1;

            WriteColumnHeader(headerRow.Cells[0], "Folio");
            WriteColumnHeader(headerRow.Cells[1], "Fecha recibido");
            WriteColumnHeader(headerRow.Cells[2], "Marca");
            WriteColumnHeader(headerRow.Cells[3], "Modelo");
            WriteColumnHeader(headerRow.Cells[4], "IMEI");
            WriteColumnHeader(headerRow.Cells[5], "Cliente");
            WriteColumnHeader(headerRow.Cells[6], "Servicio");
            WriteColumnHeader(headerRow.Cells[7], "Total");
            WriteColumnHeader(headerRow.Cells[8], "Recibido por");
            WriteColumnHeader(headerRow.Cells[9], "Estado actual");
        }

        private void AddSummary(Section section)
        {
            section.AddParagraph();

            // Ordinal grouping is case-sensitive, so two spellings of a status differing only in
            // case form separate groups. Groups are sorted from the most folios to the fewest.
            var groupByStatus =
                ReportData.Folios
                          .GroupBy(x => x.Estado!, StringComparer.Ordinal)
                          .Select(x => new { x.Key, Count = x.Count() })
                          .OrderByDescending(x => x.Count);

            // The chart values and the slice colors are filled in the same loop, one entry each
            // per status group.
            Dictionary<string, double> dataToGraph = [];
            List<Color> colorsGraph = [];

            // Summaries.
            foreach (var group in groupByStatus)
            {
                // Each status is a bold line, such as "<estado>: 7". KeepWithNext holds the lines
                // together with the total that follows.
                var paragraph = section.AddParagraph();
                paragraph.Style = CustomStyles.Emphasis;
                paragraph.Format.KeepWithNext = true;

                // Justify the right-aligned content.
                paragraph.Format.AddTabStop(Size.GetWidth(section), TabAlignment.Right);
                // Tabbing before the text places it at the right tab stop, so the line is
                // right-aligned.
                paragraph.AddTab();
                paragraph.AddText($"{group.Key}: {group.Count}");

                // Data for graph.
                TryAddValue(dataToGraph, group.Key, group.Count);

                // Color for graph.
                var estatus = group.Key.ConvertFromBitacoraFriendlyString();
                // The status text is mapped back to the enum to pick its color. A value the switch
                // does not list comes out black.
                var color = GetColorFromEstatus(estatus);
                // Only the RGB channels are copied into a MigraDoc Color, so any alpha is dropped.
                colorsGraph.Add(Color.FromRgb(color.R, color.G, color.B));
            }

            // Adds an empty spacer paragraph and then the total paragraph to the same section.
            var summary = section.AddParagraph().Section.AddParagraph();
            summary.Style = CustomStyles.Emphasis;
            summary.Format.AddTabStop(Size.GetWidth(section), TabAlignment.Right);
            summary.AddTab();
            // Count() enumerates the query again, and it equals the sum of the group counts shown
            // above.
            summary.AddText($"TOTAL: {ReportData.Folios.Count()}");
            section.AddParagraph();

            // With no folios there are no groups, so no chart is added and the section ends after
            // the total.
            if (dataToGraph.Count == 0)
            {
                return;
            }

            // The exploded pie spans the printable width and is 15 cm tall. Its labels show each
            // slice's percentage outside the pie, and a legend on the right names the statuses.
            var chart = new Chart(ChartType.PieExploded2D)
            {
                Width = Size.GetWidth(section),
                Height = Unit.FromCentimeter(15)
            };

            var series = chart.SeriesCollection.AddSeries();
            series.Add(dataToGraph.Values.ToArray());

            var xSeries = chart.XValues.AddXSeries();
            xSeries.Add(dataToGraph.Keys.ToArray());

            chart.RightArea.AddLegend();
            chart.DataLabel.Type = DataLabelType.Percent;
            chart.DataLabel.Position = DataLabelPosition.OutsideEnd;

            // Each group adds one nonzero value and one color, so the points and colorsGraph have
            // the same length and can be paired by index.
            var points = series.Elements.Cast<MigraDoc.DocumentObjectModel.Shapes.Charts.Point>().ToArray();

            for (var i = 0; i < points.Length; i++)
            {
                points[i].FillFormat.Color = colorsGraph[i];
            }

            section.Add(chart);
        }

        /// <summary>
        /// Gives each status a fixed color, so the same status always has the same slice color. Any
        /// other value gets black.
        /// </summary>
        private static System.Drawing.Color GetColorFromEstatus(MivoRio.Persistence.Common.Enums.dbo.Estatus estatus)
        {
            return estatus switch
            {
                MivoRio.Persistence.Common.Enums.dbo.Estatus.Nuevo => System.Drawing.Color.MediumSeaGreen,
                MivoRio.Persistence.Common.Enums.dbo.Estatus.ConDiagnostico => System.Drawing.Color.Tomato,
                MivoRio.Persistence.Common.Enums.dbo.Estatus.ProgramadoParaReparar => System.Drawing.Color.Plum,
                MivoRio.Persistence.Common.Enums.dbo.Estatus.PendienteConRefaccion => System.Drawing.Color.CornflowerBlue,
                MivoRio.Persistence.Common.Enums.dbo.Estatus.EnProceso => System.Drawing.Color.Orange,
                MivoRio.Persistence.Common.Enums.dbo.Estatus.Listo => System.Drawing.Color.CadetBlue,
                MivoRio.Persistence.Common.Enums.dbo.Estatus.Entregado => System.Drawing.Color.PowderBlue,
                MivoRio.Persistence.Common.Enums.dbo.Estatus.Cancelado => System.Drawing.Color.LightPink,
                MivoRio.Persistence.Common.Enums.dbo.Estatus.NoReparado => System.Drawing.Color.Wheat,
                MivoRio.Persistence.Common.Enums.dbo.Estatus.Reparado => System.Drawing.Color.GhostWhite,
                MivoRio.Persistence.Common.Enums.dbo.Estatus.ProgramadoParaRevision => System.Drawing.Color.Red,
                _ => System.Drawing.Color.Black
            };
        }

        /// <summary>
        /// Zero values are skipped, and a repeated key adds onto its existing total. Here each
        /// status key arrives once with a count of at least 1, so only the Add branch runs.
        /// </summary>
        private static void TryAddValue(Dictionary<string, double> egresos, string key, decimal value)
        {
            if (value != 0)
            {
                if (egresos.ContainsKey(key))
                {
                    egresos[key] += Convert.ToDouble(value);
                }
                else
                {
                    egresos.Add(key, Convert.ToDouble(value));
                }
            }
        }
    }
}
