/*
 * Shows a customer's loyalty-benefit movements and lets staff renew the benefit period. When the
 * window loads, it fetches the customer's movements from the API and flattens them into one grid
 * row per qualifying detail. The renew button reads the chosen duration from the selected radio
 * button and updates the customer's dates in place. It then saves the customer and raises change
 * notifications for the properties that derive from those dates. The window's Owner must be a
 * MainWindow, because both loading and the MainWindow property depend on it.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using POSCelulares_WPF.ContentDialogs;
using POSCelulares_WPF.Extensions;
using POSCelulares_WPF.Internal;
using POSCelulares_WPF.Models;

namespace POSCelulares_WPF.Windows;

public partial class BeneficiosClienteWindow : INotifyPropertyChanged
{
    /// <summary>
    /// Holds one row per movement detail, newest movement first, with no two rows sharing a detail
    /// Id.
    /// </summary>
    public ObservableCollection<EntradaDetalleCabecera> Movimientos { get; } = new();
    
    public BeneficiosClienteWindow()
    {
        InitializeComponent();
    }
    
    public BeneficiosClienteWindow(Cliente cliente)
    {
        this.Cliente = cliente;
        InitializeComponent();
    }
    public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

    public void NotifyPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = "")
        => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));

    /// <summary>
    /// Casts Owner directly, so an owner of any other type throws an InvalidCastException.
    /// </summary>
    public MainWindow MainWindow => (MainWindow)Owner;

    public Cliente Cliente { get; }
    
    
    public bool IsBeneficiosExpirados => Cliente.IsBeneficiosExpirados;
    /// <summary>
    /// A customer with no acquisition date shows "N/A", and one with no expiration date shows
    /// "Permanente".
    /// </summary>
    public string FechaAdquisicion => Cliente.FechaAdquisicionBeneficios?.ToFullDateString() ?? "N/A";
    public string FechaExpiracion => Cliente.FechaExpiracionBeneficios?.ToFullDateString() ?? "Permanente";

    private async Task LoadMovimientos()
    {
        // Clearing first stops rows from an earlier load being kept beside the fresh ones.
        Movimientos.Clear();
        var movs = await App.PriveNiaApi.Clientes.GetMovimientosBeneficios(Cliente);
        // Ordering by FechaHora descending puts the newest movements at the top of the grid.
        foreach (var m in movs.OrderByDescending(x => x.FechaHora))
        {
            MainWindow.CorteCaja.SetEntradaProperties(m);
            // Keeps only details that carry a customer and a nonzero benefit, so both earned and
            // spent (negative) benefits appear.
            foreach (var det in m.Detalles.Where(x => x.ClienteId != null && x.Beneficio != 0))
            {
                // The description uses the first value that is present: the article name with its
                // barcode, then the log folio, then the detail description, then the movement
                // description.
                var cabecera = new EntradaDetalleCabecera()
                {
                    Cabecera = m,
                    Detalle = det,
                    Descripcion = det.Articulo?.NombreCompletoConBarcode ?? det.FolioBitacora?.ToString() ?? det.Descripcion ?? m.Descripcion
                };
                // If a detail Id shows up under more than one movement, the first one added wins,
                // which is the one under the newest movement.
                if (!Movimientos.Any(x=> x.Detalle.Id == det.Id))
                    Movimientos.Add(cabecera);
            }

        }

        // Columns are sized after all rows are added, so the widths fit the loaded content.
        DataGridMovimientos.FitColumnsToContent();
    }

    private async void Window_Loaded(object sender, RoutedEventArgs e)
    {
        DataGridMovimientos.UnselectAll();
        await this.DoWithBusyWindow(async () =>
        {
            await LoadMovimientos();
        });
    }

    private async void ButtonRenovarBeneficios_Click(object sender, RoutedEventArgs e)
    {
        var mesesDuracion = GetMesesDeRenovacion();
        // A label without a leading number gives int.MaxValue, which means permanent benefits:
        // acquisition restarts now and expiration is cleared.
        if (mesesDuracion == int.MaxValue) //Beneficios permanentes
        {
            Cliente.FechaAdquisicionBeneficios = DateTime.Now;
            Cliente.FechaExpiracionBeneficios = null;
        }
        else
        {
            // A missing expiration date is set to now first, so the comparison below always has a
            // value.
            if (Cliente.FechaExpiracionBeneficios == null)
                Cliente.FechaExpiracionBeneficios = DateTime.Now;
            // Expired benefits restart from today; otherwise the months extend the current expiry.
            // For example, with 3 months, an expiry ten days away moves three months later, while
            // an expired one becomes now plus three months.
            if (Cliente.FechaExpiracionBeneficios.Value.IsPastDate())
            {
                Cliente.FechaAdquisicionBeneficios = DateTime.Now;
                Cliente.FechaExpiracionBeneficios = DateTime.Now.AddMonths(mesesDuracion);
            }
            else
                Cliente.FechaExpiracionBeneficios = Cliente.FechaExpiracionBeneficios.Value.AddMonths(mesesDuracion);
        }

        await this.DoWithBusyWindow(async () =>
        {
            await App.PriveNiaApi.Clientes.Update(Cliente);
        });

        // Cliente was changed in place, so each derived property has to be announced for the
        // bindings to refresh.
        NotifyPropertyChanged(nameof(FechaAdquisicion));
        NotifyPropertyChanged(nameof(FechaExpiracion));
        NotifyPropertyChanged(nameof(IsBeneficiosExpirados));
        NotifyPropertyChanged(nameof(Cliente));

        ExpanderRenovarBeneficios.IsExpanded = false;

        await new MessageDialog().ShowSuccess("Beneficios renovados",
            Cliente.FechaExpiracionBeneficios == null ? "Los beneficios de lealtad ahora no tienen expiración." :
            $"Ahora los beneficios de lealtad expirarán el {Cliente.FechaExpiracionBeneficios?.ToFullDateString()}");
    }

    private int GetMesesDeRenovacion()
    {
        // The selected item must be a RadioButton. Its label is parsed up to the first space, so
        // "3 meses" gives 3. A label with no space parses an empty string and falls back to
        // int.MaxValue.
        var selectedText = ((System.Windows.Controls.RadioButton)RadioButtonsDuracion.SelectedItem).Content.ToString();
        var i = selectedText.IndexOf(' ');
        return  !int.TryParse(selectedText.Substring(0, i >= 0 ? i : 0), out var n) ? int.MaxValue : n;
    }
}
