using ModernWpf.Controls;
using POSCelulares_WPF.Internal;
using POSCelulares_WPF.Models;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace POSCelulares_WPF.ContentDialogs {
    /// <summary>
    /// Interaction logic for VentaAgregarArticuloDialog.xaml
    /// </summary>
    public partial class VentaAgregarArticuloDialog : AppContentDialog, INotifyPropertyChanged {
        

        public List<Articulo> SearchSuggestions { get; set; } = new List<Articulo>();
        private string _query;
        private string _errorMessage;

        //emit PropertyChanged to support two-way data binding
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The dialog is its own DataContext, so the XAML binds directly to Query, ErrorMessage and
        /// the search lists declared here.
        /// </summary>
        public VentaAgregarArticuloDialog() {
            this.DataContext = this;
            InitializeComponent();
        }
        /// <summary>
        /// articulosEnCarrito is the current cart and allArticulos the catalog that is searched.
        /// Both are enumerated without null checks, so both must be set before any search or
        /// submit.
        /// </summary>
        public VentaAgregarArticuloDialog(IEnumerable<Articulo> articulosEnCarrito, IEnumerable<Articulo> allArticulos) : this() {
            ArticulosCollection = articulosEnCarrito;
            Articulos = allArticulos;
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


        public IEnumerable<Articulo> ArticulosCollection { get; set; }
        public IEnumerable<Articulo> Articulos { get; set; }
        public Articulo ArticuloSeleccionado { get; set; }
        /// <summary>
        /// A null article or one with zero or negative Existencias only sets ErrorMessage. The
        /// submit handler keeps the dialog open whenever ErrorMessage is not empty.
        /// </summary>
        public void AddArticuloToCart(Articulo articulo) {
            //si el artículo no existe, notificar y no hacer nada más
            if (articulo == null) {
                ErrorMessage = "No existe ningún artículo con el código de barras ingresado.";
                return;
            }
            //si el artículo existe pero no cuenta con existencias, notificar y no hacer nada más
            if (articulo.Existencias <= 0) {
                ErrorMessage = "Este artículo actualmente no tiene existencias.";
                return;
            }
            //si existe: 
            //revisar si ya se ha agregado este artículo al carrito
            AgregarArticuloAlCarrito(articulo);
            // Clearing the message here is what lets the submit handler hide the dialog after a
            // successful add.
            ErrorMessage = null;
            //si ya esta en el carrito, incrementar en uno la cantidad (actualiza después la referencia ArticuloSeleccionado asignada)
            //si no esta en el carrito, asignarlo para que se añada desde la vista principal
        }
        /// <summary>
        /// The cart is matched by exact Barcode equality. If the article is already there, its
        /// quantity is raised in place, for example from 2 to 3, and ArticuloSeleccionado is null,
        /// so the caller must not add anything.
        /// </summary>
        public void AgregarArticuloAlCarrito(Articulo articulo) {
            Articulo enCarrito = ArticulosCollection.FirstOrDefault(x => x.Barcode == articulo.Barcode);
            //si no existe el artículo en el carrito, se asigna el artículo y se establece la cantidad en uno
            if (enCarrito == null) {
                articulo.Cantidad = 1;
                this.ArticuloSeleccionado = articulo;
                return;
            }
            //si el artículo existie en el carrito, solamente se incrementa la cantidad en uno y no se asigna ningún artículo seleccionado
            enCarrito.Cantidad++;
            ArticuloSeleccionado = null;
        }
        public void AddArticuloToCart(string barcode) {
            Articulo articulo = SelectArticulo(barcode);
            AddArticuloToCart(articulo);
        }
        private Articulo SelectArticulo(string barcode) {
            // Typed or scanned codes are compared through Articulo.CompareBarcode rather than ==,
            // and the first match wins.
            return Articulos.FirstOrDefault(x => Articulo.CompareBarcode(x.Barcode, barcode));
        }
        private void AutoSuggestBoxScan_TextChanged(AutoSuggestBox sender, AutoSuggestBoxTextChangedEventArgs args) {
            if (args.Reason == AutoSuggestionBoxTextChangeReason.UserInput) {
                if (sender.Text.NullOrWhitespace()) {
                    sender.IsSuggestionListOpen = false;
                }
                List<Articulo> suggestions = SearchArticulos(sender.Text);
                if (suggestions.Count > 0) {
                    sender.ItemsSource = suggestions;
                }
                else {
                    // This placeholder is a string, not an Articulo, so submitting it goes through
                    // the QueryText path instead of the chosen-suggestion path.
                    sender.ItemsSource = new string[] { "No se encontaron resultados" };
                }
            }
        }
        /// <summary>
        /// This is a case-insensitive substring match on NombreCompletoConBarcode in the current
        /// culture, sorted by that same text. An empty or whitespace query returns an empty list.
        /// SearchSuggestions is replaced by a new list rather than refilled.
        /// </summary>
        public List<Articulo> SearchArticulos(string query) {
            SearchSuggestions.Clear();
            if (!query.NullOrWhitespace()) {
                IEnumerable<Articulo> firstQuery = Articulos.Where(x => x.NombreCompletoConBarcode.IndexOf(query, StringComparison.CurrentCultureIgnoreCase) >= 0);
                SearchSuggestions = firstQuery.OrderBy(x => x.NombreCompletoConBarcode).ToList();
            }
            return SearchSuggestions;
        }

        private void Grid_Loaded(object sender, RoutedEventArgs e) {
            AutoSuggestBoxScan.Focus();
        }

        private void AutoSuggestBoxScan_QuerySubmitted(AutoSuggestBox sender, AutoSuggestBoxQuerySubmittedEventArgs args) {
            if (args.ChosenSuggestion is Articulo articulo) {
                AddArticuloToCart(articulo);
            }
            else if (!args.QueryText.NullOrWhitespace()) {
                AddArticuloToCart(args.QueryText);
            }
            sender.Text = string.Empty;
            sender.IsSuggestionListOpen = false;
            // When nothing was submitted, ErrorMessage keeps whatever the previous submit left in
            // it, and that decides whether the dialog closes.
            if (ErrorMessage.NullOrWhitespace()) {
                Hide();
            }
        }
    }
}
