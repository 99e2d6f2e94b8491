/*
 * Derives cost, sales and profit from VentaArticulo lines, each recomputed per read. A line of 2
 * units at cost 30 and price 50 adds 60 to TotalCosto, 100 to TotalVendido and 40 to
 * TotalUtilidad.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using POSCelulares_WPF.Interfaces;
using POSCelulares_WPF.Models;

namespace POSCelulares_WPF.Reports;

public class ReportDataVentasInventario : IReportData
{
    public DateTime Fecha { get; set; }
    public DateTime? FechaFinal { get; set; }
    public string NombreTaller { get; set; }

    public IEnumerable<VentaArticulo> Ventas { get; set; }
    public decimal TotalCosto => Ventas.Sum(x => x.CostoUni * x.CantArticulo);
    public decimal TotalVendido => Ventas.Sum(x => x.PrecioUni * x.CantArticulo);

    public decimal TotalUtilidad => TotalVendido - TotalCosto;
}
