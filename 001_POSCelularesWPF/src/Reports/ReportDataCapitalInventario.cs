/*
 * Values the stock on hand. Each Articulo counts as Precio times Existencias, summed either for
 * one Tipo or across the whole inventory.
 */
using POSCelulares_WPF.Interfaces;
using POSCelulares_WPF.Models;
using System;
using System.Collections.Generic;
using System.Linq;

namespace POSCelulares_WPF.Reports;

public class ReportDataCapitalInventario : IReportData
{
    public DateTime Fecha { get; set; }
    public DateTime? FechaFinal { get; set; }
    public string NombreTaller { get; set; }

    public IEnumerable<Articulo> Inventario { get; set; }

    public decimal GetTotalTipo(string tipo)
    {
        // Tipo is matched ignoring case, so "A" and "a" both count, and an Articulo with 3 units
        // at a Precio of 50 adds 150.
        var _retVal = Inventario.Where(x => x.Tipo.Equals(tipo, StringComparison.OrdinalIgnoreCase))
            .Sum(x => x.Precio * x.Existencias);

        return _retVal;
    }

    public decimal CapitalTotal => Inventario.Sum(x => x.Precio * x.Existencias);
}
