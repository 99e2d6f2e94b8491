using System;
using System.Collections.Generic;
using System.Linq;
using POSCelulares_WPF.Internal;
using POSCelulares_WPF.Models;
using Xunit;

namespace POSCelulares.Tests;

public class FoundationTests
{
    [Fact]
    public void ValidatedModel_NotifiesChangeAndErrorsOnlyWhenTheValueChanges()
    {
        var articulo = new Articulo(useValidator: true) { Nombre = "FUNDA" };
        var changed = new List<string>();
        var errorsChanged = new List<string>();
        articulo.PropertyChanged += (_, e) => changed.Add(e.PropertyName);
        articulo.ErrorsChanged += (_, e) => errorsChanged.Add(e.PropertyName);

        articulo.Nombre = "";

        Assert.Equal(new[] { nameof(Articulo.Nombre), nameof(Articulo.HasErrors) }, changed.Take(2));
        Assert.Contains(nameof(Articulo.Nombre), errorsChanged);
        Assert.Equal(new[] { "El nombre no puede estar vacío." }, articulo.GetErrors(nameof(Articulo.Nombre)).Cast<string>());

        changed.Clear();
        errorsChanged.Clear();
        articulo.Nombre = "";

        Assert.Empty(changed);
        Assert.Empty(errorsChanged);
    }

    [Fact]
    public void FilterEngine_AcceptsOnlyWhatEveryNamedFilterAccepts()
    {
        var filtros = new FilterEngine<string>();
        var previews = new List<(FilterEngineAction, string)>();
        filtros.PreviewFilterChange += (_, e) => previews.Add((e.ActionPerformed, e.Key));

        Assert.True(filtros.Filter("SAMSUNG A10"));

        filtros.AddOrUpdate("Marca", x => x.StartsWith("SAMSUNG"), false);
        filtros.AddOrUpdate("Modelo", x => x.EndsWith("A10"), false);
        Assert.True(filtros.Filter("SAMSUNG A10"));
        Assert.False(filtros.Filter("SAMSUNG A20"));

        filtros.AddOrUpdate("Modelo", x => x.EndsWith("A20"), false);
        Assert.True(filtros.Filter("SAMSUNG A20"));

        filtros.Remove("Marca", false);
        Assert.True(filtros.Filter("MOTOROLA A20"));
        Assert.Equal(new[]
        {
            (FilterEngineAction.AddOrUpdate, "Marca"),
            (FilterEngineAction.AddOrUpdate, "Modelo"),
            (FilterEngineAction.AddOrUpdate, "Modelo"),
            (FilterEngineAction.Remove, "Marca"),
        }, previews);
    }

    [Theory]
    [InlineData(@"C:\Evidencias\folio 12.jpg", true, true)]
    [InlineData("https://example.com/folio12.jpg", false, true)]
    [InlineData("", false, true)]
    [InlineData(@"C:\Evidencias\folio 12.jpg", false, false)]
    public void ComprobanteUrl_AcceptsUrlsAndPickedFilesButNotRawPaths(string value, bool pickedFromDialog, bool valid)
    {
        var folio = new FolioBitacora { ComprobanteEgresoUrl = pickedFromDialog ? Misc.EncodeAsUrlPath(value) : value };

        folio.ValidateAllProperties();

        Assert.Equal(valid, !folio.Errors.ContainsKey(nameof(FolioBitacora.ComprobanteEgresoUrl)));
    }
}
