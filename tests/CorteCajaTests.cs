/*
 * Checks the cash-cut arithmetic of CorteCajaViewModel and which entries may be deleted. Totales
 * is read straight after filling Entradas and Salidas, so the totals follow the collections
 * without any explicit recalculation call.
 */
using System.Collections.Generic;
using MivoRio.Persistence.Common.Enums.dbo;
using POSCelulares_WPF.Models;
using POSCelulares_WPF.UserControls;
using Xunit;

namespace POSCelulares.Tests;

public class CorteCajaTests
{
    [Fact]
    public void Totales_CountOpeningAndCashOnlyInTheDrawer()
    {
        var vm = new CorteCajaViewModel();
        vm.Entradas.Add(new Entrada { ModoPago = ModoPago.Apertura, Subtotal = 500m });
        vm.Entradas.Add(new Entrada { ModoPago = ModoPago.EnEfectivo, Subtotal = 2000m, Descuento = 100m });
        vm.Entradas.Add(new Entrada { ModoPago = ModoPago.ACredito, Subtotal = 300m });
        vm.Entradas.Add(new Entrada { ModoPago = ModoPago.SaldoCliente, Subtotal = 200m });
        vm.Salidas.Add(new Salida { Descripcion = "Renta", Total = 250m });

        Assert.Equal(500m, vm.Totales.AperturaDeCaja);
        // The opening is not income; credit and client-balance sales are, but not cash.
        Assert.Equal(2400m, vm.Totales.EntradasTotal);
        Assert.Equal(250m, vm.Totales.SalidasTotal);
        // Drawer cash is the 500 opening plus cash sales 2000 - 100 = 1900, minus the 250 expense:
        // 2150; credit and balance sales stay out.
        Assert.Equal(2150m, vm.Totales.CorteEfectivoTotal);
    }

    [Theory]
    [InlineData(ModoPago.Apertura, "Apertura de caja", false, true)]
    [InlineData(ModoPago.EnEfectivo, "LIBRE", false, true)]
    [InlineData(ModoPago.EnEfectivo, "venta", true, true)]
    [InlineData(ModoPago.EnEfectivo, "venta", false, false)]
    public void CanDelete_OnlyOpeningsFreeEntriesAndArticleSales(ModoPago modoPago, string tag, bool conArticulo, bool expected)
    {
        // Deletable are openings, entries tagged "LIBRE" and lines carrying an article; a "venta"
        // line without an article is not.
        var detalle = new EntradaDetalle { Tag = tag, Articulo = conArticulo ? new Articulo { Barcode = "750100" } : null };
        var entrada = new Entrada { ModoPago = modoPago, Detalles = new List<EntradaDetalle> { detalle } };

        Assert.Equal(expected, entrada.CanDelete);
    }
}
