/*
 * Declares a mostly read-only header with a decimal TotalCompra and a sequence of
 * IReabastecimientoDetalleDTO lines. Only SalidaAutomaticaEnabled and Estatus have setters.
 */
using System;
using System.Collections.Generic;
using MivoRio.Persistence.Common.Enums.dbo;

namespace MivoRio.POSCelulares.Common.DTO
{
    public interface IReabastecimientoDTO
    {
        int? Id { get; }
        DateTimeOffset? FechaHora { get; }
        string RutaComprobante { get; }
        string Notas { get; }
        string RegistradoPorId { get; }
        decimal TotalCompra { get; }
        bool SalidaAutomaticaEnabled { get; set; }
        /// <summary>
        /// Detalles is an IEnumerable, so this interface offers no count, no index and no way to
        /// add lines.
        /// </summary>
        IEnumerable<IReabastecimientoDetalleDTO> Detalles { get; }
        Estatus Estatus { get; set; }
    }
}
