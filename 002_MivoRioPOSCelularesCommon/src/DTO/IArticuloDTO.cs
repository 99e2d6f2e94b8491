/*
 * Contract for an article record; price, stock and status are nullable, so an unset value stays
 * distinct from zero. ResponseMessage travels alongside the data itself.
 */
using System;
using MivoRio.Persistence.Common.Enums.dbo;

namespace MivoRio.POSCelulares.Common.DTO;

public interface IArticuloDTO
{
    long Id { get; set; }
    string Barcode { get; set; }
    string Nombre { get; set; }
    string Marca { get; set; }
    string Modelo { get; set; }
    decimal? Precio { get; set; }
    decimal? PrecioCompra { get; set; }
    int? Existencias { get; set; }
    int? ExistenciasMin { get; set; }
    string ImageUrl { get; set; }
    DateTimeOffset? LastExistenciasCheck { get; set; }
    string LastExistenciasCheckedById { get; set; }
    string TipoArticulo { get; set; }
    string Color { get; set; }
    string Proveedor { get; set; }
    string Ubicacion { get; set; }
    Estatus? Estatus { get; set; }
    string ResponseMessage { get; set; }
    /// <summary>
    /// A Guid also carried, together with Barcode, by IArticuloPatchResponseDTO.
    /// </summary>
    Guid ConcurrencyStamp { get; set; }
}
