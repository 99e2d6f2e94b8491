/*
 * Checks the totals the report-data classes compute for income, expenses, inventory capital and
 * sales, plus the grouping the pending reports choose. The grouping lives in a private method, so
 * a helper calls it by reflection and rebuilds the groups with LINQ.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using MivoRio.Persistence.Common.Enums.dbo;
using POSCelulares_WPF.Models;
using POSCelulares_WPF.Reports;
using POSCelulares_WPF.Reports.Pdf;
using Xunit;

namespace POSCelulares.Tests;

// The reports' LoadReportData stamps the shop name from App (WPF), so it cannot run here; these
// tests go through the report-data classes the reports read once the Reportes screen fills them.
public class ReportsTests
{
    [Fact]
    public void EntradasSalidas_SplitIncomeByPaymentTypeAndExpensesByCategory()
    {
        var renta = new CategoriaSalida { Id = 1, Descripcion = "Renta" };
        var piezas = new CategoriaSalida { Id = 2, Descripcion = "Piezas" };
        var salidas = new List<Salida>
        {
            new Salida { Total = 1000m, Categoria = renta },
            new Salida { Total = 150m, Categoria = piezas },
            new Salida { Total = 50m, Categoria = piezas },
            new Salida { Total = 30m },
        };
        var data = new ReportDataEntradasSalidas
        {
            Entradas = new List<Entrada>
            {
                new Entrada { ModoPago = ModoPago.Apertura, Subtotal = 500m },
                new Entrada { ModoPago = ModoPago.EnEfectivo, Subtotal = 800m, Descuento = 50m },
                new Entrada { ModoPago = ModoPago.EnEfectivo, Subtotal = 200m },
                new Entrada { ModoPago = ModoPago.ACredito, Subtotal = 300m },
                new Entrada { ModoPago = ModoPago.SaldoCliente, Subtotal = 120m },
            },
            Salidas = salidas,
        };

        // Cash is 800 - 50 + 200 = 950, with the 500 opening left out; credit and balance sales
        // each get their own total.
        Assert.Equal(950m, data.EntradasEfectivoTotal);
        Assert.Equal(300m, data.EntradasCreditoTotal);
        Assert.Equal(120m, data.EntradasSaldoClienteTotal);
        Assert.Equal(1000m, data.GetTotalCategoria(1));
        Assert.Equal(200m, data.GetTotalCategoria(2));
        // Category 2 adds 150 + 50 = 200; the salida with no category counts as free, and the
        // expense total is 1000 + 200 + 30 = 1230.
        Assert.Equal(30m, data.SalidasLibresTotal);
        Assert.Equal(1230m, new ReportDataEgresosPorCategoria { Salidas = salidas }.Total);
    }

    [Fact]
    public void CapitalInventario_ValuesStockAtPricePerTypeAndInTotal()
    {
        var data = new ReportDataCapitalInventario
        {
            Inventario = new List<Articulo>
            {
                new Articulo { Tipo = "ACCESORIO", Precio = 150m, Existencias = 4 },
                new Articulo { Tipo = "accesorio", Precio = 20m, Existencias = 10 },
                new Articulo { Tipo = "REFACCION", Precio = 300m, Existencias = 1 },
                new Articulo { Tipo = "REFACCION", Precio = 999m, Existencias = 0 },
            },
        };

        // Type matching ignores case: 150 × 4 + 20 × 10 = 800 for accessories, 300 × 1 + 999 × 0 =
        // 300 for parts, 0 for a type with no items, 1100 in all.
        Assert.Equal(800m, data.GetTotalTipo("Accesorio"));
        Assert.Equal(300m, data.GetTotalTipo("REFACCION"));
        Assert.Equal(0m, data.GetTotalTipo("CELULAR"));
        Assert.Equal(1100m, data.CapitalTotal);
    }

    [Fact]
    public void VentasInventario_TotalsCostSoldAndProfitPerUnitSold()
    {
        var data = new ReportDataVentasInventario
        {
            Ventas = new List<VentaArticulo>
            {
                new VentaArticulo { EntradaId = 1, CantArticulo = 3, PrecioUni = 100m, CostoUni = 60m },
                new VentaArticulo { EntradaId = 1, CantArticulo = 1, PrecioUni = 250m, CostoUni = 200m },
                new VentaArticulo { EntradaId = 2, CantArticulo = 2, PrecioUni = 40m, CostoUni = 10m },
            },
        };

        // Cost 3 × 60 + 200 + 2 × 10 = 400, sold 300 + 250 + 80 = 630, profit 630 - 400 = 230.
        Assert.Equal(400m, data.TotalCosto);
        Assert.Equal(630m, data.TotalVendido);
        Assert.Equal(230m, data.TotalUtilidad);
    }

    [Fact]
    public void Reabastecimiento_DescribesTheRestockOrItsReversalForTheReportHeader()
    {
        var articulo = new Articulo { Barcode = "750100", Existencias = 2 };
        var reabastecimiento = new Reabastecimiento
        {
            RegistradoPor = new Usuario { Nombre = "ANA" },
            TotalCompra = 500m,
        };
        reabastecimiento.Detalles.Add(new ReabastecimientoDetalle { Articulo = articulo, AddingQty = 3 });
        reabastecimiento.Detalles.Add(new ReabastecimientoDetalle { Articulo = articulo, AddingQty = 2 });

        // Both lines hold the same article, yet the text says 2 artículos, so it counts lines; 3 +
        // 2 gives the 5 units.
        Assert.Equal("ANA reabasteció 2 artículos (5 existencias totales)", reabastecimiento.Descripcion);

        reabastecimiento.TotalCompra = -500m;
        foreach (var detalle in reabastecimiento.Detalles)
            detalle.AddingQty = -detalle.AddingQty;

        // With a negative purchase and negated quantities the verb changes to "revirtió" while the
        // unit count is still shown as 5.
        Assert.Equal("ANA revirtió 2 artículos (5 existencias totales)", reabastecimiento.Descripcion);
    }

    // The pending reports choose their grouping in the private CalculateFunctions (which throws for
    // an unknown "Agrupar por"), so it is called by name with the Pendientes screen's paths.
    private static string Grupos<T>(BaseReport report, string agruparPor, IEnumerable<T> items, Func<T, string> id)
    {
        report.GetParameter("Agrupar por").Value = agruparPor;
        var funcs = new object[2];
        // Invoke writes the method's output parameters back into the two-slot array: slot 0 is
        // cast to the grouping key and slot 1 to the sort key.
        report.GetType().GetMethod("CalculateFunctions", BindingFlags.Instance | BindingFlags.NonPublic)!.Invoke(report, funcs);
        // Sorting before GroupBy makes the groups come out in sort order, since GroupBy keeps
        // first-appearance order.
        return string.Join("; ", items.OrderBy((Func<T, string>)funcs[1]).GroupBy((Func<T, string>)funcs[0])
            .Select(g => g.Key + ": " + string.Join(",", g.Select(id))));
    }

    [Fact]
    public void Pendientes_ReportsGroupByTheScreensPaths()
    {
        var ana = new Tecnico { Id = 7, Nombre = "ANA" };
        var luis = new Tecnico { Id = 8, Nombre = "LUIS" };
        var folios = new[]
        {
            new FolioBitacora { Folio = 1, Tecnico = luis, Estatus = Estatus.Listo },
            new FolioBitacora { Folio = 2, Tecnico = ana, Estatus = Estatus.EnProceso },
            new FolioBitacora { Folio = 3, Tecnico = luis, Estatus = Estatus.EnProceso },
        };
        var articulos = new[]
        {
            new Articulo { Nombre = "MICA", Tipo = "REFACCION" },
            new Articulo { Nombre = "FUNDA", Tipo = "ACCESORIO" },
            new Articulo { Nombre = "PANTALLA", Tipo = "REFACCION" },
        };

        // Folios are grouped by the status label, by technician name (ANA before LUIS) and
        // articles by type, each group listing its ids.
        Assert.Equal("EN PROCESO: 2,3; LISTO: 1", Grupos(new ReportPendientesBitacoraPdf(), "Estado", folios, x => x.Folio.ToString()));
        Assert.Equal("ANA: 2; LUIS: 1,3", Grupos(new ReportPendientesBitacoraPdf(), "Tecnico.Nombre", folios, x => x.Folio.ToString()));
        Assert.Equal("ACCESORIO: FUNDA; REFACCION: MICA,PANTALLA", Grupos(new ReportPendientesInventarioPdf(), "Tipo", articulos, x => x.Nombre));
    }
}
