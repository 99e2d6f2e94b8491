/*
 * A WPF window that shows one client's credit ledger and is its own data-binding source. Loading
 * clears the observable list of movements, refills it from the API and sums the amounts into the
 * balance. Each balance change also raises a change notice for the payment-enabled flag. Payments
 * are stored as negative movements and new debts as positive ones with a description. Each insert
 * runs inside a busy window and is followed by a full reload.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using ModernWpf.Controls;
using POSCelulares_WPF.ContentDialogs;
using POSCelulares_WPF.Internal;
using POSCelulares_WPF.Models;

namespace POSCelulares_WPF.Windows;

public partial class VerCreditoCliente : Window, INotifyPropertyChanged
{
	private decimal _adeudo;
	public ObservableCollection<MovimientoCredito> Movimientos { get; set; } = new ObservableCollection<MovimientoCredito>();

	protected VerCreditoCliente()
	{
		InitializeComponent();
		// Bindings in the XAML resolve against this window's own properties, such as Movimientos,
		// Adeudo and CanAbonar.
		DataContext = this;
	}

	public VerCreditoCliente(Cliente cliente)
		: this()
	{
		Cliente = cliente;
	}

	public decimal Adeudo
	{
		get
		{
			return _adeudo;
		}
		set
		{
			if (value != _adeudo)
			{
				_adeudo = value;
				NotifyPropertyChanged();
				// CanAbonar is derived from Adeudo and has no setter, so its binding refreshes
				// only through this extra notice.
				NotifyPropertyChanged("CanAbonar");
			}
		}
	}

	/// <summary>
	/// Movements of 500 and -200 sum to 300, which enables paying; a balance of zero or less
	/// disables it.
	/// </summary>
	public bool CanAbonar => Adeudo > default(decimal);

	public Cliente Cliente { get; }

	public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

	public void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
	{
		this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
	}

	private async Task LoadData()
	{
		// Clearing first keeps repeated reloads after each insert from duplicating rows.
		Movimientos.Clear();
		foreach (MovimientoCredito item in await App.PriveNiaApi.Clientes.GetMovimientosCredito(Cliente))
		{
			Movimientos.Add(item);
		}
		Adeudo = Movimientos.Sum((MovimientoCredito x) => x.Cantidad);
	}

	private async void ButtonAbonar_Click(object sender, RoutedEventArgs e)
	{
		decimal? cantidadIngresada = await MyInputDialog.ShowPagoDialog(0.1m, "Ingresa la cantidad a abonar.", "Abonar a cuenta");
		if (cantidadIngresada.HasValue)
		{
			// A payment of 200 is stored as -200, so it lowers the summed balance.
			decimal cantidad = cantidadIngresada.Value * -1m;
			await Misc.DoWithBusyWindow(this, async delegate
			{
				await InsertarMovimiento(cantidad, Cliente.Id);
				await LoadData();
			});
		}
	}

	public static async Task InsertarMovimiento(decimal cantidad, int idCliente, string descripcion = null)
	{
		// A zero amount inserts nothing and makes no API call.
		if (!(cantidad == default(decimal)))
		{
			MovimientoCredito movimiento = new MovimientoCredito
			{
				Descripcion = descripcion,
				Cantidad = cantidad,
				IdCliente = idCliente
			};
			await App.PriveNiaApi.Clientes.InsertMovimientoCredito(movimiento);
		}
	}

	private async void Window_Loaded(object sender, RoutedEventArgs e)
	{
		dataGridMovimientos.UnselectAll();
		await Misc.DoWithBusyWindow(this, async delegate
		{
			await LoadData();
		});
	}

	private async void MenuItemAgregarDeuda_Click(object sender, RoutedEventArgs e)
	{
		MyInputDialog dialog = new MyInputDialog(typeof(string), false)
		{
			Title = "Descripción del adeudo",
			MessageText = "Escribe una descripción para esta deuda"
		};
		if ((await dialog.ShowAsync()) != ContentDialogResult.Primary)
		{
			return;
		}
		object value = dialog.Value;
		// An empty or whitespace description ends the flow before the amount is asked for.
		if (value is string descr && !Misc.NullOrWhitespace(descr))
		{
			decimal? cantidadIngresada = await MyInputDialog.ShowPagoDialog(0.1m, "Ingresa la cantidad correspondiente al adeudo.", "Capturar cantidad");
			decimal? pago = cantidadIngresada;
			if (pago.HasValue)
			{
				await Misc.DoWithBusyWindow(this, async delegate
				{
					// The amount stays positive, so the debt raises the balance.
					await InsertarMovimiento(pago.Value, Cliente.Id, descr);
					await LoadData();
				});
			}
		}
	}
}
