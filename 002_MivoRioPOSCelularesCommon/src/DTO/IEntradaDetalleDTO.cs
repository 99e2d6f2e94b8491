/*
 * Entry line contract where only Id is settable; Beneficio and CostoUni, unlike PrecioUni, are
 * non-nullable decimals.
 */
namespace MivoRio.POSCelulares.Common.DTO;

public interface IEntradaDetalleDTO
{
    long Id { get; set; }
    string BarcodeArticulo { get; }
    int? CantArticulo { get; }
    decimal? PrecioUni { get; }
    string Tag { get; }
    int? FolioFolioBitacora { get; }
    string Nota { get; }
    long? ClienteTallerId { get; }
    string Descripcion { get; }
    decimal Beneficio { get; }
    decimal CostoUni { get; }
}
