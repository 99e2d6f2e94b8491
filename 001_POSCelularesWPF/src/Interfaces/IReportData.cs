/*
 * Report header data: a start date, an optional end date and NombreTaller.
 */
using System;

namespace POSCelulares_WPF.Interfaces
{
    public interface IReportData
    {
        DateTime Fecha { get; set; }
        DateTime? FechaFinal { get; set; }
        string NombreTaller { get; set; }
    }
}
