/*
 * Builds the entradas and salidas Excel report as three sheets: entradas, their line items, and
 * salidas. LoadReportData filters and sorts the loaded entradas and salidas and records the chosen
 * date range. CreateReport then reads those sequences to fill the sheets, and the base Export
 * sizes the columns and saves the file. The width adjustment in AdjustToContents depends on the
 * sheets being added in the order CreateReport uses.
 */
using ClosedXML.Excel;
using POSCelulares_WPF.Models;
using System.Linq;
using System.Threading.Tasks;

namespace POSCelulares_WPF.Reports.Excel
{
    public class ReportEntradasSalidasExcel : BaseReportExcel<ReportDataEntradasSalidas>
    {
        public ReportEntradasSalidasExcel()
        {
            ReportData = new();

            AddDateIntervalParameters();
        }

        public override ReportDataEntradasSalidas ReportData { get; }

        public override string UserTitle => "REPORTE DE ENTRADAS Y SALIDAS (Excel)";

        public override string UserDescription => "Exporta las entradas y salidas que se hayan registrado en" +
            " el rango de fecha elegido. Sólo se incluyen las entradas pagadas en efectivo.";

        public override string Category => CategoryCorteDeCaja;

        public override void LoadReportData()
        {
            base.LoadReportData();

            var fechaDt = GetParameterValue<System.DateTime>("Fecha inicial");
            var fechaFinalDt = GetParameterValue<System.DateTime>("Fecha final");

            // Only entradas paid in cash with a positive total are kept, so one with Total 0 or
            // below is dropped. The query is deferred, so each sheet that enumerates Entradas runs
            // the filter and sort again over the sequence captured here.
            ReportData.Entradas = ReportData.Entradas
                .Where(x => x.PagadoEnEfectivo && x.Total > 0)
                .OrderBy(x => x.FechaHora);

            ReportData.Salidas = ReportData.Salidas.OrderBy(x => x.FechaHora);
            ReportData.Fecha = fechaDt;
            ReportData.FechaFinal = fechaFinalDt;
        }

        protected override async Task<XLWorkbook> CreateReport()
        {
            // The sheets are built off the calling thread and the workbook goes back to Export,
            // which disposes it after saving.
            return await Task.Run(() =>
            {
                var workbook = new XLWorkbook();

                CreateSheetEntradas(workbook);
                CreateSheetDetalleEntradas(workbook);
                CreateSheetSalidas(workbook);

                return workbook;
            });
        }

        private void CreateSheetEntradas(XLWorkbook wb)
        {
            var sheet = wb.Worksheets.Add("Entradas");

            sheet.Cell(1, 1).SetValue("Folio").Style.Font.SetBold();
            sheet.Cell(1, 2).SetValue("Fecha").Style.Font.SetBold();
            sheet.Cell(1, 3).SetValue("Nombre cliente").Style.Font.SetBold();
            sheet.Cell(1, 4).SetValue("Total venta").Style.Font.SetBold();

            // Formats are set on whole columns, so every data cell written below takes them.
            // Column 2 holds the dates and column 4 the totals.
            sheet.Column(2).Style.NumberFormat.SetNumberFormatId(14);
            sheet.Column(4).Style.NumberFormat.SetNumberFormatId(2);

            // Row 1 holds the headers, so data starts at row 2 and moves down one row per entrada.
            int row = 2;

            foreach (var entrada in ReportData.Entradas)
            {
                var folio = entrada.Id;
                var fecha = entrada.FechaHora;
                // An entrada without a Cliente is shown as "Público en general".
                var nombreCliente = entrada.Cliente?.NombreDetallado ?? "Público en general";
                var totalVenta = entrada.Total;

                sheet.Cell(row, 1).SetValue(folio);
                sheet.Cell(row, 2).SetValue(fecha);
                sheet.Cell(row, 3).SetValue(nombreCliente);
                sheet.Cell(row, 4).SetValue(totalVenta);

                row++;
            }
        }

