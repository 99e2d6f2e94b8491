/*
 * Declares a settable record keyed by an int Id, with an optional date, TallerId, UsuarioId and
 * Folio.
 */
using System;

namespace MivoRio.POSCelulares.Common.DTO
{
    public interface IEtiquetaDTO
    {
        int Id { get; set; }
        DateTimeOffset? Fecha { get; set; }
        long? TallerId { get; set; }
        string UsuarioId { get; set; }

        int? Folio { get; set; }

        /// <summary>
        /// The content is raw JSON text, and this interface fixes no shape for it.
        /// </summary>
        string ContenidoJson { get; set; }
    }
}
