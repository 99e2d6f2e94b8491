/*
 * Prints a sales ticket for one Entrada on a receipt printer, sized for 58 mm or 80 mm paper. The
 * constructors read the printer and format settings, Print raises OnPrintPage, and Trazar sets
 * text quality and picks the layout that matches Formato. Each layout keeps three anchor points: a
 * left description column, a centered quantity column and a right-aligned price column. It moves
 * all three down together as rows are drawn, sizing wrapped rows with ContarRenglones. A sale
 * lists each detail with quantity and unit price; any other Entrada prints one description with
 * its total, followed by totals, notes and footer.
 */
using AutoMapper;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Printing;
using System.Drawing.Text;
using System.Linq;
using POSCelulares_WPF.Interfaces;
using POSCelulares_WPF.Models;

namespace POSCelulares_WPF.Printable
{
    public class TicketVenta : PrintDocument, IPrintable
    {
        public const string SIZE_58MM = "58mm";
        public const string SIZE_80MM = "80mm";
        public string Titulo => "TICKET DE VENTA";
        /// <summary>
        /// Entry being printed; set only by the public constructor after the private one has
        /// configured the printer.
        /// </summary>
        private readonly Entrada _datosEntrada;

        /// <summary>
        /// Printer and paper setup does not depend on the Entrada, so it lives here and the public
        /// constructor chains to it.
        /// </summary>
        private TicketVenta()
        {
            PrintController = new StandardPrintController();
            PrinterName = App.Current.TallerSettings.ReadString("PrinterTicketsVenta");
            Formato = App.Current.TallerSettings.ReadString("FormatoTicketsVenta");
            // The configured printer is applied only when it is not the "Predeterminada de
            // Windows" value and matches an installed printer name exactly; otherwise the system
            // default is kept.
            if (PrinterName != "Predeterminada de Windows"
                && PrinterSettings.InstalledPrinters.Cast<string>().Any(x => x == PrinterName))
            {
                PrinterSettings.PrinterName = PrinterName;
            }
            // Unknown or empty Formato selects 80 mm paper, the same default Trazar uses for the
            // layout.
            switch (Formato)
            {
                case SIZE_58MM:
                    DefaultPageSettings.PaperSize = PrintablesHelper.SupportedPaperSizes.PaperSize58mm;
                    break;
                case SIZE_80MM:
                default:
                    DefaultPageSettings.PaperSize = PrintablesHelper.SupportedPaperSizes.PaperSize80mm;
                    break;
            }
        }
        public TicketVenta(Entrada datosEntrada) : this()
        {
            _datosEntrada = datosEntrada;
        }

        public string PrinterName { get; }