        private void CreateSheetDetalleEntradas(XLWorkbook wb)
        {
            var sheet = wb.Worksheets.Add("Detalle entradas");

            sheet.Cell(1, 1).SetValue("Folio").Style.Font.SetBold();
            sheet.Cell(1, 2).SetValue("Artículo").Style.Font.SetBold();
            sheet.Cell(1, 3).SetValue("Descripción").Style.Font.SetBold();
            sheet.Cell(1, 4).SetValue("Cantidad").Style.Font.SetBold();
            sheet.Cell(1, 5).SetValue("Importe total").Style.Font.SetBold();

            // The "@" text format keeps barcodes and descriptions as text, so Excel does not read
            // them as numbers.
            sheet.Column(2).Style.NumberFormat.Format = "@";
            sheet.Column(3).Style.NumberFormat.Format = "@";
            sheet.Column(5).Style.NumberFormat.SetNumberFormatId(2);

            int row = 2;

            foreach (var entrada in ReportData.Entradas)
            {
                // This writes one row per line item. An entrada with no Detalles adds nothing to
                // this sheet, and one with three adds three rows that share the same folio.
                foreach (var detalle in entrada.Detalles)
                {
                    var folio = entrada.Id;
                    // An entrada that is not a sale gets "-" as its barcode and its own
                    // Descripcion instead of an article name.
                    var codigoBarras = entrada.IsVenta ? (detalle.BarcodeArticulo ?? "") : "-";
                    var descripcion = entrada.IsVenta ? detalle.Articulo?.NombreCompleto : entrada.Descripcion;
                    var cantidad = detalle.CantArticulo ?? 1;
                    // Without a unit price, the whole entrada total is used. With PrecioUni 150
                    // and no CantArticulo, cantidad is 1 and importe is 150.
                    var importe = detalle.PrecioUni.HasValue ? detalle.PrecioUni * cantidad : entrada.Total;

                    sheet.Cell(row, 1).SetValue(folio);
                    sheet.Cell(row, 2).SetValue(codigoBarras);
                    sheet.Cell(row, 3).SetValue(descripcion);
                    sheet.Cell(row, 4).SetValue(cantidad);
                    sheet.Cell(row, 5).SetValue(importe);

                    row++;
                }
            }
        }

        private void CreateSheetSalidas(XLWorkbook wb)
        {
            var sheet = wb.Worksheets.Add("Salidas");

            sheet.Cell(1, 1).SetValue("Folio").Style.Font.SetBold();
            sheet.Cell(1, 2).SetValue("Fecha").Style.Font.SetBold();
            sheet.Cell(1, 3).SetValue("Concepto").Style.Font.SetBold();
            sheet.Cell(1, 4).SetValue("Importe").Style.Font.SetBold();

            sheet.Column(2).Style.NumberFormat.SetNumberFormatId(14);
            sheet.Column(3).Style.NumberFormat.Format = "@";
            sheet.Column(4).Style.NumberFormat.SetNumberFormatId(2);

            int row = 2;

            foreach (var salida in ReportData.Salidas)
            {
                var folio = salida.Id;
                var fecha = salida.FechaHora;
                var concepto = salida.Descripcion;
                var importe = salida.Total;

                sheet.Cell(row, 1).SetValue(folio);
                sheet.Cell(row, 2).SetValue(fecha);
                sheet.Cell(row, 3).SetValue(concepto);
                sheet.Cell(row, 4).SetValue(importe);

                row++;
            }
        }

        protected override void AdjustToContents(XLWorkbook workbook)
        {
            // The base sizing must run first, or it would undo the extra width. Worksheet
            // positions count from 1 in creation order, so 1 is Entradas and 3 is Salidas.
            // Reordering the CreateSheet calls would widen the wrong sheets.
            base.AdjustToContents(workbook);

            // Hackeadas arbitrarias que no tienen solución (explicadas en la acción)...
            // https://github.com/ClosedXML/ClosedXML/issues/1102
            // Si le sumo algo de ancho, entonces cada celda en la columna con fecha aparecerá
            // con texto correctamente...
            workbook.Worksheet(1).Column(2).Width += 1;
            workbook.Worksheet(3).Column(2).Width += 1;
        }
    }
}
