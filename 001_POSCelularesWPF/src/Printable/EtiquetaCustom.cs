/*
 * Prints a free-form label with a centred title, one text row per pair of left and right entries,
 * the folio number and, when positive, a price. It reads the same printer and format settings as
 * the repair-log label, so both print to the same device and paper. Drawing always uses the 38mm
 * layout, while Formato only decides the paper size.
 */
using POSCelulares_WPF.Interfaces;
using POSCelulares_WPF.Models;
using System.Drawing;
using System.Drawing.Printing;
using System.Linq;

namespace POSCelulares_WPF.Printable
{
    public class EtiquetaCustom : PrintDocument, IPrintable
    {
        public const string SIZE_38MM = "38mm";
        public const string SIZE_58MM = "58mm";
        public const string SIZE_80MM = "80mm";
        private readonly ContenidoEtiqueta _datosEtiqueta;
        private readonly int _folio;
        public string PrinterName { get; }

        public string Formato { get; }

        public EtiquetaCustom(ContenidoEtiqueta datosEtiqueta, int folio)
        {
            _datosEtiqueta = datosEtiqueta;
            _folio = folio;
            PrintController = new StandardPrintController();
            PrinterName = App.Current.TallerSettings.ReadString("PrinterEtiquetasBitacora");
            Formato = App.Current.TallerSettings.ReadString("FormatoEtiquetasBitacora");
            if (PrinterName != "Predeterminada de Windows" && PrinterSettings.InstalledPrinters.OfType<string>().Any(x => x == PrinterName))
                PrinterSettings.PrinterName = PrinterName;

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

        private void TrazarEtiqueta(PrintPageEventArgs e)
        {
            using Graphics g = e.Graphics;
            TrazarEtiqueta38mm(g);
        }

        private void TrazarEtiqueta38mm(Graphics g)
        {
            var titulo = _datosEtiqueta.Titulo;
            var precio = _datosEtiqueta.Precio;
            var borderLeft = _datosEtiqueta.RenglonesIzquierda;
            var borderRight = _datosEtiqueta.RenglonesDerecha;
            string folio = $"#{_folio}";

            using var font = new Font("Consolas", 7, FontStyle.Regular);
            using var brush = new SolidBrush(Color.Black);

            var rect1 = new Rectangle(0, 5, 140, 50);
            g.DrawString(titulo, font, brush, rect1, PrintablesHelper.StringFormatCenter);
            // Rows are 13 apart starting at y 18: row 0 at 18, row 1 at 31, row 2 at 44.
            // borderRight is read at the same index, so it needs at least as many entries as
            // borderLeft.
            for (int i = 0; i < borderLeft.Count; i++)
            {
                g.DrawString(ContenidoEtiqueta.GetRenglonCompleto(borderLeft[i], borderRight[i]), font, brush, 0, (i * 13) + 18);
            }
            
            // Folio and price share one box 145 wide at y 85, left-aligned and right-aligned, so
            // they sit at opposite ends of the same row.
            var rect4 = new Rectangle(0, 85, 145, 30);
            g.DrawString(folio, font, brush, rect4, PrintablesHelper.StringFormatLeft);
            // A price of zero or less leaves the right end of that row empty.
            if (precio > 0)
            {
                var rect5 = new Rectangle(0, 85, 145, 30);
                g.DrawString($"{precio:C}", font, brush, rect5, PrintablesHelper.StringFormatRight);
            }
        }

        /// <summary>
        /// Draws the page, then lets the base raise PrintPage; one page per job.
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

        public void Print(short copies)
        {
            PrinterSettings.Copies = 1;
            Print();
        }
    }
}
