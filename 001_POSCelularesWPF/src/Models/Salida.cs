/*
 * A cash outflow entry that can appear in a cash cut, with a category, a receipt URL and a user.
 * Setting Categoria or Usuario also supplies a lambda that keeps the matching id property in line
 * with the object. Display values derive from the category and receipt fields, and validation goes
 * through the shared SalidaValidator instance.
 */
using POSCelulares_WPF.Interfaces;
using POSCelulares_WPF.Internal;
using POSCelulares_WPF.Models.Validation;
using System;

namespace POSCelulares_WPF.Models
{
	public class Salida : ValidatableBase, ICorteCajaItem
	{
		private readonly SalidaValidator _validator;
		private DateTime _fechaHora;
		private string _descripcion;
		private decimal _total;
		private CategoriaSalida _categoria;
		private string _comprobanteUrl;
		private Usuario _usuario;

		public Salida()
		{
			_validator = SalidaValidator.Instance;
			// FechaHora starts at the fixed value set here, not at DateTime's default.
			_fechaHora = new DateTime(2000, 1, 1);
		}

		public long Id { get; set; }

		public bool IsPrivate { get; set; }

		public int? ReabastecimientoId { get; set; }

		public DateTime FechaHora
		{
			get => _fechaHora;
			set => SetProperty(ref _fechaHora, value);
		}

		public string Descripcion
		{
			get => _descripcion;
			set => SetProperty(ref _descripcion, value);
		}

		public decimal Total
		{
			get => _total;
			set => SetProperty(ref _total, value);
		}

		public int? CategoriaId { get; set; }

		public CategoriaSalida Categoria
		{
			get => _categoria;
			set
			{
				// The lambda keeps CategoriaId equal to the category's Id, or null when no
				// category is set. NombreCategoria is re-raised because it is derived from
				// Categoria.
				if (SetProperty(ref _categoria, value, () => CategoriaId = _categoria?.Id))
				{
					RaisePropertyChanged(nameof(NombreCategoria));
				}
			}
		}

		public string ComprobanteUrl
		{
			get => _comprobanteUrl;
			set
			{
				if (SetProperty(ref _comprobanteUrl, value))
				{
					// HasComprobante is derived from the URL, so its binding must be told when the
					// URL changes.
					RaisePropertyChanged(nameof(HasComprobante));
				}
			}
		}

		public string UsuarioId { get; set; }

		public Usuario Usuario
		{
			get => _usuario;
			set => SetProperty(ref _usuario, value, () => UsuarioId = _usuario?.Id);
		}

		/// <summary>
		/// Returns an empty string when there is no category. A private entry shows the mask
		/// instead of the category's description unless the current user is an admin.
		/// </summary>
		public string NombreCategoria => Categoria == null ? string.Empty : (!IsPrivate || Login.IsCurrentUserAdmin ? Categoria.Descripcion : "*****");

		public bool HasComprobante => !ComprobanteUrl.NullOrWhitespace();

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
