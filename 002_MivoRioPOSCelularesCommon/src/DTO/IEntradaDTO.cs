/*
 * Read-only entry contract: every member is a getter, amounts are nullable decimals, and Detalles
 * holds its IEntradaDetalleDTO lines, each carrying its own ClienteTallerId.
 */
using System;
using System.Collections.Generic;
using MivoRio.Persistence.Common.Enums.dbo;

namespace MivoRio.POSCelulares.Common.DTO;

// This is the data transfer object that will be used publicly
public interface IEntradaDTO
{
    long Id { get; }
    DateTimeOffset? FechaHora { get; }
    string Descripcion { get; }
    decimal? Subtotal { get; }
    decimal? Descuento { get; }
    decimal? Pagado { get; }
    decimal? Beneficio { get; }
    ModoPago? ModoPago { get; }
    string UsuarioId { get; }
    long? ClienteTallerId { get; }
    IList<IEntradaDetalleDTO> Detalles { get; }
    string Nota { get; }
    bool IsPrivate { get; }
}
