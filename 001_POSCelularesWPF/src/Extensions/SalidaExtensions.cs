/*
 * Starts a process for a Salida's ComprobanteUrl, skipping it when Misc.NullOrWhitespace returns
 * true for that value.
 */
using System.Diagnostics;
using POSCelulares_WPF.Models;
using POSCelulares_WPF.Internal;

namespace POSCelulares_WPF.Extensions
{
    public static class SalidaExtensions
    {
        public static void AbrirComprobante(this Salida salida)
        {
            if (Misc.NullOrWhitespace(salida.ComprobanteUrl))
                return;

            Process.Start(salida.ComprobanteUrl);
        }
    }
}
