/*
 * Exercises in-memory rules for settings and clients: how TallerSettings stores switches and
 * serializes values, when a client's benefits count as active, when a folio may be charged on
 * credit or to the client's balance, and how the notes screen filters. Each test builds plain
 * model objects, sets one input and asserts on a computed property, so no database or running WPF
 * app is involved.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MivoRio.Persistence.Common.Enums.dbo;
using POSCelulares_WPF.Internal;
using POSCelulares_WPF.Models;
using POSCelulares_WPF.UserControls;
using Xunit;

namespace POSCelulares.Tests;

public class ConfigAndClientsTests
{
    [Theory]
    [InlineData(true, "1")]
    [InlineData(false, "0")]
    [InlineData(null, null)]
    public void TallerSettings_SwitchesAreStoredAsOneOrZero(bool? value, string stored)
    {
        var settings = new TallerSettings();
        // The key is seeded with "1" first, so the null row shows that writing null replaces an
        // existing value: both the stored string and the boolean read come back null.
        settings.WriteNew("LockCorteCaja", "1");

        settings.Write("LockCorteCaja", value);

        Assert.Equal(stored, settings.ReadString("LockCorteCaja"));
        Assert.Equal(value, settings.ReadBoolean("LockCorteCaja"));
    }

    [Fact]
    public void TallerSettings_SentToTheAccountAsTextOrJson()
    {
        var settings = new TallerSettings();
        settings.WriteNew("TextoPieNota", "Gracias por su compra");
        settings.WriteNew("MaxDaysHistorialCorteCaja", 7);
        settings.WriteNew("Lista", new List<int> { 1, 2 });
        settings.WriteNew(TallerSettings.LogoTaller, new byte[] { 1, 2, 3 });

        // Dump renders every value as text: the number 7 becomes "7", the list becomes JSON
        // "[1,2]" and the byte array becomes its Base64 text, while ReadAsSerialized returns the
        // plain string unquoted.
        var dump = settings.Dump();

        Assert.Equal("Gracias por su compra", settings.ReadAsSerialized("TextoPieNota"));
        Assert.Equal("7", dump["MaxDaysHistorialCorteCaja"]);
        Assert.Equal("[1,2]", dump["Lista"]);
        Assert.Equal("AQID", dump[TallerSettings.LogoTaller]);
    }

    [Theory]
    [InlineData(true, null, true)]
    [InlineData(true, 0, true)]
    [InlineData(true, -1, false)]
    [InlineData(false, 30, false)]
    public void Cliente_BeneficiosStayActiveThroughTheirExpiryDay(bool tieneBeneficios, int? diasParaExpirar, bool activos)
    {
        // Expiry is noon of today plus the offset: 0 lands later today and stays active, -1 is
        // yesterday noon and is inactive, a null date with benefits on counts as active, and
        // without benefits the 30-day date is still inactive.
        var cliente = new Cliente
        {
            TieneBeneficios = tieneBeneficios,
            FechaExpiracionBeneficios = diasParaExpirar == null ? null : DateTime.Today.AddDays(diasParaExpirar.Value).AddHours(12),
        };

        Assert.Equal(activos, cliente.TieneBeneficiosActivos);
    }

    [Theory]
    [InlineData(true, Estatus.Listo, true)]
    [InlineData(false, Estatus.Listo, false)]
    [InlineData(true, Estatus.EnProceso, false)]
    [InlineData(true, Estatus.EntregadoSinPago, false)]
    public void Folio_ChargedOnCreditOnlyWhenDeliverableToAClientWithCredit(bool tieneCredito, Estatus estatus, bool expected)
    {
        // Only Listo with a credit client passes; EnProceso and the already delivered
        // EntregadoSinPago are refused even when the client has credit.
        var folio = new FolioBitacora { Tecnico = new Tecnico { Id = 7, Nombre = "ANA" }, Cliente = new Cliente { Id = 3, TieneCredito = tieneCredito } };
        folio.Estatus = estatus;

        Assert.Equal(expected, folio.CanCobrarCredito);
    }

    [Theory]
    [InlineData(500, 1, true)]
    [InlineData(499.99, 1, false)]
    [InlineData(500, -1, false)]
    public void Folio_ChargedToTheBalanceOnlyWithActiveBeneficiosCoveringTheCobro(double saldo, int diasParaExpirar, bool expected)
    {
        // The amount left to charge is Precio 800 minus Anticipo 300 = 500, so a balance of 500
        // covers it and 499.99 does not; with expiry yesterday even 500 is refused.
        var cliente = new Cliente { Id = 3, TieneBeneficios = true, SaldoDisponible = (decimal)saldo, FechaExpiracionBeneficios = DateTime.Today.AddDays(diasParaExpirar) };
        var folio = new FolioBitacora { Tecnico = new Tecnico { Id = 7, Nombre = "ANA" }, Precio = 800M, Anticipo = 300M, Cliente = cliente };
        folio.Estatus = Estatus.Listo;

        Assert.Equal(expected, folio.CanCobrarSaldoCliente);
    }

    [Theory]
    [InlineData("", new[] { 1, 2, 3, 4 })]
    [InlineData("PANTALLA", new[] { 1 })]
    [InlineData("ana", new[] { 2 })]
    [InlineData("nadie", new int[0])]
    public void Notas_SearchMatchesTextOrAuthorIgnoringCase(string search, int[] expectedIds)
    {
        var ana = new Usuario { Id = "u1", Nombre = "Ana" };
        var luis = new Usuario { Id = "u2", Nombre = "Luis" };
        var viewModel = new NotasViewModel();
        viewModel.NotasCollection.Add(new Nota { Id = 1, Texto = "Pedir pantalla A10", Usuario = luis });
        viewModel.NotasCollection.Add(new Nota { Id = 2, Texto = "Cerrar temprano", Usuario = ana });
        viewModel.NotasCollection.Add(new Nota { Id = 3, Texto = "Llamar a proveedor", Usuario = luis });
        // Note 4 has no author, so the filter must cope with a null Usuario, and the empty search
        // still returns it.
        viewModel.NotasCollection.Add(new Nota { Id = 4, Texto = "Autor dado de baja", Usuario = null });

        // Setting SearchValue alone refreshes Notas: "ana" matches only Ana as author, "PANTALLA"
        // matches "pantalla" in a text despite case, and "nadie" matches nothing.
        viewModel.SearchValue = search;

        Assert.Equal(new SortedSet<int>(expectedIds), new SortedSet<int>(viewModel.Notas.Select(x => x.Id)));
    }
}
