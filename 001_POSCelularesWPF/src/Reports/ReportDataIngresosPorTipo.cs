/*
 * Holds report income as three stored amounts that are not computed from Entradas here.
 * IngresosTotal adds IngresosInventario, IngresosBitacora and IngresosLibre on each read, so 100,
 * 40 and 10 give 150.
 */
using POSCelulares_WPF.Interfaces;
using POSCelulares_WPF.Models;
using System;
using System.Collections.Generic;

namespace POSCelulares_WPF.Reports;

public class ReportDataIngresosPorTipo : IReportData
{
    public DateTime Fecha { get; set; }
    public DateTime? FechaFinal { get; set; }
    public string NombreTaller { get; set; }

    public IEnumerable<Entrada> Entradas { get; set; }

    public decimal IngresosInventario { get; set; }
    public decimal IngresosBitacora { get; set; }
    public decimal IngresosLibre { get; set; }

    public decimal IngresosTotal => IngresosInventario + IngresosBitacora + IngresosLibre;
}
