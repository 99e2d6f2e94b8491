/*
 * Maps the shared Estatus enum to display text and back, and encodes the allowed status flow for
 * bitacora records. ToFriendlyBitacoraString is the single source of labels:
 * ConvertFromBitacoraFriendlyString compares input against its output, so changing a label changes
 * what parses. NextValidBitacoraEstatuses holds the transition table that
 * IsValidBitacoraNextEstatus builds on, and the Is* helpers group statuses into pending, completed
 * and delivered sets. Values outside each method's set throw rather than fall back.
 */
using System;
using System.Linq;
using MivoRio.Persistence.Common.Enums.dbo;
using static MivoRio.Persistence.Common.Enums.dbo.Estatus;

namespace MivoRio.POSCelulares.Common.Extensions;

public static class EstatusExtensions
{
    /// <summary>
    /// Entregado labels wrap their base label by recursion, e.g. EntregadoListoGarantia gives
    /// "ENTREGADO (LISTO [GARANTÍA])"; Activo or Eliminado throw ArgumentException.
    /// </summary>
    public static string ToFriendlyBitacoraString(this Estatus estatus)
    {
        return estatus switch
        {
            Cancelado => "CANCELADO",
            PendienteDeAsignar => "PENDIENTE DE ASIGNAR",
            EnProceso => "EN PROCESO",
            Listo => "LISTO",
            NoQuedo => "NO QUEDÓ",
            EntregadoListo => "ENTREGADO (" + Listo.ToFriendlyBitacoraString() + ")",
            EntregadoNoQuedo => "ENTREGADO (" + NoQuedo.ToFriendlyBitacoraString() + ")",
            Garantia => "GARANTÍA",
            ListoGarantia => "LISTO [GARANTÍA]",
            NoQuedoGarantia => "NO QUEDÓ [GARANTÍA]",
            EntregadoListoGarantia => "ENTREGADO (" + ListoGarantia.ToFriendlyBitacoraString() + ")",
            EntregadoNoQuedoGarantia => "ENTREGADO (" + NoQuedoGarantia.ToFriendlyBitacoraString() + ")",
            _ => throw new ArgumentException("Estatus is not valid for Bitacora")
        };
    }

    /// <summary>
    /// Covers only Activo and Eliminado; any bitacora status throws here.
    /// </summary>
    public static string ToFriendlyString(this Estatus estatus)
    {
        return estatus switch
        {
            Eliminado => "ELIMINADO",
            Activo => "ACTIVO",
            _ => throw new ArgumentException("Estatus is unknown")
        };
    }

    /// <summary>
    /// Returns the enum's underlying integer, with no range check.
    /// </summary>
    public static int ToInt(this Estatus estatus)
    {
        return (int)estatus;
    }

    /// <summary>
    /// Cancelado is terminal with no successors. Each Listo or NoQuedo state may step back to
    /// EnProceso, or to Garantia for the warranty variants, while delivered states only open
    /// Garantia.
    /// </summary>
    public static Estatus[] NextValidBitacoraEstatuses(this Estatus estatus)
    {
        return estatus switch
        {
            PendienteDeAsignar => new[] { EnProceso },
            EnProceso => new[] { Listo, NoQuedo },
            Listo => new[] { EntregadoListo, EnProceso },
            NoQuedo => new[] { EntregadoNoQuedo, EnProceso },
            EntregadoListo or EntregadoNoQuedo => new[] { Garantia },
            Garantia => new[] { ListoGarantia, NoQuedoGarantia },
            ListoGarantia => new[] { EntregadoListoGarantia, Garantia },
            NoQuedoGarantia => new[] { EntregadoNoQuedoGarantia, Garantia },
            EntregadoListoGarantia or EntregadoNoQuedoGarantia => new[] { Garantia },
            Cancelado => Array.Empty<Estatus>(),
            _ => throw new ArgumentException("unknown Bitacora Estatus value")
        };
    }

    /// <summary>
    /// The table lookup runs first, so a status outside the bitacora set throws even when
    /// nextEstatus is Cancelado or equal to it. Otherwise Cancelado is reachable from any state and
    /// staying put is allowed: Listo to Garantia is false, while Cancelado to Cancelado is true.
    /// </summary>
    public static bool IsValidBitacoraNextEstatus(this Estatus currentEstatus, Estatus nextEstatus)
    {
        return currentEstatus.NextValidBitacoraEstatuses().Contains(nextEstatus) ||
               nextEstatus == Cancelado ||
               currentEstatus == nextEstatus;
    }

