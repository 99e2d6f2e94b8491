/*
 * A modal window shows the stock-change history of one article. The static ShowDialog sets Owner
 * and Articulo, appends the article's NombreCompleto to the title and blocks until the window
 * closes. On load, the window fetches the changes for Articulo from App.PriveNiaApi inside
 * Misc.DoWithBusyWindow and appends them to the bound Historial collection.
 */
using POSCelulares_WPF.Internal;
using POSCelulares_WPF.Models;
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows;

namespace POSCelulares_WPF.Windows
{
    /// <summary>
    /// Lógica de interacción para VerHistorialExistenciasArticulo.xaml
    /// </summary>
    public partial class VerHistorialExistenciasArticulo : Window
    {
        /// <summary>
        /// Created inline so the binding has an instance before Load runs; Load only appends to it
        /// and never clears it.
        /// </summary>
        public ObservableCollection<CambioExistenciaArticulo> Historial { get; set; } = new ObservableCollection<CambioExistenciaArticulo>();

        public VerHistorialExistenciasArticulo()
        {
            InitializeComponent();

            DataContext = this;
        }

        public static void ShowDialog(Window ownerWindow, Articulo articulo)
        {
            var viewHistoryWindow = new VerHistorialExistenciasArticulo
            {
                Owner = ownerWindow,
                Articulo = articulo,
            };

            // This runs after the constructor's InitializeComponent, so it extends the title set
            // in XAML instead of being overwritten by it.
            viewHistoryWindow.Title += " " + articulo.NombreCompleto;

            viewHistoryWindow.ShowDialog();
        }

        public Articulo Articulo { get; set; }

        private async void MetroWindow_Loaded(object sender, RoutedEventArgs e)
        {
            await Misc.DoWithBusyWindow(this, async delegate
            {
                await Load();
            });
        }

        private async Task Load()
        {
            var cambios = await App.PriveNiaApi.Inventario.GetHistorialExistencia(Articulo);

            foreach (var historial in cambios)
            {
                Historial.Add(historial);
            }
        }
    }
}
