/*
 * Prints a repair-order service note for one FolioBitacora record, laid out for whichever paper
 * format is stored in the shop settings. The constructor reads the printer name and format once,
 * picks the target printer, and sets the page size. On each print call, OnPrintPage passes to
 * TrazarNota, which applies text-quality hints and sends the Graphics to one of three layout
 * methods: letter size, 58mm or 80mm. Each layout draws the device details and intake checklist,
 * cost and deposit, a signature block, and a QR code built from the record's AltId, all at fixed
 * coordinates. The thermal layouts use PrintablesHelper to draw their shared header and footer.
 */
using POSCelulares_WPF.Interfaces;
using POSCelulares_WPF.Models;
using System;
using System.Drawing;
using System.Drawing.Printing;
using System.Linq;
using ZXing;
using ZXing.Common;
using static POSCelulares_WPF.Internal.Misc;


namespace POSCelulares_WPF.Printable
{
    /// <summary>
    /// A PrintDocument that prints itself; every page it renders comes from the single record
    /// passed to the constructor.
    /// </summary>
    public class NotaServicioBitacora : PrintDocument, IPrintable
    {
        /// <summary>
        /// Format names that match the strings the constructor and TrazarNota compare against; a
        /// stored format must equal one of these exactly, or the note falls back to the 80mm
        /// layout.
        /// </summary>
        public const string SIZE_58MM = "58mm";
        public const string SIZE_80MM = "80mm";
        public const string SIZE_CARTA_VERTICAL = "Carta (vertical)";
        public const string SIZE_CARTA_HORIZONTAL = "Carta (horizontal)";

        /// <summary>
        /// The record being printed. It is set once in the constructor, and every layout method
        /// reads from it, so one instance prints exactly one note.
        /// </summary>
        private readonly FolioBitacora _datosFolio;

        public string Titulo => "NOTA DE ORDEN DE SERVICIO";

        /// <summary>
        /// The printer name as read from settings. It may differ from the printer actually used,
        /// because PrinterSettings is only changed when this name is found among the installed
        /// printers.
        /// </summary>
        public string PrinterName { get; }

        /// <summary>
        /// The format string as read from settings. Both the constructor (paper size) and
        /// TrazarNota (layout choice) branch on it, so the two always agree for a given instance.
        /// </summary>
        public string Formato { get; }

        /// <summary>
        /// Configures the job from the settings named PrinterNotasBitacora and FormatoNotasBitacora
        /// before any print call. Settings changed later do not affect an instance that already
        /// exists.
        /// </summary>
        public NotaServicioBitacora(FolioBitacora datosFolio)
        {
            // StandardPrintController sends pages to the printer without showing a progress
            // dialog.
            this.PrintController = new StandardPrintController();
            this._datosFolio = datosFolio;
            this.PrinterName = App.Current.TallerSettings.ReadString("PrinterNotasBitacora");
            this.Formato = App.Current.TallerSettings.ReadString("FormatoNotasBitacora");
            // Switches printers only when the setting is not the Windows-default label and names
            // an installed printer. An unknown or uninstalled name quietly leaves the system
            // default printer in place.
            if (this.PrinterName != "Predeterminada de Windows" && PrinterSettings.InstalledPrinters.Cast<string>().Any<string>((Func<string, bool>)(x => x == this.PrinterName)))
                this.PrinterSettings.PrinterName = this.PrinterName;
            // Landscape is set only for the horizontal letter case. The vertical case and the
            // thermal sizes keep the default orientation of the page settings.
            switch (this.Formato)
            {
                case "58mm":
                    this.DefaultPageSettings.PaperSize = PrintablesHelper.SupportedPaperSizes.PaperSize58mm;
                    break;
                case "Carta (vertical)":
                    this.DefaultPageSettings.PaperSize = PrintablesHelper.SupportedPaperSizes.PaperSizeCarta;
                    break;
                case "Carta (horizontal)":
                    this.DefaultPageSettings.PaperSize = PrintablesHelper.SupportedPaperSizes.PaperSizeCarta;
                    this.DefaultPageSettings.Landscape = true;
                    break;
                // Any unrecognised or empty format, including the literal 80mm value, ends up on
                // the 80mm roll size.
                default:
                    this.DefaultPageSettings.PaperSize = PrintablesHelper.SupportedPaperSizes.PaperSize80mm;
                    break;
            }
        }

        /// <summary>
        /// Chooses the layout for the page being printed, using the same format comparison as the
        /// constructor, so the drawing matches the paper size already set.
        /// </summary>
        private void TrazarNota(PrintPageEventArgs e)
        {
            using (Graphics graphics = e.Graphics)
            {
                graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
                graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
                // GDI+ accepts TextContrast values from 0 to 12. Together with antialiasing, this
                // value controls how dark and sharp the small fonts come out.
                graphics.TextContrast = 8;
                switch (this.Formato)
                {
                    // Both letter orientations share one layout. The landscape case differs only
                    // through the page settings, so its drawing is the same portrait-width block.
                    case "Carta (vertical)":
                    case "Carta (horizontal)":
                        this.TrazarNotaCarta(graphics);
                        break;
                    case "58mm":
                        this.TrazarNota58mm(graphics);
                        break;
                    default:
                        this.TrazarNota80mm(graphics);
                        break;
                }
            }
        }

