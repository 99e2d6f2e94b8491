using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Microsoft.Data.Sqlite;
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

        var dump = settings.Dump();

        Assert.Equal("Gracias por su compra", settings.ReadAsSerialized("TextoPieNota"));
        Assert.Equal("7", dump["MaxDaysHistorialCorteCaja"]);
        Assert.Equal("[1,2]", dump["Lista"]);
    }

    [Fact]
    public void TallerSettings_LocalDefaultsFillOnlyMissingPrinterSettings()
    {
        // Its own in-memory database: the app's connection is shared and reads the shop from App.
        using var connection = new SqliteConnection("Data Source=:memory:");
        connection.Open();
        connection.CreateFunction("TallerIdActual", () => 5L);
        var schema = (string)typeof(SQLiteHelper).GetField("SchemaSql", BindingFlags.NonPublic | BindingFlags.Static)!.GetRawConstantValue();
        Execute(connection, schema);
        Execute(connection, "INSERT INTO Settings (Clave, TallerId, Valor) VALUES ('PrinterCupones', 5, 'EPSON TM-T20')");

        Execute(connection, SQLiteHelper.GetDefaultTallerSettingsSqlCmd());
        Execute(connection, SQLiteHelper.GetDefaultTallerSettingsSqlCmd());

        Assert.Equal("EPSON TM-T20", Read(connection, "PrinterCupones"));
        Assert.Equal("Predeterminada de Windows", Read(connection, "PrinterNotasBitacora"));
        Assert.Equal("80mm", Read(connection, "FormatoNotasBitacora"));
        Assert.Equal("58mm", Read(connection, "FormatoBarcode"));
        using var count = connection.CreateCommand();
        count.CommandText = "SELECT COUNT(*) FROM Settings WHERE TallerId = 5";
        Assert.Equal(10L, count.ExecuteScalar());
    }

    private static void Execute(SqliteConnection connection, string sql)
    {
        using var command = connection.CreateCommand();
        command.CommandText = sql;
        command.ExecuteNonQuery();
    }

    private static string Read(SqliteConnection connection, string clave)
    {
        using var command = connection.CreateCommand();
        command.CommandText = "SELECT Valor FROM Settings WHERE TallerId = 5 AND Clave = @Clave";
        command.Parameters.AddWithValue("@Clave", clave);
        return (string)command.ExecuteScalar();
    }

    [Theory]
    [InlineData(true, null, true)]
    [InlineData(true, 0, true)]
    [InlineData(true, -1, false)]
    [InlineData(false, 30, false)]
    public void Cliente_BeneficiosStayActiveThroughTheirExpiryDay(bool tieneBeneficios, int? diasParaExpirar, bool activos)
    {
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
        viewModel.NotasCollection.Add(new Nota { Id = 4, Texto = "Autor dado de baja", Usuario = null });

        viewModel.SearchValue = search;

        Assert.Equal(new SortedSet<int>(expectedIds), new SortedSet<int>(viewModel.Notas.Select(x => x.Id)));
    }

    [Theory]
    [InlineData(Estatus.EnProceso, true)]
    [InlineData(Estatus.Garantia, true)]
    [InlineData(Estatus.Listo, false)]
    [InlineData(Estatus.NoQuedo, false)]
    [InlineData(Estatus.EntregadoListo, false)]
    public void Pendientes_ListFoliosStillInTheWorkshop(Estatus estatus, bool pendiente)
    {
        var folio = new FolioBitacora { Tecnico = new Tecnico { Id = 7, Nombre = "ANA" } };
        folio.Estatus = estatus;

        Assert.Equal(pendiente, folio.IsPendiente);
    }
}
