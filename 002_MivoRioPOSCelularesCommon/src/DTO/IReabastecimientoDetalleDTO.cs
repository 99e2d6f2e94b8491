/*
 * Declares a read-only detail line linked to its header by ReabastecimientoCabeceraId. It names an
 * article by barcode and has nullable counts for current and added stock.
 */
namespace MivoRio.POSCelulares.Common.DTO
{
    public interface IReabastecimientoDetalleDTO
    {
        int? Id { get; }
        int? ReabastecimientoCabeceraId { get; }
        string BarcodeArticulo { get; }
        int? ExistenciasActuales { get; }
        int? ExistenciasAgregadas { get; }
    }
}
