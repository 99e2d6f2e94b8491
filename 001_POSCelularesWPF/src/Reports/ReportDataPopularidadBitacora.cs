/*
 * Carries FolioBitacora records for a report, plus ReportDataPopularidadBitacoraItem, a name and
 * count pair that is set from primary constructor arguments and can still be changed afterwards.
 */
using POSCelulares_WPF.Interfaces;
using POSCelulares_WPF.Models;
using System;
using System.Collections.Generic;

namespace POSCelulares_WPF.Reports;

public class ReportDataPopularidadBitacora : IReportData
{
    public DateTime Fecha { get; set; }
    public DateTime? FechaFinal { get; set; }
    public string NombreTaller { get; set; }

    public IEnumerable<FolioBitacora> Folios { get; set; }
}

public class ReportDataPopularidadBitacoraItem(string name, int count)
{
    public string Name { get; set; } = name;
    public int Count { get; set; } = count;
}
