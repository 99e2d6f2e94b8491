/*
 * Holds VentaArticulo records and the Articulo inventory side by side with the usual dates and
 * shop name. ReportDataPopularidadInventarioItem is a name and count pair seeded from its primary
 * constructor and left mutable.
 */
using POSCelulares_WPF.Interfaces;
using POSCelulares_WPF.Models;
using System;
using System.Collections.Generic;

namespace POSCelulares_WPF.Reports;

public class ReportDataPopularidadInventario : IReportData
{
    public DateTime Fecha { get; set; }
    public DateTime? FechaFinal { get; set; }
    public string NombreTaller { get; set; }

    public IEnumerable<VentaArticulo> Ventas { get; set; }
    public IEnumerable<Articulo> Inventario { get; set; }
}

public class ReportDataPopularidadInventarioItem(string name, int count)
{
    public string Name { get; set; } = name;
    public int Count { get; set; } = count;
}
