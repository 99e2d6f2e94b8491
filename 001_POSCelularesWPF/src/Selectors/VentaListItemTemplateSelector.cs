/*
 * Chooses a template for each sale line by the runtime type of the wrapped VentaListItem.Item:
 * Articulo, FolioBitacora, or anything else.
 */
using POSCelulares_WPF.Models;
using System.Windows;
using System.Windows.Controls;

namespace POSCelulares_WPF.Selectors;

public class VentaListItemTemplateSelector : DataTemplateSelector
{
    public DataTemplate ArticuloTemplate { get; set; }
    public DataTemplate FolioBitacoraTemplate { get; set; }
    public DataTemplate EntradaLibreTemplate { get; set; }

    public override DataTemplate SelectTemplate(object item, DependencyObject container)
    {
        // ArticuloTemplate is also the result when the item is not a VentaListItem at all.
        var _dataTemplate = ArticuloTemplate;
        if (item is VentaListItem listItem)
        {
            // Any Item that is neither an Articulo nor a FolioBitacora, null included, gets
            // EntradaLibreTemplate.
            _dataTemplate =
                listItem.Item is Articulo
                    ? ArticuloTemplate
                    : listItem.Item is FolioBitacora
                        ? FolioBitacoraTemplate
                        : EntradaLibreTemplate;
        }

        return _dataTemplate;
    }
}