        /// <summary>
        /// Draws the letter-size note inside a column about 400 units wide. The shop header comes
        /// first, then the folio header, the device data, a two-column checklist, costs, a
        /// signature block, the QR code and the footer text. Vertical positions are offsets from
        /// three running anchors: top, top2 and di, and top3. A change to one anchor moves every
        /// row beneath it.
        /// </summary>
        private void TrazarNotaCarta(Graphics g)
        {
            var dataNota = _datosFolio;
            var strPieDeNota = App.Current.TallerSettings.ReadString("TextoPieNota");

            using var tituloRPTFont = new Font("Lucida Console", 10f, FontStyle.Bold);
            using var servicioFont = new Font("Lucida Console", 9f, FontStyle.Regular);
            using var servicioTituloFont = new Font("Lucida Console", 9f, FontStyle.Bold);
            using var datosFont = new Font("Lucida Console", 8f, FontStyle.Regular);
            using var pieFont = new Font("Lucida Console", 7f, FontStyle.Italic);
            using var negroBrush = new SolidBrush(Color.Black);

            // The logo is optional. If the stored blob yields no bitmap, nothing is drawn, but the
            // text still starts at the fixed top of 140, so the space stays empty.
            var bmpSource = App.Current.TallerSettings.ReadBlob("LogoTaller").ToBitmapSource();
            if (bmpSource != null)
                using (var logo = bmpSource.ToDrawingBitmap())
                    g.DrawImage(logo, new Rectangle(10, 7, 400, 130));

            // The first text row sits just below the 130-high logo box, which starts at y=7.
            int top = 140;

            using var strFormat2 = new StringFormat()
            {
                Alignment = StringAlignment.Center
            };

            var nombreTaller = App.Current.TallerInfo.Nombre;
            var direccionTaller = App.Current.TallerInfo.Direccion.ToString();
            var telefonoTaller = App.Current.TallerInfo.Telefono;
            var telefono2Taller = App.Current.TallerInfo.Telefono2;
            //logo y titulo
            g.DrawString(nombreTaller, tituloRPTFont, negroBrush, 205f, (float)top, strFormat2);
            // Drawn centred on x=205 with strFormat2, like the shop name above it, so both lines
            // share one centre line.
            g.DrawString("" + Titulo, servicioFont, negroBrush, 205f, (float)(top + 20), strFormat2);

            // The address wraps inside a 400x200 box. Its real height is not measured, so the next
            // line is placed using an estimated line count.
            var rec = new Rectangle(new System.Drawing.Point(10, top + 40), new Size(400, 200));
            g.DrawString(direccionTaller, datosFont, negroBrush, rec, strFormat2);

            // Estimates the address height at 10 units per line. For example, a 70-character
            // address with no newline counts as 2 lines, giving 20, so the first phone line lands
            // at top+65.
            int returnHeight1 = ContarRenglones(direccionTaller) * 10;

            Rectangle rec2 = new Rectangle(new System.Drawing.Point(10, top + 45 + returnHeight1), new Size(400, 200));
            g.DrawString("Tel. " + telefonoTaller, datosFont, negroBrush, rec2, strFormat2);

            // The second phone row is optional. When it is drawn, top grows by 15, which pushes
            // every later row (folio header, device data, signature, QR and border) down by the
            // same amount.
            if (!telefono2Taller.NullOrWhitespace())
            {
                Rectangle rec3 = new Rectangle(new System.Drawing.Point(10, top + 60 + returnHeight1), new Size(400, 200));
                g.DrawString("Tel. " + telefono2Taller, datosFont, negroBrush, rec3, strFormat2);
                top += 15;
            }


            //encabezado folio
            g.DrawString("Fecha: ", datosFont, negroBrush, 10f, (float)(top + 80));
            g.DrawString(dataNota.FechaHora.ToShortDateString(), datosFont, negroBrush, 60f, (float)(top + 80));
            g.DrawString("Hora: ", datosFont, negroBrush, 270f, (float)(top + 80));
            g.DrawString(dataNota.FechaHora.ToLongTimeString(), datosFont, negroBrush, 310f, (float)(top + 80));
            g.DrawString("Folio: ", datosFont, negroBrush, 10f, (float)(top + 100));
            // The letter layout shows AltId after "#". The thermal layouts pass Folio to their
            // header helper instead.
            g.DrawString("#" + dataNota.AltId, datosFont, negroBrush, 60f, (float)(top + 100));
            g.DrawString("Atendió: " + dataNota.Recibio.Nombre, datosFont, negroBrush, 10f, (float)(top + 120));


            // top2 anchors the device section. With no second phone, top2 = 140 + 130 = 270.
            int top2 = top + 130;

            // A description under 31 characters fits on the label's line at x=200. A longer one is
            // wrapped in a box instead.
            if (dataNota.Servicio.Length < 31)
            {
                g.DrawString("Servicio a realizar:", servicioTituloFont, negroBrush, 10f,
                (float)(top2 + 20));
                g.DrawString(dataNota.Servicio, datosFont, negroBrush, 200f, (float)(top2 + 20));
            }
            else
            {
                g.DrawString("Servicio a realizar:", servicioTituloFont, negroBrush, 10f, (float)(top2 + 10));
                var recDetalle = new Rectangle(new System.Drawing.Point(12, top2 + 5), new Size(400, 50));
                // The 28 leading spaces push the first wrapped line past the label, which is drawn
                // 5 units lower, so the text continues beside it and later lines wrap under it.
                // The 50-high box clips anything beyond a few lines.
                g.DrawString("                            " + dataNota.Servicio, datosFont, negroBrush, recDetalle, StringFormat.GenericTypographic);

            }

            g.DrawString("Tipo dispositivo:", servicioTituloFont, negroBrush, 10f, (float)(top2 + 40));
            g.DrawString(dataNota.Tipo, datosFont, negroBrush, 200f, (float)(top2 + 40));

            g.DrawString("Marca:", servicioTituloFont, negroBrush, 10f, (float)(top2 + 60));
            g.DrawString(dataNota.Marca, datosFont, negroBrush, 200f, (float)(top2 + 60));

            g.DrawString("Modelo:", servicioTituloFont, negroBrush, 10f, (float)(top2 + 80));
            g.DrawString(dataNota.Modelo, datosFont, negroBrush, 200f, (float)(top2 + 80));

            g.DrawString("Color:", servicioTituloFont, negroBrush, 10f, (float)(top2 + 100));
            g.DrawString(dataNota.Color, datosFont, negroBrush, 200f, (float)(top2 + 100));

            // Shows the serial number only when there is no IMEI, so exactly one identifier row
            // appears at top2+120.
            if (string.IsNullOrEmpty(dataNota.IMEI))
            {
                g.DrawString("Número serie:", servicioTituloFont, negroBrush, 10f, (float)(top2 + 120));
                g.DrawString(dataNota.SN, datosFont, negroBrush, 200f, (float)(top2 + 120));
            }
            else
            {
                g.DrawString("IMEI:", servicioTituloFont, negroBrush, 10f, (float)(top2 + 120));
                g.DrawString(dataNota.IMEI, datosFont, negroBrush, 200f, (float)(top2 + 120));
            }

            // di marks the identifier row. The checklist starts 20 below it in two columns (labels
            // at x=10 and x=200, values at 170 and 360), stepping 20 per row.
            var di = top2 + 120;


            g.DrawString("Enciende?", servicioTituloFont, negroBrush, 10f, (float)(di + 20));
            g.DrawString(dataNota.Enciende.ToFriendlyString(), datosFont, negroBrush, 170f, (float)(di + 20));

            g.DrawString("Trae tapa?", servicioTituloFont, negroBrush, 200f, (float)(di + 20));
            g.DrawString(dataNota.Tapa.ToFriendlyString(), datosFont, negroBrush, 360f, (float)(di + 20));


            g.DrawString("Trae batería?", servicioTituloFont, negroBrush, 10f, (float)(di + 40));
            g.DrawString(dataNota.Bateria.ToFriendlyString(), datosFont, negroBrush, 170f, (float)(di + 40));

            g.DrawString("Trae SIM?", servicioTituloFont, negroBrush, 200f, (float)(di + 40));
            g.DrawString(dataNota.Chip.ToFriendlyString(), datosFont, negroBrush, 360f, (float)(di + 40));

            g.DrawString("Trae microSD?", servicioTituloFont, negroBrush, 10f, (float)(di + 60));
            g.DrawString(dataNota.MemoriaSD.ToFriendlyString(), datosFont, negroBrush, 170f, (float)(di + 60));

            g.DrawString("Arranca el SO?", servicioTituloFont, negroBrush, 200f, (float)(di + 60));
            g.DrawString(dataNota.Arranca.ToFriendlyString(), datosFont, negroBrush, 360f, (float)(di + 60));

            g.DrawString("Equipo abierto?", servicioTituloFont, negroBrush, 10f, (float)(di + 80));
            g.DrawString(dataNota.EquipoAbierto.ToFriendlyString(), datosFont, negroBrush, 170f, (float)(di + 80));

            g.DrawString("Trae cargador?", servicioTituloFont, negroBrush, 200f, (float)(di + 80));
            g.DrawString(dataNota.Cargador.ToFriendlyString(), datosFont, negroBrush, 360f, (float)(di + 80));


            g.DrawString("Respaldar?", servicioTituloFont, negroBrush, 10f, (float)(di + 100));
            g.DrawString(dataNota.Respaldar.ToFriendlyString(), datosFont, negroBrush, 170f, (float)(di + 100));

            g.DrawString("Golpeado?", servicioTituloFont, negroBrush, 200f, (float)(di + 100));
            g.DrawString(dataNota.Golpes.ToFriendlyString(), datosFont, negroBrush, 360f, (float)(di + 100));

            g.DrawString("Mojado?", servicioTituloFont, negroBrush, 10f, (float)(di + 120));
            g.DrawString(dataNota.Mojado.ToFriendlyString(), datosFont, negroBrush, 170f, (float)(di + 120));

            g.DrawString("Daño pantalla?", servicioTituloFont, negroBrush, 200f, (float)(di + 120));
            g.DrawString(dataNota.PantallaDanada.ToFriendlyString(), datosFont, negroBrush, 360f, (float)(di + 120));

            // An empty or null password prints as "-" so the row is never left blank.
            g.DrawString("Contraseña:", servicioTituloFont, negroBrush, 10f, (float)(di + 140));
            g.DrawString(string.IsNullOrEmpty(dataNota.Contrasena) ? "-" : dataNota.Contrasena, datosFont, negroBrush, 130f, (float)(di + 140));





            g.DrawString("Observaciones:", servicioTituloFont, negroBrush, 10f, (float)(di + 160));
            var recObs = new Rectangle(new System.Drawing.Point(10, di + 162), new Size(400, 50));
            // Same leading-space method as the long description: 20 spaces place the first line
            // after the "Observaciones:" label. The box is 50 high, so long notes are clipped.
            g.DrawString(string.IsNullOrEmpty(dataNota.Observaciones) ? "                    -" : "                    " + dataNota.Observaciones, datosFont, negroBrush, recObs, StringFormat.GenericTypographic);


            g.DrawString("Costo:", servicioTituloFont, negroBrush, 10f, (float)(di + 210));
            // {0:C} formats with the current culture's currency symbol and decimals. Precio and
            // Anticipo therefore follow the machine's regional settings.
            g.DrawString(string.Format("{0:C}", (object)dataNota.Precio), datosFont, negroBrush, 80f, (float)(di + 210));

            g.DrawString("Anticipo:", servicioTituloFont, negroBrush, 200f, (float)(di + 210));
            g.DrawString(string.Format("{0:C}", (object)dataNota.Anticipo), datosFont, negroBrush, 290f, (float)(di + 210));

            // top3 anchors the signature block, QR and footer. With no second phone it is 390 +
            // 260 = 650.
            int top3 = di + 260;
            g.DrawString("___________________________________", datosFont, negroBrush, 205f, (float)top3, strFormat2);
            g.DrawString("Firma de conformidad", servicioTituloFont, negroBrush, 205f, (float)(top3 + 15), strFormat2);
            g.DrawString(dataNota.NombreCliente, datosFont, negroBrush, 205f, (float)(top3 + 30), strFormat2);
            g.DrawString(dataNota.TelCliente, datosFont, negroBrush, 205f, (float)(top3 + 45), strFormat2);

            // The QR payload is a fixed address prefix followed by AltId. The 58mm and 80mm
            // layouts use the same payload, so every format encodes the same lookup.
            var datosParaCheck = "https://orders.example/check?id=" + dataNota.AltId;

            // The QR bitmap is rendered at 300x300 and drawn in a 300x300 rectangle, so it is not
            // scaled. x=60 centres it in the 10–410 column.
            var barcodeWriter = new BarcodeWriter();
            barcodeWriter.Format = BarcodeFormat.QR_CODE;
            barcodeWriter.Options = new EncodingOptions
            {
                Height = 300,
                Width = 300,
                Margin = 1,
            };
            using (var bitmap = barcodeWriter.Write(datosParaCheck))
            {
                g.DrawImage(bitmap, new Rectangle(60, top3 + 70, 300, 300));
            }


            using var escanearFont = new Font("Lucida Console", 8f, FontStyle.Bold);
            var escanearRec = new Rectangle(new System.Drawing.Point(10, top3 + 380), new Size(400, 40));
            g.DrawString("Escanear para consultar el estado de la orden de servicio", escanearFont, negroBrush, escanearRec, strFormat2);


            // The footer text comes from the TextoPieNota setting and is centred in a 400-wide box
            // that grows downward from top3+430.
            var recPieNota = new Rectangle(new System.Drawing.Point(10, top3 + 430), new Size(400, 200));
            g.DrawString(strPieDeNota, pieFont, negroBrush, recPieNota, strFormat2);
            // The border height adds about 11 units per estimated footer line. For example,
            // top3=650 with a one-line footer gives 650 + 11 + 430 = 1091, which encloses the
            // footer drawn from top3+430.
            int returnHeight = ContarRenglones(strPieDeNota) * 11;

            //rectangulo
            g.DrawRectangle(Pens.Black, 5, 5, 410, top3 + returnHeight + 430);
        }

