using MigraDoc.DocumentObjectModel;
using MigraDoc.DocumentObjectModel.Shapes.Charts;
using MigraDoc.DocumentObjectModel.Tables;
using POSCelulares_WPF.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;

namespace POSCelulares_WPF.Reports.Pdf
{
    /// <summary>
    /// Income report for a date range, split into stock sales, repair orders and free-form sales;
    /// the three totals are rebuilt from scratch on every LoadReportData call.
    /// </summary>
    public class ReportIngresosPorTipoPdf : BaseReportPdf<ReportDataIngresosPorTipo>
    {
        public override ReportDataIngresosPorTipo ReportData { get; }

        public override string UserTitle => "REPORTE DE INGRESOS POR TIPO";

        public override string UserDescription => "Presenta una gráfica de los ingresos generados entre dos fechas, desglosadas por tipo (ventas de inventario, folios de bitácora y entradas libres).";

        public override string Category => BaseReport.CategoryCorteDeCaja;

        public ReportIngresosPorTipoPdf() : base()
        {
            ReportData = new ReportDataIngresosPorTipo();

            AddDateIntervalParameters(fechaInicial: DateTime.Today.AddDays(-30));
        }

        /// <summary>
        /// Both dates are written into the parameters before loading, so a UI-set value is always
        /// replaced by these arguments.
        /// </summary>
        public void LoadReportData(DateTime fechaInicial, DateTime fechaFinal)
        {
            // Sobrescribir el valor inicial de los parámetros de fecha.
            GetParameter("Fecha inicial").Value = fechaInicial;
            GetParameter("Fecha final").Value = fechaFinal;

            LoadReportData();
        }

        public override void LoadReportData()
        {
            // The caller fills ReportData.Entradas beforehand; the base call only stamps the shop
            // name, and the filter below narrows the entries.
            base.LoadReportData();

            DateTime fechaInicio = GetParameterValue<DateTime>("Fecha inicial");
            DateTime fechaFin = GetParameterValue<DateTime>("Fecha final");

            // Actualizar los datos del reporte con los valores de los parámetros requeridos.
            ReportData.Fecha = fechaInicio;
            ReportData.FechaFinal = fechaFin;
            // Only the date part is compared and both ends are inclusive, so a range from 1 to 1
            // keeps every entry of that one day; cash opening entries never count as income.
            ReportData.Entradas = ReportData.Entradas
                .Where(x => !x.IsAperturaDeCaja)
                .Where(x => x.FechaHora.Date >= fechaInicio.Date && x.FechaHora.Date <= fechaFin.Date);

            // Calcular el ingreso por tipo (ventas de artículos en inventario, folios de bitácora y ventas libres).
            ResetReportData();
            foreach (var entrada in ReportData.Entradas)
            {
                decimal descuentoPorDetalle = 0;
                if (entrada.Descuento > 0)
                {
                    // The discount is spread evenly across the details, for example 30 over 3
                    // details is 10 each. An entry with a discount but no details divides by zero
                    // here.
                    descuentoPorDetalle = entrada.Descuento / entrada.Detalles.Count();
                }

                // Si no hay ningún detalle donde el Tag sea "LIBRE" significa que se venden artículos
                // de inventario o folios de bitácora.
                if (entrada.Detalles.All(x => "LIBRE".Equals(x.Tag, StringComparison.OrdinalIgnoreCase)))
                {
                    // A fully free-form entry adds its Total, which already includes the discount,
                    // so no per-detail deduction applies.
                    ReportData.IngresosLibre += entrada.Total;
                    continue;
                }

                foreach (var detalle in entrada.Detalles)
                {
                    // Los artículos con barcode despachados desde el inventario tienen que tener asignado un valor en la propiedad
                    // BarcodeArticulo. También hay artículos sin barcode pero con un TipoArticulo_idTipoArticulo. Sin embargo podrían
                    // crearse tipos de artículos sin barcode que no están asociados a un folio de bitácora, y eso quiere decir que
                    // ese tipo es de un artículo que se vende solo en ventas libres, por lo cual checamos si hay un FolioFolioBitacora
                    // para determinar si es del tipo bitácora o del tipo inventario.
                    if (!string.IsNullOrEmpty(detalle.BarcodeArticulo))
                    {
                        // Restar el descuento ya que los valores en la entrada no están descontados, y así el Total coincide con la suma.
                        ReportData.IngresosInventario += detalle.PrecioUni.GetValueOrDefault() * detalle.CantArticulo.GetValueOrDefault() - descuentoPorDetalle;
                    }
                    else if (detalle.FolioFolioBitacora.HasValue)
                    {
                        // Restar el descuento ya que los valores en la entrada no están descontados, y así el Total coincide con la suma.
                        ReportData.IngresosBitacora += detalle.PrecioUni.GetValueOrDefault() * detalle.CantArticulo.GetValueOrDefault() - descuentoPorDetalle;
                    }
                    else if ("venta".Equals(detalle.Tag, StringComparison.OrdinalIgnoreCase) || "LIBRE".Equals(detalle.Tag, StringComparison.OrdinalIgnoreCase))
                    {
                        // Una entrada libre cobrada junto con artículos o folios en una venta.
                        ReportData.IngresosLibre += detalle.PrecioUni.GetValueOrDefault() * detalle.CantArticulo.GetValueOrDefault() - descuentoPorDetalle;
                    }
                }
            }
        }

