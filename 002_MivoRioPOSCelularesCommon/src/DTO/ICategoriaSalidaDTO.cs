/*
 * Category contract: int Id, optional TallerId, and a non-nullable Estatus.
 */
using MivoRio.Persistence.Common.Enums.dbo;

namespace MivoRio.POSCelulares.Common.DTO;

public interface ICategoriaSalidaDTO
{
    int Id { get; set; }
    string Descripcion { get; set; }
    long? TallerId { get; set; }
    Estatus Estatus { get; set; }
}
