/*
 * Lets the user pick a FolioBitacora to add to a sale, either from suggestions typed into an
 * AutoSuggestBox or by submitting a folio number. Suggestions come from Folios, limited to
 * deliverable entries whose number starts with the typed text. A submission is validated (found,
 * deliverable, evidence when the TallerSettings flag requires it, not already in
 * FoliosCollection); success sets FolioBitacoraSeleccionado and clears ErrorMessage, and the
 * dialog hides only when ErrorMessage ends empty, leaving the caller to read
 * FolioBitacoraSeleccionado.
 */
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
    /// Interaction logic for VentaAgregarFolioBitacoraDialog.xaml
    /// </summary>
    public partial class VentaAgregarFolioBitacoraDialog : AppContentDialog, INotifyPropertyChanged {


        /// <summary>
        /// Cleared at the start of every search and replaced with a fresh list when the query is
        /// non-empty; an empty query returns this same, now empty, list.
        /// </summary>
        public List<FolioBitacora> SearchSuggestions { get; set; } = new List<FolioBitacora>();
        private string _query;
        private string _errorMessage;

        //emit PropertyChanged to support two-way data binding
        public event PropertyChangedEventHandler PropertyChanged;

        public VentaAgregarFolioBitacoraDialog() {
            this.DataContext = this;
            InitializeComponent();
        }
        public VentaAgregarFolioBitacoraDialog(IEnumerable<FolioBitacora> foliosEnCarrito, IEnumerable<FolioBitacora> allFolios) : this() {
            FoliosCollection = foliosEnCarrito;
            Folios = allFolios;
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


        public IEnumerable<FolioBitacora> FoliosCollection { get; set; }
        public IEnumerable<FolioBitacora> Folios { get; set; }
        /// <summary>
        /// Result read by the caller: set to the accepted folio, or null when the folio was already
        /// in the sale. Failures before that step leave it as it was.
        /// </summary>
        public FolioBitacora FolioBitacoraSeleccionado { get; set; }

        public void AddFolioBitacoraToCart(FolioBitacora folioBitacora) {
            //si el folio no existe, notificar y no hacer nada más
            if (folioBitacora == null) {
                ErrorMessage = "No se encontró el folio ingresado.";
                return;
            }
            if (!folioBitacora.IsEntregable) {
                ErrorMessage = "Este folio no se puede entregar porque está marcado como " + folioBitacora.Estado;
                return;
            }
            // Evidence is demanded only when the setting reads true; any other result lets a folio
            // without both comprobantes through.
            if (App.Current.TallerSettings.ReadBoolean("IsComprobanteIngresoEgresoRequired") == true && !folioBitacora.HasComprobantesIngresoEgreso) {
                ErrorMessage = "Este folio no se puede entregar porque no tiene ligadas ambas evidencias (de entrada y de salida).";
                return;
            }
            //si existe and can be delivered:
            AgregarFolioToVenta(folioBitacora);
        }
        public void AgregarFolioToVenta(FolioBitacora folioBitacora) {
            // Duplicates are matched by Folio number alone, so a different entry sharing the same
            // number also counts as already added.
            FolioBitacora enVenta = FoliosCollection.FirstOrDefault(x => x.Folio == folioBitacora.Folio);
            //si el folio no se ha agregado a la venta, se asigna como seleccionado
            if (enVenta == null) {
                this.FolioBitacoraSeleccionado = folioBitacora;
                ErrorMessage = null;
                return;
            }
            //si el folio ya se había agregado, se notifica al usuario
            FolioBitacoraSeleccionado = null;
            ErrorMessage = "El folio seleccionado ya fue agregado a la venta.";
        }
        public void AddArticuloToCart(string folioQuery) {
            // Text that is not a whole number, such as "A12", sets an error instead of searching.
            if (int.TryParse(folioQuery, out int folio)) {
                FolioBitacora selected = SelectFolioBitacora(folio);
                AddFolioBitacoraToCart(selected);
            }
            else {
                ErrorMessage = "Ingresa solo el número de folio.";
            }
        }
        /// <summary>
        /// Example: two entries for folio 15, one not deliverable and one deliverable; sorting true
        /// first returns the deliverable one. No match gives null, which AddFolioBitacoraToCart
        /// reports.
        /// </summary>
        private FolioBitacora SelectFolioBitacora(int folio) {
            // Tickets can share a folio, so a deliverable one is preferred over the first match.
            return Folios.Where(x => x.Folio == folio).OrderByDescending(x => x.IsEntregable).FirstOrDefault();
        }
        private void AutoSuggestBoxScan_TextChanged(AutoSuggestBox sender, AutoSuggestBoxTextChangedEventArgs args) {
            if (args.Reason == AutoSuggestionBoxTextChangeReason.UserInput) {
                if (sender.Text.NullOrWhitespace()) {
                    sender.IsSuggestionListOpen = false;
                }
                List<FolioBitacora> suggestions = SearchFolioBitacora(sender.Text);
                if (suggestions.Count > 0) {
                    sender.ItemsSource = suggestions;
                }
                else {
                    // The placeholder is a string, not a FolioBitacora, so choosing it fails the
                    // type test in QuerySubmitted and falls to the typed text.
                    sender.ItemsSource = new string[] { "No se encontaron resultados" };
                }
            }
        }
        public List<FolioBitacora> SearchFolioBitacora(string query) {
            SearchSuggestions.Clear();
            if (!query.NullOrWhitespace()) {
                IEnumerable<FolioBitacora> firstQuery = Folios
                    .Where(x => x.IsEntregable)
                    .Where(x => x.Folio.ToString().StartsWith(query));
                SearchSuggestions = firstQuery
                    .OrderBy(x => x.Folio)
                    .ThenBy(x => x.Servicio)
                    .ToList();
            }
            return SearchSuggestions;
        }

        private void Grid_Loaded(object sender, RoutedEventArgs e) {
            AutoSuggestBoxScan.Focus();
        }

        private void AutoSuggestBoxScan_QuerySubmitted(AutoSuggestBox sender, AutoSuggestBoxQuerySubmittedEventArgs args) {
            if (args.ChosenSuggestion is FolioBitacora folio) {
                AddFolioBitacoraToCart(folio);
            }
            else if (!args.QueryText.NullOrWhitespace()) {
                AddArticuloToCart(args.QueryText);
            }
            sender.Text = string.Empty;
            sender.IsSuggestionListOpen = false;
            // On failure the dialog stays open with the cleared box and ErrorMessage shown; an
            // empty submission changes nothing, so it hides unless an earlier error is still set.
            if (ErrorMessage.NullOrWhitespace()) {
                Hide();
            }
        }
    }
}