        /// <summary>
        /// Draws the 58mm roll note in a column about 188 units wide. Rows step 10 units, and
        /// labels sit at x=0 with values at x=125. The shared header comes from PrintablesHelper.
        /// </summary>
        private void TrazarNota58mm(Graphics g)
        {
            using var tituloRPTFont = new Font("Lucida Console", 6f, FontStyle.Bold);
            using var servicioFont = new Font("Lucida Console", 5f, FontStyle.Bold);
            using var pieFont = new Font("Lucida Console", 5f, FontStyle.Italic);
            using var negroBrush = new SolidBrush(Color.Black);
            // StringFormatCenter is shared from PrintablesHelper and is not disposed here, unlike
            // the fonts and brush this method creates.
            var centerFormat = PrintablesHelper.StringFormatCenter;

            // The header helper draws title, date, Folio and receiver, and returns the y where the
            // body should start. Every row below is an offset from it.
            var top = PrintablesHelper.DrawHeader58mm(g, Titulo, _datosFolio.FechaHora, _datosFolio.Folio, _datosFolio.Recibio);

            // Uses the same 31-character cut-off as the other layouts. The value column is
            // narrower here, so the inline case has less room.
            if (_datosFolio.Servicio.Length < 31)
            {
                g.DrawString("Servicio a realizar:", tituloRPTFont, negroBrush, 0f, (float)(top + 15));
                g.DrawString(_datosFolio.Servicio, servicioFont, negroBrush, 125f, (float)(top + 15));
            }
            else
            {
                g.DrawString("Servicio a realizar:", tituloRPTFont, negroBrush, 0f, (float)(top + 15));
                // The 28-space prefix places the first wrapped line past the label, in a 188x50
                // box with the default StringFormat.
                var recDetalle = new Rectangle(new System.Drawing.Point(0, top + 15), new Size(188, 50));
                g.DrawString("                            " + _datosFolio.Servicio, servicioFont, negroBrush, recDetalle);
            }


            g.DrawString("Tipo dispositivo:", tituloRPTFont, negroBrush, 0f, (float)(top + 25));
            g.DrawString(_datosFolio.Tipo, servicioFont, negroBrush, 125f, (float)(top + 25));

            g.DrawString("Marca:", tituloRPTFont, negroBrush, 0f, (float)(top + 35));
            g.DrawString(_datosFolio.Marca, servicioFont, negroBrush, 125f, (float)(top + 35));

            g.DrawString("Modelo:", tituloRPTFont, negroBrush, 0f, (float)(top + 45));
            g.DrawString(_datosFolio.Modelo, servicioFont, negroBrush, 125f, (float)(top + 45));

            g.DrawString("Color:", tituloRPTFont, negroBrush, 0f, (float)(top + 55));
            g.DrawString(_datosFolio.Color, servicioFont, negroBrush, 125f, (float)(top + 55));

            if (string.IsNullOrEmpty(_datosFolio.IMEI))
            {
                g.DrawString("Número serie:", tituloRPTFont, negroBrush, 0f, (float)(top + 65));
                g.DrawString(_datosFolio.SN, servicioFont, negroBrush, 125f, (float)(top + 65));
            }
            else
            {
                g.DrawString("IMEI:", tituloRPTFont, negroBrush, 0f, (float)(top + 65));
                g.DrawString(_datosFolio.IMEI, servicioFont, negroBrush, 125f, (float)(top + 65));
            }

            // top2 marks the identifier row. The checklist is a single column below it, because
            // the roll is too narrow for two.
            var top2 = top + 65;


            g.DrawString("Enciende?", tituloRPTFont, negroBrush, 0f, (float)(top2 + 10));
            g.DrawString(_datosFolio.Enciende.ToFriendlyString(), servicioFont, negroBrush, 125f, (float)(top2 + 10));

            g.DrawString("Trae tapa?", tituloRPTFont, negroBrush, 0f, (float)(top2 + 20));
            g.DrawString(_datosFolio.Tapa.ToFriendlyString(), servicioFont, negroBrush, 125f, (float)(top2 + 20));


            g.DrawString("Trae batería?", tituloRPTFont, negroBrush, 0f, (float)(top2 + 30));
            g.DrawString(_datosFolio.Bateria.ToFriendlyString(), servicioFont, negroBrush, 125f, (float)(top2 + 30));

            g.DrawString("Trae SIM?", tituloRPTFont, negroBrush, 0f, (float)(top2 + 40));
            g.DrawString(_datosFolio.Chip.ToFriendlyString(), servicioFont, negroBrush, 125f, (float)(top2 + 40));

            g.DrawString("Trae microSD?", tituloRPTFont, negroBrush, 0f, (float)(top2 + 50));
            g.DrawString(_datosFolio.MemoriaSD.ToFriendlyString(), servicioFont, negroBrush, 125f, (float)(top2 + 50));

            g.DrawString("Arranca el SO?", tituloRPTFont, negroBrush, 0f, (float)(top2 + 60));
            g.DrawString(_datosFolio.Arranca.ToFriendlyString(), servicioFont, negroBrush, 125f, (float)(top2 + 60));

            g.DrawString("Equipo abierto?", tituloRPTFont, negroBrush, 0f, (float)(top2 + 70));
            g.DrawString(_datosFolio.EquipoAbierto.ToFriendlyString(), servicioFont, negroBrush, 125f, (float)(top2 + 70));

            g.DrawString("Trae cargador?", tituloRPTFont, negroBrush, 0f, (float)(top2 + 80));
            g.DrawString(_datosFolio.Cargador.ToFriendlyString(), servicioFont, negroBrush, 125f, (float)(top2 + 80));


            g.DrawString("Respaldar?", tituloRPTFont, negroBrush, 0f, (float)(top2 + 90));
            g.DrawString(_datosFolio.Respaldar.ToFriendlyString(), servicioFont, negroBrush, 125f, (float)(top2 + 90));

            g.DrawString("Golpeado?", tituloRPTFont, negroBrush, 0f, (float)(top2 + 100));
            g.DrawString(_datosFolio.Golpes.ToFriendlyString(), servicioFont, negroBrush, 125f, (float)(top2 + 100));

            g.DrawString("Mojado?", tituloRPTFont, negroBrush, 0f, (float)(top2 + 110));
            g.DrawString(_datosFolio.Mojado.ToFriendlyString(), servicioFont, negroBrush, 125f, (float)(top2 + 110));

            g.DrawString("Daño pantalla?", tituloRPTFont, negroBrush, 0f, (float)(top2 + 120));
            g.DrawString(_datosFolio.PantallaDanada.ToFriendlyString(), servicioFont, negroBrush, 125f, (float)(top2 + 120));

            g.DrawString("Contraseña:", tituloRPTFont, negroBrush, 0f, (float)(top2 + 130));
            g.DrawString(string.IsNullOrEmpty(_datosFolio.Contrasena) ? "-" : _datosFolio.Contrasena, servicioFont, negroBrush, 125f, (float)(top2 + 130));





            g.DrawString("Observaciones:", tituloRPTFont, negroBrush, 0f, (float)(top2 + 140));
            var recObs = new Rectangle(new System.Drawing.Point(0, top2 + 140), new Size(188, 50));
            g.DrawString(string.IsNullOrEmpty(_datosFolio.Observaciones) ? "                    -" : "                    " + _datosFolio.Observaciones, servicioFont, negroBrush, recObs);


            g.DrawString("Costo:", tituloRPTFont, negroBrush, 0f, (float)(top2 + 190));
            g.DrawString(string.Format("{0:C}", (object)_datosFolio.Precio), servicioFont, negroBrush, 50f, (float)(top2 + 190));

            g.DrawString("Anticipo:", tituloRPTFont, negroBrush, 94f, (float)(top2 + 190));
            g.DrawString(string.Format("{0:C}", (object)_datosFolio.Anticipo), servicioFont, negroBrush, 160f, (float)(top2 + 190));

            // top3 leaves 60 units below the Costo/Anticipo row (top2+190) before the signature
            // line. Names and phone are centred at x=94, the middle of the 188 column.
            int top3 = top2 + 250;
            g.DrawString("___________________________________", servicioFont, negroBrush, 94f, (float)top3, centerFormat);
            g.DrawString("Firma de conformidad", tituloRPTFont, negroBrush, 94f, (float)(top3 + 15), centerFormat);
            g.DrawString(_datosFolio.NombreCliente, servicioFont, negroBrush, 94f, (float)(top3 + 30), centerFormat);
            g.DrawString(_datosFolio.TelCliente, servicioFont, negroBrush, 94f, (float)(top3 + 45), centerFormat);

            // Same QR payload as the letter layout, built from AltId.
            var datosParaCheck = "https://orders.example/check?id=" + _datosFolio.AltId;

            var barcodeWriter = new BarcodeWriter();
            barcodeWriter.Format = BarcodeFormat.QR_CODE;
            barcodeWriter.Options = new EncodingOptions
            {
                Height = 140,
                Width = 140,
                Margin = 1,
            };
            using (var bitmap = barcodeWriter.Write(datosParaCheck))
            {
                // Rendered and drawn at 140x140. x=24 leaves 24 units on each side of the 188
                // column.
                g.DrawImage(bitmap, new Rectangle(24, top3 + 65, 140, 140));
            }


            using var escanearFont = new Font("Lucida Console", 5f, FontStyle.Bold);
            var escanearRec = new Rectangle(new System.Drawing.Point(0, top3 + 210), new Size(188, 30));
            g.DrawString("Escanear para consultar el estado de la orden de servicio", escanearFont, negroBrush, escanearRec, centerFormat);



            // Shared footer line for the 58mm width, placed after the scan hint, which ends at
            // top3+240.
            PrintablesHelper.DrawFooterPoweredBy(g, top3 + 245, 58);


            // Reads the footer text at draw time, so each printed page reflects the current
            // setting.
            var strPieDeNota = App.Current.TallerSettings.ReadString("TextoPieNota");
            var recPieNota = new Rectangle(new System.Drawing.Point(0, top3 + 265), new Size(188, 200));
            g.DrawString(strPieDeNota, pieFont, negroBrush, recPieNota, centerFormat);
        }

