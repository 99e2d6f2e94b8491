/*
 * Lets the user edit the signed-receipt URL of a FolioBitacora in place, by typing or by picking a
 * local image file. The dialog binds to the model and writes picked paths into it, so the
 * constructor keeps the starting value and the Closing handler either validates on the primary
 * button or puts that value back on any other result.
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
    /// Interaction logic for RutaComprobanteFirmadoBitacoraDialog.xaml
    /// </summary>
    public partial class RutaComprobanteFirmadoBitacoraDialog : AppContentDialog
    {
        private readonly string _comprobanteFirmadoUrlOriginalValue;
        private readonly FolioBitacora _folioBitacora;

        public RutaComprobanteFirmadoBitacoraDialog(FolioBitacora folioBitacora)
        {
            this._folioBitacora = folioBitacora;
            // The value is read before InitializeComponent and the DataContext assignment, so it
            // holds the value from before any binding or picker edit. The Closing handler restores
            // it when the dialog is dismissed.
            this._comprobanteFirmadoUrlOriginalValue = this._folioBitacora.ComprobanteFirmadoUrl;

            this.InitializeComponent();

            // Poniendo "modelo" de datos al contexto de datos...
            this.DataContext = this._folioBitacora;
        }

        private void ButtonOpenLocalFile_Click(object sender, RoutedEventArgs e)
        {
            Microsoft.Win32.OpenFileDialog openFileDialog = new()
            {
                Filter = "Imágenes (*.png;*.jpeg;*.gif;*.jpg;*.bmp;*.tiff;*.tif;*.webp;*.avif;*.jfif)|"
                         + "*.png;*.jpeg;*.gif;*.jpg;*.bmp;*.tiff;*.tif;*.webp;*.avif;*.jfif|"
                         + "Todos los archivos (*.*)|*.*"
            };

            // Only a confirmed pick changes the model; closing the picker keeps the current value.
            if ((bool)openFileDialog.ShowDialog()!)
            {
                this._folioBitacora.ComprobanteFirmadoUrl =
                    Misc.EncodeAsUrlPath(openFileDialog.FileName);
            }
        }

        private void AppContentDialog_Closing(ContentDialog sender, ContentDialogClosingEventArgs args)
        {
            if (args.Result == ContentDialogResult.Primary)
            {
                // Validando el URL del comprobante firmado...
                this._folioBitacora.ValidateProperty(nameof(FolioBitacora.ComprobanteFirmadoUrl));
                // Setting Cancel keeps the dialog open, so the primary button cannot close it
                // while the model still reports errors.
                if (this._folioBitacora.HasErrors)
                {
                    // El URL del comprubante firmado tiene errores, no se cerrara el diálogo...
                    args.Cancel = true;
                    return;
                }
            }
            else
            {
                // Restaurando el valor original del URL del comprobante firmado...
                this._folioBitacora.ComprobanteFirmadoUrl = this._comprobanteFirmadoUrlOriginalValue;
                // Validating again after the restore recomputes the property's errors against the
                // original value rather than the discarded edit.
                this._folioBitacora.ValidateProperty(nameof(FolioBitacora.ComprobanteFirmadoUrl));
            }
        }
    }
}
