/*
 * Prints one product label with the shop name, the article name (optionally prefixed by its
 * price), a Code 128 barcode image and the barcode digits beneath it. The constructor reads the
 * printer and label size from the shop settings. Print raises PrintPage, and its override
 * dispatches on Formato to one of two layouts that differ only in widths, font sizes and vertical
 * offsets.
 */
using POSCelulares_WPF.Interfaces;
using POSCelulares_WPF.Models;
using System;
using System.Drawing;
using System.Drawing.Printing;
using System.Linq;

namespace POSCelulares_WPF.Printable
{
    public class EtiquetaBarcode : PrintDocument, IPrintable
    {
        public const string SIZE_38MM = "38mm";
        public const string SIZE_58MM = "58mm";
        public const string SIZE_80MM = "80mm";
        private readonly Articulo _articulo;
        /// <summary>
        /// Shared by both layouts; PureBarcode makes ZXing render bars only, which is why the
        /// digits are drawn separately below the image.
        /// </summary>
        readonly ZXing.BarcodeWriter _barcodeWriter;
        private readonly bool _includePrice;

        public string PrinterName { get; }

        public string Formato { get; }

        /// <summary>
        /// Sets up printer and paper but no article; the drawing methods read _articulo, so
        /// printing needs the two-argument constructor, which chains here first.
        /// </summary>
        public EtiquetaBarcode(bool includePrice)
        {
            _includePrice = includePrice;
            _barcodeWriter = new ZXing.BarcodeWriter()
            {
                Format = ZXing.BarcodeFormat.CODE_128,
                Options = new ZXing.Common.EncodingOptions() { PureBarcode = true }
            };
            PrintController = new StandardPrintController();
            PrinterName = App.Current.TallerSettings.ReadString("PrinterBarcode");
            Formato = App.Current.TallerSettings.ReadString("FormatoBarcode");
            // The configured printer is used only when it is not the 'Predeterminada de Windows'
            // choice and exactly matches an installed printer name; otherwise PrinterSettings
            // keeps the system default.
            if (PrinterName != "Predeterminada de Windows" && PrinterSettings.InstalledPrinters.OfType<string>().Any(x => x == PrinterName))
                PrinterSettings.PrinterName = PrinterName;
            // Only '38mm' selects the small paper; any other value, including '58mm' and '80mm',
            // falls back to 58mm, matching the default branch in TrazarEtiqueta.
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

        public EtiquetaBarcode(Articulo articulo, bool includePrice) : this(includePrice)
        {
            _articulo = articulo;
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
            // The price is formatted as currency in the current culture and placed before the
            // name, joined by ' | '.
            var nombreArticulo = _includePrice ? $"{_articulo.Precio:C} | {_articulo.NombreCompleto}" : _articulo.NombreCompleto;
            using var font1 = new Font("Lucida Console", 5, FontStyle.Bold);
            using var font2 = new Font("Consolas", 7, FontStyle.Bold);
            using var brush = new SolidBrush(Color.Black);
            var rect1 = new Rectangle(2, 4, 130, 30);
            g.DrawString(nombreTaller, font1, brush, rect1);
            var rect2 = new Rectangle(2, 20, 130, 60);
            g.DrawString(nombreArticulo, font1, brush, rect2);
            using (var barcodeSource = _barcodeWriter.Write(_articulo.Barcode))
            {
                // The bars are stretched into a box 130 wide and 45 high starting at y 42, so they
                // end at 87 and the text row below begins at 88.
                var rect = new Rectangle(2, 42, 130, 45);
                g.DrawImage(barcodeSource, rect);
            }
            var barcodeTextSize = g.MeasureString(_articulo.Barcode, font2);
            // The height is the measured text height rounded up, e.g. 11.2 becomes 12, so the
            // centred line is not clipped.
            var rect3 = new Rectangle(2, 88, 130, (int)Math.Ceiling(barcodeTextSize.Height));
            g.DrawString(_articulo.Barcode, font2, brush, rect3, PrintablesHelper.StringFormatCenter);
        }

        private void TrazarEtiqueta58mm(Graphics g)
        {
            var nombreTaller = App.Current.TallerInfo.Nombre;
            var nombreArticulo = _includePrice ? $"{_articulo.Precio:C} | {_articulo.NombreCompleto}" : _articulo.NombreCompleto;
            using var font1 = new Font("Lucida Console", 6, FontStyle.Regular);
            using var font2 = new Font("Consolas", 8, FontStyle.Bold);
            using var brush = new SolidBrush(Color.Black);
            var rect1 = new Rectangle(2, 4, 188, 35);
            g.DrawString(nombreTaller, font1, brush, rect1);
            var rect2 = new Rectangle(2, 16, 188, 65);
            g.DrawString(nombreArticulo, font1, brush, rect2);
            using (var barcodeSource = _barcodeWriter.Write(_articulo.Barcode))
            {
                // Here the bars span y 42 to 92, leaving the barcode digits to start at 94.
                var rect = new Rectangle(2, 42, 188, 50);
                g.DrawImage(barcodeSource, rect);
            }
            var barcodeTextSize = g.MeasureString(_articulo.Barcode, font2);
            var rect3 = new Rectangle(2, 94, 188, (int)Math.Ceiling(barcodeTextSize.Height));
            g.DrawString(_articulo.Barcode, font2, brush, rect3, PrintablesHelper.StringFormatCenter);
        }

        /// <summary>
        /// Draws the page before the base call raises PrintPage for any subscribers; HasMorePages
        /// is left false, so each print job has one page.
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
        /// A count of zero or less prints nothing; otherwise the count is stored on PrinterSettings
        /// and a single job is sent.
        /// </summary>
        public void Print(short copies)
        {
            if (copies > 0)
            {
                PrinterSettings.Copies = copies;
                Print();
            }
        }
    }
}
