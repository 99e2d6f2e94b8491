/*
 * Holds Salida records for a report. Total is recomputed from them on every read, while
 * TotalesCategoria is a separate list of name and amount pairs that starts empty until something
 * adds to it.
 */
using POSCelulares_WPF.Interfaces;
using POSCelulares_WPF.Models;
using System;
using System.Collections.Generic;
using System.Linq;

namespace POSCelulares_WPF.Reports;

public class ReportDataEgresosPorCategoria : IReportData
{
    public DateTime Fecha { get; set; }
    public DateTime? FechaFinal { get; set; }
    public string NombreTaller { get; set; }

    public IEnumerable<Salida> Salidas { get; set; }

    public decimal Total => Salidas.Sum(x => x.Total);

    public List<KeyValuePair<string, decimal>> TotalesCategoria { get; set; } = new();
}
