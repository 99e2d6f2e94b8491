/*
 * Sorts the inherited cvs view of Articulo records by Nombre, then Marca, Modelo and Color, all
 * ascending. The four SortDescription values are shared static fields.
 */
using POSCelulares_WPF.Models;
using System.ComponentModel;

namespace POSCelulares_WPF.Services
{
    public class InventarioCollectionViewSource : CollectionViewSourceService<Articulo>
    {

        public static SortDescription SortByNombre = new(nameof(Articulo.Nombre), ListSortDirection.Ascending);
        public static SortDescription SortByMarca = new(nameof(Articulo.Marca), ListSortDirection.Ascending);
        public static SortDescription SortByModelo = new(nameof(Articulo.Modelo), ListSortDirection.Ascending);
        public static SortDescription SortByColor = new(nameof(Articulo.Color), ListSortDirection.Ascending);
        public InventarioCollectionViewSource()
        {
            // The order in which these are added sets their priority: Marca only breaks ties
            // between equal Nombre values, Modelo breaks ties between equal Nombre and Marca, and
            // Color comes last.
            cvs.SortDescriptions.Add(SortByNombre);
            cvs.SortDescriptions.Add(SortByMarca);
            cvs.SortDescriptions.Add(SortByModelo);
            cvs.SortDescriptions.Add(SortByColor);
        }

    }
}
