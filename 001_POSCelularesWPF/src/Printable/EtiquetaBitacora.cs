/*
 * Prints a repair-log label for one folio with the shop name, customer, service, an optional
 * password line, phone, price and folio number. It adds a vertical GARANTIA mark when the folio's
 * state contains GARANTÍA. The constructor takes the printer and label size from the log-label
 * settings. Printing raises PrintPage, and the override picks the 38mm or 58mm layout from
 * Formato. Both layouts place the same fields at the same heights and differ only in width, font
 * size and the folio's x position.
 */
using POSCelulares_WPF.Internal;
using POSCelulares_WPF.Interfaces;
using POSCelulares_WPF.Models;
using System;
using System.Drawing;
using System.Drawing.Printing;
using System.Linq;

namespace POSCelulares_WPF.Printable
{
    public class EtiquetaBitacora : PrintDocument, IPrintable
    {
        public const string SIZE_38MM = "38mm";
        public const string SIZE_58MM = "58mm";
        public const string SIZE_80MM = "80mm";
        private readonly FolioBitacora _datosFolio;

        public string PrinterName { get; }

        public string Formato { get; }

        public EtiquetaBitacora(FolioBitacora datosFolio)
        {
            PrintController = new StandardPrintController();
            _datosFolio = datosFolio;
            PrinterName = App.Current.TallerSettings.ReadString("PrinterEtiquetasBitacora");
            Formato = App.Current.TallerSettings.ReadString("FormatoEtiquetasBitacora");
            // An installed printer that exactly matches the setting, other than the
            // 'Predeterminada de Windows' choice, replaces the system default.
            if (PrinterName != "Predeterminada de Windows" && PrinterSettings.InstalledPrinters.OfType<string>().Any(x => x == PrinterName))
                PrinterSettings.PrinterName = PrinterName;
            // '38mm' selects the small paper and any other value the 58mm paper, the same split
            // used when drawing.
            switch (Formato)
            {
                case SIZE_38MM:
                    DefaultPageSettings.PaperSize = PrintablesHelper.SupportedPaperSizes.Etiqueta38mm;
                    break;
                default:
                    DefaultPageSettings.PaperSize = PrintablesHelper.SupportedPaperSizes.Etiqueta58mm;
                    break;
            }
        }

        /// <summary>
        /// The chained constructor runs first, so printer and paper are set before the copy count;
        /// a negative count is rejected by the Copies setter with an ArgumentException.
        /// </summary>
        public EtiquetaBitacora(FolioBitacora datosFolio, short copias) : this(datosFolio)
        {
            PrinterSettings.Copies = copias;
        }

        private void TrazarEtiqueta(PrintPageEventArgs e)
        {
            using Graphics g = e.Graphics;
            switch (Formato)
            {
                case SIZE_38MM:
                    TrazarEtiqueta38mm(g);
                    break;
                default:
                    TrazarEtiqueta58mm(g);
                    break;
            }
        }

