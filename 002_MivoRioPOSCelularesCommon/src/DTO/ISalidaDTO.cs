/*
 * Declares a record with a long Id, an optional Total and CategoriaId, and a ComprobanteUrl
 * string.
 */
using System;

namespace MivoRio.POSCelulares.Common.DTO
{
    public interface ISalidaDTO
    {
        long Id { get; set; }
        DateTimeOffset? FechaHora { get; set; }
        string Descripcion { get; set; }
        decimal? Total { get; set; }
        int? CategoriaId { get; set; }
        string ComprobanteUrl { get; set; }
        string UsuarioId { get; set; }

        /// <summary>
        /// IsPrivate and ReabastecimientoId are get-only, so callers cannot assign them through
        /// this interface.
        /// </summary>
        bool IsPrivate { get; }

        /// <summary>
        /// This is an int?, matching the int? Id of IReabastecimientoDTO.
        /// </summary>
        int? ReabastecimientoId { get; }
    }
}
