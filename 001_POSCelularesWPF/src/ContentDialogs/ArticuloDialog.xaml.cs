using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using ModernWpf.Controls;
using POSCelulares_WPF.Models;

namespace POSCelulares_WPF.ContentDialogs;

public partial class ArticuloDialog : AppContentDialog
{
    /// <summary>
    /// Set only by ShowEditAsync; the Closing handler rolls changes back only in this mode.
    /// </summary>
    private bool _isEditMode;

    public Articulo Articulo { get; set; }

    public ArticuloDialog()
    {
        InitializeComponent();
        DataContext = this;
    }

    /// <summary>
    /// Edits the passed instance in place. BeginEdit takes the snapshot that CancelEdit restores
    /// when the dialog is cancelled; after a Primary result the caller saves and calls EndEdit.
    /// </summary>
    public Task<ContentDialogResult> ShowEditAsync(Articulo articulo)
    {
        _isEditMode = true;
        this.Articulo = articulo;
        this.Articulo.BeginEdit();
        // DataContext is set again so the bindings read the article passed in.
        DataContext = null;
        DataContext = this;
        return this.ShowAsync();
    }

    private void ContentDialog_PrimaryButtonClick(ContentDialog sender, ContentDialogButtonClickEventArgs args)
    {
        // The bindings are Explicit, so the edited values reach Articulo only here. They must be
        // pushed before ValidateAllProperties runs.
        UpdateSources();
        this.Articulo.ValidateAllProperties();
        if (this.Articulo.HasErrors)
        {
            // Keeps the dialog open so the validation errors stay visible.
            args.Cancel = true;
        }
    }

    private void ContentDialog_Closing(ContentDialog sender, ContentDialogClosingEventArgs args)
    {
        // Any result other than Primary closes without saving, so the snapshot is restored.
        if (this._isEditMode && args.Result != ContentDialogResult.Primary)
        {
            this.Articulo.CancelEdit();
            // Errors from a rejected save would otherwise stay on the restored values.
            if (this.Articulo.HasErrors)
                this.Articulo.ValidateAllProperties();
        }
    }

    private void UpdateSources()
    {
        this.TextBoxTipo.GetBindingExpression(TextBox.TextProperty)!.UpdateSource();
        this.TextBoxNombre.GetBindingExpression(TextBox.TextProperty)!.UpdateSource();
        this.TextBoxMarca.GetBindingExpression(TextBox.TextProperty)!.UpdateSource();
        this.TextBoxModelo.GetBindingExpression(TextBox.TextProperty)!.UpdateSource();
        this.TextBoxColor.GetBindingExpression(TextBox.TextProperty)!.UpdateSource();
        this.TextBoxBarcode.GetBindingExpression(TextBox.TextProperty)!.UpdateSource();
        this.TextBoxImageUrl.GetBindingExpression(TextBox.TextProperty)!.UpdateSource();
        this.TextBoxProveedor.GetBindingExpression(TextBox.TextProperty)!.UpdateSource();
        this.TextBoxUbicacion.GetBindingExpression(TextBox.TextProperty)!.UpdateSource();
        this.NumberBoxPrecioCompra.GetBindingExpression(NumberBox.ValueProperty)!.UpdateSource();
        this.NumberBoxPrecio.GetBindingExpression(NumberBox.ValueProperty)!.UpdateSource();
        this.NumberBoxExistencias.GetBindingExpression(NumberBox.ValueProperty)!.UpdateSource();
        this.NumberBoxExistenciasMin.GetBindingExpression(NumberBox.ValueProperty)!.UpdateSource();
    }

    private void Grid_Loaded(object sender, RoutedEventArgs e)
    {
        this.TextBoxNombre.Focus();
        this.TextBoxNombre.CaretIndex = this.TextBoxNombre.Text.Length;
    }
}
