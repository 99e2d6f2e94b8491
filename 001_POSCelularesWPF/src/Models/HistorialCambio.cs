/*
 * Plain record pairing a change's time with its description.
 */
using System;

namespace POSCelulares_WPF.Models
{
    public class HistorialCambio
    {
        public DateTime Fecha
        {
            get; set;
        }

        public string Descripcion { get; set; }
    }
}
