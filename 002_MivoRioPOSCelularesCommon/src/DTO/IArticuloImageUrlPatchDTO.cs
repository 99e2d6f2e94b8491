/*
 * Pairs one image URL with a collection of article barcodes.
 */
using System.Collections.Generic;

namespace MivoRio.POSCelulares.Common.DTO;

public interface IArticuloImageUrlPatchDTO
{
    IEnumerable<string> Barcodes { get; set; }
    string ImageUrl { get; set; }
}
