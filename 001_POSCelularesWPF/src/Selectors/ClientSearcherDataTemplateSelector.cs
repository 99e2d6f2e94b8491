/*
 * Chooses the template for a search result. Cliente items get ClienteTemplate, and anything else,
 * null included, gets DefaultTemplate.
 */
using POSCelulares_WPF.Models;
using System.Windows;
using System.Windows.Controls;

namespace POSCelulares_WPF.Selectors;

public class ClientSearcherDataTemplateSelector : DataTemplateSelector
{
    public DataTemplate DefaultTemplate { get; set; }
    public DataTemplate ClienteTemplate { get; set; }

    public override DataTemplate SelectTemplate(object item, DependencyObject container)
    {
        if (item is not Cliente)
            return DefaultTemplate;

        return ClienteTemplate;
    }
}
