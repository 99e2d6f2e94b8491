/*
 * Computes a cash-register closing from Entrada and Salida records. Each total is a LINQ sum that
 * is recomputed on every read and filtered by payment flags or by category.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using POSCelulares_WPF.Interfaces;
using POSCelulares_WPF.Models;

namespace POSCelulares_WPF.Reports;

public class ReportDataEntradasSalidas : IReportData
{
    public DateTime Fecha { get; set; }
    public DateTime? FechaFinal { get; set; }
    public string NombreTaller { get; set; }

    public IEnumerable<Entrada> Entradas { get; set; }
    public IEnumerable<Salida> Salidas { get; set; }

    public decimal AperturaDeCaja => Entradas.Where(x => x.IsAperturaDeCaja).Sum(x => x.Total);

    public decimal EntradasCreditoTotal => Entradas.Where(x => x.PagadoACredito).Sum(x => x.Total);

    public decimal EntradasSaldoClienteTotal => Entradas.Where(x => x.PagadoConSaldoCliente).Sum(x => x.Total);

    public decimal EntradasEfectivoTotal => Entradas.Where(x => x.PagadoEnEfectivo).Sum(x => x.Total);

    /// <summary>
    /// Leaves out the opening entries, so EntradasTotal plus AperturaDeCaja adds up every Entrada.
    /// </summary>
    public decimal EntradasTotal => Entradas.Where(x => !x.IsAperturaDeCaja).Sum(x => x.Total);

    public decimal SalidasTotal => Salidas.Sum(x => x.Total);

    public decimal SalidasLibresTotal => Salidas.Where(x => x.Categoria == null).Sum(x => x.Total);

    /// <summary>
    /// Among entries, only the opening amount and cash entries count, while every Salida is
    /// subtracted. With 500 opening, 1200 in cash and 300 out, the result is 1400, and credit or
    /// client-balance entries change nothing.
    /// </summary>
    public decimal CorteEfectivoTotal => AperturaDeCaja + EntradasEfectivoTotal - SalidasTotal;

    public decimal GetTotalCategoria(int categoriaId)
    {
        // Matches on CategoriaId rather than on the Categoria object, and an id with no Salidas
        // yields 0.
        return Salidas.Where(x => x.CategoriaId == categoriaId).Sum(x => x.Total);
    }
}
