/*
 * Read-only contract for a timestamped, described entry with a decimal total and a privacy flag.
 */
using System;

namespace POSCelulares_WPF.Interfaces
{
    public interface ICorteCajaItem
    {
        DateTime FechaHora { get; }
        string Descripcion { get; }
        decimal Total { get; }
        bool IsPrivate { get; }
    }
}
