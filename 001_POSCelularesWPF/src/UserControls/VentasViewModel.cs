/*
 * Holds the sale being built: a discount, an optional client, a note and a list of items of three
 * kinds (inventory articles, bitácora folios and free entries), with totals computed from that
 * list on each read. PrepareAsync must run once before use, because it hooks the list's changes so
 * that adding or removing items, or editing an added article, re-raises every total.
 * SaveVentaActual drives checkout. It refreshes item fields from their articles and folios,
 * validates, and gets the payment mode and cash through dialogs. It then registers the sale
 * through CorteCaja, prints, and marks folios delivered. Every cancel or validation failure
 * returns a failed Result before registration and leaves the sale as it was; only the success path
 * clears it.
 */
using AutoMapper;
using CSharpFunctionalExtensions;
using POSCelulares_WPF.Internal;
using POSCelulares_WPF.Models;
using POSCelulares_WPF.Printable;
using POSCelulares_WPF.Services;
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Threading.Tasks;
using ToastNotifications.Messages;
using MivoRio.Persistence.Common.Enums.dbo;
using MivoRio.POSCelulares.Common.Extensions;

namespace POSCelulares_WPF.UserControls
{
	public class VentasViewModel : ViewModelBase
	{
		private readonly IDialogMessagesService _dialogMessageService;

		private decimal _descuento;

		/// <summary>
		/// Starts on. At checkout one copy wins over two: with both flags on, a single ticket
		/// prints.
		/// </summary>
		private bool _imprimirUnTicket = true;

		private bool _imprimirDosTickets;

		private bool _imprimirNotaEntregado = true;

		private bool _imprimirCupon;

		private Cliente _clienteArticulos;

		private string _nota;

		/// <summary>
		/// PrepareAsync hooks CollectionChanged on the instance held when it runs, so the totals
		/// follow that collection.
		/// </summary>
		public ObservableCollection<VentaListItem> Items { get; set; } = new ObservableCollection<VentaListItem>();

		/// <summary>
		/// Must be set before SaveVentaActual or any Print method, since they reach the busy
		/// indicator, the bitácora list and the notifier through CorteCaja.MainWindow.
		/// </summary>
		public CorteCaja CorteCaja { get; set; }

		public decimal Descuento
		{
			get
			{
				return _descuento;
			}
			set
			{
				// TotalVenta reads Descuento, so it is re-raised whenever SetProperty reports that
				// the discount changed.
				if (SetProperty(ref _descuento, value, "Descuento"))
				{
					RaisePropertyChanged("TotalVenta");
				}
			}
		}

		public bool ImprimirUnTicket
		{
			get
			{
				return _imprimirUnTicket;
			}
			set
			{
				SetProperty(ref _imprimirUnTicket, value, "ImprimirUnTicket");
			}
		}

		public bool ImprimirDosTickets
		{
			get
			{
				return _imprimirDosTickets;
			}
			set
			{
				SetProperty(ref _imprimirDosTickets, value, "ImprimirDosTickets");
			}
		}

		public bool ImprimirNotaEntregado
		{
			get
			{
				return _imprimirNotaEntregado;
			}
			set
			{
				SetProperty(ref _imprimirNotaEntregado, value, "ImprimirNotaEntregado");
			}
		}

		public bool ImprimirCupon
		{
			get
			{
				return _imprimirCupon;
			}
			set
			{
				SetProperty(ref _imprimirCupon, value, "ImprimirCupon");
			}
		}

		public Cliente ClienteArticulos
		{
			get
			{
				return _clienteArticulos;
			}
			set
			{
				SetProperty(ref _clienteArticulos, value, "ClienteArticulos");
			}
		}

		public string Nota
		{
			get
			{
				return _nota;
			}
			set
			{
				SetProperty(ref _nota, value, "Nota");
			}
		}

		public decimal TotalArticulosInventario
		{
			get
			{
				// Sums Importe from each inventory item's Articulo, not the list item's
				// PrecioUnitario, so edits to the article show up at once; the cast throws if an
				// inventory item holds anything else.
				return Enumerable.Sum(Enumerable.Cast<Articulo>(Enumerable.Select(Enumerable.Where(Items, (VentaListItem x) => x.Kind == VentaItemKind.ArticuloInventario), (VentaListItem x) => x.Item)), (Articulo x) => x.Importe);
			}
		}