        /// <summary>
        /// Draws the 80mm roll note in a column about 280 units wide. Rows step 20 units, and the
        /// checklist uses two columns (labels at 0 and 160, values at 130 and 260). The order of
        /// sections is the same as the letter layout.
        /// </summary>
        private void TrazarNota80mm(Graphics g)
        {
            using var tituloRPTFont = new Font("Lucida Console", 7f, FontStyle.Bold);
            using var servicioFont = new Font("Lucida Console", 6f, FontStyle.Bold);
            using var pieFont = new Font("Lucida Console", 6f, FontStyle.Italic);
            using var negroBrush = new SolidBrush(Color.Black);
            var centerFormat = PrintablesHelper.StringFormatCenter;

            // The 80mm header helper returns the body's starting y, just as the 58mm one does.
            var top = PrintablesHelper.DrawHeader80mm(g, Titulo, _datosFolio.FechaHora, _datosFolio.Folio, _datosFolio.Recibio);

            // Short descriptions go inline at x=160. Long ones are wrapped in a 280x50 box, with
            // the label raised to top+10 so it lines up with the box's first line.
            if (_datosFolio.Servicio.Length < 31)
            {
                g.DrawString("Servicio a realizar:", tituloRPTFont, negroBrush, 0f, (float)(top + 20));
                g.DrawString(_datosFolio.Servicio, servicioFont, negroBrush, 160f, (float)(top + 20));
            }
            else
            {
                g.DrawString("Servicio a realizar:", tituloRPTFont, negroBrush, 0f, (float)(top + 10));
                var recDetalle = new Rectangle(new System.Drawing.Point(0, top + 5), new Size(280, 50));
                g.DrawString("                            " + _datosFolio.Servicio, servicioFont, negroBrush, recDetalle, StringFormat.GenericTypographic);
            }

            g.DrawString("Tipo dispositivo:", tituloRPTFont, negroBrush, 0f, (float)(top + 40));
            g.DrawString(_datosFolio.Tipo, servicioFont, negroBrush, 160f, (float)(top + 40));

            g.DrawString("Marca:", tituloRPTFont, negroBrush, 0f, (float)(top + 60));
            g.DrawString(_datosFolio.Marca, servicioFont, negroBrush, 160f, (float)(top + 60));

            g.DrawString("Modelo:", tituloRPTFont, negroBrush, 0f, (float)(top + 80));
            g.DrawString(_datosFolio.Modelo, servicioFont, negroBrush, 160f, (float)(top + 80));

            g.DrawString("Color:", tituloRPTFont, negroBrush, 0f, (float)(top + 100));
            g.DrawString(_datosFolio.Color, servicioFont, negroBrush, 160f, (float)(top + 100));

            if (string.IsNullOrEmpty(_datosFolio.IMEI))
            {
                g.DrawString("Número serie:", tituloRPTFont, negroBrush, 0f, (float)(top + 120));
                g.DrawString(_datosFolio.SN, servicioFont, negroBrush, 160f, (float)(top + 120));
            }
            else
            {
                g.DrawString("IMEI:", tituloRPTFont, negroBrush, 0f, (float)(top + 120));
                g.DrawString(_datosFolio.IMEI, servicioFont, negroBrush, 160f, (float)(top + 120));
            }

            // top2 marks the identifier row, so the first checklist row sits 20 units below it.
            var top2 = top + 120;


            g.DrawString("Enciende?", tituloRPTFont, negroBrush, 0f, (float)(top2 + 20));
            g.DrawString(_datosFolio.Enciende.ToFriendlyString(), servicioFont, negroBrush, 130f, (float)(top2 + 20));

            g.DrawString("Trae tapa?", tituloRPTFont, negroBrush, 160f, (float)(top2 + 20));
            g.DrawString(_datosFolio.Tapa.ToFriendlyString(), servicioFont, negroBrush, 260f, (float)(top2 + 20));


            g.DrawString("Trae batería?", tituloRPTFont, negroBrush, 0f, (float)(top2 + 40));
            g.DrawString(_datosFolio.Bateria.ToFriendlyString(), servicioFont, negroBrush, 130f, (float)(top2 + 40));

            g.DrawString("Trae SIM?", tituloRPTFont, negroBrush, 160f, (float)(top2 + 40));
            g.DrawString(_datosFolio.Chip.ToFriendlyString(), servicioFont, negroBrush, 260f, (float)(top2 + 40));

            g.DrawString("Trae microSD?", tituloRPTFont, negroBrush, 0f, (float)(top2 + 60));
            g.DrawString(_datosFolio.MemoriaSD.ToFriendlyString(), servicioFont, negroBrush, 130f, (float)(top2 + 60));

            g.DrawString("Arranca el SO?", tituloRPTFont, negroBrush, 160f, (float)(top2 + 60));
            g.DrawString(_datosFolio.Arranca.ToFriendlyString(), servicioFont, negroBrush, 260f, (float)(top2 + 60));

            g.DrawString("Equipo abierto?", tituloRPTFont, negroBrush, 0f, (float)(top2 + 80));
            g.DrawString(_datosFolio.EquipoAbierto.ToFriendlyString(), servicioFont, negroBrush, 130f, (float)(top2 + 80));

            g.DrawString("Trae cargador?", tituloRPTFont, negroBrush, 160f, (float)(top2 + 80));
            g.DrawString(_datosFolio.Cargador.ToFriendlyString(), servicioFont, negroBrush, 260f, (float)(top2 + 80));


            g.DrawString("Respaldar?", tituloRPTFont, negroBrush, 0f, (float)(top2 + 100));
            g.DrawString(_datosFolio.Respaldar.ToFriendlyString(), servicioFont, negroBrush, 130f, (float)(top2 + 100));

            g.DrawString("Golpeado?", tituloRPTFont, negroBrush, 160f, (float)(top2 + 100));
            g.DrawString(_datosFolio.Golpes.ToFriendlyString(), servicioFont, negroBrush, 260f, (float)(top2 + 100));

            g.DrawString("Mojado?", tituloRPTFont, negroBrush, 0f, (float)(top2 + 120));
            g.DrawString(_datosFolio.Mojado.ToFriendlyString(), servicioFont, negroBrush, 130f, (float)(top2 + 120));

            g.DrawString("Daño pantalla?", tituloRPTFont, negroBrush, 160f, (float)(top2 + 120));
            g.DrawString(_datosFolio.PantallaDanada.ToFriendlyString(), servicioFont, negroBrush, 260f, (float)(top2 + 120));

            g.DrawString("Contraseña:", tituloRPTFont, negroBrush, 0f, (float)(top2 + 140));
            g.DrawString(string.IsNullOrEmpty(_datosFolio.Contrasena) ? "-" : _datosFolio.Contrasena, servicioFont, negroBrush, 130f, (float)(top2 + 140));





            g.DrawString("Observaciones:", tituloRPTFont, negroBrush, 0f, (float)(top2 + 160));
            // The box is 270 wide and 50 high, and starts 2 units below the label so the padded
            // first line sits beside it.
            var recObs = new Rectangle(new System.Drawing.Point(0, top2 + 162), new Size(270, 50));
            g.DrawString(string.IsNullOrEmpty(_datosFolio.Observaciones) ? "                    -" : "                    " + _datosFolio.Observaciones, servicioFont, negroBrush, recObs, StringFormat.GenericTypographic);


            g.DrawString("Costo:", tituloRPTFont, negroBrush, 0f, (float)(top2 + 210));
            g.DrawString(string.Format("{0:C}", (object)_datosFolio.Precio), servicioFont, negroBrush, 70f, (float)(top2 + 210));

            g.DrawString("Anticipo:", tituloRPTFont, negroBrush, 160f, (float)(top2 + 210));
            g.DrawString(string.Format("{0:C}", (object)_datosFolio.Anticipo), servicioFont, negroBrush, 240f, (float)(top2 + 210));

            // top3 = top2 + 270 leaves 60 units after the cost row at top2+210. Signature text is
            // centred on x=140, the middle of the 280 column.
            int top3 = top2 + 270;
            g.DrawString("___________________________________", servicioFont, negroBrush, 140f, (float)top3, centerFormat);
            g.DrawString("Firma de conformidad", tituloRPTFont, negroBrush, 140f, (float)(top3 + 15), centerFormat);
            g.DrawString(_datosFolio.NombreCliente, servicioFont, negroBrush, 140f, (float)(top3 + 30), centerFormat);
            g.DrawString(_datosFolio.TelCliente, servicioFont, negroBrush, 140f, (float)(top3 + 45), centerFormat);

            var datosParaCheck = "https://orders.example/check?id=" + _datosFolio.AltId;

            var barcodeWriter = new BarcodeWriter();
            barcodeWriter.Format = BarcodeFormat.QR_CODE;
            barcodeWriter.Options = new EncodingOptions
            {
                Height = 210,
                Width = 210,
                Margin = 1,
            };
            using (var bitmap = barcodeWriter.Write(datosParaCheck))
            {
                // Rendered and drawn at 210x210. x=35 centres it in the 280 column.
                g.DrawImage(bitmap, new Rectangle(35, top3 + 65, 210, 210));
            }


            using var escanearFont = new Font("Lucida Console", 6f, FontStyle.Bold);
            var escanearRec = new Rectangle(new System.Drawing.Point(0, top3 + 280), new Size(280, 30));
            g.DrawString("Escanear para consultar el estado de la orden de servicio", escanearFont, negroBrush, escanearRec, centerFormat);



            // The footer helper gets the 80 width so it can lay out for this roll size. It sits
            // after the scan hint, which ends at top3+310.
            PrintablesHelper.DrawFooterPoweredBy(g, top3 + 315, 80);


            var strPieDeNota = App.Current.TallerSettings.ReadString("TextoPieNota");
            var recPieNota = new Rectangle(new System.Drawing.Point(0, top3 + 340), new Size(280, 200));
            g.DrawString(strPieDeNota, pieFont, negroBrush, recPieNota, centerFormat);
        }

