/*
 * Builds a PDF summary of Bitácora folios counted per status over a date range. The dated
 * LoadReportData overloads store the dates as parameters. The parameterless one filters
 * ReportData.Folios to that range and caches a count per status in _countByEstados, sorted from
 * most to least frequent. AddContents then renders a shaded title block, an exploded pie chart
 * colored per status, and a detail table with a grand total, all read from that cached list.
 * LoadReportData must therefore run before the document is built, or _countByEstados is still
 * null.
 */
namespace POSCelulares_WPF.Reports.Pdf
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using MigraDoc.DocumentObjectModel;
    using MigraDoc.DocumentObjectModel.Shapes.Charts;
    using MigraDoc.DocumentObjectModel.Tables;
    using POSCelulares_WPF.Extensions;
    using POSCelulares_WPF.Models;
    using MivoRio.POSCelulares.Common.Extensions;

    /// <summary>
    /// Represents a report of folios in Bitacora grouped by status.
    /// </summary>
    public class ReportBitacoraPorEstadoPdf
        : BaseReportPdf<ReportDataBitacoraPorEstado>
    {
        /// <summary>
        /// Status names paired with their folio counts, largest count first; null until
        /// LoadReportData runs. AddChart and AddDetailsTable both read it, so the chart slices and
        /// the table rows come out in the same order.
        /// </summary>
        private List<KeyValuePair<string, int>> _countByEstados;

        /// <summary>
        /// Initializes a new instance of the <see cref="ReportBitacoraPorEstadoPdf"/> class.
        /// </summary>
        public ReportBitacoraPorEstadoPdf()
        {
            ReportData = new ReportDataBitacoraPorEstado();
            AddDateIntervalParameters();
        }

        /// <inheritdoc/>
        public override ReportDataBitacoraPorEstado ReportData { get; }

        /// <inheritdoc/>
        public override string UserTitle => "REPORTE DE BITÁCORA POR ESTADO";

        /// <inheritdoc/>
        public override string UserDescription => "Contiene un resumen de los folios en Bitácora agrupados por estado (Listo, No Listo, Entregado, etcétera).";

        /// <inheritdoc/>
        public override string Category => CategoryBitacora;

        /// <summary>
        /// Loads the report data by means of the report specified Parameters collection.
        /// </summary>
        /// <param name="fecha">The date of the report.</param>
        public void LoadReportData(DateTime fecha)
        {
            // A single day is stored as an interval whose start and end are the same date, which
            // the inclusive filter in LoadReportData turns into exactly that day.
            GetParameter("Fecha inicial").Value = fecha;
            GetParameter("Fecha final").Value = fecha;
            LoadReportData();
        }

        /// <summary>
        /// Loads the report data by means of the report specified Parameters collection.
        /// </summary>
        /// <param name="fechaInicial">Start date of the report.</param>
        /// <param name="fechaFinal">End date of the report.</param>
        public void LoadReportData(DateTime fechaInicial, DateTime fechaFinal)
        {
            GetParameter("Fecha inicial").Value = fechaInicial;
            GetParameter("Fecha final").Value = fechaFinal;
            LoadReportData();
        }

        /// <inheritdoc/>
        public override void LoadReportData()
        {
            // The caller fills ReportData.Folios beforehand (the base call only stamps the shop
            // name); the date filter below narrows that set and assumes it is already populated.
            base.LoadReportData();

            // Both bounds are read back from the parameters, so the two dated overloads and a
            // caller who sets the parameters directly all take the same path.
            var fechaInicio = GetParameterValue<DateTime>("Fecha inicial");
            var fechaFin = GetParameterValue<DateTime>("Fecha final");

            ReportData.Fecha = fechaInicio;
            ReportData.FechaFinal = fechaFin;
            // Only the date part is compared and both ends are inclusive: with a range of day 2 to
            // day 4, a folio stamped late on day 4 is kept. The result is a deferred query over
            // the previous Folios, so each later enumeration, such as the TOTAL Count(), runs the
            // filter again.
            ReportData.Folios = ReportData.Folios.Where(x => x.FechaHora.Date >= fechaInicio.Date && x.FechaHora.Date <= fechaFin.Date);

            // Grouping is ordinal and case-sensitive, so differently cased status strings form
            // separate rows. Example: statuses Listo, Entregado, Listo give [(Listo, 2),
            // (Entregado, 1)].
            _countByEstados = ReportData.Folios
                .GroupBy(x => x.Estado, StringComparer.Ordinal)
                .Select(x => new KeyValuePair<string, int>(x.Key, x.Count()))
                .OrderByDescending(x => x.Value)
                .ToList();
        }

        /// <inheritdoc/>
        protected override void AddContents(Section section)
        {
            // The info block, chart and detail table are appended to the same section in this
            // order, which is their order on the page.
            AddReportInfo(section);
            AddChart(section);
            AddDetailsTable(section);
        }

        private void AddReportInfo(Section section)
        {
            // A one-column, full-width table shaded light grey serves as the header box that holds
            // the title and the date line.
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

            var p2 = cell.AddParagraph();
            // An interval prints both long dates separated by a dash; otherwise only the start
            // date is shown. FechaFinal is nullable, so an unset end date renders as empty text
            // after the dash.
            var str = ReportData.IsInterval()
                ? $"{ReportData.Fecha.ToLongDateString()} - {ReportData.FechaFinal?.ToLongDateString()}"
                : $"{ReportData.Fecha.ToLongDateString()}";
            p2.AddFormattedText(str, TextFormat.Bold);
        }

        private void AddChart(Section section)
        {
            // dataCount supplies the pie values and labels, and colors holds one fill per status.
            // Both are built in the same loop, so index n of colors matches the n-th slice.
            var dataCount = new Dictionary<string, double>();
            var colors = new List<Color>();
            foreach (var row in _countByEstados)
            {
                // Counts from GroupBy are at least 1 and the keys are distinct under ordinal
                // comparison, so each status adds exactly one entry here.
                TryAddValue(dataCount, row.Key, row.Value);
                // The display string is mapped back to the status enum to pick the slice color.
                var estatus = row.Key.ConvertFromBitacoraFriendlyString();
                var colorBitacora = GetColorFromEstatus(estatus);

                // MigraDoc uses its own Color type, so the System.Drawing RGB components are
                // copied across and alpha is dropped.
                var color = Color.FromRgb(colorBitacora.R, colorBitacora.G, colorBitacora.B);
                colors.Add(color);
            }

            // With no folios in the range there is nothing to plot, so the chart is left out
            // instead of being drawn empty.
            if (dataCount.Count == 0)
            {
                return;
            }

            var chart = new Chart(ChartType.PieExploded2D)
            {
                Width = ReportHelper.Size.GetWidth(section),
                Height = Unit.FromCentimeter(15),
            };
            var chartSeries = chart.SeriesCollection.AddSeries();
            // Values and keys are both read from dataCount, so slice n and legend entry n refer to
            // the same status.
            chartSeries.Add(dataCount.Values.ToArray());
            chart.XValues.AddXSeries().Add(dataCount.Keys.ToArray());
            chart.RightArea.AddLegend();
            // Each label shows its slice as a percentage of the total rather than the raw count,
            // and is placed outside the slice.
            chart.DataLabel.Type = DataLabelType.Percent;
            chart.DataLabel.Position = DataLabelPosition.OutsideEnd;

            // Each value added to the series became a Point, and coloring by index relies on
            // colors having been filled in the same order as dataCount.
            var points = chartSeries.Elements.Cast<Point>().ToArray();
            for (var n = 0; n < points.Length; n++)
            {
                points[n].FillFormat.Color = colors[n];
            }

            section.Add(chart);
        }

        /// <summary>
        /// Fixed palette per status; any status not listed in the switch is drawn black.
        /// </summary>
        private static System.Drawing.Color GetColorFromEstatus(MivoRio.Persistence.Common.Enums.dbo.Estatus estatus)
        {
            switch (estatus)
            {
                case MivoRio.Persistence.Common.Enums.dbo.Estatus.Listo:
                    return System.Drawing.Color.MediumSeaGreen;
                case MivoRio.Persistence.Common.Enums.dbo.Estatus.NoListo:
                    return System.Drawing.Color.Tomato;
                case MivoRio.Persistence.Common.Enums.dbo.Estatus.Devuelto:
                    return System.Drawing.Color.Red;
                case MivoRio.Persistence.Common.Enums.dbo.Estatus.Facturado:
                    return System.Drawing.Color.Plum;
                case MivoRio.Persistence.Common.Enums.dbo.Estatus.Entregado:
                    return System.Drawing.Color.CornflowerBlue;
                case MivoRio.Persistence.Common.Enums.dbo.Estatus.Reincidente:
                    return System.Drawing.Color.Orange;
                case MivoRio.Persistence.Common.Enums.dbo.Estatus.Reagendar:
                    return System.Drawing.Color.CadetBlue;
                case MivoRio.Persistence.Common.Enums.dbo.Estatus.Autorizado:
                    return System.Drawing.Color.PowderBlue;
                case MivoRio.Persistence.Common.Enums.dbo.Estatus.Garantia:
                    return System.Drawing.Color.LightPink;
                case MivoRio.Persistence.Common.Enums.dbo.Estatus.NoAutorizado:
                    return System.Drawing.Color.Wheat;
                case MivoRio.Persistence.Common.Enums.dbo.Estatus.Recibido:
                    return System.Drawing.Color.GhostWhite;
                default:
                    return System.Drawing.Color.Black;
            }
        }

        private void AddDetailsTable(Section section)
        {
            // KeepWithNext keeps the heading on the same page as the start of its table.
            section.AddParagraph("Detalle", "Heading2").Format.KeepWithNext = true;
            var table = ReportHelper.CreateStandardTable(section);
            AddColumnsAndHeaders(table);

            // Rows follow _countByEstados, so the most frequent status comes first, matching the
            // chart order. With no statuses, the header row added by AddColumnsAndHeaders is the
            // last row, so the thick bottom border below still has a row to apply to.
            foreach (var row in _countByEstados)
            {
                var newRow = table.AddRow();
                newRow.VerticalAlignment = VerticalAlignment.Center;
                newRow.Cells[0].AddParagraph(row.Key);
                newRow.Cells[1].AddParagraph($"{row.Value}");
            }

            // make the last line bold
            table.Rows[table.Rows.Count - 1].Borders.Bottom.Width = 2;

            // shade alternating rows
            ReportHelper.AlternateRowShading(table);

            // Add the notes paragraph.
            var notesParagraph = section.AddParagraph().Section.AddParagraph();
            // A right-aligned tab stop at the full usable width pushes the TOTAL text to the right
            // margin.
            notesParagraph.Style = "Emphasis";
            notesParagraph.Format.AddTabStop(ReportHelper.Size.GetWidth(section), TabAlignment.Right);
            notesParagraph.AddTab();
            // Count() re-enumerates the filtered folios, so the figure equals the sum of the
            // per-status counts in the table.
            notesParagraph.AddText($"TOTAL: {ReportData.Folios.Count()}");
        }

        private void AddColumnsAndHeaders(Table table)
        {
            var totalSpace = ReportHelper.Size.GetWidth(table.Section);

            // Status names get three quarters of the usable width and counts get the remaining
            // quarter.
            table.AddColumn(totalSpace * 0.75);
            table.AddColumn(totalSpace * 0.25);

            var row = table.AddRow();

            // Make the header row bold.
            row.Borders.Bottom.Width = 1;

            // Set column data.
            ReportHelper.WriteColumnHeader(row.Cells[0], "Estado");
            ReportHelper.WriteColumnHeader(row.Cells[1], "Cantidad");
        }

        /// <summary>
        /// Adds value under key, adding it into an existing entry and skipping zeros, so a zero
        /// count never becomes an empty slice.
        /// </summary>
        private static void TryAddValue(Dictionary<string, double> egresos, string key, int value)
        {
            if (value == 0)
            {
                return;
            }

            if (egresos.ContainsKey(key))
            {
                egresos[key] += value;
                return;
            }

            egresos.Add(key, value);
        }
    }
}