        public string Formato { get; }
        private void Trazar(PrintPageEventArgs e)
        {
            using (var g = e.Graphics)
            {
                // These quality settings are made once per page and apply to both layouts;
                // TextContrast accepts 0 to 12.
                g.TextRenderingHint = TextRenderingHint.AntiAlias;
                g.SmoothingMode = SmoothingMode.HighQuality;
                g.TextContrast = 8;
                switch (Formato)
                {
                    case SIZE_58MM:
                        TrazarTicket58mm(g);
                        break;
                    case SIZE_80MM:
                    default:
                        TrazarTicket80mm(g);
                        break;
                }
            }
        }
        private void TrazarTicket58mm(Graphics g)
        {
            // Fonts and formats are built per page and disposed when the method returns. Courier
            // New is monospaced, which is what lets ContarRenglones estimate wrapping from a plain
            // character count.
            using var fontHeader = new Font("Courier New", 8, FontStyle.Bold);
            using var fontBold = new Font("Courier New", 7, FontStyle.Bold);
            using var fontNormal = new Font("Courier New", 7, FontStyle.Regular);
            using var fontItalics = new Font("Courier New", 6, FontStyle.Italic);
            // Centered text that overflows its box is trimmed with an ellipsis; this format serves
            // the quantity column, the thank-you line and the footer text.
            using var centered = new StringFormat() { Alignment = StringAlignment.Center, Trimming = StringTrimming.EllipsisCharacter };
            // NoClip lets left-aligned text drawn into a rectangle paint past its edges instead of
            // being cut off.
            using var alignedLeft = new StringFormat()
            {
                Alignment = StringAlignment.Near,
                FormatFlags = StringFormatFlags.NoClip
            };
            using var alignedRight = new StringFormat()
            {
                Alignment = StringAlignment.Far
            };
            g.SmoothingMode = SmoothingMode.HighQuality;
            //Coordinates
            var descripcionTicket = new PointF(0, 0);
            // 58 mm anchors: quantity text is centered on x = 112.8, price text ends at x = 173,
            // and descriptions start at x = 0.
            var cantidadAlineadoACentro = new PointF(113 - 0.2f, 0);
            var precioUnitarioAlineadoADerecha = new PointF(173, 0);

            // The header helper returns the last Y it used, and the table starts 15 below it.
            int lastpy = PrintablesHelper.DrawHeader58mm(g, Titulo, _datosEntrada.FechaHora, _datosEntrada.Id, _datosEntrada.Usuario);

            // The column titles sit between two rules 7 apart, and the first item row starts 15
            // below the second rule.
            descripcionTicket.Y += lastpy + 15;
            g.DrawString("================================================", fontNormal, PrintablesHelper.BlackSolidBrush, descripcionTicket);
            descripcionTicket.Y += 7;
            // PointF is a struct, so each anchor's Y must be copied after every advance; a column
            // drawn before syncing would land on the previous row.
            cantidadAlineadoACentro.Y = descripcionTicket.Y;
            precioUnitarioAlineadoADerecha.Y = cantidadAlineadoACentro.Y;
            g.DrawString("Artículo", fontNormal, PrintablesHelper.BlackSolidBrush, descripcionTicket, alignedLeft);
            g.DrawString("Cant", fontNormal, PrintablesHelper.BlackSolidBrush, cantidadAlineadoACentro, centered);
            g.DrawString("Precio U", fontNormal, PrintablesHelper.BlackSolidBrush, precioUnitarioAlineadoADerecha, alignedRight);
            descripcionTicket.Y += 7;
            g.DrawString("================================================", fontNormal, PrintablesHelper.BlackSolidBrush, descripcionTicket);
            descripcionTicket.Y += 15;
            cantidadAlineadoACentro.Y = descripcionTicket.Y;
            precioUnitarioAlineadoADerecha.Y = cantidadAlineadoACentro.Y;
            // Item names wrap inside a 94 by 50 box on the current row; being a struct too, its Y
            // is reassigned alongside the anchors.
            var rectangleDescripcion = new RectangleF(descripcionTicket, new SizeF(94, 50));

            if (_datosEntrada.IsVenta)
            {
                foreach (var d in _datosEntrada.Detalles)
                {
                    // AutoMapper supplies Kind, Cantidad, PrecioUnitario, ItemId and Nota; the
                    // name and barcode still come from the detail itself.
                    var detalleAuxiliar = App.Mapper.Map<EntradaDetalle, VentaListItem>(d);
                    // Name fallback: Articulo.NombreCompleto, else
                    // FolioBitacora.ServicioAndModeloCompleto, else the detail's own Descripcion.
                    var servicio = d.Articulo?.NombreCompleto ?? d.FolioBitacora?.ServicioAndModeloCompleto ?? d.Descripcion;
                    // Inventory items show their barcode and FolioBitacora items their ItemId;
                    // other kinds get an empty identifier. The inventory case reads
                    // d.Articulo.Barcode with no null check, so that kind needs Articulo loaded.
                    var identificador = (detalleAuxiliar.Kind == VentaItemKind.ArticuloInventario)
                       ? $"ID: {d.Articulo.Barcode}"
                       : (detalleAuxiliar.Kind == VentaItemKind.FolioBitacora)
                        ? $"Folio: {detalleAuxiliar.ItemId}" : string.Empty;

                    g.DrawString(servicio, fontBold, PrintablesHelper.BlackSolidBrush, rectangleDescripcion, alignedLeft);
                    g.DrawString($"{detalleAuxiliar.Cantidad}", fontNormal, PrintablesHelper.BlackSolidBrush, cantidadAlineadoACentro, centered);
                    g.DrawString($"{detalleAuxiliar.PrecioUnitario:C}", fontNormal, PrintablesHelper.BlackSolidBrush, precioUnitarioAlineadoADerecha, alignedRight);
                    // The row advances by the line height times the estimated rows at 16
                    // characters, plus 5. For a 20-character name with no space at index 16, that
                    // is ceil(20/16) = 2 rows.
                    int renglonesUsadosEnServicio = ContarRenglones(servicio, 16);
                    descripcionTicket.Y += fontNormal.GetHeight(g) * renglonesUsadosEnServicio + 5;
                    cantidadAlineadoACentro.Y = descripcionTicket.Y;
                    precioUnitarioAlineadoADerecha.Y = cantidadAlineadoACentro.Y;
                    rectangleDescripcion.Y = descripcionTicket.Y;
                    // An empty identifier draws nothing, but the 15-unit step below still runs,
                    // keeping item spacing uniform.
                    if (identificador != string.Empty)
                    {
                        g.DrawString(identificador, fontNormal, PrintablesHelper.BlackSolidBrush, descripcionTicket, alignedLeft);
                    }
                    descripcionTicket.Y += 15;
                    cantidadAlineadoACentro.Y = descripcionTicket.Y;
                    precioUnitarioAlineadoADerecha.Y = cantidadAlineadoACentro.Y;
                    rectangleDescripcion.Y = descripcionTicket.Y;
                    // Blank or whitespace notes print nothing and move nothing; others span the
                    // full 188 width.
                    if (!string.IsNullOrWhiteSpace(detalleAuxiliar.Nota))
                    {
                        var notaItem = $"Nota: {detalleAuxiliar.Nota}";
                        var rectangleNotaItem = new RectangleF(descripcionTicket.X, descripcionTicket.Y, 188, g.DpiY);
                        g.DrawString(notaItem, fontNormal, PrintablesHelper.BlackSolidBrush, rectangleNotaItem, alignedLeft);
                        renglonesUsadosEnServicio = ContarRenglones(notaItem, 32);//Considerar 32 norm; 16 cursiva
                        descripcionTicket.Y += fontNormal.GetHeight(g) * renglonesUsadosEnServicio + 5;
                        cantidadAlineadoACentro.Y = descripcionTicket.Y;
                        precioUnitarioAlineadoADerecha.Y = cantidadAlineadoACentro.Y;
                        rectangleDescripcion.Y = descripcionTicket.Y;
                    }
                }
            }
            else if(!_datosEntrada.IsVenta)
            {
                var servicio = _datosEntrada.Descripcion;
                g.DrawString(servicio, fontBold, PrintablesHelper.BlackSolidBrush, rectangleDescripcion, alignedLeft);
                g.DrawString($"{_datosEntrada.Total:C}", fontNormal, PrintablesHelper.BlackSolidBrush, precioUnitarioAlineadoADerecha, alignedRight);
                int renglonesUsadosEnServicio = ContarRenglones(servicio, 16);
                descripcionTicket.Y += fontNormal.GetHeight(g) * renglonesUsadosEnServicio + 5;
                cantidadAlineadoACentro.Y = descripcionTicket.Y;
                precioUnitarioAlineadoADerecha.Y = cantidadAlineadoACentro.Y;
                rectangleDescripcion.Y = descripcionTicket.Y;
            }

            // In the totals block, each label and amount takes a 15-unit row. Only the price
            // anchor moves between rows because the quantity column is unused there; it is
            // resynced after the closing rule.
            g.DrawString("---------------------------------------------", fontNormal, PrintablesHelper.BlackSolidBrush, descripcionTicket);
            descripcionTicket.Y += 15;
            cantidadAlineadoACentro.Y = descripcionTicket.Y;
            precioUnitarioAlineadoADerecha.Y = cantidadAlineadoACentro.Y;
            g.DrawString("Subtotal:", fontBold, PrintablesHelper.BlackSolidBrush, descripcionTicket, alignedLeft);
            g.DrawString($"{_datosEntrada.Subtotal:C}", fontNormal, PrintablesHelper.BlackSolidBrush, precioUnitarioAlineadoADerecha, alignedRight);
            descripcionTicket.Y += 15;
            precioUnitarioAlineadoADerecha.Y = descripcionTicket.Y;
            g.DrawString("Descuento:", fontBold, PrintablesHelper.BlackSolidBrush, descripcionTicket, alignedLeft);
            g.DrawString($"{_datosEntrada.Descuento:C}", fontNormal, PrintablesHelper.BlackSolidBrush, precioUnitarioAlineadoADerecha, alignedRight);
            descripcionTicket.Y += 15;
            precioUnitarioAlineadoADerecha.Y = descripcionTicket.Y;
            g.DrawString("Total:", fontBold, PrintablesHelper.BlackSolidBrush, descripcionTicket, alignedLeft);
            g.DrawString($"{_datosEntrada.Total:C}", fontNormal, PrintablesHelper.BlackSolidBrush, precioUnitarioAlineadoADerecha, alignedRight);
            descripcionTicket.Y += 15;
            precioUnitarioAlineadoADerecha.Y = descripcionTicket.Y;
            g.DrawString("Pagado:", fontBold, PrintablesHelper.BlackSolidBrush, descripcionTicket, alignedLeft);
            g.DrawString($"{_datosEntrada.Pagado:C}", fontNormal, PrintablesHelper.BlackSolidBrush, precioUnitarioAlineadoADerecha, alignedRight);
            descripcionTicket.Y += 15;
            precioUnitarioAlineadoADerecha.Y = descripcionTicket.Y;
            g.DrawString("Cambio:", fontBold, PrintablesHelper.BlackSolidBrush, descripcionTicket, alignedLeft);
            g.DrawString($"{_datosEntrada.Cambio:C}", fontNormal, PrintablesHelper.BlackSolidBrush, precioUnitarioAlineadoADerecha, alignedRight);
            descripcionTicket.Y += 15;
            precioUnitarioAlineadoADerecha.Y = descripcionTicket.Y;
            g.DrawString("---------------------------------------------", fontNormal, PrintablesHelper.BlackSolidBrush, descripcionTicket);
            descripcionTicket.Y += 15;
            cantidadAlineadoACentro.Y = descripcionTicket.Y;
            precioUnitarioAlineadoADerecha.Y = cantidadAlineadoACentro.Y;
            // The general note is counted at 32 characters per line and followed by a 20-unit gap
            // before the thank-you line.
            if (!string.IsNullOrWhiteSpace(_datosEntrada.Nota))
            {
                var nota = $"Nota: {_datosEntrada.Nota}";
                var rectangleNota = new RectangleF(descripcionTicket.X, descripcionTicket.Y, 188, g.DpiY);
                g.DrawString(nota, fontNormal, PrintablesHelper.BlackSolidBrush, rectangleNota, alignedLeft);
                int renglonesUsadosEnServicio = ContarRenglones(nota, 32);
                descripcionTicket.Y += fontNormal.GetHeight(g) * renglonesUsadosEnServicio + 20;
                cantidadAlineadoACentro.Y = descripcionTicket.Y;
                precioUnitarioAlineadoADerecha.Y = cantidadAlineadoACentro.Y;
                rectangleDescripcion.Y = descripcionTicket.Y;
            }
            //Mensaje de agradecimiento
            g.DrawString("Gracias por su compra", fontNormal, PrintablesHelper.BlackSolidBrush, 94, cantidadAlineadoACentro.Y, centered);

            //Elementos unificados
            PrintablesHelper.DrawFooterPoweredBy(g, cantidadAlineadoACentro.Y + 22.5f, 58);

            // The thank-you line is centered on x = 94, half of 188, and the powered-by footer
            // sits 22.5 below it. The custom footer text then starts 45 below the thank-you row
            // (40 here plus 5 in the rectangle).
            descripcionTicket.Y += 40;
            cantidadAlineadoACentro.Y = descripcionTicket.Y;
            precioUnitarioAlineadoADerecha.Y = cantidadAlineadoACentro.Y;
            // The TextoPieTicketVenta setting is drawn italic and centered in a 188 by 200 box;
            // overflow is trimmed with an ellipsis. Y is truncated to int because Rectangle takes
            // integers.
            var textoFooter = App.Current.TallerSettings.ReadString("TextoPieTicketVenta");
            var rectangleTextoFactura = new System.Drawing.Rectangle(new Point(0, (int)cantidadAlineadoACentro.Y + 5), new Size(188,200));
            g.DrawString(textoFooter, fontItalics, PrintablesHelper.BlackSolidBrush, rectangleTextoFactura, centered);
        }
        /// <summary>
        /// Follows the same row sequence as the 58 mm layout with larger fonts and spacing. Anchors
        /// are at 190 and 275, the name box is 180 by 50, names count at 24 characters per row, and
        /// steps are 20 units.
        /// </summary>
        private void TrazarTicket80mm(Graphics g)
        {
            using var fontHeader = new Font("Courier New", 10, FontStyle.Bold);
            using var fontBold = new Font("Courier New", 8, FontStyle.Bold);
            using var fontNormal = new Font("Courier New", 8, FontStyle.Regular);
            using var fontItalics = new Font("Courier New", 7, FontStyle.Italic);
            using var centered = new StringFormat() { Alignment = StringAlignment.Center, Trimming = StringTrimming.EllipsisCharacter };
            using var alignedLeft = new StringFormat()
            {
                Alignment = StringAlignment.Near,
                FormatFlags = StringFormatFlags.NoClip
            };
            using var alignedRight = new StringFormat()
            {
                Alignment = StringAlignment.Far
            };
            g.SmoothingMode = SmoothingMode.HighQuality;
            //Coordinates
            var descripcionTicket = new PointF(0, 0);
            var cantidadAlineadoACentro = new PointF(190, 0);
            var precioUnitarioAlineadoADerecha = new PointF(275, 0);

            // The table starts 20 below the header's last Y, with titles 10 between the rules and
            // items 20 below.
            int lastpy = PrintablesHelper.DrawHeader80mm(g, Titulo, _datosEntrada.FechaHora, _datosEntrada.Id, _datosEntrada.Usuario);

            descripcionTicket.Y += lastpy + 20;
            g.DrawString("================================================", fontNormal, PrintablesHelper.BlackSolidBrush, descripcionTicket);
            descripcionTicket.Y += 10;
            cantidadAlineadoACentro.Y = descripcionTicket.Y;
            precioUnitarioAlineadoADerecha.Y = cantidadAlineadoACentro.Y;
            g.DrawString("Artículo", fontNormal, PrintablesHelper.BlackSolidBrush, descripcionTicket, alignedLeft);
            g.DrawString("Cant", fontNormal, PrintablesHelper.BlackSolidBrush, cantidadAlineadoACentro, centered);
            g.DrawString("Precio U", fontNormal, PrintablesHelper.BlackSolidBrush, precioUnitarioAlineadoADerecha, alignedRight);
            descripcionTicket.Y += 10;
            g.DrawString("================================================", fontNormal, PrintablesHelper.BlackSolidBrush, descripcionTicket);
            descripcionTicket.Y += 20;
            cantidadAlineadoACentro.Y = descripcionTicket.Y;
            precioUnitarioAlineadoADerecha.Y = cantidadAlineadoACentro.Y;
            var rectangleDescripcion = new RectangleF(descripcionTicket, new SizeF(180, 50));
            // Holds the latest row estimate, reused first for each item's name and then for its
            // note.
            int cantidadRenglonesPorServicio = 0;

            if (_datosEntrada.IsVenta)
            {
                foreach (var d in _datosEntrada.Detalles)
                {
                    var detalleAuxiliar = App.Mapper.Map<EntradaDetalle, VentaListItem>(d);
                    var servicio = d.Articulo?.NombreCompleto ?? d.FolioBitacora?.ServicioAndModeloCompleto ?? d.Descripcion;
                    var identificador = (detalleAuxiliar.Kind == VentaItemKind.ArticuloInventario)
                       ? $"ID: {d.Articulo.Barcode}"
                       : (detalleAuxiliar.Kind == VentaItemKind.FolioBitacora)
                        ? $"Folio: {detalleAuxiliar.ItemId}" : string.Empty;

                    g.DrawString(servicio, fontBold, PrintablesHelper.BlackSolidBrush, rectangleDescripcion, alignedLeft);
                    g.DrawString($"{detalleAuxiliar.Cantidad}", fontNormal, PrintablesHelper.BlackSolidBrush, cantidadAlineadoACentro, centered);
                    g.DrawString($"{detalleAuxiliar.PrecioUnitario:C}", fontNormal, PrintablesHelper.BlackSolidBrush, precioUnitarioAlineadoADerecha, alignedRight);
                    // Example: a 30-character name at 24 per line gives ceil(30/24) = 2 rows, so
                    // the row advances two line heights plus 5.
                    cantidadRenglonesPorServicio = ContarRenglones(servicio, 24);
                    descripcionTicket.Y += fontNormal.GetHeight(g) * cantidadRenglonesPorServicio + 5;
                    cantidadAlineadoACentro.Y = descripcionTicket.Y;
                    precioUnitarioAlineadoADerecha.Y = cantidadAlineadoACentro.Y;
                    rectangleDescripcion.Y = descripcionTicket.Y;
                    if (identificador != string.Empty)
                    {
                        g.DrawString(identificador, fontNormal, PrintablesHelper.BlackSolidBrush, descripcionTicket, alignedLeft);
                    }
                    descripcionTicket.Y += 20;
                    cantidadAlineadoACentro.Y = descripcionTicket.Y;
                    precioUnitarioAlineadoADerecha.Y = cantidadAlineadoACentro.Y;
                    rectangleDescripcion.Y = descripcionTicket.Y;
                    if (!string.IsNullOrWhiteSpace(detalleAuxiliar.Nota))
                    {
                        var notaItem = $"Nota: {detalleAuxiliar.Nota}";
                        // Item notes here are limited to 150 wide, so they are counted at 20
                        // characters per line (the general note's 38 per 280, scaled).
                        var rectangleNotaItem = new RectangleF(descripcionTicket.X, descripcionTicket.Y, 150, g.DpiY);
                        g.DrawString(notaItem, fontNormal, PrintablesHelper.BlackSolidBrush, rectangleNotaItem, alignedLeft);
                        cantidadRenglonesPorServicio = ContarRenglones(notaItem, 20);
                        descripcionTicket.Y += fontNormal.GetHeight(g) * cantidadRenglonesPorServicio + 5;
                        cantidadAlineadoACentro.Y = descripcionTicket.Y;
                        precioUnitarioAlineadoADerecha.Y = cantidadAlineadoACentro.Y;
                        rectangleDescripcion.Y = descripcionTicket.Y;
                    }
                }
            }
            else if(!_datosEntrada.IsVenta)
            {
                var servicio = _datosEntrada.Descripcion;
                g.DrawString(servicio, fontBold, PrintablesHelper.BlackSolidBrush, rectangleDescripcion, alignedLeft);
                g.DrawString($"{_datosEntrada.Total:C}", fontNormal, PrintablesHelper.BlackSolidBrush, precioUnitarioAlineadoADerecha, alignedRight);
                int renglonesUsadosEnServicio = ContarRenglones(servicio, 24);
                descripcionTicket.Y += fontNormal.GetHeight(g) * renglonesUsadosEnServicio + 5;
                cantidadAlineadoACentro.Y = descripcionTicket.Y;
                precioUnitarioAlineadoADerecha.Y = cantidadAlineadoACentro.Y;
                rectangleDescripcion.Y = descripcionTicket.Y;
            }

            g.DrawString("---------------------------------------------", fontNormal, PrintablesHelper.BlackSolidBrush, descripcionTicket);
            descripcionTicket.Y += 20;
            cantidadAlineadoACentro.Y = descripcionTicket.Y;
            precioUnitarioAlineadoADerecha.Y = cantidadAlineadoACentro.Y;
            g.DrawString("Subtotal:", fontBold, PrintablesHelper.BlackSolidBrush, descripcionTicket, alignedLeft);
            g.DrawString($"{_datosEntrada.Subtotal:C}", fontNormal, PrintablesHelper.BlackSolidBrush, precioUnitarioAlineadoADerecha, alignedRight);
            descripcionTicket.Y += 20;
            precioUnitarioAlineadoADerecha.Y = descripcionTicket.Y;
            g.DrawString("Descuento:", fontBold, PrintablesHelper.BlackSolidBrush, descripcionTicket, alignedLeft);
            g.DrawString($"{_datosEntrada.Descuento:C}", fontNormal, PrintablesHelper.BlackSolidBrush, precioUnitarioAlineadoADerecha, alignedRight);
            descripcionTicket.Y += 20;
            precioUnitarioAlineadoADerecha.Y = descripcionTicket.Y;
            g.DrawString("Total:", fontBold, PrintablesHelper.BlackSolidBrush, descripcionTicket, alignedLeft);
            g.DrawString($"{_datosEntrada.Total:C}", fontNormal, PrintablesHelper.BlackSolidBrush, precioUnitarioAlineadoADerecha, alignedRight);
            descripcionTicket.Y += 20;
            precioUnitarioAlineadoADerecha.Y = descripcionTicket.Y;
            g.DrawString("Pagado:", fontBold, PrintablesHelper.BlackSolidBrush, descripcionTicket, alignedLeft);
            g.DrawString($"{_datosEntrada.Pagado:C}", fontNormal, PrintablesHelper.BlackSolidBrush, precioUnitarioAlineadoADerecha, alignedRight);
            descripcionTicket.Y += 20;
            precioUnitarioAlineadoADerecha.Y = descripcionTicket.Y;
            g.DrawString("Cambio:", fontBold, PrintablesHelper.BlackSolidBrush, descripcionTicket, alignedLeft);
            g.DrawString($"{_datosEntrada.Cambio:C}", fontNormal, PrintablesHelper.BlackSolidBrush, precioUnitarioAlineadoADerecha, alignedRight);

            descripcionTicket.Y += 20;
            precioUnitarioAlineadoADerecha.Y = descripcionTicket.Y;
            g.DrawString("---------------------------------------------", fontNormal, PrintablesHelper.BlackSolidBrush, descripcionTicket);
            descripcionTicket.Y += 20;
            cantidadAlineadoACentro.Y = descripcionTicket.Y;
            precioUnitarioAlineadoADerecha.Y = cantidadAlineadoACentro.Y;
            // The general note uses the full 280 width at 38 characters per line, followed by a
            // 20-unit gap.
            if (!string.IsNullOrWhiteSpace(_datosEntrada.Nota))
            {
                var nota = $"Nota: {_datosEntrada.Nota}";
                var rectangleNota = new RectangleF(descripcionTicket.X, descripcionTicket.Y, 280, g.DpiY);
                g.DrawString(nota, fontNormal, PrintablesHelper.BlackSolidBrush, rectangleNota, alignedLeft);
                int renglonesUsadosEnServicio = ContarRenglones(nota, 38);
                descripcionTicket.Y += fontNormal.GetHeight(g) * renglonesUsadosEnServicio + 20;
                cantidadAlineadoACentro.Y = descripcionTicket.Y;
                precioUnitarioAlineadoADerecha.Y = cantidadAlineadoACentro.Y;
            }
            //Mensaje de agradecimiento
            g.DrawString("Gracias por su compra", fontNormal, PrintablesHelper.BlackSolidBrush, 140, cantidadAlineadoACentro.Y, centered);

            //Elementos unificados
            PrintablesHelper.DrawFooterPoweredBy(g, cantidadAlineadoACentro.Y + 30f, 80);

            // The thank-you line is centered on x = 140, half of 280, with the powered-by footer
            // 30 below it. The custom footer text starts 55 below the thank-you row.
            descripcionTicket.Y += 50;
            cantidadAlineadoACentro.Y = descripcionTicket.Y;
            precioUnitarioAlineadoADerecha.Y = cantidadAlineadoACentro.Y;
            var textoFooter = App.Current.TallerSettings.ReadString("TextoPieTicketVenta");
            var rectangleTextoFactura = new System.Drawing.Rectangle(new Point(0, (int)cantidadAlineadoACentro.Y + 5), new Size(280, 200));
            g.DrawString(textoFooter, fontItalics, PrintablesHelper.BlackSolidBrush, rectangleTextoFactura, centered);
        }

