/*
 * Tests Articulo and restock models: the low-stock flag, edit rollback, the last stock-check
 * message, equality in hashed collections, restock totals with change notification, and the
 * validator rules, including the cart limit.
 */
using System;
using System.Collections.Generic;
using POSCelulares_WPF.Models;
using Xunit;

namespace POSCelulares.Tests;

public class InventarioTests
{
    /// <summary>
    /// Returns a fresh article that passes every rule, so each test breaks exactly one field.
    /// </summary>
    private static Articulo ValidArticulo() => new Articulo
    {
        Id = 1,
        Barcode = "ABC123",
        Tipo = "ACCESORIO",
        Nombre = "FUNDA",
        Marca = "SAMSUNG",
        Modelo = "A10",
        Color = "NEGRO",
        PrecioCompra = 50m,
        Precio = 100m,
        Existencias = 5,
        ExistenciasMin = 2,
    };

    [Theory]
    [InlineData(5, 2, false)]
    [InlineData(1, 2, true)]
    [InlineData(0, 0, true)]
    public void ExistenciasDebajoMin_WhenBelowMinimumOrOutOfStock(int existencias, int minimo, bool expected)
    {
        // 1 below a minimum of 2 is low; 0 with minimum 0 is flagged too, since out of stock
        // counts even when not below the minimum.
        var articulo = new Articulo { Existencias = existencias, ExistenciasMin = minimo };

        Assert.Equal(expected, articulo.ExistenciasDebajoMin);
    }

    [Fact]
    public void CancelEdit_RestoresTheValuesFromBeginEdit()
    {
        var articulo = ValidArticulo();

        articulo.BeginEdit();
        articulo.Nombre = "cargador";
        articulo.Precio = 1m;
        articulo.Existencias = 40;
        // CancelEdit must restore every field changed since BeginEdit, and NombreCompleto must
        // follow the restored fields.
        articulo.CancelEdit();

        Assert.Equal("FUNDA", articulo.Nombre);
        Assert.Equal(100m, articulo.Precio);
        Assert.Equal(5, articulo.Existencias);
        Assert.Equal("FUNDA SAMSUNG A10 (NEGRO)", articulo.NombreCompleto);
    }

    [Theory]
    [InlineData(false, "No se han verificado las existencias")]
    [InlineData(true, "Última vez verificado hoy por Ana")]
    public void LastExistenciasCheckMessage_NamesTheUserOnlyWhenItIsLoaded(bool usuarioCargado, string expected)
    {
        var articulo = ValidArticulo();
        articulo.LastExistenciasCheck = DateTime.Today;
        // Only the id is set; without the loaded Usuario the message falls back to "not verified".
        // StartsWith leaves room for text after the name.
        articulo.LastExistenciasCheckedById = "u1";
        if (usuarioCargado)
        {
            articulo.LastExistenciasCheckedBy = new Usuario { Id = "u1", Nombre = "Ana" };
        }

        Assert.StartsWith(expected, articulo.LastExistenciasCheckMessage);
    }

    [Theory]
    [InlineData("ABC123", "CARGADOR")]
    [InlineData("XYZ789", "funda")]
    public void EqualArticulos_AreFoundInHashedCollections(string barcode, string nombre)
    {
        // Each row changes Id plus either the barcode or the name, and the copy must still be
        // equal and found in a HashSet, so Equals and GetHashCode must agree and Id alone does not
        // decide them.
        var otro = ValidArticulo();
        otro.Id = 2;
        otro.Barcode = barcode;
        otro.Nombre = nombre;

        Assert.True(otro.Equals(ValidArticulo()));
        Assert.Contains(otro, new HashSet<Articulo> { ValidArticulo() });
    }

    [Fact]
    public void Reabastecimiento_TotalsFollowTheDetailLinesAndTheirQuantities()
    {
        var reabastecimiento = new Reabastecimiento();
        var changed = new List<string>();
        reabastecimiento.PropertyChanged += (_, e) => changed.Add(e.PropertyName);
        var linea = new ReabastecimientoDetalle { Articulo = ValidArticulo(), AddingQty = 3 };

        reabastecimiento.Detalles.Add(linea);
        reabastecimiento.Detalles.Add(new ReabastecimientoDetalle { Articulo = ValidArticulo(), AddingQty = 2 });
        Assert.Equal(5, reabastecimiento.TotalAddingExistencias);
        changed.Clear();
        // Totals go from 3 + 2 = 5 to 10 + 2 = 12; the line's new stock is 5 on hand + 10 = 15,
        // and the parent must raise TotalAddingExistencias when a child quantity changes.
        linea.AddingQty = 10;

        Assert.Equal(12, reabastecimiento.TotalAddingExistencias);
        Assert.Equal(15, linea.NewExistenciasQty);
        Assert.Equal("Tendrá 15 existencias", linea.NewExistenciasDescription);
        Assert.Contains(nameof(Reabastecimiento.TotalAddingExistencias), changed);
    }

    [Theory]
    [InlineData(nameof(Articulo.Barcode), "ABC-123")]
    [InlineData(nameof(Articulo.Barcode), "123456789012345")]
    [InlineData(nameof(Articulo.Barcode), "")]
    [InlineData(nameof(Articulo.Tipo), "")]
    [InlineData(nameof(Articulo.Tipo), "T123456789T123456789T123456789T123456789T123456789T123456789X")]
    [InlineData(nameof(Articulo.Nombre), "")]
    [InlineData(nameof(Articulo.Marca), "")]
    [InlineData(nameof(Articulo.Modelo), "")]
    [InlineData(nameof(Articulo.Color), "")]
    [InlineData(nameof(Articulo.Precio), -1)]
    [InlineData(nameof(Articulo.Existencias), -1)]
    [InlineData(nameof(Articulo.ExistenciasMin), -1)]
    [InlineData(nameof(Articulo.ImageUrl), "no es una url")]
    public void ArticuloValidator_RejectsEachBrokenField(string property, object value)
    {
        var articulo = ValidArticulo();
        var prop = typeof(Articulo).GetProperty(property)!;
        // Convert.ChangeType turns the inline -1 into the property's type, such as decimal for
        // Precio. The Tipo value has 61 characters, and the barcode rows test a hyphen, 15 digits
        // and empty.
        prop.SetValue(articulo, Convert.ChangeType(value, prop.PropertyType));

        articulo.ValidateAllProperties();

        // Exactly one key is expected, so breaking one field must not report errors on the others.
        Assert.Equal(new[] { property }, articulo.Errors.Keys);
    }

    [Fact]
    public void ArticuloValidator_LimitsTheCartQuantityToTheStockOnlyForCartItems()
    {
        var articulo = ValidArticulo();
        articulo.Existencias = 1;
        articulo.Cantidad = 1;
        // Cantidad 1 now exceeds the stock of 0, yet only a cart item is held to it.
        articulo.Existencias = 0;

        articulo.ValidateAllProperties();
        Assert.False(articulo.HasErrors);

        articulo.IsShoppingCartItem = true;
        articulo.ValidateAllProperties();
        Assert.Equal(new[] { nameof(Articulo.Cantidad) }, articulo.Errors.Keys);
    }
}
