/*
 * Prints discount coupons on a receipt printer through System.Drawing.Printing. PrintCupon reads
 * the print mode and the enabled coupons from the shop settings and builds one PrintableCupon per
 * print job. The constructor picks the printer and the paper width from settings. Print makes the
 * base PrintDocument call OnPrintPage, which passes the page Graphics to Trazar, and Trazar
 * chooses the 58 mm or 80 mm layout from Formato. Each layout draws the shared shop header from
 * PrintablesHelper, then the current date and time, the coupon image, the wrapped description and
 * the footer, moving a running y down the page.
 */
using POSCelulares_WPF.Internal;
using POSCelulares_WPF.Interfaces;
using POSCelulares_WPF.Models;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.Linq;
using static POSCelulares_WPF.Printable.PrintablesHelper;

namespace POSCelulares_WPF.Printable
{
    public class PrintableCupon : PrintDocument, IPrintable
    {
        /// <summary>
        /// Values of the FormatoCupones setting that select paper and layout; they equal
        /// PrintablesHelper.SupportedPaperSizes.Size58mm and Size80mm.
        /// </summary>
        public const string SIZE_58MM = "58mm";
        public const string SIZE_80MM = "80mm";

        /// <summary>
        /// Set by the PrintableCupon(Cupon) constructor. The layouts read its Image and
        /// Description, so pages should only be printed from an instance built with a coupon.
        /// </summary>
        private readonly Cupon _cupon;

        public static void PrintCupon()
        {
            string modoImpresion = App.Current.TallerSettings.ReadString("CuponesModoImpresion");
            if (modoImpresion == "Todos")
            {
                foreach (Cupon cupon in App.Current.TallerSettings.ReadAs<List<Cupon>>("CuponesDisponibles").Where(x => x.IsEnabled))
                {
                    new PrintableCupon(cupon).Print();
                }
            }
            else if (modoImpresion == "Aleatorio")
            {
                Cupon cuponAleatorio = App.Current.TallerSettings.ReadAs<List<Cupon>>("CuponesDisponibles")
                    .Where(x => x.IsEnabled)
                    .ToList()
                    .RandomElement();
                if (cuponAleatorio != null)
                {
                    new PrintableCupon(cuponAleatorio).Print();
                }
            }
        }

        public string Titulo => "CUPÓN";

        public string PrinterName { get; }

        public string Formato { get; }

        public PrintableCupon()
        {
            // StandardPrintController prints without the status dialog that PrintDocument shows by
            // default.
            PrintController = new StandardPrintController();
            // getPrinter
            PrinterName = App.Current.TallerSettings.ReadString("PrinterCupones");
            Formato = App.Current.TallerSettings.ReadString("FormatoCupones");
            // The configured printer is applied only when it is not the Windows-default label and
            // is among the installed printers; otherwise PrinterSettings keeps the system default
            // printer.
            if (PrinterName != WindowsDefaultPrinter && PrinterSettings.InstalledPrinters.Cast<string>().Any(x => x == PrinterName))
            {
                PrinterSettings.PrinterName = PrinterName;
            }

            // getFormato
            switch (Formato)
            {
                // Any value other than 80mm, including null or empty, falls back to the 58 mm
                // roll.
                case SIZE_58MM:
                default:
                    DefaultPageSettings.PaperSize = PrintablesHelper.SupportedPaperSizes.PaperSize58mm;
                    break;

                case SIZE_80MM:
                    DefaultPageSettings.PaperSize = PrintablesHelper.SupportedPaperSizes.PaperSize80mm;
                    break;
            }
        }

        public PrintableCupon(Cupon cupon) : this()
        {
            _cupon = cupon;
        }

        /// <summary>
        /// Uses the same switch as the constructor, so unknown Formato values get the 58 mm layout
        /// on 58 mm paper and the layout always matches the paper size.
        /// </summary>
        private void Trazar(PrintPageEventArgs e)
        {
            using (Graphics g = e.Graphics)
            {
                g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
                switch (Formato)
                {
                    case SIZE_58MM:
                    default:
                        TrazarCupon58mm(g);
                        break;

                    case SIZE_80MM:
                        TrazarCupon80mm(g);
                        break;
                }
            }
        }

