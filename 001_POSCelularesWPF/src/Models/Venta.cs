/*
 * A sale built on Entrada with an observable list of line items. GenerateDescripcion joins the
 * items' descriptions into Descripcion, and validation goes through the shared VentaValidator
 * instance.
 */
using System.Collections.ObjectModel;
using System.Linq;
using POSCelulares_WPF.Internal;
using POSCelulares_WPF.Models.Validation;

namespace POSCelulares_WPF.Models
{
	public class Venta : Entrada
	{
		readonly VentaValidator _validator;

		public ObservableCollection<VentaListItem> ItemsCollection { get; set; } = new ObservableCollection<VentaListItem>();

		public Venta()
		{
			_validator = VentaValidator.Instance;
		}

		public void GenerateDescripcion()
		{
			// Two items give "VENTA DE …, PAGO DE …"; an empty list gives an empty string.
			Descripcion = string.Join(", ", ItemsCollection.Select(x => x.GetDescripcion()));
		}

		public override void ValidateAllProperties()
		{
			_validator.ValidateAllProperties(this);
		}

		public override void ValidateProperty(string propertyName)
		{
			if (!propertyName.NullOrWhitespace())
			{
				_validator.ValidateProperty(this, propertyName);
			}
		}
	}
}