    /// <summary>
    /// Returns false instead of throwing for any other value, including non-bitacora ones.
    /// </summary>
    public static bool IsEstatusBitacoraEntregado(this Estatus estatus)
    {
        return estatus switch
        {
            EntregadoListo or EntregadoNoQuedo or
                EntregadoListoGarantia or EntregadoNoQuedoGarantia => true,
            _ => false,
        };
    }

    /// <summary>
    /// True for Listo, NoQuedo and their Garantia variants, but false once delivered, since the
    /// Entregado values are separate.
    /// </summary>
    public static bool IsEstatusBitacoraCompletado(this Estatus estatus)
    {
        return estatus.IsEstatusBitacoraListo() || estatus.IsEstatusBitacoraNoQuedo();
    }

    /// <summary>
    /// Garantia counts as pending, though its Listo and NoQuedo successors do not.
    /// </summary>
    public static bool IsEstatusBitacoraPendiente(this Estatus estatus)
    {
        return estatus == PendienteDeAsignar || estatus == EnProceso || estatus == Garantia;
    }

    public static bool IsEstatusBitacoraListo(this Estatus estatus)
    {
        return estatus == Listo || estatus == ListoGarantia;
    }

    public static bool IsEstatusBitacoraNoQuedo(this Estatus estatus)
    {
        return estatus == NoQuedo || estatus == NoQuedoGarantia;
    }

    /// <summary>
    /// Only completed, undelivered states convert; others throw InvalidOperationException, unlike
    /// the ArgumentException the label methods use.
    /// </summary>
    public static Estatus ToEstatusBitacoraEntregado(this Estatus estatus)
    {
        return estatus switch
        {
            Listo => EntregadoListo,
            NoQuedo => EntregadoNoQuedo,
            ListoGarantia => EntregadoListoGarantia,
            NoQuedoGarantia => EntregadoNoQuedoGarantia,
            _ => throw new InvalidOperationException(
                $"{estatus} is not a valid Estatus for Entregado conversion"
            )
        };
    }

    /// <summary>
    /// Inverse of ToFriendlyBitacoraString, case-insensitive but with no trimming: "entregado
    /// (listo)" gives EntregadoListo, while " LISTO" throws. Checks are whole-string equality, so
    /// their order doesn't matter; a null input throws NullReferenceException from the Equals call.
    /// </summary>
    public static Estatus ConvertFromBitacoraFriendlyString(this string estatusString)
    {
        if (estatusString.Equals(EntregadoListo.ToFriendlyBitacoraString(),
            StringComparison.OrdinalIgnoreCase))
        {
            return EntregadoListo;
        }

        if (estatusString.Equals(EntregadoNoQuedo.ToFriendlyBitacoraString(),
            StringComparison.OrdinalIgnoreCase))
        {
            return EntregadoNoQuedo;
        }

        if (estatusString.Equals(Listo.ToFriendlyBitacoraString(),
            StringComparison.OrdinalIgnoreCase))
        {
            return Listo;
        }

        if (estatusString.Equals(PendienteDeAsignar.ToFriendlyBitacoraString(),
            StringComparison.OrdinalIgnoreCase))
        {
            return PendienteDeAsignar;
        }

        if (estatusString.Equals(NoQuedo.ToFriendlyBitacoraString(),
            StringComparison.OrdinalIgnoreCase))
        {
            return NoQuedo;
        }

        if (estatusString.Equals(EnProceso.ToFriendlyBitacoraString(),
            StringComparison.OrdinalIgnoreCase))
        {
            return EnProceso;
        }

        if (estatusString.Equals(Cancelado.ToFriendlyBitacoraString(),
            StringComparison.OrdinalIgnoreCase))
        {
            return Cancelado;
        }

        if (estatusString.Equals(EntregadoListoGarantia.ToFriendlyBitacoraString(),
            StringComparison.OrdinalIgnoreCase))
        {
            return EntregadoListoGarantia;
        }

        if (estatusString.Equals(EntregadoNoQuedoGarantia.ToFriendlyBitacoraString(),
            StringComparison.OrdinalIgnoreCase))
        {
            return EntregadoNoQuedoGarantia;
        }

        if (estatusString.Equals(ListoGarantia.ToFriendlyBitacoraString(),
            StringComparison.OrdinalIgnoreCase))
        {
            return ListoGarantia;
        }

        if (estatusString.Equals(NoQuedoGarantia.ToFriendlyBitacoraString(),
            StringComparison.OrdinalIgnoreCase))
        {
            return NoQuedoGarantia;
        }

        if (estatusString.Equals(Garantia.ToFriendlyBitacoraString(),
            StringComparison.OrdinalIgnoreCase))
        {
            return Garantia;
        }

        // Reached for any text, including empty, that matches no label.
        throw new ArgumentException($"{estatusString} is not a valid Estatus string");
    }
}
