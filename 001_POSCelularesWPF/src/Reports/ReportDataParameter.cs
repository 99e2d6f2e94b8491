/*
 * Describes one user-editable report input. Name is the ordinal lookup key for
 * BaseReport.GetParameter, Value is an untyped object cast by GetParameterValue, and DataType
 * picks the template that ReporteDataTemplateSelector shows.
 */
using System;
using System.Collections.Generic;

namespace POSCelulares_WPF.Reports;

public class ReportDataParameter
{
    public const string StringDataType = nameof(String);
    public const string StringArrayDataType = nameof(String) + "Array";
    public const string DateTimeDataType = nameof(DateTime);
    public const string BooleanDataType = nameof(Boolean);
    public const string IntDataType = "Int";

    public string Name { get; set; }
    public string UserDescription { get; set; }
    public object Value { get; set; }
    public string DataType { get; set; }

    public IEnumerable<string> ValueOptions { get; set; } = new List<string>();
}
