/*
 * Prints a frequent-customer card for one Cliente on a receipt printer, using the PrintDocument
 * event model. The constructor reads the configured printer and paper format, Print raises
 * OnPrintPage, and Trazar picks the 58 mm or 80 mm layout. Both layouts draw the shared header
 * through PrintablesHelper, then the date and time, the customer fields and the footer, each
 * placed relative to the Y returned by the header. Formato is read once and drives both the paper
 * size and the layout switch, so they agree.
 */
using System.Drawing;
using System.Drawing.Printing;
using System.Linq;
using POSCelulares_WPF.Interfaces;
using POSCelulares_WPF.Models;

namespace POSCelulares_WPF.Printable
{
    public class TicketDatosCliente : PrintDocument, IPrintable
    {
        public const string SIZE_58MM = "58mm";
        public const string SIZE_80MM = "80mm";
        public string Titulo => "DATOS CLIENTE FRECUENTE";
        /// <summary>
        /// Customer whose fields are printed; set once in the constructor and read on every page
        /// drawn.
        /// </summary>
        private readonly Cliente _cliente;
        public TicketDatosCliente(Cliente cliente)
        {
            _cliente = cliente;
            // StandardPrintController prints without the progress dialog that PrintDocument shows
            // by default.
            PrintController = new StandardPrintController();
            PrinterName = App.Current.TallerSettings.ReadString("PrinterTicketsVenta");
            Formato = App.Current.TallerSettings.ReadString("FormatoTicketsVenta");
            // The configured printer is applied only when it is not the "Predeterminada de
            // Windows" value and exactly matches an installed printer name (case-sensitive);
            // otherwise PrinterSettings keeps the system default, while PrinterName still reports
            // the configured text.
            if (PrinterName != "Predeterminada de Windows"
                && PrinterSettings.InstalledPrinters.Cast<string>().Any(x => x == PrinterName))
            {
                PrinterSettings.PrinterName = PrinterName;
            }
            // Any Formato other than "58mm", including null or empty, falls through to 80 mm
            // paper.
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

        public string PrinterName { get; }

        public string Formato { get; }
        /// <summary>
        /// Uses the same Formato switch as the constructor, so an unknown format draws the 80 mm
        /// layout on the 80 mm paper it was given.
        /// </summary>
        private void Trazar(PrintPageEventArgs e)
        {
            using (var g = e.Graphics)
            {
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
            int y = PrintablesHelper.DrawTallerHeader58mm(g, Titulo);
            var now = System.DateTime.Now;
            g.DrawString("Fecha: ", PrintablesHelper.FontBody58mm, PrintablesHelper.BlackSolidBrush, 0, y);
            g.DrawString($"{now.ToShortDateString()}", PrintablesHelper.FontBody58mm, PrintablesHelper.BlackSolidBrush, 30, y);
            g.DrawString("Hora: ", PrintablesHelper.FontBody58mm, PrintablesHelper.BlackSolidBrush, 94, y);
            g.DrawString($"{now.ToLongTimeString()}", PrintablesHelper.FontBody58mm, PrintablesHelper.BlackSolidBrush, 130, y);
            var pMaster = new Point(0, 0);

            // Worked example: if the header ends at y = 100, the ID row is at 116, the name box at
            // 126, acquisition at 146, expiry at 156, balance at 166 and the footer at 187.
            pMaster.Y += y + 16;
            g.DrawString($"ID cliente: {_cliente.Id}", PrintablesHelper.FontBody58mm, PrintablesHelper.BlackSolidBrush, 0, pMaster.Y);
            // A 188 by 30 box makes a long NombreDetallado wrap within the 58 mm width.
            var rectangleCampoCliente = new RectangleF(0, pMaster.Y + 10, 188, 30);
            g.DrawString("Nombre cliente: " + _cliente.NombreDetallado, PrintablesHelper.FontBody58mm, PrintablesHelper.BlackSolidBrush, rectangleCampoCliente);
            g.DrawString($"Adquisición de beneficios: {_cliente.FechaAdquisicionBeneficios:d}", PrintablesHelper.FontBody58mm, PrintablesHelper.BlackSolidBrush, 0, pMaster.Y + 30);
            // A null expiry date prints "Permanente"; dates use the short date format, and the
            // balance uses the current culture's currency format.
            g.DrawString("Expiración de beneficios: " + (_cliente.FechaExpiracionBeneficios?.ToString("d") ?? "Permanente"), PrintablesHelper.FontBody58mm, PrintablesHelper.BlackSolidBrush, 0, pMaster.Y + 40);
            g.DrawString($"Saldo disponible: {_cliente.SaldoDisponible:C}", PrintablesHelper.FontSemi58mm, PrintablesHelper.BlackSolidBrush, 0, pMaster.Y + 50);

            pMaster.Y += 71;
            PrintablesHelper.DrawFooterPoweredBy(g, pMaster.Y, 58);
        }
        private void TrazarTicket80mm(Graphics g)
        {
            int y = PrintablesHelper.DrawTallerHeader80mm(g, Titulo);
            var now = System.DateTime.Now;
            g.DrawString("Fecha: ", PrintablesHelper.FontBody80mm, PrintablesHelper.BlackSolidBrush, 0, y);
            g.DrawString($"{now.ToShortDateString()}", PrintablesHelper.FontBody80mm, PrintablesHelper.BlackSolidBrush, 50, y);
            g.DrawString("Hora: ", PrintablesHelper.FontBody80mm, PrintablesHelper.BlackSolidBrush, 140, y);
            g.DrawString($"{now.ToLongTimeString()}", PrintablesHelper.FontBody80mm, PrintablesHelper.BlackSolidBrush, 200, y);
            var pMaster = new Point(0, 0);

            // Same sequence with wider spacing: a 280 by 40 name box, and rows at 15, 45, 60 and
            // 75 below the ID row, with the footer 100 below it.
            pMaster.Y += y + 20;
            g.DrawString($"ID cliente: {_cliente.Id}", PrintablesHelper.FontBody80mm, PrintablesHelper.BlackSolidBrush, 0, pMaster.Y);
            var rectangleCampoCliente = new RectangleF(0, pMaster.Y + 15, 280, 40);
            g.DrawString("Nombre cliente: " + _cliente.NombreDetallado, PrintablesHelper.FontBody80mm, PrintablesHelper.BlackSolidBrush, rectangleCampoCliente);
            g.DrawString($"Adquisición de beneficios: {_cliente.FechaAdquisicionBeneficios:d}", PrintablesHelper.FontBody80mm, PrintablesHelper.BlackSolidBrush, 0, pMaster.Y + 45);
            g.DrawString("Expiración de beneficios: " + (_cliente.FechaExpiracionBeneficios?.ToString("d") ?? "Permanente"), PrintablesHelper.FontBody80mm, PrintablesHelper.BlackSolidBrush, 0, pMaster.Y + 60);
            g.DrawString($"Saldo disponible: {_cliente.SaldoDisponible:C}", PrintablesHelper.FontSemi80mm, PrintablesHelper.BlackSolidBrush, 0, pMaster.Y + 75);

            pMaster.Y +=100;
            PrintablesHelper.DrawFooterPoweredBy(g, pMaster.Y, 80);
        }
        /// <summary>
        /// The ticket is drawn before base.OnPrintPage, so PrintPage subscribers run after it;
        /// HasMorePages is never set, so each job is one page.
        /// </summary>
        protected override void OnPrintPage(PrintPageEventArgs e)
        {
            Trazar(e);
            base.OnPrintPage(e);
        }

        public new void Print() => base.Print();

        /// <summary>
        /// The copy count stays on PrinterSettings, so later Print() calls on the same instance
        /// reuse it.
        /// </summary>
        public void Print(short copies)
        {
            PrinterSettings.Copies = copies;
            Print();
        }
    }
}
