/*
 * Shows a modal list of the change history of either a FolioBitacora or an Articulo. The public
 * static ShowDialog overloads set the window title and the tracked object, then funnel into one
 * private helper that opens the window over the currently active one. When the window loads, Load
 * runs inside Misc.DoWithBusyWindow, calls the matching API by the object's type and appends each
 * entry to the bound collection.
 */
using POSCelulares_WPF.Internal;
using POSCelulares_WPF.Models;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows;

namespace POSCelulares_WPF.Windows
{
    public partial class HistorialCambios
    {
        public HistorialCambios()
        {
            // The collection is created before InitializeComponent so bindings never see a null
            // source.
            CambiosCollection = new ObservableCollection<HistorialCambio>();

            InitializeComponent();

            DataContext = this;
        }

        public static void ShowDialog(FolioBitacora folioBitacora)
        {
            ShowDialog(folioBitacora, $"Historial de cambios del folio {folioBitacora.Folio}");
        }

        public static void ShowDialog(Articulo articulo)
        {
            ShowDialog(articulo, $"Historial de cambios - {articulo.NombreCompletoConBarcode}");
        }

        /// <summary>
        /// Keeping this private means TrackedObject is only ever set through the two typed
        /// overloads.
        /// </summary>
        private static void ShowDialog(object trackedObject, string? titulo = null)
        {
            HistorialCambios historialCambios = new HistorialCambios
            {
                Owner = App.Current.CurrentActiveWindow,
                TrackedObject = trackedObject,
            };

            if (titulo != null)
            {
                historialCambios.Title = titulo;
            }

            historialCambios.ShowDialog();
        }


        public ObservableCollection<HistorialCambio> CambiosCollection { get; set; }

        public object TrackedObject { get; set; }

        private async void Window_Loaded(object sender, RoutedEventArgs e)
        {
            await Misc.DoWithBusyWindow(this, async () => await Load());
        }

        private async Task Load()
        {
            System.Collections.Generic.IEnumerable<HistorialCambio>? historialCambios = null;

            if (TrackedObject is FolioBitacora folioBitacora)
            {
                historialCambios = await App.PriveNiaApi.Bitacora.GetHistorialCambios(folioBitacora);
            }
            else if (TrackedObject is Articulo articulo)
            {
                historialCambios = await App.PriveNiaApi.Inventario.GetHistorialCambios(articulo);
            }

            // Adding entries one by one to the ObservableCollection updates the bound list as each
            // item arrives.
            foreach (HistorialCambio cambio in historialCambios)
            {
                CambiosCollection.Add(cambio);
            }
        }
    }
}