        private void TrazarEtiqueta38mm(Graphics g)
        {
            var nombreTaller = App.Current.TallerInfo.Nombre;
            var nombreCliente = _datosFolio.NombreCliente;
            var servicio = _datosFolio.Servicio;
            var contrasena = _datosFolio.Contrasena;
            var cliTel = _datosFolio.TelCliente;
            var precio = _datosFolio.Precio;
            var folio = _datosFolio.Folio;

            using var font = new Font("Consolas", 7, FontStyle.Regular);
            using var brush = new SolidBrush(Color.Black);

            // Rows start at y 5, 25 and 45, 20 apart. The boxes are 50 tall, so long text wraps
            // downward instead of being cut at one line.
            var rect1 = new Rectangle(0, 5, 140, 50);
            var rect2 = new Rectangle(0, 25, 140, 50);
            var rect3 = new Rectangle(0, 45, 140, 50);
            g.DrawString(nombreTaller, font, brush, rect1);
            g.DrawString(nombreCliente, font, brush, rect2);
            g.DrawString(servicio, font, brush, rect3);
            // The password row at y 65 is drawn only when Misc.NullOrWhitespace reports text;
            // otherwise that band stays blank and the rows below keep their positions.
            if (!Misc.NullOrWhitespace(contrasena, false))
            {
                var rect4 = new Rectangle(0, 65, 140, 50);
                g.DrawString("pwd:" + contrasena, font, brush, rect4);
            }
            var rect5 = new Rectangle(0, 75, 140, 45);
            g.DrawString(cliTel, font, brush, rect5);
            // The price uses the point overload, so it is neither wrapped nor clipped, and shares
            // the y 85 row with the folio box starting at x 70.
            g.DrawString($"{precio:C}", font, brush, 0, 85);
            var rect7 = new Rectangle(70, 85, 50, 30);
            g.DrawString($"#{folio}", font, brush, rect7);

            // The test compares ordinally against the accented word, while the mark that gets
            // printed is the unaccented GARANTIA.
            if (Misc.Contains(_datosFolio.Estado, "GARANTÍA", StringComparison.Ordinal, true))
            {
                var rect = new Rectangle(0, 0, 135, 100);
                // DirectionVertical rotates the text. The rectangle covers the whole label, so the
                // mark is centred along its length and pushed to the far side by LineAlignment.
                using var format = new StringFormat(StringFormatFlags.DirectionVertical)
                {
                    Alignment = StringAlignment.Center,
                    LineAlignment = StringAlignment.Far
                };
                g.DrawString("GARANTIA", font, brush, rect, format);
            }
        }

        private void TrazarEtiqueta58mm(Graphics g)
        {
            var nombreTaller = App.Current.TallerInfo.Nombre;
            var nombreCliente = _datosFolio.NombreCliente;
            var servicio = _datosFolio.Servicio;
            var contrasena = _datosFolio.Contrasena;
            var cliTel = _datosFolio.TelCliente;
            var precio = _datosFolio.Precio;
            var folio = _datosFolio.Folio;

            using var font = new Font("Consolas", 8, FontStyle.Regular);
            using var brush = new SolidBrush(Color.Black);

            var rect1 = new Rectangle(0, 5, 188, 50);
            var rect2 = new Rectangle(0, 25, 188, 50);
            var rect3 = new Rectangle(0, 45, 188, 50);
            g.DrawString(nombreTaller, font, brush, rect1);
            g.DrawString(nombreCliente, font, brush, rect2);
            g.DrawString(servicio, font, brush, rect3);
            if (!Misc.NullOrWhitespace(contrasena, false))
            {
                var rect4 = new Rectangle(0, 65, 188, 50);
                g.DrawString("pwd:" + contrasena, font, brush, rect4);
            }
            var rect5 = new Rectangle(0, 75, 188, 45);
            g.DrawString(cliTel, font, brush, rect5);
            g.DrawString($"{precio:C}", font, brush, 0, 85);
            // On the wider label the folio moves to x 94, half of the 188 width, with a box 90
            // wide.
            var rect7 = new Rectangle(94, 85, 90, 30);
            g.DrawString($"#{folio}", font, brush, rect7);

            if (Misc.Contains(_datosFolio.Estado, "GARANTÍA", StringComparison.Ordinal, true))
            {
                var rect = new Rectangle(0, 0, 188, 100);
                using var format = new StringFormat(StringFormatFlags.DirectionVertical)
                {
                    Alignment = StringAlignment.Center,
                    LineAlignment = StringAlignment.Far
                };
                g.DrawString("GARANTIA", font, brush, rect, format);
            }
        }

        /// <summary>
        /// Draws the page, then lets the base raise PrintPage; HasMorePages is left false, so one
        /// page is printed per job.
        /// </summary>
        protected override void OnPrintPage(PrintPageEventArgs e)
        {
            TrazarEtiqueta(e);
            base.OnPrintPage(e);
        }

        public new void Print()
        {
            base.Print();
        }

        /// <summary>
        /// Writes the count to Copies as given, then sends one job.
        /// </summary>
        public void Print(short copies)
        {
            PrinterSettings.Copies = copies;
            Print();
        }
    }
}
