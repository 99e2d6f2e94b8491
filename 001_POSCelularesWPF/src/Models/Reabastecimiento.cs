/*
 * Models a restock: header data plus an observable list of detail lines, each adding a quantity to
 * one article's stock. The constructor subscribes to the list's changes, and each detail added to
 * the list has its PropertyChanged hooked, so an edit to a line's quantity re-raises
 * TotalAddingExistencias on the header. A negative TotalCompra marks the record as a reversal,
 * which changes the wording of Descripcion. Validation goes through the shared
 * ReabastecimientoValidator instance.
 */
using POSCelulares_WPF.Internal;
using POSCelulares_WPF.Models.Validation;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using MivoRio.Persistence.Common.Enums.dbo;

namespace POSCelulares_WPF.Models
{
    public class Reabastecimiento : ValidatableBase
    {
		/// <summary>
		/// One validator instance is shared by every restock object.
		/// </summary>
		readonly ReabastecimientoValidator _validator = ReabastecimientoValidator.Instance;
		private Usuario _registradoPor;
		private DateTime _fechaHora;
		private string _rutaComprobante;
		private string _notas;
		private bool _salidaAutomaticaEnabled = true;
		private bool _isComprobanteRequired;
		private decimal _totalCompra;
		private bool _incluirPrecioBarcode = true;

		public Reabastecimiento()
		{
			// Detalles has only a getter, so the list must be created and subscribed here; details
			// added later get their handlers from Detalles_CollectionChanged.
			Detalles = new ObservableCollection<ReabastecimientoDetalle>();
			Detalles.CollectionChanged += Detalles_CollectionChanged;
		}

		private void Detalles_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			// Old items lose the handler and new items get it, which covers Add, Remove, Replace
			// and Move. A Reset (Clear) lists no old items; Item_PropertyChanged detaches those.
			if (e.OldItems != null)
			{
				foreach (var item in e.OldItems.Cast<ReabastecimientoDetalle>())
				{
					item.PropertyChanged -= Item_PropertyChanged;
				}
			}
			if (e.NewItems != null)
			{
				foreach (var item in e.NewItems.Cast<ReabastecimientoDetalle>())
				{
					item.PropertyChanged += Item_PropertyChanged;
				}
			}
			// Adding or removing a line changes the sum as much as editing one does, so the total
			// is re-raised after every collection change.
			RaisePropertyChangesReabastecimiento();
		}

		public int Id { get; set; }

		public Estatus Estatus { get; set; }

		public DateTime FechaHora
		{
			get => _fechaHora;
			set => SetProperty(ref _fechaHora, value);
		}

		public string RutaComprobante
		{
			get => _rutaComprobante;
			set => SetProperty(ref _rutaComprobante, value);
		}

		public string Notas
		{
			get => _notas;
			set => SetProperty(ref _notas, value);
		}

		public string RegistradoPorId { get; private set; }

		public Usuario RegistradoPor
		{
			get => _registradoPor;
			set
			{
				// RegistradoPorId follows the user only when the value actually changes; a null
				// user gives a null id.
				if (SetProperty(ref _registradoPor, value))
				{
					RegistradoPorId = _registradoPor?.Id;
				}
			}
		}

		public bool IsComprobanteRequired
		{
			get => _isComprobanteRequired;
			set => SetProperty(ref _isComprobanteRequired, value);
		}

		public decimal TotalCompra
		{
			get => _totalCompra;
			set => SetProperty(ref _totalCompra, value);
		}

		public bool SalidaAutomaticaEnabled
		{
			get => _salidaAutomaticaEnabled;
			set => SetProperty(ref _salidaAutomaticaEnabled, value);
		}

		public bool IncluirPrecioBarcode
		{
			get => _incluirPrecioBarcode;
			set => SetProperty(ref _incluirPrecioBarcode, value);
		}

		public ObservableCollection<ReabastecimientoDetalle> Detalles { get; }

		/// <summary>
		/// Sum of every line's AddingQty: lines of 5, 3 and -2 give 6, and an empty list gives 0.
		/// </summary>
		public int TotalAddingExistencias => Detalles.Sum(x => x.AddingQty);

		/// <summary>
		/// Requires RegistradoPor to be set. Math.Abs keeps the count positive, so a reversal
		/// summing to -6 reads "6 existencias totales".
		/// </summary>
		public string Descripcion => $"{RegistradoPor.Nombre} {(IsReversion ? "revirtió" : "reabasteció")} {Detalles.Count} artículos ({Math.Abs(TotalAddingExistencias)} existencias totales)";

		public bool IsEstatusBaja => Estatus == Estatus.Baja;

		/// <summary>
		/// Only the sign decides: a zero total is not a reversal.
		/// </summary>
		public bool IsReversion => TotalCompra < 0;

		private void Item_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			// A detail dropped by a Clear is detached here instead of raising the totals.
			if (!Detalles.Contains((ReabastecimientoDetalle)sender))
			{
				((ReabastecimientoDetalle)sender).PropertyChanged -= Item_PropertyChanged;
				return;
			}
			RaisePropertyChangesReabastecimiento();
		}

		/// <summary>
		/// Detail edits and collection changes notify only TotalAddingExistencias, not Descripcion
		/// or the other derived values.
		/// </summary>
		private void RaisePropertyChangesReabastecimiento()
		{
			RaisePropertyChanged(nameof(TotalAddingExistencias));
		}

		public override void ValidateAllProperties()
		{
			_validator.ValidateAllProperties(this);
		}

		public override void ValidateProperty(string propertyName)
		{
			// Null, empty or whitespace property names are skipped instead of being passed to the
			// validator.
			if (!propertyName.NullOrWhitespace())
			{
				_validator.ValidateProperty(this, propertyName);
			}
		}
	}

	/// <summary>
	/// One restock line. Setting Articulo copies its barcode, and changing AddingQty also notifies
	/// the two projected-stock properties.
	/// </summary>
	public class ReabastecimientoDetalle : BindableBase
	{
		private Articulo _articulo;
		private int _addingQty;
		private bool _printBarcode = true;

		public Articulo Articulo
		{
			get => _articulo;
			set
			{
				if (SetProperty(ref _articulo, value))
				{
					// BarcodeArticulo is a copy taken when the article is assigned, so later
					// changes to the article's Barcode do not show here.
					BarcodeArticulo = _articulo?.Barcode;
				}
			}
		}

		public int AddingQty
		{
			get => _addingQty;
			set 
			{ 
				if (SetProperty(ref _addingQty, value))
				{
					// Both values derive from AddingQty: with Existencias 10 and AddingQty 4 they
					// become 14 and "Tendrá 14 existencias".
					RaisePropertyChanged(nameof(NewExistenciasQty));
					RaisePropertyChanged(nameof(NewExistenciasDescription));
                }
			}
		}

		public bool PrintBarcode
		{
			get => _printBarcode;
			set => SetProperty(ref _printBarcode, value);
		}

		/// <summary>
		/// Requires Articulo to be set.
		/// </summary>
		public int NewExistenciasQty => Articulo.Existencias + AddingQty;
		
		public string NewExistenciasDescription => $"Tendrá {NewExistenciasQty} existencias";

		public string BarcodeArticulo { get; private set; }

		public string ExistenciasActuales { get; private set; }
	}
}
