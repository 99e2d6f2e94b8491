/*
 * Collects a discount for the sale held by a VentasViewModel, with the dialog itself as
 * DataContext so its XAML can bind to ViewModel, Query and ErrorMessage. Focus goes to the number
 * box when the grid loads, and closing through the primary button checks that box before the
 * dialog goes away.
 */
using ModernWpf.Controls;
using POSCelulares_WPF.Models;
using POSCelulares_WPF.UserControls;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;

namespace POSCelulares_WPF.ContentDialogs {
    /// <summary>
    /// Interaction logic for VentaAgregarDescuentoDialog.xaml
    /// </summary>
    public partial class VentaAgregarDescuentoDialog : AppContentDialog, INotifyPropertyChanged {
        private string _query;
        private string _errorMessage;

        //emit PropertyChanged to support two-way data binding
        public event PropertyChangedEventHandler PropertyChanged;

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
        /// Set only by the constructor that takes a view model; the parameterless constructor
        /// leaves it null.
        /// </summary>
        public VentasViewModel ViewModel { get; }
        public VentaAgregarDescuentoDialog() {
            this.DataContext = this;
            InitializeComponent();
        }
        public VentaAgregarDescuentoDialog(VentasViewModel viewModel) {
            this.ViewModel = viewModel;
            DataContext = this;
            InitializeComponent();
        }
        public void NotifyPropertyChanged([CallerMemberName] string propertyName = "") {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        private void Grid_Loaded(object sender, RoutedEventArgs e) {
            NumberBoxDescuento.Focus();
        }

        private void AppContentDialog_Closing(ContentDialog sender, ContentDialogClosingEventArgs args) {
            if (args.Result == ContentDialogResult.Primary) {
                // A cleared ModernWpf NumberBox reports NaN rather than zero, so an empty entry is
                // stored as a zero discount instead of NaN reaching the view model.
                if (double.IsNaN(NumberBoxDescuento.Value)) {
                    ViewModel.Descuento = 0;
                }
            }
        }
    }
}
