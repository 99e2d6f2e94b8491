/*
 * Groups the Tecnicos and Usuarios lists exposed by ITallerDTO.Collections. The list references
 * are get-only, yet IList still allows adding and removing items.
 */
using System.Collections.Generic;

namespace MivoRio.POSCelulares.Common.DTO
{
    public interface ITallerCollectionsDTO
    {
        IList<ITecnicoDTO> Tecnicos { get; }
        IList<IUsuarioDTO> Usuarios { get; }
    }
}
