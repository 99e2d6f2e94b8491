/*
 * Sorts the inherited cvs view so FolioBitacora records list by Folio in descending order, highest
 * first, from the moment the service is constructed.
 */
using System.ComponentModel;
using POSCelulares_WPF.Models;

namespace POSCelulares_WPF.Services
{
    public class FolioBitacoraCollectionViewSource : CollectionViewSourceService<FolioBitacora>
    {
        public FolioBitacoraCollectionViewSource()
        {
            // Sort by Folio
            cvs.SortDescriptions.Add(new SortDescription(nameof(FolioBitacora.Folio), ListSortDirection.Descending));
        }
    }
}
