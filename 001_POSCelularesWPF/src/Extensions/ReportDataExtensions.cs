/*
 * Reports whether report data spans more than one day: FechaFinal must be set and fall on another
 * date than Fecha.
 */
using POSCelulares_WPF.Interfaces;

namespace POSCelulares_WPF.Extensions
{
    public static class ReportDataExtensions
    {
        public static bool IsInterval(this IReportData reportData)
        {
            return reportData.FechaFinal?.Date != reportData.Fecha.Date && reportData.FechaFinal != null;
        }
    }
}