		public decimal TotalFoliosBitacora
		{
			get
			{
				// Uses the PrecioUnitario fixed when the folio was added and ignores Cantidad;
				// TotalLibres below works the same way for free entries.
				return Enumerable.Sum(Enumerable.Where(Items, (VentaListItem x) => x.Kind == VentaItemKind.FolioBitacora), (VentaListItem x) => x.PrecioUnitario);
			}
		}

		public decimal TotalLibres
		{
			get
			{
				return Enumerable.Sum(Enumerable.Where(Items, (VentaListItem x) => x.Kind == VentaItemKind.Libre), (VentaListItem x) => x.PrecioUnitario);
			}
		}

		/// <summary>
		/// Example: articles 300, one folio 150 and one free entry 50 give a subtotal of 500; with
		/// Descuento 20, TotalVenta is 480.
		/// </summary>
		public decimal SubtotalVenta => TotalArticulosInventario + TotalFoliosBitacora + TotalLibres;

		public decimal TotalVenta => SubtotalVenta - Descuento;

		public string DisplayName => "Ventas";

		public string Glyph => "\ue7bf";

		public VentasViewModel()
		{
		}

		public VentasViewModel(IDialogMessagesService dialogMessagesService)
			: this()
		{
			_dialogMessageService = dialogMessagesService;
		}

		public Task PrepareAsync()
		{
			Items.CollectionChanged += Items_CollectionChanged;
			// Only the exact value "Siempre" turns the coupon on; any other string leaves it off.
			// Each call adds another handler to Items, so call it once.
			string text = App.Current.TallerSettings.ReadString("CuponPreferenciaImpresionCorteCajaVenta");
			ImprimirCupon = text == "Siempre";
			return Task.CompletedTask;
		}

		private void Items_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			// Only inventory items carry an Articulo whose edits change totals, so only their
			// PropertyChanged is hooked on Add and unhooked on Remove. Other actions, such as the
			// Reset raised by Clear, skip both branches and just re-raise the totals.
			if (e.Action == NotifyCollectionChangedAction.Add)
			{
				foreach (Articulo articulo in Enumerable.Select(Enumerable.Where(Enumerable.Cast<VentaListItem>(e.NewItems), (VentaListItem x) => x.Kind == VentaItemKind.ArticuloInventario), (VentaListItem x) => (Articulo)x.Item))
				{
					articulo.PropertyChanged += Articulo_PropertyChanged;
				}
			}
			else if (e.Action == NotifyCollectionChangedAction.Remove)
			{
				foreach (Articulo articulo in Enumerable.Select(Enumerable.Where(Enumerable.Cast<VentaListItem>(e.OldItems), (VentaListItem x) => x.Kind == VentaItemKind.ArticuloInventario), (VentaListItem x) => (Articulo)x.Item))
				{
					articulo.PropertyChanged -= Articulo_PropertyChanged;
				}
			}
			RaisePropertyChanges();
		}

