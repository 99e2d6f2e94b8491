/*
 * Shared drawing helpers and constants for the receipt-style printouts drawn with System.Drawing.
 * Paper sizes, drawable widths, centre points, fonts, the brush and the string formats are static
 * and reused by every document, so callers draw with them and do not dispose them. The header
 * methods draw the shop logo, name, document title, address and phones read from App.Current, then
 * return a y from which the caller keeps drawing. The 58 mm and 80 mm variants repeat the same
 * steps with different widths, fonts and offsets. DrawFooterPoweredBy closes a page at whatever y
 * the caller has reached.
 */
using POSCelulares_WPF.Interfaces;
using System;
using System.Drawing;
using System.Drawing.Printing;
using POSCelulares_WPF.Internal;
using POSCelulares_WPF.Models;
using System.Windows.Media.Imaging;

namespace POSCelulares_WPF.Printable
{
    public static class PrintablesHelper
    {
        /// <summary>
        /// Printer-setting values. The first means keep the system default printer. The second
        /// turns printing off, as checked by IsPrintingEnabled.
        /// </summary>
        public const string WindowsDefaultPrinter = "Predeterminada de Windows";
        public const string NoPrinter = "None";

        /// <summary>
        /// PaperSize takes width and height in hundredths of an inch, so 229 is about 58 mm and 315
        /// about 80 mm. The 3200 height (32 inches) makes a long roll page, while the label sizes
        /// are short fixed pages.
        /// </summary>
        public static class SupportedPaperSizes
        {
            public const string Size38mm = "38mm";
            public const string Size58mm = "58mm";
            public const string Size80mm = "80mm";
            public const string SizeCartaHorizontal = "Carta (horizontal)";
            public const string SizeCartaVertical = "Carta (vertical)";
            public static PaperSize Etiqueta38mm = new PaperSize(Size38mm, 149, 99);
            public static PaperSize Etiqueta58mm = new PaperSize(Size58mm, 229, 158);
            public static PaperSize PaperSize58mm = new PaperSize(Size58mm, 229, 3200);
            public static PaperSize PaperSize80mm = new PaperSize(Size80mm, 315, 3200);
            public static PaperSize PaperSizeCarta = new PaperSize(SizeCartaVertical, 850, 1100);
        }

        /// <summary>
        /// Drawable width of the 58 mm roll in page units. PuntoMedio58mm is its centre and serves
        /// as the x of centred DrawString calls.
        /// </summary>
        public const int AnchoTotal58mm = 188;
        public const int PuntoMedio58mm = 94;

        /// <summary>
        /// Same width and centre pair for the 80 mm roll.
        /// </summary>
        public const int AnchoTotal80mm = 280;
        public const int PuntoMedio80mm = 140;

        /// <summary>
        /// With a point origin, Center alignment centres the text on that x, which is why titles
        /// are drawn at the PuntoMedio values.
        /// </summary>
        public static readonly StringFormat StringFormatCenter = new StringFormat { Alignment = StringAlignment.Center };
        public static readonly StringFormat StringFormatLeft = new StringFormat { Alignment = StringAlignment.Near };
        public static readonly StringFormat StringFormatRight = new StringFormat { Alignment = StringAlignment.Far };

        public static readonly SolidBrush BlackSolidBrush = new SolidBrush(Color.Black);

        /// <summary>
        /// Font sizes are in points. The 5 and 7 point body fonts also set the line heights used by
        /// the coupon description box.
        /// </summary>
        public static readonly Font FontTitle58mm = new Font("Lucida Console", 8, FontStyle.Bold);
        public static readonly Font FontSemi58mm = new Font("Lucida Console", 7, FontStyle.Regular);
        public static readonly Font FontBody58mm = new Font("Lucida Console", 5, FontStyle.Regular);

        public static readonly Font FontTitle80mm = new Font("Lucida Console", 10, FontStyle.Bold);
        public static readonly Font FontSemi80mm = new Font("Lucida Console", 9, FontStyle.Regular);
        public static readonly Font FontBody80mm = new Font("Lucida Console", 7, FontStyle.Regular);

