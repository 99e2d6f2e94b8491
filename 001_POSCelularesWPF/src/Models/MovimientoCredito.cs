/*
 * One credit-account movement of a client. A negative Cantidad, for example -200, marks a payment
 * and sets EsPago.
 */
using System;

namespace POSCelulares_WPF.Models
{
    public class MovimientoCredito
    {
        public long Id { get; set; }
        public DateTime Fecha { get; set; }
        public string Descripcion { get; set; }
        public decimal Cantidad { get; set; }
        public int IdCliente { get; set; }

        public bool EsPago => Cantidad < 0;
    }
}