		private void Articulo_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			// Any property change on an article, whichever property it is, re-raises all five
			// totals.
			RaisePropertyChanges();
		}

		private void RaisePropertyChanges()
		{
			RaisePropertyChanged("TotalArticulosInventario");
			RaisePropertyChanged("TotalFoliosBitacora");
			RaisePropertyChanged("TotalLibres");
			RaisePropertyChanged("SubtotalVenta");
			RaisePropertyChanged("TotalVenta");
		}

		public void AddArticulo(Articulo a)
		{
			if (a == null)
			{
				throw new ArgumentNullException("a");
			}
			// AutoMapper maps into a new Articulo, so quantity or price edits made during the sale
			// land on that instance rather than on the one passed in.
			a = App.Mapper.Map<Articulo, Articulo>(a);
			VentaListItem vli = new VentaListItem
			{
				Nombre = a.NombreCompleto,
				Cantidad = a.Cantidad,
				ItemId = (int)a.Id,
				PrecioUnitario = a.Precio,
				Item = a
			};
			Items.Add(vli);
		}

		/// <summary>
		/// Being async void, callers cannot await it: when the $0 warning shows, the folio is added
		/// only after the dialog answers, if at all.
		/// </summary>
		public async void AddFolioBitacora(FolioBitacora fb)
		{
			if (fb == null)
			{
				throw new ArgumentNullException("fb");
			}
			if (fb.Precio == 0m)
			{
				// "No" is the primary button and returns true; "Sí, seguro" is the secondary and
				// returns false. Only that false adds the folio; "No", or a dialog closed with null,
				// skips it.
				bool? respuesta = await _dialogMessageService.ShowWarningDialog("¡Atención!", "¿Estás seguro de que quieres agregar este folio con precio $0?", "No", "Sí, seguro");
				if (respuesta != false)
				{
					return;
				}
			}
			// The balance due is charged only on the folio's first delivery; one delivered before
			// (for example back from garantía) is added at $0.
			VentaListItem item = new VentaListItem
			{
				Nombre = fb.ServicioAndModeloCompleto,
				Cantidad = 1,
				ItemId = fb.Folio,
				PrecioUnitario = ((!fb.Estatus.IsEstatusBitacoraEntregado() && !fb.FechaEntregado.HasValue) ? fb.Cobro : 0m),
				Item = fb
			};
			Items.Add(item);
		}

		public void AddEntradaLibre(Entrada e)
		{
			if (e == null)
			{
				throw new ArgumentNullException("e");
			}
			// ItemId is positional: with two items already listed, the new entry gets 3. Item
			// stays null, so nothing is hooked for it.
			VentaListItem item = new VentaListItem
			{
				Nombre = e.Descripcion,
				Cantidad = 1,
				ItemId = Items.Count + 1,
				PrecioUnitario = e.Subtotal,
				Item = null
			};
			Items.Add(item);
		}

		public async Task<Result> SaveVentaActual()
		{
			// Inventory items re-read quantity and price from their article, because it may have
			// been edited since it was added. They take the sale's client. Folios take the folio's
			// own client. Free entries are left as they are.
			foreach (VentaListItem item in Items)
			{
				if (item.Kind == VentaItemKind.ArticuloInventario)
				{
					item.ClienteId = ClienteArticulos?.Id;
					item.Cantidad = ((Articulo)item.Item).Cantidad;
					item.PrecioUnitario = ((Articulo)item.Item).Precio;
				}
				else if (item.Kind == VentaItemKind.FolioBitacora)
				{
					item.ClienteId = ((FolioBitacora)item.Item).Cliente?.Id;
				}
			}
			Venta venta = new Venta
			{
				Subtotal = SubtotalVenta,
				Descuento = Descuento,
				ItemsCollection = Items,
				Nota = Nota
			};
			// Validation runs before any dialog, so an invalid sale shows its errors and stops
			// without asking about client or payment.
			venta.ValidateAllProperties();
			if (venta.HasErrors)
			{
				await _dialogMessageService.ShowErrorDialog("Error", Internal.Misc.ValuesToString(venta.Errors));
				return Result.Failure("Error");
			}
			// Without a client no mode dialog appears, and ModoPago keeps whatever value Venta
			// starts with.
			if (ClienteArticulos != null)
			{
				ModoPago? modoPago = await _dialogMessageService.ShowVentaClienteDialog(venta, ClienteArticulos);
				if (!modoPago.HasValue)
				{
					return Result.Failure("Error");
				}
				// Credit is refused unless every item is an inventory article; one folio or free
				// entry blocks it.
				if (modoPago == ModoPago.ACredito && !Enumerable.All(venta.ItemsCollection, (VentaListItem x) => x.Kind == VentaItemKind.ArticuloInventario))
				{
					await _dialogMessageService.ShowErrorDialog("Operación no permitida", "Para realizar una venta a crédito solo debe haber artículos de inventario.");
					return Result.Failure("Error");
				}
				venta.Cliente = ClienteArticulos;
				venta.ModoPago = modoPago.Value;
			}
			// Only a cash sale with a positive total asks for the amount paid. Any other mode, or
			// a total of 0 or less, records Pagado equal to Total.
			if (venta.ModoPago == ModoPago.EnEfectivo && venta.Total > 0m)
			{
				decimal? pago = await _dialogMessageService.ShowPaymentDialog(venta.Total);
				if (!pago.HasValue)
				{
					return Result.Failure("Error");
				}
				venta.Pagado = pago.Value;
			}
			else
			{
				venta.Pagado = venta.Total;
			}
			// RegistrarVenta fills venta.Detalles, which the printing and folio steps below read,
			// so it must finish first.
			await CorteCaja.MainWindow.DoWhileBusyAsync(async delegate
			{
				await RegistrarVenta(venta);
			});
			// A ticket prints only if some detail has an article or a non-blank description.
			if (Enumerable.Any(venta.Detalles, (EntradaDetalle x) => x.Articulo != null || !x.Descripcion.NullOrWhitespace()))
			{
				using (TicketVenta vt = new TicketVenta(venta))
				{
					if (ImprimirUnTicket)
					{
						PrintTicket(vt, 1);
					}
					else if (ImprimirDosTickets)
					{
						PrintTicket(vt, 2);
					}
				}
			}
			// Status, delivery date and user are set on the detail's folio only when a folio with
			// the same number is listed in the bitácora view model; the delivery note prints
			// either way when enabled.
			foreach (FolioBitacora folio in Enumerable.Select(Enumerable.Where(venta.Detalles, (EntradaDetalle x) => x.FolioBitacora != null), (EntradaDetalle x) => x.FolioBitacora))
			{
				FolioBitacora folioBitacora = Enumerable.FirstOrDefault(CorteCaja.MainWindow.Bitacora.ViewModel.FolioBitacoraCollection, (FolioBitacora x) => x.Folio == folio.Folio);
				if (folioBitacora != null)
				{
					folio.Estatus = folio.Estatus.ToEstatusBitacoraEntregado();
					folio.FechaEntregado = DateTime.Now;
					folio.Entrego = Login.CurrentUser;
				}
				if (ImprimirNotaEntregado)
				{
					using (NotaEntregadoBitacora notaEntregado = new NotaEntregadoBitacora(folio))
					{
						PrintNotaEntregado(notaEntregado);
					}
				}
			}
			if (ImprimirCupon)
			{
				PrintCupon();
			}
			await _dialogMessageService.ShowSuccessDialog("Venta registrada", $"Su cambio: {venta.Cambio:C}");
			// Clearing only on success keeps the items for another try after any failure.
			CleanVentaActual();
			return Result.Success();
		}

		public async Task CancelVentaActual()
		{
			// Only an explicit true clears; "no" or a closed dialog keeps the sale.
			if (await _dialogMessageService.ShowQuestionDialog("Cancelar venta", "¿Estás seguro que deseas cancelar esta venta?") == true)
			{
				CleanVentaActual();
			}
		}

		/// <summary>
		/// Stamps the current user and description, then maps each list item into an EntradaDetalle
		/// tagged "venta" before CorteCaja records the entry. Callers must already have set
		/// subtotal, discount and payment.
		/// </summary>
		public async Task RegistrarVenta(Venta venta)
		{
			venta.Usuario = Login.CurrentUser;
			venta.GenerateDescripcion();
			venta.Detalles = Enumerable.ToList(Enumerable.Select(venta.ItemsCollection, delegate(VentaListItem x)
			{
				EntradaDetalle entradaDetalle = App.Mapper.Map<VentaListItem, EntradaDetalle>(x);
				entradaDetalle.Tag = "venta";
				return entradaDetalle;
			}));
			await CorteCaja.RegistrarEntrada(venta);
		}

		/// <summary>
		/// Items.Clear raises a Reset, so the totals are re-raised through Items_CollectionChanged.
		/// </summary>
		public void CleanVentaActual()
		{
			Descuento = 0m;
			ClienteArticulos = null;
			Items.Clear();
			Nota = null;
		}

		/// <summary>
		/// With printing disabled nothing prints and an information notice shows instead;
		/// PrintCupon and PrintNotaEntregado follow the same rule.
		/// </summary>
		public void PrintTicket(TicketVenta ticket, short copies)
		{
			if (ticket.IsPrintingEnabled())
			{
				ticket.Print(copies);
			}
			else
			{
				CorteCaja.MainWindow.Notifier.ShowInformation("La impresión de tickets está desactivada. Verifica la configuración de impresión.");
			}
		}

		public void PrintCupon()
		{
			// The instance is built only for the enabled check; printing goes through the static
			// PrintCupon.
			if (new PrintableCupon().IsPrintingEnabled())
			{
				PrintableCupon.PrintCupon();
			}
			else
			{
				CorteCaja.MainWindow.Notifier.ShowInformation("La impresión de cupones está desactivada. Verifica la configuración de impresión.");
			}
		}

		public void PrintNotaEntregado(NotaEntregadoBitacora notaEntregado)
		{
			if (notaEntregado.IsPrintingEnabled())
			{
				notaEntregado.Print();
			}
			else
			{
				CorteCaja.MainWindow.Notifier.ShowInformation("La impresión de notas de servicio está desactivada. Verifica la configuración de impresión.");
			}
		}
	}
}