        private void TrazarCupon58mm(Graphics g)
        {
            // The header returns the y where body text starts. The date and time use the same x
            // columns (0, 30, 94, 130) as DrawHeader58mm.
            int lastY = PrintablesHelper.DrawTallerHeader58mm(g, Titulo);
            DateTime now = DateTime.Now;

            g.DrawString("Fecha: ", FontBody58mm, BlackSolidBrush, 0, lastY);
            g.DrawString(now.ToShortDateString() ?? "", FontBody58mm, BlackSolidBrush, 30, lastY);
            g.DrawString("Hora: ", FontBody58mm, BlackSolidBrush, 94, lastY);
            g.DrawString(now.ToLongTimeString() ?? "", FontBody58mm, BlackSolidBrush, 130, lastY);

            Point initPoint = new Point(0, 0);
            initPoint.Y += lastY + 16;

            if (_cupon.Image != null)
            {
                // draw Image
                Rectangle imgSize = new Rectangle(2, initPoint.Y, 188, 100);
                using (var imagen = _cupon.Image.ToDrawingBitmap())
                    g.DrawImage(imagen, imgSize);
            }
            // The 100 px image slot plus a 5 px gap is reserved even when the coupon has no image,
            // so the description's position never depends on it.
            initPoint.Y += 105;

            var description = _cupon.Description;
            // 42 is the number of characters per line assumed for FontBody58mm across the 188 px
            // text box.
            int numLines = ContarRenglones(description, 42);
            // calcular la altura de la descripcion: num(Lineas) * altura(lineaDeTexto)
            int heightPx = (int)(FontBody58mm.GetHeight(g) * numLines + 25);
            // The box height is the font line height times the line count plus 25 px of slack. For
            // example, with an 8 px line and 3 lines the box is 8*3+25 = 49 px, and the footer
            // starts 49 px lower.
            Rectangle textRectangle = new Rectangle(2, initPoint.Y, 188, heightPx);
            g.DrawString(description, FontBody58mm, BlackSolidBrush, textRectangle);
            initPoint.Y += heightPx;
            PrintablesHelper.DrawFooterPoweredBy(g, initPoint.Y, 58);
        }

        /// <summary>
        /// Same steps as TrazarCupon58mm, scaled for the 280 px width: a 150 px image slot, 44
        /// characters per line and wider date columns.
        /// </summary>
        private void TrazarCupon80mm(Graphics g)
        {
            int lastY = PrintablesHelper.DrawTallerHeader80mm(g, Titulo);
            DateTime now = DateTime.Now;

            g.DrawString("Fecha: ", FontBody80mm, BlackSolidBrush, 0, lastY);
            g.DrawString(now.ToShortDateString(), FontBody80mm, BlackSolidBrush, 50, lastY);
            g.DrawString("Hora: ", FontBody80mm, BlackSolidBrush, 140, lastY);
            g.DrawString(now.ToLongTimeString(), FontBody80mm, BlackSolidBrush, 200, lastY);

            Point initPoint = new Point(0, 0);
            initPoint.Y += lastY + 14;

            if (_cupon.Image != null)
            {
                // draw Image
                Rectangle imgSize = new Rectangle(2, initPoint.Y, 280, 150);
                using (var imagen = _cupon.Image.ToDrawingBitmap())
                    g.DrawImage(imagen, imgSize);
            }
            initPoint.Y += 155;

            var description = _cupon.Description;
            int numLines = ContarRenglones(description, 44);
            // calcular la altura de la descripcion: num(Lineas) * altura(lineaDeTexto)
            int heightPx = (int)(FontBody80mm.GetHeight(g) * numLines + 25);
            Rectangle textRectangle = new Rectangle(2, initPoint.Y, 280, heightPx);
            g.DrawString(description, FontBody80mm, BlackSolidBrush, textRectangle);
            initPoint.Y += heightPx;
            PrintablesHelper.DrawFooterPoweredBy(g, initPoint.Y, 80);
        }

        /// <summary>
        /// Estimates wrapped lines. It starts from the total length, subtracts one for each space
        /// found exactly at a multiple of the line width (a break would swallow it), then rounds
        /// up. Example: 85 characters, width 42, spaces at indices 42 and 84 give 83/42, which
        /// rounds up to 2 instead of 3. Null gives 0, leaving only the 25 px slack.
        /// </summary>
        private int ContarRenglones(string cadena, int caracteresEnRenglon)
        {
            if (cadena == null)
            {
                return 0;
            }
            int res = cadena.Length;
            for (int i = caracteresEnRenglon; i < cadena.Length; i += caracteresEnRenglon)
            {
                if (cadena[i] == ' ') res--;
            }
            return (int)Math.Ceiling((decimal)res / caracteresEnRenglon);
        }

        /// <summary>
        /// Draws before the base call, which still raises the PrintPage event for any subscribers.
        /// HasMorePages is never set, so each job is a single page.
        /// </summary>
        protected override void OnPrintPage(PrintPageEventArgs e)
        {
            Trazar(e);
            base.OnPrintPage(e);
        }

        public new void Print()
        {
            base.Print();
        }

        /// <summary>
        /// A zero or negative count prints nothing. The count stays in PrinterSettings for later
        /// Print calls on this instance.
        /// </summary>
        public void Print(short copies)
        {
            if (copies > 0)
            {
                PrinterSettings.Copies = copies;
                this.Print();
            }
        }
    }
}
