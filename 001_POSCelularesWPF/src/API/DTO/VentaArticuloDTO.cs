using System;

namespace POSCelulares_WPF.API.DTO
{
    /// <summary>
    /// One sold article as the sales routes list it, flat like the VentaArticulo model; the
    /// article itself is not sent.
    /// </summary>
    public class VentaArticuloDTO
    {
        public int EntradaId { get; set; }
        public DateTimeOffset FechaHora { get; set; }
        public string? Descripcion { get; set; }
        public decimal Subtotal { get; set; }
        public decimal Descuento { get; set; }
        public decimal Total { get; set; }
        public decimal Pagado { get; set; }
        public string? Usuario { get; set; }
        public int ModoPago { get; set; }
        public string? Barcode { get; set; }
        public int CantArticulo { get; set; }
        public decimal PrecioUni { get; set; }
        public decimal CostoUni { get; set; }
        public string? Tag { get; set; }
        public int? ArticuloExistenciasRestantes { get; set; }
        public string? Nombre { get; set; }
        public string? Marca { get; set; }
        public string? Modelo { get; set; }
        public string? Color { get; set; }
    }
}
