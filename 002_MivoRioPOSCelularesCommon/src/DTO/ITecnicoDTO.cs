/*
 * Declares a read-only record with a long Id, a Nombre and a nullable Estatus.
 */
using MivoRio.Persistence.Common.Enums.dbo;

namespace MivoRio.POSCelulares.Common.DTO
{
    public interface ITecnicoDTO
    {
        Estatus? Estatus { get; }
        long Id { get; }
        string Nombre { get; }
    }
}
