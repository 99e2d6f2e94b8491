/*
 * Holds two lists for one report, FoliosPendientes and ArticulosPendientes, alongside the dates
 * and shop name that BaseReport uses for the file name and header.
 */
using POSCelulares_WPF.Interfaces;
using POSCelulares_WPF.Models;
using System;
using System.Collections.Generic;

namespace POSCelulares_WPF.Reports;

public class ReportDataPendientes : IReportData
{
    public DateTime Fecha { get; set; }
    public DateTime? FechaFinal { get; set; }
    public string NombreTaller { get; set; }

    public IEnumerable<FolioBitacora> FoliosPendientes { get; set; }
    public IEnumerable<Articulo> ArticulosPendientes { get; set; }
}
