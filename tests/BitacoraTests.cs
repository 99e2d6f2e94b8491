/*
 * Tests the repair-log view model and its folio model: the status filter items against the enum's
 * friendly labels, the link between a folio's technician and its status, the next statuses offered
 * for the selected folio, and which folios can be delivered. It also tests that CancelEdit rolls
 * back an edited field and that the validator files each message under the right property.
 * ValidFolio builds a folio that passes validation, and each invalid case changes one field of it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MivoRio.Persistence.Common.Enums.dbo;
using MivoRio.POSCelulares.Common.Extensions;
using POSCelulares_WPF.Models;
using POSCelulares_WPF.UserControls;
using Xunit;

namespace POSCelulares.Tests;

public class BitacoraTests
{
    [Fact]
    public void FiltroEstatusItems_ListsEveryWorkflowStatusWithItsLabel()
    {
        var expected = new Dictionary<Estatus, string>();
        foreach (Estatus estatus in Enum.GetValues(typeof(Estatus)))
        {
            // A status whose label call throws ArgumentException is left out, so the view model
            // must list exactly the statuses that have a label.
            try { expected[estatus] = estatus.ToFriendlyBitacoraString(); }
            catch (ArgumentException) { }
        }

        var items = new BitacoraViewModel().FiltroEstatusItems;

        // Both sides are ordered by key, so the view model may hold its items in any order; each
        // key and label pair must match.
        Assert.Equal(expected.OrderBy(x => x.Key), items.OrderBy(x => x.Key));
    }

    [Fact]
    public void Tecnico_AssigningStartsTheWorkAndUnassignedStatusDropsTheTecnico()
    {
        var folio = new FolioBitacora();

        // Assigning a technician to a new folio must move it to EnProceso.
        folio.Tecnico = new Tecnico { Id = 7, Nombre = "ANA" };
        Assert.Equal(Estatus.EnProceso, folio.Estatus);

        folio.Estatus = Estatus.PendienteDeAsignar;
        // Assert.Same requires the shared SinAsignar instance, not an equal copy, and TecnicoId
        // must follow it.
        Assert.Same(Tecnico.SinAsignar, folio.Tecnico);
        Assert.Equal(Tecnico.SinAsignar.Id, folio.TecnicoId);
    }

    [Theory]
    [InlineData(Estatus.EnProceso, new[] { "LISTO", "NO QUEDÓ" })]
    [InlineData(Estatus.Listo, new[] { "EN PROCESO" })]
    public void SelectedFolioBitacoraNextValidEstatuses_OffersTheWorkflowStepsButNotDelivery(Estatus estatus, string[] expected)
    {
        var viewModel = new BitacoraViewModel();
        // With no folio selected the list is null, not empty.
        Assert.Null(viewModel.SelectedFolioBitacoraNextValidEstatuses);

        viewModel.SelectedFolioBitacora = new FolioBitacora { Estatus = estatus };

        // The expected arrays are the full lists, so any extra status offered, such as a delivery
        // step, fails the test.
        Assert.Equal(expected, viewModel.SelectedFolioBitacoraNextValidEstatuses);
    }

    [Theory]
    [InlineData(Estatus.Garantia, false)]
    [InlineData(Estatus.Listo, true)]
    [InlineData(Estatus.EntregadoListo, false)]
    public void IsEntregable_OnlyCompletedFoliosNotYetDelivered(Estatus estatus, bool expected)
    {
        // The technician is set before the status because assigning it sets EnProceso, which would
        // overwrite the status under test.
        var folio = new FolioBitacora { Tecnico = new Tecnico { Id = 7, Nombre = "ANA" } };
        folio.Estatus = estatus;

        // Of these cases only Listo gives true: Garantia has not been completed and EntregadoListo
        // has already been delivered.
        Assert.Equal(expected, folio.IsEntregable);
    }

    /// <summary>
    /// A folio that passes every rule: the 300.00 advance is below the 800.00 price, the IMEI has
    /// the maximum of 15 digits, and the phone starts with '+' and a country code.
    /// </summary>
    private static FolioBitacora ValidFolio() => new FolioBitacora
    {
        Tipo = "CELULAR",
        Marca = "SAMSUNG",
        Modelo = "A10",
        Servicio = "PANTALLA",
        Color = "NEGRO",
        Tecnico = new Tecnico { Id = 7, Nombre = "ANA" },
        IMEI = "123456789012345",
        TelCliente = "+52-5512345678",
        EmailCliente = "ana@example.com",
        NombreCliente = "ANA LOPEZ",
        Precio = 800.00M,
        Anticipo = 300.00M,
    };

    [Theory]
    [InlineData(nameof(FolioBitacora.TelCliente2), "5511112222", "5599998888")]
    [InlineData(nameof(FolioBitacora.NotasInternas), "Cliente frecuente", "Cobrar doble")]
    [InlineData(nameof(FolioBitacora.ComprobanteIngresoUrl), "https://example.com/in.pdf", "https://example.com/otro.pdf")]
    [InlineData(nameof(FolioBitacora.ComprobanteEgresoUrl), "https://example.com/eg.pdf", "https://example.com/otro.pdf")]
    [InlineData(nameof(FolioBitacora.ComprobanteFirmadoUrl), "https://example.com/fi.pdf", "https://example.com/otro.pdf")]
    public void CancelEdit_RestoresTheEditedField(string property, string before, string edited)
    {
        var folio = ValidFolio();
        var prop = typeof(FolioBitacora).GetProperty(property)!;
        // The before value is set ahead of BeginEdit so that it is the value CancelEdit must
        // restore.
        prop.SetValue(folio, before);

        folio.BeginEdit();
        prop.SetValue(folio, edited);
        folio.CancelEdit();

        // Reflection lets one test cover five string properties by name.
        Assert.Equal(before, prop.GetValue(folio));
    }

    /// <summary>
    /// Each entry gives the error key, the change that breaks one rule, and the expected message.
    /// An empty IMEI is filed under "SN", not "IMEI". 900.00 exceeds the 800.00 price, 16 digits is
    /// one more than the 15 allowed, and the phone fails without its leading '+'.
    /// </summary>
    public static TheoryData<string, Action<FolioBitacora>, string> InvalidFolios => new()
    {
        { "Tipo", f => f.Tipo = "", "El tipo no puede estar vacío." },
        { "Marca", f => f.Marca = "", "La marca no puede estar vacía." },
        { "Modelo", f => f.Modelo = "", "El modelo no puede estar vacío." },
        { "Servicio", f => f.Servicio = "", "El servicio no puede estar vacío." },
        { "Color", f => f.Color = "", "El color no puede estar vacío." },
        { "Tecnico", f => f.Tecnico = null, "El Técnico asignado no puede estar vacío." },
        { "SN", f => f.IMEI = "", "Debes ingresar el IMEI y/o el número de serie (SN)." },
        { "IMEI", f => f.IMEI = "12345A", "El IMEI solo acepta caracteres numéricos." },
        { "IMEI", f => f.IMEI = "1234567890123456", "El IMEI no puede tener más de 15 caracteres." },
        { "TelCliente", f => f.TelCliente = "52-5512345678", "El teléfono ingresado no tiene el formato correcto." },
        { "EmailCliente", f => f.EmailCliente = "ana", "El email ingresado no tiene el formato correcto." },
        { "NombreCliente", f => f.NombreCliente = "", "El nombre del cliente no puede estar vacío." },
        { "NombreCliente", f => f.NombreCliente = "@123", "El nombre del cliente no es válido. Para más información, consulta la ayuda." },
        { "Anticipo", f => f.Anticipo = 900.00M, "El anticipo no puede ser mayor al precio." },
        { "ComprobanteIngresoUrl", f => f.ComprobanteIngresoUrl = "blob:https://example.com/1", "No es posible usar URLs que comiencen con \"blob\" ya que son temporales" },
    };

    [Theory]
    [MemberData(nameof(InvalidFolios))]
    public void FolioBitacoraValidator_ReportsEachBrokenRuleOnItsField(string property, Action<FolioBitacora> breakRule, string message)
    {
        var folio = ValidFolio();
        folio.ValidateAllProperties();
        // The baseline must have no errors; the joined list goes into the failure message, so a
        // broken ValidFolio is shown rather than blamed on the rule under test.
        Assert.False(folio.HasErrors, string.Join("; ", folio.Errors.SelectMany(x => x.Value)));

        breakRule(folio);
        folio.ValidateAllProperties();

        // Contains allows other messages on the same property, so only the broken rule's message
        // is required.
        Assert.Contains(message, folio.Errors[property]);
    }
}
