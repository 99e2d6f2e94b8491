/*
 * Barcode plus ConcurrencyStamp Guid, the same pair IArticuloDTO exposes.
 */
using System;

namespace MivoRio.POSCelulares.Common.DTO;

public interface IArticuloPatchResponseDTO
{
    string Barcode { get; set; }
    Guid ConcurrencyStamp { get; set; }
}