        /// <summary>
        /// Estimates how many printed lines a text takes: one per newline-separated piece, plus one
        /// for each full anchoEnCaracteres chunk in that piece. It ignores font and real width, and
        /// throws if cadena is null.
        /// </summary>
        private int ContarRenglones(string cadena, int anchoEnCaracteres = 63)
        {
            string[] strArray = cadena.Split('\n');
            int num = strArray.Length;
            foreach (string str in strArray)
            {
                int length = str.Length;
                // Adds one line each time the remaining length is still at least the width. For
                // example, a 130-character piece gives 130 → 67 → 4, which adds 2 lines. A piece
                // of exactly 63 characters also adds 1.
                for (int index = length; index >= anchoEnCaracteres; index -= anchoEnCaracteres)
                    ++num;
            }
            return num;
        }

        /// <summary>
        /// Runs for every page the print job requests. HasMorePages is never set, so the job ends
        /// after this single page.
        /// </summary>
        protected override void OnPrintPage(PrintPageEventArgs e)
        {
            this.TrazarNota(e);
            // Calling the base after drawing still raises the PrintPage event, so external
            // handlers draw on top of the note.
            base.OnPrintPage(e);
        }

        /// <summary>
        /// Hides the base Print with a public method that calls it. The job then runs through
        /// OnPrintPage as usual.
        /// </summary>
        public new void Print() => base.Print();

        /// <summary>
        /// The copy count is written to PrinterSettings and stays there, so later calls to the
        /// plain Print() on this instance print the same number of copies.
        /// </summary>
        public void Print(short copies)
        {
            this.PrinterSettings.Copies = copies;
            this.Print();
        }
    }
}
