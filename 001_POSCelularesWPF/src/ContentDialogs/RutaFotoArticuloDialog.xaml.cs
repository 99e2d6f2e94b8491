/*
 * Asks for an Articulo's image URL without changing the Articulo. The text box is seeded from
 * ImageUrl, the picker overwrites only the text box, and the primary button copies the text into
 * ArticuloImageUrl for the caller to apply.
 */
using System.Windows;

using ModernWpf.Controls;

using POSCelulares_WPF.Internal;
using POSCelulares_WPF.Models;

using TextBox = System.Windows.Controls.TextBox;

namespace POSCelulares_WPF.ContentDialogs
{
    /// <summary>
    /// Interaction logic for RutaFotoArticuloDialog.xaml
    /// </summary>
    public partial class RutaFotoArticuloDialog : AppContentDialog
    {
        #region Private Member Variables

        private readonly Articulo _articulo;

        #endregion

        #region Constructors

        public RutaFotoArticuloDialog(Articulo articulo)
        {
            this._articulo = articulo;

            this.InitializeComponent();

            this.DataContext = this;

            this.TextBoxArticuloImageUrl.Text = this._articulo.ImageUrl;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Null until the primary button is clicked; any other way of closing leaves it null, so a
        /// null value marks a dismissed dialog.
        /// </summary>
        public string? ArticuloImageUrl { get; set; }

        #endregion

        #region Methods

        private void ContentDialog_PrimaryButtonClick(ContentDialog sender, ContentDialogButtonClickEventArgs args)
        {
            this.ArticuloImageUrl = this.TextBoxArticuloImageUrl.Text;
        }

        private void ButtonOpenLocalFile_Click(object sender, RoutedEventArgs e)
        {
            Microsoft.Win32.OpenFileDialog openFileDialog = new()
            {
                Filter = "Todos los archivos (*.*)|*.*"
            };

            // A dismissed picker keeps whatever text the box already held.
            if ((bool)openFileDialog.ShowDialog()!)
            {
                this.TextBoxArticuloImageUrl.Text = Misc.EncodeAsUrlPath(openFileDialog.FileName);
            }
        }

        #endregion
    }
}