        protected override void AddContents(Section section)
        {
            AddReportInfo(section);
            AddChart(section);
            AddSummary(section);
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
            var subtitleParagraph = reportInfoCell.AddParagraph();
            // FechaFinal is nullable; if IsInterval reports true while it is null, the text after
            // the dash is empty.
            subtitleParagraph.AddFormattedText(ReportData.IsInterval() ? $"{ ReportData.Fecha.ToLongDateString() } - { ReportData.FechaFinal?.ToLongDateString() }" : ReportData.Fecha.ToLongDateString(), TextFormat.Bold);
        }

        private void AddChart(Section section)
        {
            // Types with zero income are left out so the pie chart draws no empty slices.
            var ingresos = new Dictionary<string, double>();
            TryAddIngreso(ingresos, "Inventario", ReportData.IngresosInventario);
            TryAddIngreso(ingresos, "Bitácora", ReportData.IngresosBitacora);
            TryAddIngreso(ingresos, "Libre", ReportData.IngresosLibre);

            // When all three totals are zero no chart is added, but the table below still lists
            // the three rows.
            if (ingresos.Count == 0)
            {
                return;
            }

            var chart = new Chart(ChartType.PieExploded2D)
            {
                Width = ReportHelper.Size.GetWidth(section),
                Height = Unit.FromCentimeter(15),
            };
            var series = chart.SeriesCollection.AddSeries();
            // The values and the labels come from the same dictionary in the same order, so each
            // slice lines up with its label.
            series.Add(ingresos.Values.ToArray());
            var xseries = chart.XValues.AddXSeries();
            xseries.Add(ingresos.Keys.ToArray());
            chart.BottomArea.AddLegend();
            chart.DataLabel.Type = DataLabelType.Percent;
            chart.DataLabel.Position = DataLabelPosition.OutsideEnd;
            section.Add(chart);
        }

        private void AddSummary(Section section)
        {
            var tSection = section.AddParagraph("Detalle", "Heading2");
            tSection.Format.KeepWithNext = true;

            var generales = ReportHelper.CreateStandardTable(section);
            AddColumnsAndHeaders(generales);

            void AddIngresoRow(string tipo, decimal value)
            {
                var row = generales.AddRow();
                row.VerticalAlignment = VerticalAlignment.Center;
                row.Cells[0].AddParagraph(tipo);
                row.Cells[1].AddParagraph($"{value:C}");
            }

            AddIngresoRow("Inventario", ReportData.IngresosInventario);
            AddIngresoRow("Bitácora", ReportData.IngresosBitacora);
            AddIngresoRow("Libre", ReportData.IngresosLibre);

            // There is always at least the header row, so indexing the last row cannot go out of
            // range.
            generales.Rows[generales.Rows.Count - 1].Borders.Bottom.Width = 2;
            ReportHelper.AlternateRowShading(generales);

            // Separador antes del total.
            var separador =
                section
                .AddParagraph()
                .Section
                .AddParagraph();
            separador.Style = "Emphasis";
            // A right tab stop at the full usable width pushes the total text to the right margin.
            separador.Format.AddTabStop(ReportHelper.Size.GetWidth(section), TabAlignment.Right);
            separador.AddTab();
            separador.AddText($"TOTAL: {ReportData.IngresosTotal:C}");
        }

        private void AddColumnsAndHeaders(Table table)
        {
            var delimitador = ReportHelper.Size.GetWidth(table.Section);
            table.AddColumn(delimitador * 0.75); // Tipo.
            table.AddColumn(delimitador * 0.25); // Total.

            // Encabezados.
            var headerRow = table.AddRow();
            headerRow.Borders.Bottom.Width = 1;
            ReportHelper.WriteColumnHeader(headerRow.Cells[0], "Tipo");
            ReportHelper.WriteColumnHeader(headerRow.Cells[1], "Total");
        }

        private static void TryAddIngreso(Dictionary<string, double> ingresos, string key, decimal value)
        {
            if (value != 0)
            {
                // The chart series takes doubles, so the decimal is converted; tiny rounding does
                // not matter for percentage labels.
                ingresos.Add(key, Convert.ToDouble(value));
            }
        }

        private void ResetReportData()
        {
            ReportData.IngresosInventario = 0;
            ReportData.IngresosBitacora = 0;
            ReportData.IngresosLibre = 0;
        }
    }
}