        /// <summary>
        /// Estimates how many printed lines a string takes for a given characters-per-line count.
        /// It checks only indexes caracteresEnRenglon, then every further multiple of it. Each space
        /// found there is subtracted from the length before dividing. For example, with 40
        /// characters at 16 per line, indexes 16 and 32 are checked. If both are spaces, the result
        /// is ceil(38/16)=3. An empty string gives 0 rows, and cadena must not be null.
        /// </summary>
        private int ContarRenglones(string cadena, int caracteresEnRenglon)
        {
            // Starts from the full length; each space at a checked index lowers the count by one.
            int auxiliar = cadena.Length;
            // Each caller passes a positive count, between 16 and 38, which the loop step relies
            // on to advance.
            for (int i = caracteresEnRenglon; i < cadena.Length; i += caracteresEnRenglon)
            {
                if (cadena[i] == ' ')
                {
                    auxiliar--;
                }
            }
            // Decimal division keeps the fraction so Ceiling rounds partial lines up: 17
            // characters at 16 per line is 1.0625, which gives 2.
            var value = (decimal)auxiliar / (decimal)caracteresEnRenglon;
            return (int)decimal.Ceiling(value);
        }

        /// <summary>
        /// Drawing precedes base.OnPrintPage; HasMorePages is never set, so a long ticket is still
        /// printed as a single page.
        /// </summary>
        protected override void OnPrintPage(PrintPageEventArgs e)
        {
            Trazar(e);
            base.OnPrintPage(e);
        }

        public new void Print() => base.Print();

        /// <summary>
        /// The copy count persists on PrinterSettings for later Print() calls on this instance.
        /// </summary>
        public void Print(short copies)
        {
            PrinterSettings.Copies = copies;
            Print();
        }
    }

}
