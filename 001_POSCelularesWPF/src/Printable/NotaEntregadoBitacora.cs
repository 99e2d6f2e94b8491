/*
 * Prints the delivery note for a repair log folio, either on a thermal roll or on letter paper, as
 * a PrintDocument that also implements IPrintable. The constructor reads the printer and format
 * names from the shop settings, picks the printer and the paper size, and keeps the folio.
 * Printing runs through OnPrintPage, which calls TrazarNota. TrazarNota sets the Graphics quality
 * and switches on the same Formato to pick one of three layout methods. Each layout draws labels
 * and values at fixed coordinates. The roll layouts start below a header drawn by
 * PrintablesHelper, while the letter layout draws its own header and a border whose height comes
 * from ContarRenglones.
 */
using POSCelulares_WPF.Interfaces;
using POSCelulares_WPF.Internal;
using POSCelulares_WPF.Models;
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Printing;
using System.Drawing.Text;
using System.Linq;

namespace POSCelulares_WPF.Printable
{
    /// <summary>
    /// Each instance prints one folio, and the printer and paper choices are fixed at construction,
    /// so a changed setting only applies to instances created afterwards.
    /// </summary>
    public class NotaEntregadoBitacora : PrintDocument, IPrintable
    {
        /// <summary>
        /// Both settings are read once and stored; Formato is used again at draw time, so the paper
        /// size and the drawn layout come from the same value.
        /// </summary>
        public NotaEntregadoBitacora(FolioBitacora datosFolio)
        {
            // StandardPrintController renders the pages without showing a progress window.
            PrintController = new StandardPrintController();

            _datosFolio = datosFolio;
            // The printer setting is kept in PrinterName even when the check below does not apply
            // it.
            PrinterName = App.Current.TallerSettings.ReadString("PrinterNotasBitacora");
            Formato = App.Current.TallerSettings.ReadString("FormatoNotasBitacora");

            // The name is applied only when it is not the literal default label and matches an
            // installed printer by exact string comparison; otherwise PrinterSettings keeps the
            // system default printer, so a renamed or removed printer falls back instead of
            // failing.
            if (PrinterName != "Predeterminada de Windows" && PrinterSettings.InstalledPrinters.Cast<string>().Any(x => x == PrinterName))
            {
                PrinterSettings.PrinterName = PrinterName;
            }

            // Unknown, empty or null format values fall to the default branch and get 80mm paper,
            // matching the fallback in TrazarNota; SIZE_80MM has no case of its own and also lands
            // there.
            switch (Formato)
            {
                case SIZE_58MM:
                    DefaultPageSettings.PaperSize = PrintablesHelper.SupportedPaperSizes.PaperSize58mm;
                    break;
                case SIZE_CARTA_VERTICAL:
                    DefaultPageSettings.PaperSize = PrintablesHelper.SupportedPaperSizes.PaperSizeCarta;
                    break;
                // Both letter variants use the letter paper size; only this one turns on
                // Landscape, while the drawing code is the same for both.
                case SIZE_CARTA_HORIZONTAL:
                    DefaultPageSettings.PaperSize = PrintablesHelper.SupportedPaperSizes.PaperSizeCarta;
                    DefaultPageSettings.Landscape = true;
                    break;
                default: //80mm as default
                    DefaultPageSettings.PaperSize = PrintablesHelper.SupportedPaperSizes.PaperSize80mm;
                    break;
            }
        }

        /// <summary>
        /// These strings are compared against the stored FormatoNotasBitacora setting in both
        /// switches, so changing a value would stop matching settings saved with the old text.
        /// </summary>
        public const string SIZE_58MM = "58mm";
        public const string SIZE_80MM = "80mm";
        public const string SIZE_CARTA_VERTICAL = "Carta (vertical)";
        public const string SIZE_CARTA_HORIZONTAL = "Carta (horizontal)";

        /// <summary>
        /// Folio data from the caller, read by every layout method and never replaced.
        /// </summary>
        private readonly FolioBitacora _datosFolio;
        /// <summary>
        /// Printed as the note heading in every layout.
        /// </summary>
        public string Titulo { get { return "NOTA DE DISPOSITIVO ENTREGADO"; } }
        public string PrinterName { get; }
        public string Formato { get; }

