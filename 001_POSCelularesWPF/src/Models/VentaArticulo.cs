/*
 * A flat, read-only row of a sale paired with one article line: sale totals and user, the
 * article's identity, the quantity and the unit price and cost.
 */
using System;
using POSCelulares_WPF.Internal;

namespace POSCelulares_WPF.Models
{
	public class VentaArticulo
	{
		public int EntradaId { get; set; }
		
		public DateTime FechaHora { get; set; }
		
		public string Descripcion { get; set; }
		
		public decimal Subtotal { get; set; }
		
		public decimal Descuento { get; set; }
		
		public decimal Total { get; set; }
		
		public decimal Pagado { get; set; }
		
		public string Usuario { get; set; }
		
		public int ModoPago { get; set; }
		
		public string Barcode { get; set; }
		
		public Articulo Articulo { get; set; }
		
		public int CantArticulo { get; set; }
		
		public decimal PrecioUni { get; set; }
		
		public decimal CostoUni { get; set; }
		
		public string Tag { get; set; }
		
		public int? ArticuloExistenciasRestantes { get; set; }
		
		public string Nombre { get; set; }
		
		public string Marca { get; set; }
		
		public string Modelo { get; set; }
		
		public string Color { get; set; }
		
		/// <summary>
		/// The parts are joined with single spaces; a null part becomes empty, leaving a double
		/// space in its place.
		/// </summary>
		public string NombreCompleto => Nombre + " " + Marca + " " + Modelo + " " + Color;
		
		public string IconSourcePath
		{
			get
			{
				// The output icon is shown only for a positive quantity; zero or a negative
				// quantity gives an empty string.
				if (CantArticulo > 0)
				{
					return IconManager.GetIconPath("output");
				}
				return string.Empty;
			}
		}
	}
}
