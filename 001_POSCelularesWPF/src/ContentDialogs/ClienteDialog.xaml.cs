/*
 * Creates or edits a customer. The parameterless constructor starts a new Cliente with credit
 * enabled, while ShowEditAsync swaps in an existing customer and opens an edit transaction with
 * BeginEdit. On the primary button the text boxes are pushed into the model and validated, and the
 * dialog stays open if there are errors. When benefits are turned on for the first time,
 * acquisition and expiry dates are set from the chosen duration. Closing in edit mode with no
 * button result calls CancelEdit, which rolls the customer back.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using ModernWpf.Controls;
using POSCelulares_WPF.Models;
using MivoRio.Persistence.Common.Enums.dbo;

namespace POSCelulares_WPF.ContentDialogs;

public partial class ClienteDialog : AppContentDialog
{
    /// <summary>
    /// Set only by ShowEditAsync, so the Closing handler calls CancelEdit only for an existing
    /// customer.
    /// </summary>
    private bool _isEditMode;
    
    public Cliente Cliente { get; set; }
    
    public ClienteDialog()
    {
        this.Cliente = new Cliente { TieneCredito = true };
        InitializeComponent();
        DataContext = this;
    }
    
    public Task<ContentDialogResult> ShowEditAsync(Cliente cliente)
    {
        _isEditMode = true;
        this.Cliente = cliente;
        this.Cliente.BeginEdit();
        // DataContext is set again so the bindings read the customer passed in.
        DataContext = null;
        DataContext = this;
        this.Title = "Editar cliente";
        // The duration choice is shown only while the customer has never acquired benefits, the
        // only case in which the primary-button handler sets benefit dates.
        this.RadioButtonsDuracion.Visibility = this.TextBlockDuracion.Visibility = this.Cliente.FechaAdquisicionBeneficios == null ? Visibility.Visible : Visibility.Collapsed;
        return this.ShowAsync();
    }
    
    private void ContentDialog_PrimaryButtonClick(ContentDialog sender, ContentDialogButtonClickEventArgs args)
    {
        // Each text binding is pushed to the model before validation so that ValidateAllProperties
        // checks the text currently typed.
        this.TextBoxNombre.GetBindingExpression(TextBox.TextProperty)!.UpdateSource();
        this.TextBoxTelefono.GetBindingExpression(TextBox.TextProperty)!.UpdateSource();
        this.TextBoxEmail.GetBindingExpression(TextBox.TextProperty)!.UpdateSource();
        this.TextBoxNombreTaller.GetBindingExpression(TextBox.TextProperty)!.UpdateSource();
        this.TextBoxDireccionTaller.GetBindingExpression(TextBox.TextProperty)!.UpdateSource();
        this.Cliente.ValidateAllProperties();
        if (this.Cliente.HasErrors)
        {
            // Cancelling the click keeps the dialog open so the user can correct the invalid
            // fields.
            args.Cancel = true;
            return;
        }
        
        if (Cliente.TieneBeneficios && Cliente.FechaAdquisicionBeneficios == null)
        {
            int mesesBeneficio = GetMesesBeneficio();
            
            this.Cliente.FechaAdquisicionBeneficios = DateTime.Now;
            // A duration of 12 gives an expiry one year from now. int.MaxValue from
            // GetMesesBeneficio leaves the expiry null, meaning the benefits never expire.
            this.Cliente.FechaExpiracionBeneficios = mesesBeneficio != int.MaxValue ? DateTime.Now.AddMonths(mesesBeneficio) : null;
        }
        
    }

    private void ContentDialog_Closing(ContentDialog sender, ContentDialogClosingEventArgs args)
    {
        // A None result means the dialog closed through neither the primary nor the secondary
        // button.
        if (this._isEditMode && args.Result == ContentDialogResult.None)
        {
            this.TextBoxNombre.GetBindingExpression(TextBox.TextProperty)!.UpdateSource();
            this.TextBoxTelefono.GetBindingExpression(TextBox.TextProperty)!.UpdateSource();
            this.TextBoxEmail.GetBindingExpression(TextBox.TextProperty)!.UpdateSource();
            this.TextBoxNombreTaller.GetBindingExpression(TextBox.TextProperty)!.UpdateSource();
            this.TextBoxDireccionTaller.GetBindingExpression(TextBox.TextProperty)!.UpdateSource();
            this.Cliente.CancelEdit();
        }
    }

    private void Grid_Loaded(object sender, RoutedEventArgs e)
    {
        this.TextBoxNombre.Focus();
        this.TextBoxNombre.CaretIndex = this.TextBoxNombre.Text.Length;
    }
    
    private int GetMesesBeneficio()
    {
        // Reads the number before the first space of the selected option's text, so "6 meses"
        // gives 6. With no selection the text defaults to "1". Text that does not start with a
        // number returns int.MaxValue.
        string selectedContent = (this.RadioButtonsDuracion.SelectedItem as RadioButton)?.Content?.ToString() ?? "1";

        int idx = selectedContent.IndexOf(' ');
        if(!int.TryParse(selectedContent.Substring(0, idx >= 0 ? idx : selectedContent.Length), out int result))
            return int.MaxValue;

        return result;
    }
}
