/*
 * Tests the validation rules of Reabastecimiento, Salida and Venta one broken field at a time, and
 * that revalidating one property leaves other errors intact.
 */
using System.Collections.ObjectModel;
using POSCelulares_WPF.Models;
using Xunit;

namespace POSCelulares.Tests;

// Each case breaks one rule of a valid model; ValidateAllProperties must then report that property,
// and ValidateProperty must leave the errors of the other properties in place.
public class ValidatorTests
{
    [Theory]
    [InlineData(null)]
    [InlineData("sin artículos")]
    [InlineData("sin comprobante")]
    [InlineData("comprobante opcional")]
    public void Reabastecimiento_Rules(string broken)
    {
        // The baseline is valid: a receipt is required and given as a file URI, and one line adds
        // 3 units.
        var reabastecimiento = new Reabastecimiento { IsComprobanteRequired = true, RutaComprobante = "file:///C:/factura.pdf" };
        reabastecimiento.Detalles.Add(new ReabastecimientoDetalle { AddingQty = 3 });
        string property = null;
        switch (broken)
        {
            case "sin artículos": reabastecimiento.Detalles.Clear(); property = "Detalles"; break;
            case "sin comprobante": reabastecimiento.RutaComprobante = ""; property = "RutaComprobante"; break;
            // Without the shop's requirement no receipt is needed.
            case "comprobante opcional": reabastecimiento.IsComprobanteRequired = false; reabastecimiento.RutaComprobante = ""; break;
        }

        reabastecimiento.ValidateAllProperties();

        AssertOnlyError(reabastecimiento.Errors, property);
    }

    [Theory]
    [InlineData(null)]
    [InlineData("Descripcion")]
    [InlineData("Total")]
    public void Salida_Rules(string broken)
    {
        var salida = new Salida
        {
            Descripcion = broken == "Descripcion" ? "" : "Pago de luz",
            Total = broken == "Total" ? 0m : 350m
        };

        salida.ValidateAllProperties();

        AssertOnlyError(salida.Errors, broken);
    }

    [Theory]
    [InlineData(null)]
    [InlineData("ItemsCollection")]
    [InlineData("Descuento")]
    public void Venta_Rules(string broken)
    {
        var items = new ObservableCollection<VentaListItem>();
        if (broken != "ItemsCollection")
        {
            items.Add(new VentaListItem { Nombre = "Mica", Cantidad = 1, PrecioUnitario = 100m });
        }
        var venta = new Venta
        {
            Subtotal = 100m,
            Descuento = broken == "Descuento" ? 150m : 20m,
            ItemsCollection = items
        };

        venta.ValidateAllProperties();

        AssertOnlyError(venta.Errors, broken);
    }

    [Fact]
    public void ValidateProperty_KeepsTheErrorsOfTheOtherProperties()
    {
        var salida = new Salida { Descripcion = "", Total = 0m };
        salida.ValidateAllProperties();

        salida.Total = 350m;
        // Only Total is revalidated, so the Descripcion error from the full pass must remain.
        salida.ValidateProperty(nameof(Salida.Total));

        AssertOnlyError(salida.Errors, nameof(Salida.Descripcion));
    }

    private static void AssertOnlyError(System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<string>> errors, string property)
    {
        // A null property means the model must have no errors at all; otherwise the keys must be
        // exactly that one property.
        if (property == null)
        {
            Assert.Empty(errors);
        }
        else
        {
            Assert.Equal(new[] { property }, errors.Keys);
        }
    }
}