        /// <summary>
        /// Printing is off when either the printer setting or the format setting equals NoPrinter,
        /// compared without regard to case.
        /// </summary>
        public static bool IsPrintingEnabled(this IPrintable printable)
        {
            return !printable.PrinterName.Equals(NoPrinter, StringComparison.OrdinalIgnoreCase) &&
                    !printable.Formato.Equals(NoPrinter, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Adds date, time, folio and attendant under the shop header, 10 px apart. It returns the
        /// y of the attendant line (header end + 20), not the space below it, so callers add their
        /// own gap.
        /// </summary>
        public static int DrawHeader58mm(Graphics g, string titulo, DateTime fecha, long folio, Usuario atendio)
        {
            int lastY = DrawTallerHeader58mm(g, titulo);

            g.DrawString("Fecha: ", FontBody58mm, PrintablesHelper.BlackSolidBrush, 0, lastY);
            g.DrawString(fecha.ToShortDateString() ?? "", FontBody58mm, BlackSolidBrush, 30, lastY);
            g.DrawString("Hora: ", FontBody58mm, BlackSolidBrush, PuntoMedio58mm, lastY);
            g.DrawString(fecha.ToLongTimeString() ?? "", FontBody58mm, BlackSolidBrush, 130, lastY);

            g.DrawString($"Folio: #{folio}", FontBody58mm, BlackSolidBrush, 0, lastY + 10);
            g.DrawString("Atendió: " + atendio.Nombre, FontBody58mm, BlackSolidBrush, 0, lastY + 20);
            return lastY + 20;
        }

        /// <summary>
        /// Draws the 58 mm shop header and returns where the next line should start. The slots are
        /// fixed: logo 0–100, name from 110, title centred at 135, address box from 150. Only the
        /// phone lines move with the address height.
        /// </summary>
        public static int DrawTallerHeader58mm(Graphics g, string titulo)
        {
            // Counts one line per newline-separated piece plus one per full 42 characters in that
            // piece. For example, a single 90-character line gives 1 + 2 = 3.
            int ContarRenglones(string cadena)
            {
                var splitado = cadena.Split('\n');
                int renglonesNecesarios = splitado.Length;
                foreach (var item in splitado)
                {
                    for (int i = item.Length; i >= 42; i -= 42)
                    {
                        renglonesNecesarios++;
                    }
                }
                return renglonesNecesarios;
            }

            // Dibujar Logo
            BitmapSource img = App.Current.TallerSettings.ReadBlob("LogoTaller").ToBitmapSource();
            // When no logo image is produced, the 100 px logo area stays blank, and nothing below
            // moves up.
            if (img != null)
            {
                using var logo = img.ToDrawingBitmap();
                g.DrawImage(
                    logo,
                    new Rectangle(0, 0, AnchoTotal58mm, 100));
            }

            // valores para los renglones
            string nombreTaller = App.Current.TallerInfo.Nombre;
            // The address object is turned into text with ToString. Newlines in that text count as
            // separate lines in ContarRenglones.
            string direccion = App.Current.TallerInfo.Direccion.ToString();

            string telefono = App.Current.TallerInfo.Telefono;
            string telefono2 = App.Current.TallerInfo.Telefono2;

            // Dibujar Nombre Taller
            Rectangle rectangle1 = new Rectangle(new Point(0, 110), new Size(AnchoTotal58mm, 50));
            g.DrawString(nombreTaller, FontTitle58mm, BlackSolidBrush, rectangle1, StringFormatCenter);

            // Dibujar tipo de recibo
            g.DrawString(titulo, FontSemi58mm, BlackSolidBrush, PuntoMedio58mm, 135, StringFormatCenter);

            // Dibujar Direccion
            Rectangle rectangle2 = new Rectangle(new Point(0, 150), new Size(AnchoTotal58mm, 150));
            g.DrawString(direccion, FontBody58mm, BlackSolidBrush, rectangle2, StringFormatCenter);

            // Dibujar Telefono
            // calcular la longitud en renglones de la direccion
            int renglonesNecesarios = ContarRenglones(direccion);
            // Allows 6 px per estimated line. With a 3-line address, pxRenglones is 18 and the
            // first phone starts at 155 + 18 = 173.
            int pxRenglones = renglonesNecesarios * 6;

            Rectangle rectangle3 = new Rectangle(new Point(0, 155 + pxRenglones), new Size(AnchoTotal58mm, 200));
            g.DrawString("Tel. " + telefono, FontBody58mm, BlackSolidBrush, rectangle3, StringFormatCenter);

            // Dibujar Telefono 2
            if (Misc.NullOrWhitespace(telefono2, false))
            {
                // With no second phone the header ends at 110 + pxRenglones + 60, for example 188
                // for a 3-line address. Drawing the second phone adds 10 px (198).
                return 110 + pxRenglones + 60;
            }
            // The second phone sits 10 px below the first.
            Rectangle rectangle4 = new Rectangle(new Point(0, 165 + pxRenglones), new Size(AnchoTotal58mm, 200));
            g.DrawString("Tel. " + telefono2, FontBody58mm, BlackSolidBrush, rectangle4, StringFormatCenter);

            return 110 + pxRenglones + 70;
        }

        /// <summary>
        /// Delivery-receipt header for 58 mm. It draws the same logo, name, title, address and
        /// first phone as DrawTallerHeader58mm, with no second phone. Then come delivery date and
        /// time, folio, receiver, received date and deliverer at 10 px steps. It returns lastY +
        /// 50, just below the last line.
        /// </summary>
        public static int DrawHeaderEntregado58mm(Graphics g, string titulo,
                                                  DateTime fechaRecibido, DateTime? fechaEntregado,
                                                  long folio, Usuario recibidoPor, Usuario entregadoPor)
        {
            int ContarRenglones(string cadena)
            {
                var splitado = cadena.Split('\n');
                int renglonesNecesarios = splitado.Length;
                foreach (var item in splitado)
                {
                    for (int i = item.Length; i >= 42; i -= 42)
                    {
                        renglonesNecesarios++;
                    }
                }
                return renglonesNecesarios;
            }

            // Dibujar Logo
            BitmapSource img = App.Current.TallerSettings.ReadBlob("LogoTaller").ToBitmapSource();
            if (img != null)
            {
                using var logo = img.ToDrawingBitmap();
                g.DrawImage(
                    logo,
                    new Rectangle(0, 0, 188, 100));
            }

            // A local centre format, disposed when the method ends; it is set up the same way as
            // StringFormatCenter.
            using var stringFormat = new StringFormat
            {
                Alignment = StringAlignment.Center
            };

            // valores para los renglones
            string nombreTaller = App.Current.TallerInfo.Nombre;
            string direccion = App.Current.TallerInfo.Direccion.ToString();

            string telefono = App.Current.TallerInfo.Telefono;

            // Dibujar Nombre Taller
            Rectangle rectangle1 = new Rectangle(new Point(0, 110), new Size(188, 50));
            g.DrawString(nombreTaller, FontTitle58mm, BlackSolidBrush, rectangle1, stringFormat);

            // Dibujar tipo de recibo
            g.DrawString(titulo, FontSemi58mm, BlackSolidBrush, 94, 135, stringFormat);

            // Dibujar Direccion
            Rectangle rectangle2 = new Rectangle(new Point(0, 150), new Size(188, 150));
            g.DrawString(direccion, FontBody58mm, BlackSolidBrush, rectangle2, stringFormat);

            // Dibujar Telefono
            // calcular la longitud en renglones de la direccion
            int renglonesNecesarios = ContarRenglones(direccion);
            int pxRenglones = renglonesNecesarios * 6;

            Rectangle rectangle3 = new Rectangle(new Point(0, 155 + pxRenglones), new Size(188, 200));
            g.DrawString("Tel. " + telefono, FontBody58mm, BlackSolidBrush, rectangle3, stringFormat);

            // The details start 15 px below the top of the phone line; for example, 3 address
            // lines put them at 188.
            int lastY = 170 + pxRenglones;

            g.DrawString("Fecha: ", FontBody58mm, PrintablesHelper.BlackSolidBrush, 0, lastY);
            // The date and time on this line come from fechaEntregado. fechaRecibido is printed
            // further down with the "g" format (short date and short time).
            g.DrawString(fechaEntregado?.ToShortDateString(), FontBody58mm, BlackSolidBrush, 30, lastY);
            g.DrawString("Hora: ", FontBody58mm, BlackSolidBrush, PuntoMedio58mm, lastY);
            g.DrawString(fechaEntregado?.ToLongTimeString(), FontBody58mm, BlackSolidBrush, 130, lastY);

            g.DrawString($"Folio: #{folio}", FontBody58mm, BlackSolidBrush, 0, lastY + 10);
            // A null user leaves only the label, because ?. yields null and string concatenation
            // treats null as empty.
            g.DrawString("Recibido por: " + recibidoPor?.Nombre, FontBody58mm, BlackSolidBrush, 0, lastY + 20);
            g.DrawString($"Fecha recibido: {fechaRecibido:g}", FontBody58mm, BlackSolidBrush, 0, lastY + 30);
            g.DrawString("Entregado por: " + entregadoPor?.Nombre, FontBody58mm, BlackSolidBrush, 0, lastY + 40);

            return lastY + 50;
        }

        /// <summary>
        /// The 80 mm counterpart of DrawHeader58mm uses 15 px line steps and returns the y of the
        /// attendant line.
        /// </summary>
        public static int DrawHeader80mm(Graphics g, string titulo, DateTime fecha, long folio, Usuario atendio)
        {
            int lastY = DrawTallerHeader80mm(g, titulo);

            g.DrawString("Fecha: ", FontBody80mm, PrintablesHelper.BlackSolidBrush, 0, lastY);
            g.DrawString(fecha.ToShortDateString(), FontBody80mm, BlackSolidBrush, 50, lastY);
            g.DrawString("Hora: ", FontBody80mm, BlackSolidBrush, 160, lastY);
            g.DrawString(fecha.ToLongTimeString(), FontBody80mm, BlackSolidBrush, 200, lastY);

            g.DrawString($"Folio: #{folio}", FontBody80mm, BlackSolidBrush, 0, lastY + 15);
            g.DrawString("Atendió: " + atendio.Nombre, FontBody80mm, BlackSolidBrush, 0, lastY + 30);
            return lastY + 30;
        }

        /// <summary>
        /// The 80 mm shop header places the logo at 0–150, the name from 160, the title centred at
        /// 190 and the address box from 210. Address lines are estimated at 63 characters and 9 px
        /// each.
        /// </summary>
        public static int DrawTallerHeader80mm(Graphics g, string titulo)
        {
            int ContarRenglones(string cadena)
            {
                var splitado = cadena.Split('\n');
                int renglonesNecesarios = splitado.Length;
                foreach (var item in splitado)
                {
                    for (int i = item.Length; i >= 63; i -= 63)
                    {
                        renglonesNecesarios++;
                    }
                }
                return renglonesNecesarios;
            }

            // Dibujar Logo
            BitmapSource img = App.Current.TallerSettings.ReadBlob("LogoTaller").ToBitmapSource();
            if (img != null)
            {
                using var logo = img.ToDrawingBitmap();
                g.DrawImage(
                    logo,
                    new Rectangle(0, 0, AnchoTotal80mm, 150));
            }

            // valores para los renglones
            string nombreTaller = App.Current.TallerInfo.Nombre;
            string direccion = App.Current.TallerInfo.Direccion.ToString();

            string telefono = App.Current.TallerInfo.Telefono;
            string telefono2 = App.Current.TallerInfo.Telefono2;

            // Dibujar Nombre Taller
            Rectangle rectangle1 = new Rectangle(new Point(0, 160), new Size(AnchoTotal80mm, 50));
            g.DrawString(nombreTaller, FontTitle80mm, BlackSolidBrush, rectangle1, StringFormatCenter);

            // Dibujar tipo de recibo
            g.DrawString(titulo, FontSemi80mm, BlackSolidBrush, PuntoMedio80mm, 190, StringFormatCenter);

            // Dibujar Direccion
            Rectangle rectangle2 = new Rectangle(new Point(0, 210), new Size(AnchoTotal80mm, 200));
            g.DrawString(direccion, FontBody80mm, BlackSolidBrush, rectangle2, StringFormatCenter);

            // Dibujar Telefono
            // calcular la longitud en renglones de la direccion
            int renglonesNecesarios = ContarRenglones(direccion);
            // For example, a one-line address gives 9 px and puts the first phone at 234. The
            // method then returns 160 + 9 + 85 = 254, or 269 when the second phone is drawn at
            // 249.
            int pxRenglones = renglonesNecesarios * 9;
            Rectangle rectangle3 = new Rectangle(new Point(0, 225 + pxRenglones), new Size(AnchoTotal80mm, 200));
            g.DrawString("Tel. " + telefono, FontBody80mm, BlackSolidBrush, rectangle3, StringFormatCenter);

            // Dibujar Telefono 2
            if (Misc.NullOrWhitespace(telefono2, false))
            {
                return 160 + pxRenglones + 85;
            }
            Rectangle rectangle4 = new Rectangle(new Point(0, 240 + pxRenglones), new Size(AnchoTotal80mm, 200));
            g.DrawString("Tel. " + telefono2, FontBody80mm, BlackSolidBrush, rectangle4, StringFormatCenter);

            return 160 + pxRenglones + 100;
        }

        /// <summary>
        /// The 80 mm delivery-receipt header. Unlike the 58 mm version, it prints the second phone
        /// and starts the details where DrawTallerHeader80mm would end.
        /// </summary>
        public static int DrawHeaderEntregado80mm(Graphics g, string titulo,
                                                  DateTime fechaRecibido, DateTime? fechaEntregado,
                                                  long folio, Usuario recibidoPor, Usuario entregadoPor)
        {
            int ContarRenglones(string cadena)
            {
                var splitado = cadena.Split('\n');
                int renglonesNecesarios = splitado.Length;
                foreach (var item in splitado)
                {
                    for (int i = item.Length; i >= 63; i -= 63)
                    {
                        renglonesNecesarios++;
                    }
                }
                return renglonesNecesarios;
            }

            // Dibujar Logo
            BitmapSource img = App.Current.TallerSettings.ReadBlob("LogoTaller").ToBitmapSource();
            if (img != null)
            {
                using var logo = img.ToDrawingBitmap();
                g.DrawImage(
                    logo,
                    new Rectangle(0, 0, 280, 150));
            }

            using var stringFormat = new StringFormat
            {
                Alignment = StringAlignment.Center
            };

            // valores para los renglones
            string nombreTaller = App.Current.TallerInfo.Nombre;
            string direccion = App.Current.TallerInfo.Direccion.ToString();

            string telefono = App.Current.TallerInfo.Telefono;
            string telefono2 = App.Current.TallerInfo.Telefono2;

            // Dibujar Nombre Taller
            Rectangle rectangle1 = new Rectangle(new Point(0, 160), new Size(280, 50));
            g.DrawString(nombreTaller, FontTitle80mm, BlackSolidBrush, rectangle1, stringFormat);

            // Dibujar tipo de recibo
            g.DrawString(titulo, FontSemi80mm, BlackSolidBrush, 140, 190, stringFormat);

            // Dibujar Direccion
            Rectangle rectangle2 = new Rectangle(new Point(0, 210), new Size(280, 200));
            g.DrawString(direccion, FontBody80mm, BlackSolidBrush, rectangle2, stringFormat);

            // Dibujar Telefono
            int renglonesNecesarios = ContarRenglones(direccion);
            int pxRenglones = renglonesNecesarios * 9;
            Rectangle rectangle3 = new Rectangle(new Point(0, 225 + pxRenglones), new Size(280, 200));
            g.DrawString("Tel. " + telefono, FontBody80mm, BlackSolidBrush, rectangle3, stringFormat);

            // Dibujar Telefono 2
            int lastY = 160 + pxRenglones;
            // lastY ends at the same value DrawTallerHeader80mm returns, so the detail lines sit
            // where DrawHeader80mm puts its date line.
            if (Misc.NullOrWhitespace(telefono2, false))
            {
                lastY += 85;
            }
            else
            {
                Rectangle rectangle4 = new Rectangle(new Point(0, 240 + pxRenglones), new Size(280, 200));
                g.DrawString("Tel. " + telefono2, FontBody80mm, BlackSolidBrush, rectangle4, StringFormatCenter);
                lastY += 100;
            }

            g.DrawString("Fecha: ", FontBody80mm, PrintablesHelper.BlackSolidBrush, 0, lastY);
            g.DrawString(fechaEntregado?.ToShortDateString(), FontBody80mm, BlackSolidBrush, 50, lastY);
            g.DrawString("Hora: ", FontBody80mm, BlackSolidBrush, 160, lastY);
            g.DrawString(fechaEntregado?.ToLongTimeString(), FontBody80mm, BlackSolidBrush, 200, lastY);

            g.DrawString($"Folio: #{folio}", FontBody80mm, BlackSolidBrush, 0, lastY + 15);
            g.DrawString("Recibido por: " + recibidoPor?.Nombre, FontBody80mm, BlackSolidBrush, 0, lastY + 30);
            g.DrawString($"Fecha recibido: {fechaRecibido:g}", FontBody80mm, BlackSolidBrush, 0, lastY + 45);
            g.DrawString("Entregado por: " + entregadoPor?.Nombre, FontBody80mm, BlackSolidBrush, 0, lastY + 60);

            // The details step 15 px each, so the returned y (lastY + 60) is the top of the
            // deliverer line, not the space below it.
            return lastY + 60;
        }

        /// <summary>
        /// The mm value chooses the font size and centre: 80 gives 7 pt at 140, and 58 gives 5 pt
        /// at 94. y is the top of the footer line, normally the running y the layout reached.
        /// </summary>
        public static void DrawFooterPoweredBy(Graphics g, float y, int mm)
        {
            int fontSize = 0;
            int posicionX = 0;
            if (mm == 80)
            {
                fontSize = 7;
                posicionX = PuntoMedio80mm;
            }
            else if (mm == 58)
            {
                fontSize = 5;
                posicionX = PuntoMedio58mm;
            }
            using Font font = new Font("Lucida Console", fontSize, FontStyle.Regular);
            // The font is created per call and disposed by the using declaration, unlike the
            // shared static fonts.
            g.DrawString("-- Impulsado por proveedor.example --", font, BlackSolidBrush, posicionX, y, StringFormatCenter);
        }
    }
}
