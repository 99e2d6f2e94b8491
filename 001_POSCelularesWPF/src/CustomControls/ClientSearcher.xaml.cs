/*
 * Lets the user pick a client from the Clientes list by typing into an AutoSuggestBox. Each
 * keystroke runs SearchClientes to refill the suggestions. Submitting chooses a client from a
 * clicked suggestion or, for text starting with "@", by numeric code, and then raises
 * QuerySubmitted. The host reads the outcome from the SelectedCliente and Text dependency
 * properties.
 */
using POSCelulares_WPF.Internal;
using POSCelulares_WPF.Models;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using ModernWpf.Controls;

namespace POSCelulares_WPF.CustomControls
{
    public partial class ClientSearcher : UserControl
    {
        public static readonly DependencyProperty ClientesProperty =
            DependencyProperty.Register(
                name: "Clientes",
                propertyType: typeof(IEnumerable<Cliente>),
                ownerType: typeof(ClientSearcher));

        public static readonly DependencyProperty SelectedClienteProperty =
            DependencyProperty.Register(
                name: "SelectedCliente",
                propertyType: typeof(Cliente),
                ownerType: typeof(ClientSearcher));

        public static readonly DependencyProperty TextProperty =
            DependencyProperty.Register(
                name: "Text",
                propertyType: typeof(string),
                ownerType: typeof(ClientSearcher),
                null);

        public ClientSearcher()
        {
            InitializeComponent();
        }

        public IEnumerable<Cliente> Clientes
        {
            get => (IEnumerable<Cliente>)GetValue(ClientesProperty);
            // Only active clients are stored. Where is deferred, so the filter runs again each
            // time the list is enumerated, and a null value throws.
            set
            {
                SetValue(ClientesProperty, value.Where(x => x.IsActive));
            }
        }

        public Cliente SelectedCliente
        {
            get => (Cliente)GetValue(SelectedClienteProperty);
            set => SetValue(SelectedClienteProperty, value);
        }

        public string Text
        {
            get => (string)GetValue(TextProperty);
            // Also pushes the value into the inner box so the visible text follows assignments
            // from code.
            set
            {
                SetValue(TextProperty, value);
                AutoSuggestBoxCliente.Text = value;
            }
        }

        public event System.EventHandler<AutoSuggestBoxQuerySubmittedEventArgs> QuerySubmitted;

        /// <summary>
        /// Empties the box and drops the selection together, leaving no stale client behind.
        /// </summary>
        public void ClearText()
        {
            AutoSuggestBoxCliente.Text = string.Empty;
            SelectClient(null);
        }

        private void AutoSuggestBoxCliente_QuerySubmitted(AutoSuggestBox sender, AutoSuggestBoxQuerySubmittedEventArgs args)
        {
            // A clicked Cliente suggestion wins. The placeholder string shown when nothing matched
            // is not a Cliente, so it falls through to the text checks.
            if (args.ChosenSuggestion != null && args.ChosenSuggestion is Cliente cliente)
            {
                SelectClient(cliente);
            }
            else if (!Misc.NullOrWhitespace(args.QueryText))
            {
                // Typing "@12" and pressing Enter selects the first client with Id 12 and replaces
                // the box text with that client's detailed name.
                if (args.QueryText.StartsWith("@"))
                {
                    var clients = SearchClientes(sender.Text);
                    if (clients.Count > 0)
                    {
                        SelectClient(clients.FirstOrDefault());
                        sender.Text = SelectedCliente.NombreDetallado;
                    }
                }
                else
                {
                    // Plain text only restores the box text and leaves SelectedCliente unchanged.
                    sender.Text = args.QueryText;
                }
            }
            else
            {
                SelectClient(null);
            }

            // Raised on every submit, including one that cleared the selection or found nothing.
            QuerySubmitted?.Invoke(sender, args);
        }

        private void AutoSuggestBoxCliente_TextChanged(AutoSuggestBox sender, AutoSuggestBoxTextChangedEventArgs args)
        {
            // Text set from code carries a different reason, so the assignments in the submit
            // handler do not start a new search.
            if (args.Reason == AutoSuggestionBoxTextChangeReason.UserInput)
            {
                // Blank text clears the selection and closes the list before any search.
                if (Misc.NullOrWhitespace(sender.Text))
                {
                    SelectClient(null);
                    sender.IsSuggestionListOpen = false;
                    return;
                }

                var clients = SearchClientes(sender.Text);

                if (clients.Count > 0)
                {
                    sender.ItemsSource = clients;
                }
                else
                {
                    sender.ItemsSource = new string[] { "No se encontró ningún cliente" };
                }

                // Keeps the Text property in step with what the user typed.
                Text = sender.Text;
            }
        }

        private void SelectClient(Cliente cliente)
        {
            SelectedCliente = cliente;
        }

        private List<Cliente> SearchClientes(string query)
        {
            // Stays empty when an "@" query does not parse as a number, which gives an empty
            // result.
            IEnumerable<Cliente> filteredClients = new Cliente[0];

            // Busqueda por codigo
            if (query.StartsWith("@"))
            {
                // Trim only strips the ends: "@ 12" becomes "12", but "@1 2" becomes "1 2" and
                // fails to parse.
                query = query.Trim(new char[] { ' ', '@' });
                if (int.TryParse(query, out var id))
                {
                    filteredClients = Clientes.Where(cliente => cliente.Id == id);
                }
            }
            else // Busqueda por clave y nombre
            {
                // Every space-separated word must appear somewhere in NombreDetallado, ignoring
                // case and order. For example, "juan taller" matches "Taller Juan". Double spaces
                // give empty words, which IndexOf always finds, so they match any client.
                var querySplit = query.Split(' ');
                filteredClients = Clientes.Where(cliente =>
                {
                    bool valid = true;
                    foreach (var str in querySplit)
                    {
                        if (cliente.NombreDetallado.IndexOf(str, System.StringComparison.CurrentCultureIgnoreCase) < 0)
                        {
                            valid = false;
                        }
                    }

                    return valid;
                });
            }

            // Workshops whose name starts with the query come first (true sorts above false, and a
            // null NombreTaller sorts last). The rest follow by workshop name, then by client
            // name. For an "@" search, the query has already been trimmed to its digits.
            return filteredClients
                .OrderByDescending(i => i.NombreTaller?.StartsWith(query, System.StringComparison.CurrentCultureIgnoreCase))
                .ThenBy(i => i.NombreTaller)
                .ThenBy(i => i.Nombre)
                .ToList();
        }

        /// <summary>
        /// This hides Focus rather than overriding it, so a call made through a UIElement reference
        /// focuses the user control itself and not the inner box.
        /// </summary>
        public new bool Focus()
        {
            return AutoSuggestBoxCliente.Focus();
        }
    }
}
