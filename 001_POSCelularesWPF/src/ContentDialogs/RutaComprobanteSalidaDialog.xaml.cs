/*
 * Collects a receipt path for a Salida without touching the model. The text box starts from the
 * Salida's ComprobanteUrl, and the file picker only rewrites the text box. The text is copied into
 * RutaComprobante when the primary button is clicked, so the caller reads that property
 * afterwards.
 */
using System.Windows;

using ModernWpf.Controls;

using POSCelulares_WPF.Internal;
using POSCelulares_WPF.Models;

using TextBox = System.Windows.Controls.TextBox;

namespace POSCelulares_WPF.ContentDialogs
{
    /// <summary>
    /// Interaction logic for RutaComprobanteSalidaDialog.xaml
    /// </summary>
    public partial class RutaComprobanteSalidaDialog : AppContentDialog
    {
        #region Private Member Variables

        private readonly Salida _salida;

        #endregion

        #region Constructors

        public RutaComprobanteSalidaDialog(Salida salida)
        {
            this._salida = salida;

            this.InitializeComponent();

            this.DataContext = this;

            this.TextBoxRutaComprobante.Text = this._salida.ComprobanteUrl;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Stays null unless the primary button is clicked; closing the dialog any other way leaves
        /// it unset.
        /// </summary>
        public string? RutaComprobante { get; set; }

        #endregion

        #region Methods

        private void ContentDialog_PrimaryButtonClick(ContentDialog sender, ContentDialogButtonClickEventArgs args)
        {
            this.RutaComprobante = this.TextBoxRutaComprobante.Text;
        }

        #endregion

        private void ButtonOpenLocalFile_Click(object sender, RoutedEventArgs e)
        {
            Microsoft.Win32.OpenFileDialog openFileDialog = new()
            {
                Filter = "Todos los archivos (*.*)|*.*"
            };

            if ((bool)openFileDialog.ShowDialog()!)
            {
                // Only the text box changes here, so a dismissed dialog discards the pick.
                this.TextBoxRutaComprobante.Text = Misc.EncodeAsUrlPath(openFileDialog.FileName);
            }
        }
    }
}
