/*
 * Holds what a report over FolioBitacora records needs: a start date, an optional end date, the
 * shop name that LoadReportData fills, and the folios.
 */
using POSCelulares_WPF.Interfaces;
using POSCelulares_WPF.Models;
using System;
using System.Collections.Generic;

namespace POSCelulares_WPF.Reports;

public class ReportDataBitacora : IReportData
{
    public DateTime Fecha { get; set; }
    public DateTime? FechaFinal { get; set; }
    public string NombreTaller { get; set; }

    public IEnumerable<FolioBitacora> Folios { get; set; }
}
