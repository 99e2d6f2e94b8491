/*
 * Tests for the sales view model and the sale record: a folio is priced by whether it was
 * delivered before, an article line follows edits to quantity and price within stock, and free
 * entries plus a discount give the subtotal, total, change and description. The last test checks
 * how the payment mode decides whether a sale counts in the cash count. Each test builds its own
 * view model, so no state is shared between them.
 */
using System;
using System.Collections.Generic;
using MivoRio.Persistence.Common.Enums.dbo;
using POSCelulares_WPF.Models;
using POSCelulares_WPF.UserControls;
using Xunit;

namespace POSCelulares.Tests;

public class VentasTests
{
    // A folio delivered before comes back through garantía.
    private static FolioBitacora FolioListo(DateTime? fechaEntregado) => new FolioBitacora
    {
        Folio = 1024,
        Servicio = "cambio de pantalla",
        Marca = "samsung",
        Modelo = "a10",
        Estatus = fechaEntregado == null ? Estatus.Listo : Estatus.ListoGarantia,
        Precio = 800m,
        Anticipo = 300m,
        FechaEntregado = fechaEntregado,
    };

    /// <summary>
    /// The first delivery charges the price less the advance (800 − 300 = 500); a folio delivered
    /// before is charged 0.
    /// </summary>
    [Theory]
    [InlineData(false, 500)]
    [InlineData(true, 0)]
    public void AddFolioBitacora_ChargesTheBalanceOnlyOnTheFirstDelivery(bool entregadoAntes, int precioEsperado)
    {
        var viewModel = new VentasViewModel();

        viewModel.AddFolioBitacora(FolioListo(entregadoAntes ? new DateTime(2024, 5, 1) : null));

        VentaListItem linea = Assert.Single(viewModel.Items);
        Assert.Equal(VentaItemKind.FolioBitacora, linea.Kind);
        Assert.Equal(1024, linea.ItemId);
        Assert.Equal(precioEsperado, linea.PrecioUnitario);
        Assert.Equal(precioEsperado, viewModel.SubtotalVenta);
    }

    [Fact]
    public void ArticuloLine_TotalsFollowTheEditedQuantityAndPriceWithinStock()
    {
        var viewModel = new VentasViewModel();
        var articulo = new Articulo { Existencias = 3, Precio = 100m, Cantidad = 1 };
        viewModel.Items.Add(new VentaListItem { Cantidad = 1, PrecioUnitario = 100m, Item = articulo });

        articulo.Cantidad = 2;
        articulo.Precio = 90m;
        // A quantity of 4 is over the stock of 3, so the test expects it to stay at 2.
        articulo.Cantidad = 4;

        Assert.Equal(2, articulo.Cantidad);
        // Two units at the edited price of 90 give 180.
        Assert.Equal(180m, viewModel.TotalArticulosInventario);
        Assert.Equal(180m, viewModel.SubtotalVenta);
    }

    [Fact]
    public void EntradaLibreAndDescuento_GiveSubtotalAndTotal()
    {
        var viewModel = new VentasViewModel();
        var cambiados = new List<string>();
        // Event names are recorded so the test can check that changing the discount refreshes
        // TotalVenta.
        viewModel.PropertyChanged += (_, e) => cambiados.Add(e.PropertyName);

        viewModel.AddEntradaLibre(new Entrada { IsValidatorActive = false, Descripcion = "INSTALACIÓN", Subtotal = 150m });
        viewModel.AddFolioBitacora(FolioListo(null));
        viewModel.Descuento = 50m;
        // The subtotal is 150 + 500 = 650, and the 50 discount makes it 600; paying 700 leaves 100
        // in change.
        var venta = new Venta { Subtotal = viewModel.SubtotalVenta, Descuento = viewModel.Descuento, ItemsCollection = viewModel.Items, Pagado = 700m };
        venta.GenerateDescripcion();

        Assert.Equal("INSTALACIÓN", viewModel.Items[0].Nombre);
        Assert.Equal(150m, viewModel.TotalLibres);
        Assert.Equal(650m, viewModel.SubtotalVenta);
        Assert.Equal(600m, viewModel.TotalVenta);
        Assert.Contains(nameof(VentasViewModel.TotalVenta), cambiados);
        Assert.Equal(ModoPago.EnEfectivo, venta.ModoPago);
        Assert.Equal(600m, venta.Total);
        Assert.Equal(100m, venta.Cambio);
        // The expected description joins the lines in the order they were added, with the folio
        // part in upper case.
        Assert.Equal("INSTALACIÓN, PAGO DE CAMBIO DE PANTALLA SAMSUNG A10 (FOLIO: 1024)", venta.Descripcion);
    }

    [Theory]
    [InlineData(ModoPago.EnEfectivo, true, "Efectivo")]
    [InlineData(ModoPago.ACredito, false, "Crédito")]
    [InlineData(ModoPago.SaldoCliente, false, "Saldo del cliente")]
    public void Venta_ModoPagoDecidesWhetherTheCashCountIncludesIt(ModoPago modoPago, bool contable, string texto)
    {
        var venta = new Venta { ModoPago = modoPago };

        // Of the three modes tested, only cash counts in the cash count.
        Assert.Equal(contable, venta.IsContableEnCorte);
        Assert.Equal(texto, venta.ModoPagoString);
    }
}
