/*
 * Declares a settable note with Texto and Color strings, an owning UsuarioId, an optional
 * TallerId, and nullable CreatedAt and ModifiedAt timestamps.
 */
using System;

namespace MivoRio.POSCelulares.Common.DTO
{
    public interface INotaDTO
    {
        int Id { get; set; }
        string Texto { get; set; }
        string Color { get; set; }
        string UsuarioId { get; set; }
        long? TallerId { get; set; }
        DateTimeOffset? CreatedAt { get; set; }
        DateTimeOffset? ModifiedAt { get; set; }
    }
}
