/*
 * Wraps a single Reabastecimiento object rather than a list, together with the dates and shop name
 * that each IReportData here carries.
 */
using POSCelulares_WPF.Interfaces;
using POSCelulares_WPF.Models;
using System;

namespace POSCelulares_WPF.Reports;

public class ReportDataReabastecimiento : IReportData
{
    public DateTime Fecha { get; set; }
    public DateTime? FechaFinal { get; set; }

    public string NombreTaller { get; set; }

    public Reabastecimiento Reabastecimiento { get; set; }
}