        /// <summary>
        /// Called once per page by OnPrintPage; no layout sets HasMorePages, so each print job
        /// produces a single page.
        /// </summary>
        private void TrazarNota(PrintPageEventArgs e)
        {
            using (Graphics g = e.Graphics)
            {
                // The quality settings are applied here, before the switch, so all three layouts
                // draw with them.
                g.TextRenderingHint = TextRenderingHint.AntiAlias;
                g.SmoothingMode = SmoothingMode.HighQuality;
                g.TextContrast = 8;

                // This switch must stay in step with the constructor's switch, which chose the
                // paper size for the same value.
                switch (Formato)
                {
                    case SIZE_58MM:
                        TrazarNota58mm(g);
                        break;
                    case SIZE_80MM:
                        TrazarNota80mm(g);
                        break;
                    case SIZE_CARTA_HORIZONTAL:
                    case SIZE_CARTA_VERTICAL:
                        TrazarNotaCarta(g);
                        break;
                    default: //Default opción de 80mm
                        TrazarNota80mm(g);
                        break;
                }
            }
        }

        /// <summary>
        /// Letter layout. It draws its own header from the shop info instead of the
        /// PrintablesHelper header, and places every row at an absolute Y in a 400-wide column
        /// starting at x=10. It ends by framing the note in a rectangle whose height grows with the
        /// footer text.
        /// </summary>
        private void TrazarNotaCarta(Graphics g)
        {
            FolioBitacora datosFolio = _datosFolio;

            // The footer is free text from the settings; its counted line number later sets the
            // border height.
            string textoPieNota = App.Current.TallerSettings.ReadString("TextoPieNota");

            using Font fBold12 = new Font("Lucida Console", 10, FontStyle.Bold);
            using Font fRegular10 = new Font("Lucida Console", 9, FontStyle.Regular);
            using Font fBold9 = new Font("Lucida Console", 9, FontStyle.Bold);
            using Font fRegular9 = new Font("Lucida Console", 8, FontStyle.Regular);
            using Font fItalic6 = new Font("Lucida Console", 7, FontStyle.Italic);
            using SolidBrush cBrush = new SolidBrush(Color.Black);

            // The logo blob is optional; when the conversion returns null, the header text still
            // draws at the same fixed positions and the logo area stays blank.
            var logoImage = Misc.ToBitmapSource(App.Current.TallerSettings.ReadBlob("LogoTaller"));
            if (logoImage != null)
                using (var logo = logoImage.ToDrawingBitmap())
                    g.DrawImage(logo, new Rectangle(10, 7, 400, 130));

            // With centered alignment, calls given the point x=205 center on that x, and calls
            // given a rectangle center within the rectangle's width.
            using var stringAlign = new StringFormat {Alignment = StringAlignment.Center};

            var tituloTaller = App.Current.TallerInfo.Nombre;
            var direccionTaller = App.Current.TallerInfo.Direccion.ToString();
            var telTaller = App.Current.TallerInfo.Telefono;
            g.DrawString(tituloTaller, fBold12, cBrush, 205, 140, stringAlign);
            g.DrawString(Titulo, fRegular10, cBrush, 205, 160, stringAlign);
            // The address gets a 400x200 box so that long addresses wrap instead of running off
            // the page.
            var rct = new Rectangle(new Point(10, 180), new Size(400, 200));
            g.DrawString(direccionTaller, fRegular9, cBrush, rct, stringAlign);

            // Moves the phone line down 10 units for each estimated address line. For example, a
            // 70-character address with no newline counts as 2 lines, so the phone box starts at
            // 185+20=205.
            var numLineasDir = ContarRenglones(direccionTaller)*10;
            var rct2 = new Rectangle(new Point(10, 185 + numLineasDir), new Size(400, 200));
            g.DrawString("Tel. " + telTaller, fRegular9, cBrush, rct2, stringAlign);

            // The date and time shown here come from FechaEntregado, which is nullable; FechaHora
            // is the received date printed further down.
            g.DrawString("Fecha: ", fRegular9, cBrush, 10, 220);
            g.DrawString(datosFolio.FechaEntregado?.ToShortDateString(), fRegular9, cBrush, 60, 220);
            g.DrawString("Hora: ", fRegular9, cBrush, 270, 220);
            g.DrawString(datosFolio.FechaEntregado?.ToLongTimeString(), fRegular9, cBrush, 310, 220);
            g.DrawString("Folio: ", fRegular9, cBrush, 10, 240);
            g.DrawString($"#{datosFolio.Folio}", fRegular9, cBrush, 60, 240);
            // When Recibio or Entrego is null, the concatenation leaves only the label text.
            g.DrawString("Recibido por: " + datosFolio.Recibio?.Nombre, fRegular9, cBrush, 10, 260);
            g.DrawString($"Fecha recibido: {datosFolio.FechaHora:g}", fRegular9, cBrush, 10, 280);
            g.DrawString("Entregado por: " + datosFolio.Entrego?.Nombre, fRegular9, cBrush, 10, 300);
            // Services shorter than 31 characters fit on one line beside the label at x=200;
            // longer ones wrap inside a 400x50 box.
            if (datosFolio.Servicio.Length < 31)
            {
                g.DrawString("Servicio realizado:", fBold9, cBrush, 10, 330);
                g.DrawString(datosFolio.Servicio, fRegular9, cBrush, 200, 330);
            }
            else
            {
                g.DrawString("Servicio realizado:", fBold9, cBrush, 10, 320);
                var drawRect = new Rectangle(new Point(12, 315), new Size(400, 50));
                // The leading spaces push the first wrapped line past the label drawn at nearly
                // the same height, and later lines run under it; the box starts at y=315, just
                // above the label's 320.
                g.DrawString("                            " + datosFolio.Servicio, fRegular9, cBrush, drawRect, StringFormat.GenericTypographic);
            }
            g.DrawString("Tipo dispositivo:", fBold9, cBrush, 10, 350);
            g.DrawString(datosFolio.Tipo, fRegular9, cBrush, 200, 350);
            g.DrawString("Marca:", fBold9, cBrush, 10, 370);
            g.DrawString(datosFolio.Marca, fRegular9, cBrush, 200, 370);
            g.DrawString("Modelo:", fBold9, cBrush, 10, 390);
            g.DrawString(datosFolio.Modelo, fRegular9, cBrush, 200, 390);
            g.DrawString("Color:", fBold9, cBrush, 10, 410);
            g.DrawString(datosFolio.Color, fRegular9, cBrush, 200, 410);
            // Shows the IMEI when one is present and otherwise the serial number, both on the same
            // row.
            if (String.IsNullOrEmpty(datosFolio.IMEI))
            {
                g.DrawString("Número serie:", fBold9, cBrush, 10, 430);
                g.DrawString(datosFolio.SN, fRegular9, cBrush, 200, 430);
            }
            else
            {
                g.DrawString("IMEI:", fBold9, cBrush, 10, 430);
                g.DrawString(datosFolio.IMEI, fRegular9, cBrush, 200, 430);
            }

            // Despite the name, detallesX is the Y base of the checklist grid: two columns with
            // labels at x=10 and x=200, and rows every 20 units starting 20 below 430.
            var detallesX = 430;
            g.DrawString("¿Enciende?", fBold9, cBrush, 10, detallesX + 20);
            g.DrawString(datosFolio.Enciende.ToFriendlyString(), fRegular9, cBrush, 170, detallesX + 20);
            g.DrawString("¿Trae tapa?", fBold9, cBrush, 200, detallesX + 20);
            g.DrawString(datosFolio.Tapa.ToFriendlyString(), fRegular9, cBrush, 360, detallesX + 20);
            g.DrawString("¿Trae batería?", fBold9, cBrush, 10, detallesX + 40);
            g.DrawString(datosFolio.Bateria.ToFriendlyString(), fRegular9, cBrush, 170, detallesX + 40);
            g.DrawString("¿Trae chip?", fBold9, cBrush, 200, detallesX + 40);
            g.DrawString(datosFolio.Chip.ToFriendlyString(), fRegular9, cBrush, 360, detallesX + 40);
            g.DrawString("¿Trae memoria?", fBold9, cBrush, 10, detallesX + 60);
            g.DrawString(datosFolio.MemoriaSD.ToFriendlyString(), fRegular9, cBrush, 170, detallesX + 60);
            g.DrawString("¿Arranca el SO?", fBold9, cBrush, 200, detallesX + 60);
            g.DrawString(datosFolio.Arranca.ToFriendlyString(), fRegular9, cBrush, 360, detallesX + 60);
            g.DrawString("¿Faltan tornillos?", fBold9, cBrush, 10, detallesX + 80);
            g.DrawString(datosFolio.EquipoAbierto.ToFriendlyString(), fRegular9, cBrush, 170, detallesX + 80);
            g.DrawString("¿Trae cargador?", fBold9, cBrush, 200, detallesX + 80);
            g.DrawString(datosFolio.Cargador.ToFriendlyString(), fRegular9, cBrush, 360, detallesX + 80);
            g.DrawString("¿Respaldar?", fBold9, cBrush, 10, detallesX + 100);
            g.DrawString(datosFolio.Respaldar.ToFriendlyString(), fRegular9, cBrush, 170, detallesX + 100);

            // An empty password prints as a dash rather than leaving the value blank.
            g.DrawString("Contraseña:", fBold9, cBrush, 10, detallesX + 120);
            g.DrawString(string.IsNullOrEmpty(datosFolio.Contrasena) ? "-" : datosFolio.Contrasena, fRegular9, cBrush, 130, detallesX + 120);

            g.DrawString("Observaciones:", fBold9, cBrush, 10, detallesX + 140);
            // Observaciones wraps inside a 400x50 box. The 20 leading spaces move its first line
            // past the label, and an empty value prints only a dash.
            var rectTextM = new Rectangle(new Point(10, detallesX + 140 + 2), new Size(400, 50));
            g.DrawString(string.IsNullOrEmpty(datosFolio.Observaciones) ? "-" : "                    " + datosFolio.Observaciones, fRegular9, cBrush, rectTextM, StringFormat.GenericTypographic);

            // Amounts use the C format, so the currency symbol and separators come from the
            // current culture.
            g.DrawString("Costo:", fBold9, cBrush, 10, detallesX + 190);
            g.DrawString($"{datosFolio.Precio:C}", fRegular9, cBrush, 80, detallesX + 190);
            g.DrawString("Anticipo:", fBold9, cBrush, 200, detallesX + 190);
            g.DrawString($"{datosFolio.Anticipo:C}", fRegular9, cBrush, 290, detallesX + 190);

            // The client name and phone are centered on x=205, 30 and 45 units below this base.
            var detallesX2 = detallesX + 230;
            g.DrawString(datosFolio.NombreCliente, fRegular9, cBrush, 205, detallesX2 + 30, stringAlign);
            g.DrawString(datosFolio.TelCliente, fRegular9, cBrush, 205, detallesX2 + 45, stringAlign);

            var rct3 = new Rectangle(new Point(10, detallesX2+65), new Size(400, 200));
            g.DrawString(textoPieNota, fItalic6, cBrush, rct3, stringAlign);

            // The border grows 11 units per footer line. For example, a footer counted as 3 lines
            // gives a height of 730+33=763, starting at y=5.
            var numLineasExtraDatos = ContarRenglones(textoPieNota)*11;
            g.DrawRectangle(Pens.Black, 5, 5, 410, 730 + numLineasExtraDatos);
        }

