/*
 * Picks the template for a ReportDataParameter from its DataType tag, so each parameter of a
 * report shows with the template assigned to the matching property.
 */
using POSCelulares_WPF.Reports;
using System.Windows;
using System.Windows.Controls;

namespace POSCelulares_WPF.Selectors;

public class ReporteDataTemplateSelector : DataTemplateSelector
{
    public DataTemplate DefaultTemplate { get; set; }
    public DataTemplate DateTimeTemplate { get; set; }
    public DataTemplate BooleanTemplate { get; set; }
    public DataTemplate StringTemplate { get; set; }
    public DataTemplate StringArrayTemplate { get; set; }
    public DataTemplate IntTemplate { get; set; }

    public override DataTemplate SelectTemplate(object item, DependencyObject container)
    {
        // Returned for items that are not parameters and for parameters whose DataType matches
        // none of the five constants, null included.
        var _retVal = DefaultTemplate;

        if (item is ReportDataParameter _param)
        {
            // Compares against the ReportDataParameter constants, so the date parameters built by
            // AddDateIntervalParameters, tagged "DateTime", get DateTimeTemplate. A tag with
            // different casing, such as "datetime", matches nothing.
            switch (_param.DataType)
            {
                case ReportDataParameter.DateTimeDataType:
                    return DateTimeTemplate;

                case ReportDataParameter.BooleanDataType:
                    return BooleanTemplate;

                case ReportDataParameter.StringDataType:
                    return StringTemplate;

                case ReportDataParameter.StringArrayDataType:
                    return StringArrayTemplate;
                case ReportDataParameter.IntDataType:
                    return IntTemplate;
            }
        }

        return _retVal;
    }
}
