/*
 * Picks a menu item's template by its DisplayName text. IMainMenuItem entries named exactly
 * "Pendientes" or "Notas" get their own templates, and everything else, including non-menu items,
 * falls back to DefaultTemplate.
 */
using System.Windows;
using System.Windows.Controls;
using POSCelulares_WPF.Interfaces;

namespace POSCelulares_WPF.Selectors;

public class MainNavigationViewItemTemplateSelector : DataTemplateSelector
{
    public DataTemplate DefaultTemplate { get; set; }
    public DataTemplate PendientesTemplate { get; set; }
    public DataTemplate NotasTemplate { get; set; }

    public override DataTemplate SelectTemplate(object item, DependencyObject container)
    {
        if (item is IMainMenuItem menuItem)
        {
            var _template = DefaultTemplate;

            // This is an exact, case-sensitive string switch, so renaming a menu item's
            // DisplayName quietly sends it back to the default template.
            switch (menuItem.DisplayName)
            {
                case "Pendientes":
                    _template = PendientesTemplate;
                    break;
                case "Notas":
                    _template = NotasTemplate;
                    break;
            }

            return _template;
        }

        return DefaultTemplate;
    }
}
