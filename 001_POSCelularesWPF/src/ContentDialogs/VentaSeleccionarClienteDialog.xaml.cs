/*
 * Lets the user pick a client for a sale through a ClientSearcher control, with the dialog as
 * DataContext. The client list is handed to the searcher when the dialog opens, and the dialog
 * hides itself as soon as ClienteSeleccionado is set to a non-null client.
 */
using ModernWpf.Controls;
using POSCelulares_WPF.Models;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;

namespace POSCelulares_WPF.ContentDialogs {
    /// <summary>
    /// Interaction logic for VentaSeleccionarClienteDialog.xaml
    /// </summary>
    public partial class VentaSeleccionarClienteDialog : AppContentDialog, INotifyPropertyChanged {

        private string _errorMessage;
        private Cliente _clienteSeleccionado;
        //emit PropertyChanged to support two-way data binding
        public event PropertyChangedEventHandler PropertyChanged;

        public VentaSeleccionarClienteDialog() {
            this.DataContext = this;
            InitializeComponent();
        }
        public VentaSeleccionarClienteDialog(IEnumerable<Cliente> clientes) : this() {
            Clientes = clientes;
            // The self-subscription exists only when built with a client list, so the
            // parameterless constructor gives a dialog that does not close on selection.
            PropertyChanged += VentaSeleccionarClienteDialog_PropertyChanged;
        }

        private void VentaSeleccionarClienteDialog_PropertyChanged(object sender, PropertyChangedEventArgs e) {
            // Setting the property back to null raises the event too, but does not hide the
            // dialog.
            if(e.PropertyName == "ClienteSeleccionado" && ClienteSeleccionado != null) {
                Hide();
            }
        }

        public string ErrorMessage {
            get { return _errorMessage; }
            set {
                _errorMessage = value;
                NotifyPropertyChanged("ErrorMessage");
            }
        }


        public IEnumerable<Cliente> Clientes { get; set; }
        public Cliente ClienteSeleccionado {
            get { return _clienteSeleccionado; }
            set {
                _clienteSeleccionado = value;
                NotifyPropertyChanged("ClienteSeleccionado");
            }
        }
        public void NotifyPropertyChanged([CallerMemberName] string propertyName = "") {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        private void Grid_Loaded(object sender, RoutedEventArgs e) {
            ClientSearcher.Focus();
        }

        private void AppContentDialog_Opened(ContentDialog sender, ContentDialogOpenedEventArgs args) {
            // Assigned on open rather than in the constructor; a null Clientes is passed through
            // as is.
            ClientSearcher.Clientes = Clientes;
        }
    }
}
