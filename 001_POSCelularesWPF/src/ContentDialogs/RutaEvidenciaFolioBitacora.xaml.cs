/*
 * Edits the expense-receipt URL of a FolioBitacora directly through data binding, with a button
 * that picks a local image and stores its encoded path on the model. Because changes land on the
 * model at once, the original value is kept from construction. The Closing handler validates on
 * the primary result or reverts on any other.
 */
using System.Windows;

using ModernWpf.Controls;

using POSCelulares_WPF.Internal;
using POSCelulares_WPF.Models;

using Button = System.Windows.Controls.Button;
using TextBox = System.Windows.Controls.TextBox;

namespace POSCelulares_WPF.ContentDialogs
{
    /// <summary>
    /// Interaction logic for RutaEvidenciaFolioBitacora.xaml
    /// </summary>
    public partial class RutaEvidenciaFolioBitacora : AppContentDialog
    {
        private readonly string _comprobanteEgresoUrlOriginalValue;
        private readonly FolioBitacora _folioBitacora;

        public RutaEvidenciaFolioBitacora(FolioBitacora folioBitacora)
        {
            this._folioBitacora = folioBitacora;
            // Read before bindings are created, so it is the untouched value to revert to when the
            // dialog is cancelled.
            this._comprobanteEgresoUrlOriginalValue = this._folioBitacora.ComprobanteEgresoUrl;

            this.InitializeComponent();

            // Poniendo "modelo" de datos al contexto de datos...
            this.DataContext = folioBitacora;
        }

        private void ButtonOpenLocalFile_Click(object sender, RoutedEventArgs e)
        {
            Microsoft.Win32.OpenFileDialog openFileDialog = new()
            {
                Filter = "Imágenes (*.png;*.jpeg;*.gif;*.jpg;*.bmp;*.tiff;*.tif;*.webp;*.avif;*.jfif)|"
                         + "*.png;*.jpeg;*.gif;*.jpg;*.bmp;*.tiff;*.tif;*.webp;*.avif;*.jfif|"
                         + "Todos los archivos (*.*)|*.*"
            };

            // A cancelled picker leaves the model as it was.
            if ((bool)openFileDialog.ShowDialog()!)
            {
                this._folioBitacora.ComprobanteEgresoUrl =
                    Misc.EncodeAsUrlPath(openFileDialog.FileName);
            }
        }

        private void AppContentDialog_Closing(ContentDialog sender, ContentDialogClosingEventArgs args)
        {
            if (args.Result == ContentDialogResult.Primary)
            {
                // Validando el URL del comprobante de egreso...
                this._folioBitacora.ValidateProperty(nameof(FolioBitacora.ComprobanteEgresoUrl));
                // Cancel blocks closing, so the primary button only succeeds once validation
                // leaves no errors on the model.
                if (this._folioBitacora.HasErrors)
                {
                    // El URL del comprubante de egreso tiene errores, no se cerrara el diálogo...
                    args.Cancel = true;
                    return;
                }
            }
            else
            {
                // Restaurando el valor original del URL del comprobante de egreso...
                this._folioBitacora.ComprobanteEgresoUrl = this._comprobanteEgresoUrlOriginalValue;
                // The revert is followed by validation so the property's error state matches the
                // restored value instead of the abandoned one.
                this._folioBitacora.ValidateProperty(nameof(FolioBitacora.ComprobanteEgresoUrl));
            }
        }
    }
}
