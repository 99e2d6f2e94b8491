/*
 * Collects a free-form sale entry in an Entrada whose validator is turned off, with the dialog
 * itself as DataContext so the XAML can bind to EntradaLibre and ErrorMessage. Focus starts on the
 * description box, and closing through the primary button is blocked while the description is
 * empty.
 */
using ModernWpf.Controls;
using POSCelulares_WPF.Internal;
using POSCelulares_WPF.Models;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;

namespace POSCelulares_WPF.ContentDialogs {
    /// <summary>
    /// Interaction logic for VentaAgregarEntradaLibreDialog.xaml
    /// </summary>
    public partial class VentaAgregarEntradaLibreDialog : AppContentDialog, INotifyPropertyChanged {
        private string _query;
        private string _errorMessage;

        //emit PropertyChanged to support two-way data binding
        public event PropertyChangedEventHandler PropertyChanged;

        public VentaAgregarEntradaLibreDialog() {
            this.DataContext = this;
            InitializeComponent();
        }
        public void NotifyPropertyChanged([CallerMemberName] string propertyName = "") {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public string Query {
            get { return _query; }
            set {
                _query = value;
                NotifyPropertyChanged("Query");
            }
        }
        public string ErrorMessage {
            get { return _errorMessage; }
            set {
                _errorMessage = value;
                NotifyPropertyChanged("ErrorMessage");
            }
        }
        /// <summary>
        /// IsValidatorActive is false from the start; the only check this dialog applies is the
        /// description test in the closing handler.
        /// </summary>
        public Entrada EntradaLibre { get; set; } = new Entrada() { IsValidatorActive = false };

        private void Grid_Loaded(object sender, RoutedEventArgs e) {
            TextBoxDescripcion.Focus();
        }

        private void AppContentDialog_Closing(ContentDialog sender, ContentDialogClosingEventArgs args) {
            // Closes by any other button are never checked.
            if (args.Result != ContentDialogResult.Primary) {
                return;
            }
            if (EntradaLibre.Descripcion.NullOrWhitespace()) {
                ErrorMessage = "La descripción no puede estar vacía.";
                // Cancelling the close keeps the dialog open so the user can read ErrorMessage and
                // fix the description.
                args.Cancel = true;
                return;
            }
        }
    }
}
