/*
 * One line of a sale under construction. Item holds an inventory article, a log folio or anything
 * else, Kind is derived from Item's runtime type, and GetDescripcion builds the text that
 * Venta.GenerateDescripcion joins.
 */
using POSCelulares_WPF.Internal;

namespace POSCelulares_WPF.Models
{
	public class VentaListItem : BindableBase
	{
		private int? _itemId;
		private string _nombre;
		private int _cantidad;
		private decimal _precioUnitario;
		private string _nota;
		private int? _clienteId;

		public int? ItemId
		{
			get => _itemId;
			set => SetProperty(ref _itemId, value);
		}
		
		public string Nombre
		{
			get => _nombre;
			set => SetProperty(ref _nombre, value);
		}
		
		public int Cantidad
		{
			get => _cantidad;
			set => SetProperty(ref _cantidad, value);
		}
	    public decimal PrecioUnitario
	    {
	        get => _precioUnitario;
	        set => SetProperty(ref _precioUnitario, value);
		}
		
		public string Nota
		{
			get => _nota;
			set => SetProperty(ref _nota, value);
		}

		public int? ClienteId
		{
			get => _clienteId;
			set => SetProperty(ref _clienteId, value);
		}
		
		public object Item { get; set; }

		public VentaItemKind Kind
		{
			get
			{
				// A null Item matches neither type pattern, so it is treated as Libre.
				switch (Item)
				{
					case Articulo _: return VentaItemKind.ArticuloInventario;
					case FolioBitacora _: return VentaItemKind.FolioBitacora;
                    default: return VentaItemKind.Libre;
				}
			}
		}

		/// <summary>
		/// Three units at 12.50 give 37.50.
		/// </summary>
		public decimal Importe => PrecioUnitario * Cantidad;

		public string GetDescripcion()
		{
			switch(Kind)
			{
				case VentaItemKind.ArticuloInventario:
                {
					var a = (Articulo)Item;
					// The count comes from the article's own Cantidad, not this line's, and is
					// appended only above 1: a Cantidad of 2 gives "VENTA DE … (2)".
					var cantStr = a.Cantidad > 1 ? $" ({a.Cantidad})" : string.Empty;
					return "VENTA DE " + a.NombreCompleto + cantStr;
				}
				case VentaItemKind.FolioBitacora:
				{
					var f = (FolioBitacora)Item;
					return $"PAGO DE {f.ServicioAndModeloCompleto} (FOLIO: {f.Folio})";
				}
				// Free-text lines, and any other kind, are described by Nombre alone.
				case VentaItemKind.Libre:
				case VentaItemKind.Unknown:
				default:
					return Nombre;
			}
		}
	}
}
