/*
 * Lets the user choose how to charge a customer for a sale. The constructor enables the credit
 * option only for customers with credit. It enables the balance option only when the customer has
 * benefits and a balance covering the total, and hides that option unless the license is paid.
 * Closing through the primary button copies the selected option's ModoPago into SelectedModoPago.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using ModernWpf.Controls;
using POSCelulares_WPF.Extensions;
using POSCelulares_WPF.Models;
using MivoRio.Persistence.Common.Enums.dbo;

namespace POSCelulares_WPF.ContentDialogs;

public partial class CobrarVentaClienteDialog : AppContentDialog
{
    public ModoPago SelectedModoPago { get; set; } = ModoPago.EnEfectivo;

    public CobrarVentaClienteDialog(Cliente cliente, decimal totalVenta)
    {
        this.Cliente = cliente ?? throw new ArgumentNullException(nameof(cliente));
        this.TotalVenta = totalVenta;
        InitializeComponent();
        this.RadioButtonCredito.IsEnabled = this.Cliente.TieneCredito;
        // With a balance of 500 and a total of 600, the balance option stays disabled.
        this.RadioButtonSaldo.IsEnabled = this.Cliente.TieneBeneficios && cliente.SaldoDisponible >= this.TotalVenta;
        this.RadioButtonSaldo.Visibility = App.Current.IsLicenciaPaga.ToVisibility();
    }
    
    public Cliente Cliente { get; private set; }
    public decimal TotalVenta { get; set; }
    
    public string ClienteText => $"Cliente: {Cliente.NombreDetallado}";
    /// <summary>
    /// Customers without benefits show N/A. Otherwise the balance uses the current culture's
    /// currency format.
    /// </summary>
    public string SaldoText => $"Saldo disponible: {(this.Cliente.TieneBeneficios ? this.Cliente.SaldoDisponible.ToString("C") : "N/A")}";
    
    private void AppContentDialog_Closing(ContentDialog sender, ContentDialogClosingEventArgs args)
    {
        if (args.Result == ContentDialogResult.Primary)
        {
            // Each radio button's Tag holds its ModoPago. It is read only on Cobrar; otherwise
            // SelectedModoPago stays EnEfectivo.
            RadioButton selectedRadioButton = (RadioButton)this.RadioButtonsModoPago.SelectedItem;
            this.SelectedModoPago = (ModoPago)selectedRadioButton.Tag;

            // The balance option is checked again on close: choosing it without a paid license
            // throws InvalidOperationException.
            if (this.SelectedModoPago == ModoPago.SaldoCliente && !App.Current.IsLicenciaPaga)
            {
                throw new System.InvalidOperationException("FBI OPEN UP!");
            }
        }
    }
}
