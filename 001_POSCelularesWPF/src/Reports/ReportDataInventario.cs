/*
 * Holds the report dates, the shop name set during LoadReportData, and the Articulo list that the
 * inventory report reads.
 */
using POSCelulares_WPF.Interfaces;
using POSCelulares_WPF.Models;
using System;
using System.Collections.Generic;

namespace POSCelulares_WPF.Reports;

public class ReportDataInventario : IReportData
{
    public DateTime Fecha { get; set; }
    public DateTime? FechaFinal { get; set; }
    public string NombreTaller { get; set; }

    public IEnumerable<Articulo> Inventario { get; set; }
}
