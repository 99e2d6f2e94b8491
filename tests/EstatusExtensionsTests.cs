/*
 * Tests the Estatus extension methods behind the repair-log workflow: the allowed next statuses,
 * validation of a proposed change, friendly labels and their parsing, the mapping to delivered
 * statuses, and the exceptions for statuses or labels outside the log.
 */
using System;
using MivoRio.Persistence.Common.Enums.dbo;
using MivoRio.POSCelulares.Common.Extensions;
using Xunit;

namespace POSCelulares.Tests;

public class EstatusExtensionsTests
{
    [Theory]
    [InlineData(Estatus.PendienteDeAsignar, new[] { Estatus.EnProceso })]
    [InlineData(Estatus.Listo, new[] { Estatus.EntregadoListo, Estatus.EnProceso })]
    [InlineData(Estatus.EntregadoNoQuedo, new[] { Estatus.Garantia })]
    [InlineData(Estatus.NoQuedoGarantia, new[] { Estatus.EntregadoNoQuedoGarantia, Estatus.Garantia })]
    [InlineData(Estatus.Cancelado, new Estatus[0])]
    public void NextValidBitacoraEstatuses_FollowsTheWorkflow(Estatus current, Estatus[] expected)
    {
        // Assert.Equal compares sequences in order, so Listo must list EntregadoListo before
        // EnProceso.
        Assert.Equal(expected, current.NextValidBitacoraEstatuses());
    }

    [Fact]
    public void IsValidBitacoraNextEstatus_AllowsCanceladoAndSameStatusButNotSkippingSteps()
    {
        // Cancelado and staying on the same status are accepted; jumping from PendienteDeAsignar
        // to EntregadoListo skips EnProceso and is refused, and Activo, not a log status, throws.
        Assert.True(Estatus.EnProceso.IsValidBitacoraNextEstatus(Estatus.Listo));
        Assert.True(Estatus.EnProceso.IsValidBitacoraNextEstatus(Estatus.Cancelado));
        Assert.True(Estatus.Listo.IsValidBitacoraNextEstatus(Estatus.Listo));
        Assert.False(Estatus.PendienteDeAsignar.IsValidBitacoraNextEstatus(Estatus.EntregadoListo));
        Assert.Throws<ArgumentException>(() => Estatus.Activo.IsValidBitacoraNextEstatus(Estatus.Cancelado));
    }

    [Fact]
    public void FriendlyLabels_RoundTripCaseInsensitively()
    {
        // Every enum value is tried; values with no label throw ArgumentException and are skipped,
        // and each label must parse back from lower case.
        foreach (Estatus estatus in Enum.GetValues(typeof(Estatus)))
        {
            string label;
            try { label = estatus.ToFriendlyBitacoraString(); }
            catch (ArgumentException) { continue; }

            Assert.Equal(estatus, EstatusExtensions.ConvertFromBitacoraFriendlyString(label.ToLowerInvariant()));
        }
        // The exact text, accents and brackets included, is what the parser must accept.
        Assert.Equal("ENTREGADO (LISTO [GARANTÍA])", Estatus.EntregadoListoGarantia.ToFriendlyBitacoraString());
    }

    [Fact]
    public void ToEstatusBitacoraEntregado_MapsOnlyCompletedStatuses()
    {
        Assert.Equal(Estatus.EntregadoListo, Estatus.Listo.ToEstatusBitacoraEntregado());
        Assert.Equal(Estatus.EntregadoNoQuedoGarantia, Estatus.NoQuedoGarantia.ToEstatusBitacoraEntregado());
        Assert.True(Estatus.EntregadoListoGarantia.IsEstatusBitacoraEntregado());
        // Only finished statuses map to a delivered one; EnProceso throws
        // InvalidOperationException, not ArgumentException.
        Assert.Throws<InvalidOperationException>(() => Estatus.EnProceso.ToEstatusBitacoraEntregado());
    }

    [Fact]
    public void UnknownStatusesAndLabels_Throw()
    {
        Assert.Throws<ArgumentException>(() => Estatus.Alta.ToFriendlyBitacoraString());
        Assert.Throws<ArgumentException>(() => Estatus.Alta.NextValidBitacoraEstatuses());
        // The leading space is not trimmed, so " LISTO" is an unknown label.
        Assert.Throws<ArgumentException>(() => EstatusExtensions.ConvertFromBitacoraFriendlyString(" LISTO"));
    }
}