        /// <summary>
        /// 58mm layout. It starts below the shared 58mm header and uses 10-unit rows, a 188-wide
        /// column and values at x=125.
        /// </summary>
        private void TrazarNota58mm(Graphics g)
        {
            using Font fBold6 = new Font("Lucida Console", 6, FontStyle.Bold);
            using Font fRegular6 = new Font("Lucida Console", 5, FontStyle.Bold);
            using Font fItalic6 = new Font("Lucida Console", 5, FontStyle.Italic);
            using SolidBrush cBrush = new SolidBrush(Color.Black);

            //Encabezado (datos de reparacion)
            StringFormat stringAlign = PrintablesHelper.StringFormatCenter;

            // The helper draws the title, dates, folio and staff lines and returns the Y where the
            // header ends. Every row below is placed relative to that value, so a taller header
            // moves the whole body down.
            int encabezadoY = PrintablesHelper.DrawHeaderEntregado58mm(g, Titulo, _datosFolio.FechaHora, _datosFolio.FechaEntregado,
                _datosFolio.Folio, _datosFolio.Recibio, _datosFolio.Entrego);

            // Short service text sits beside the label; longer text wraps in a 188x50 box that
            // starts on the label's line, with leading spaces to clear the label.
            if (_datosFolio.Servicio.Length < 31)
            {
                g.DrawString("Servicio realizado:", fBold6, cBrush, 0, encabezadoY+15);
                g.DrawString(_datosFolio.Servicio, fRegular6, cBrush, 125, encabezadoY+15);
            }
            else
            {
                g.DrawString("Servicio realizado:", fBold6, cBrush, 0, encabezadoY+15);
                var drawRect = new Rectangle(new Point(0, encabezadoY+15), new Size(188, 50));
                g.DrawString("                            " + _datosFolio.Servicio, fRegular6, cBrush, drawRect);
            }
            g.DrawString("Tipo dispositivo:", fBold6, cBrush, 0, encabezadoY+25);
            g.DrawString(_datosFolio.Tipo, fRegular6, cBrush, 125, encabezadoY+25);
            g.DrawString("Marca:", fBold6, cBrush, 0, encabezadoY+35);
            g.DrawString(_datosFolio.Marca, fRegular6, cBrush, 125, encabezadoY+35);
            g.DrawString("Modelo:", fBold6, cBrush, 0, encabezadoY+45);
            g.DrawString(_datosFolio.Modelo, fRegular6, cBrush, 125, encabezadoY+45);
            g.DrawString("Color:", fBold6, cBrush, 0, encabezadoY+55);
            g.DrawString(_datosFolio.Color, fRegular6, cBrush, 125, encabezadoY+55);
            if (String.IsNullOrEmpty(_datosFolio.IMEI))
            {
                g.DrawString("Número serie:", fBold6, cBrush, 0, encabezadoY+65);
                g.DrawString(_datosFolio.SN, fRegular6, cBrush, 125, encabezadoY+65);
            }
            else
            {
                g.DrawString("IMEI:", fBold6, cBrush, 0, encabezadoY+65);
                g.DrawString(_datosFolio.IMEI, fRegular6, cBrush, 125, encabezadoY+65);
            }

            //Detalles de la reparación
            var detallesDeReparacionY = encabezadoY + 65;
            // The checklist starts 10 units below the IMEI or serial row and puts one item per row
            // in a single column, unlike the two-column grid of the wider layouts.
            g.DrawString("¿Enciende?", fBold6, cBrush, 0, detallesDeReparacionY+10);
            g.DrawString(_datosFolio.Enciende.ToFriendlyString(), fRegular6, cBrush, 125, detallesDeReparacionY+10);
            g.DrawString("¿Trae tapa?", fBold6, cBrush, 0, detallesDeReparacionY+20);
            g.DrawString(_datosFolio.Tapa.ToFriendlyString(), fRegular6, cBrush, 125, detallesDeReparacionY+20);
            g.DrawString("¿Trae batería?", fBold6, cBrush, 0, detallesDeReparacionY+30);
            g.DrawString(_datosFolio.Bateria.ToFriendlyString(), fRegular6, cBrush, 125, detallesDeReparacionY+30);
            g.DrawString("¿Trae chip?", fBold6, cBrush, 0, detallesDeReparacionY+40);
            g.DrawString(_datosFolio.Chip.ToFriendlyString(), fRegular6, cBrush, 125, detallesDeReparacionY+40);
            g.DrawString("¿Trae memoria?", fBold6, cBrush, 0, detallesDeReparacionY+50);
            g.DrawString(_datosFolio.MemoriaSD.ToFriendlyString(), fRegular6, cBrush, 125, detallesDeReparacionY+50);
            g.DrawString("¿Arranca el SO?", fBold6, cBrush, 0, detallesDeReparacionY+60);
            g.DrawString(_datosFolio.Arranca.ToFriendlyString(), fRegular6, cBrush, 125, detallesDeReparacionY+60);
            g.DrawString("¿Faltan tornillos?", fBold6, cBrush, 0, detallesDeReparacionY+70);
            g.DrawString(_datosFolio.EquipoAbierto.ToFriendlyString(), fRegular6, cBrush, 125, detallesDeReparacionY+70);
            g.DrawString("¿Trae cargador?", fBold6, cBrush, 0, detallesDeReparacionY+80);
            g.DrawString(_datosFolio.Cargador.ToFriendlyString(), fRegular6, cBrush, 125, detallesDeReparacionY+80);
            g.DrawString("¿Respaldar?", fBold6, cBrush, 0, detallesDeReparacionY+90);
            g.DrawString(_datosFolio.Respaldar.ToFriendlyString(), fRegular6, cBrush, 125, detallesDeReparacionY+90);

            g.DrawString("Contraseña:", fBold6, cBrush, 0, detallesDeReparacionY+100);
            g.DrawString(string.IsNullOrEmpty(_datosFolio.Contrasena) ? "-" : _datosFolio.Contrasena, fRegular6, cBrush, 125, detallesDeReparacionY+100);

            g.DrawString("Observaciones:", fBold6, cBrush, 0, detallesDeReparacionY+110);
            // The box is 50 units tall and the amounts sit 50 units below this label, so the
            // observations get the space up to the Costo row.
            var rectTextM = new Rectangle(new Point(0, detallesDeReparacionY+110), new Size(188, 50));
            g.DrawString(string.IsNullOrEmpty(_datosFolio.Observaciones) ? "-" : "                    " + _datosFolio.Observaciones, fRegular6, cBrush, rectTextM);

            g.DrawString("Costo:", fBold6, cBrush, 0, detallesDeReparacionY+160);
            g.DrawString(String.Format("{0:C}", _datosFolio.Precio), fRegular6, cBrush, 50, detallesDeReparacionY+160);
            g.DrawString("Anticipo:", fBold6, cBrush, 94, detallesDeReparacionY+160);
            g.DrawString(String.Format("{0:C}", _datosFolio.Anticipo), fRegular6, cBrush, 160, detallesDeReparacionY+160);

            var detallesDePiePaginaY = detallesDeReparacionY+160;
            g.DrawString(_datosFolio.NombreCliente, fRegular6, cBrush, 94, detallesDePiePaginaY+30, stringAlign);
            g.DrawString(_datosFolio.TelCliente, fRegular6, cBrush, 94, detallesDePiePaginaY+45, stringAlign);
            // The last argument selects the 58mm variant of the shared footer.
            PrintablesHelper.DrawFooterPoweredBy(g, detallesDePiePaginaY+60, 58);
            
            string textoPieNota = App.Current.TallerSettings.ReadString("TextoPieNota");

            var rct3 = new Rectangle(new Point(0, detallesDePiePaginaY + 80), new Size(188, 200));
            g.DrawString(textoPieNota, fItalic6, cBrush, rct3, stringAlign);
        }

