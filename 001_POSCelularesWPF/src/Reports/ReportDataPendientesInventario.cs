/*
 * Report data with only Articulo records. Its dates name the exported file, and LoadReportData
 * fills NombreTaller from App.Current.TallerInfo.
 */
using POSCelulares_WPF.Interfaces;
using POSCelulares_WPF.Models;
using System;
using System.Collections.Generic;

namespace POSCelulares_WPF.Reports;

public class ReportDataPendientesInventario : IReportData
{
    public DateTime Fecha { get; set; }
    public DateTime? FechaFinal { get; set; }
    public string NombreTaller { get; set; }

    public IEnumerable<Articulo> Articulos { get; set; }
}