        /// <summary>
        /// 80mm layout. It draws the rows in the same order as the 58mm one, but with 20-unit rows,
        /// values at x=160 and a two-column checklist with labels at x=0 and x=160.
        /// </summary>
        private void TrazarNota80mm(Graphics g)
        {
            using var fBold7 = new Font("Lucida Console", 7, FontStyle.Bold);
            using var fRegular7 = new Font("Lucida Console", 6, FontStyle.Bold);
            using var fItalic6 = new Font("Lucida Console", 6, FontStyle.Italic);
            using var cBrush = new SolidBrush(Color.Black);

            //Encabezado (datos de reparacion)
            var stringAlign = PrintablesHelper.StringFormatCenter;

            var encabezadoY = PrintablesHelper.DrawHeaderEntregado80mm(g, Titulo, _datosFolio.FechaHora, _datosFolio.FechaEntregado,
                _datosFolio.Folio, _datosFolio.Recibio, _datosFolio.Entrego);

            // Long service text is drawn higher (label at +10, wrap box from +5, against +20 for
            // the short case), so its wrapped lines end before the Tipo row at +40.
            if (_datosFolio.Servicio.Length < 31)
            {
                g.DrawString("Servicio realizado:", fBold7, cBrush, 0, encabezadoY+20);
                g.DrawString(_datosFolio.Servicio, fRegular7, cBrush, 160, encabezadoY+20);
            }
            else
            {
                g.DrawString("Servicio realizado:", fBold7, cBrush, 0, encabezadoY+10);
                var drawRect = new Rectangle(new Point(0, encabezadoY+5), new Size(280, 50));
                g.DrawString("                            " + _datosFolio.Servicio, fRegular7, cBrush, drawRect, StringFormat.GenericTypographic);
            }
            // From Tipo onward the rows are 20 apart, ending with the IMEI or serial row at +120,
            // which becomes the checklist base.
            g.DrawString("Tipo dispositivo:", fBold7, cBrush, 0, encabezadoY+40);
            g.DrawString(_datosFolio.Tipo, fRegular7, cBrush, 160, encabezadoY+40);
            g.DrawString("Marca:", fBold7, cBrush, 0, encabezadoY+60);
            g.DrawString(_datosFolio.Marca, fRegular7, cBrush, 160, encabezadoY+60);
            g.DrawString("Modelo:", fBold7, cBrush, 0, encabezadoY+80);
            g.DrawString(_datosFolio.Modelo, fRegular7, cBrush, 160, encabezadoY+80);
            g.DrawString("Color:", fBold7, cBrush, 0, encabezadoY+100);
            g.DrawString(_datosFolio.Color, fRegular7, cBrush, 160, encabezadoY+100);
            if (String.IsNullOrEmpty(_datosFolio.IMEI))
            {
                g.DrawString("Número serie:", fBold7, cBrush, 0, encabezadoY+120);
                g.DrawString(_datosFolio.SN, fRegular7, cBrush, 160, encabezadoY+120);
            }
            else
            {
                g.DrawString("IMEI:", fBold7, cBrush, 0, encabezadoY+120);
                g.DrawString(_datosFolio.IMEI, fRegular7, cBrush, 160, encabezadoY+120);
            }

            //Detalles de la reparación
            var detallesDeReparacionY = encabezadoY + 120;
            // Each checklist row holds two items, with the value columns at x=130 and x=260.
            g.DrawString("¿Enciende?", fBold7, cBrush, 0, detallesDeReparacionY+20);
            g.DrawString(_datosFolio.Enciende.ToFriendlyString(), fRegular7, cBrush, 130, detallesDeReparacionY+20);
            g.DrawString("¿Trae tapa?", fBold7, cBrush, 160, detallesDeReparacionY+20);
            g.DrawString(_datosFolio.Tapa.ToFriendlyString(), fRegular7, cBrush, 260, detallesDeReparacionY+20);
            g.DrawString("¿Trae batería?", fBold7, cBrush, 0, detallesDeReparacionY+40);
            g.DrawString(_datosFolio.Bateria.ToFriendlyString(), fRegular7, cBrush, 130, detallesDeReparacionY+40);
            g.DrawString("¿Trae chip?", fBold7, cBrush, 160, detallesDeReparacionY+40);
            g.DrawString(_datosFolio.Chip.ToFriendlyString(), fRegular7, cBrush, 260, detallesDeReparacionY+40);
            g.DrawString("¿Trae memoria?", fBold7, cBrush, 0, detallesDeReparacionY+60);
            g.DrawString(_datosFolio.MemoriaSD.ToFriendlyString(), fRegular7, cBrush, 130, detallesDeReparacionY+60);
            g.DrawString("¿Arranca el SO?", fBold7, cBrush, 160, detallesDeReparacionY+60);
            g.DrawString(_datosFolio.Arranca.ToFriendlyString(), fRegular7, cBrush, 260, detallesDeReparacionY+60);
            g.DrawString("¿Faltan tornillos?", fBold7, cBrush, 0, detallesDeReparacionY+80);
            g.DrawString(_datosFolio.EquipoAbierto.ToFriendlyString(), fRegular7, cBrush, 130, detallesDeReparacionY+80);
            g.DrawString("¿Trae cargador?", fBold7, cBrush, 160, detallesDeReparacionY+80);
            g.DrawString(_datosFolio.Cargador.ToFriendlyString(), fRegular7, cBrush, 260, detallesDeReparacionY+80);
            g.DrawString("¿Respaldar?", fBold7, cBrush, 0, detallesDeReparacionY+100);
            g.DrawString(_datosFolio.Respaldar.ToFriendlyString(), fRegular7, cBrush, 130, detallesDeReparacionY+100);

            g.DrawString("Contraseña:", fBold7, cBrush, 0, detallesDeReparacionY+120);
            g.DrawString(string.IsNullOrEmpty(_datosFolio.Contrasena) ? "-" : _datosFolio.Contrasena, fRegular7, cBrush, 130, detallesDeReparacionY+120);

            g.DrawString("Observaciones:", fBold7, cBrush, 0, detallesDeReparacionY+140);
            // The observations box starts 2 units below the label line and is 270 wide; its
            // 50-unit height leaves room up to the amounts row at +190.
            var rectTextM = new Rectangle(new Point(0, detallesDeReparacionY+142), new Size(270, 50));
            g.DrawString(string.IsNullOrEmpty(_datosFolio.Observaciones) ? "-" : "                    " + _datosFolio.Observaciones, fRegular7, cBrush, rectTextM, StringFormat.GenericTypographic);

            g.DrawString("Costo:", fBold7, cBrush, 0, detallesDeReparacionY+190);
            g.DrawString(String.Format("{0:C}", _datosFolio.Precio), fRegular7, cBrush, 70, detallesDeReparacionY+190);
            g.DrawString("Anticipo:", fBold7, cBrush, 160, detallesDeReparacionY+190);
            g.DrawString(String.Format("{0:C}", _datosFolio.Anticipo), fRegular7, cBrush, 240, detallesDeReparacionY+190);

            // The footer base adds 10 units below the amounts row, which the 58mm layout does not.
            var detallesDePiePaginaY = detallesDeReparacionY + 190 + 10;
            g.DrawString(_datosFolio.NombreCliente, fRegular7, cBrush, 140, detallesDePiePaginaY+30, stringAlign);
            g.DrawString(_datosFolio.TelCliente, fRegular7, cBrush, 140, detallesDePiePaginaY+45, stringAlign);
            // Passing 80 selects the 80mm variant of the shared footer.
            PrintablesHelper.DrawFooterPoweredBy(g, detallesDePiePaginaY+65, 80);

            string textoPieNota = App.Current.TallerSettings.ReadString("TextoPieNota");

            // The settings footer text wraps and centers within a 280x200 box below the powered-by
            // line.
            var rct3 = new Rectangle(new Point(0, detallesDePiePaginaY + 90), new Size(280, 200));
            g.DrawString(textoPieNota, fItalic6, cBrush, rct3, stringAlign);
        }

        /// <summary>
        /// Estimates how many printed lines a string takes: one per newline-separated segment, plus
        /// one for every full anchoEnCaracteres characters in a segment. With the default of 63,
        /// "abc" plus a newline plus 130 characters gives 2 segments; the first adds nothing and
        /// the second adds 2 (130, then 67, both at least 63), for a total of 4. An empty string
        /// counts as 1, and a segment of exactly 63 characters counts as 2.
        /// </summary>
        private int ContarRenglones(string cadena, int anchoEnCaracteres = 63)
        {
            var drawRenglones = cadena.Split('\n');
            var contarRenglones = drawRenglones.Length;
            foreach (var renglon in drawRenglones)
            {
                // Each pass subtracts one full width, and the loop stops once less than a full
                // width remains.
                for (var x = renglon.Length; x >= anchoEnCaracteres; x -= anchoEnCaracteres)
                    contarRenglones++;
            }
            return contarRenglones;
        }

        /// <summary>
        /// The page is drawn first, and the base call then raises PrintPage, so any event handlers
        /// run after the drawing.
        /// </summary>
        protected override void OnPrintPage(PrintPageEventArgs e)
        {
            TrazarNota(e);

            base.OnPrintPage(e);
        }

        /// <summary>
        /// The new keyword hides PrintDocument.Print rather than overriding it; a call through a
        /// PrintDocument-typed reference skips this method and runs the base method directly, with
        /// the same effect.
        /// </summary>
        public new void Print()
        {
            base.Print();
        }

        /// <summary>
        /// Sets the copy count on the instance's PrinterSettings before printing; the value stays
        /// set, so a later Print() call without arguments also prints that many copies.
        /// </summary>
        public void Print(short copies)
        {
            PrinterSettings.Copies = copies;
            Print();
        }
    }
}
