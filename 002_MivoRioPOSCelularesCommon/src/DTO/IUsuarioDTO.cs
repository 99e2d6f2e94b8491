/*
 * Declares a read-only user record with a string Id, role names, an optional TallerId, an
 * IUserToken and IUserSettingDTO pairs.
 */
using System.Collections.Generic;
using MivoRio.Persistence.Common.Enums.dbo;

namespace MivoRio.POSCelulares.Common.DTO
{
    public interface IUsuarioDTO
    {
        /// <summary>
        /// Estatus is non-nullable here, unlike the nullable one in ITecnicoDTO.
        /// </summary>
        Estatus Estatus { get; }
        string Id { get; }
        string Nombre { get; }
        IList<string> Roles { get; }
        long? TallerId { get; }

        IUserToken UserToken { get; }

        IEnumerable<IUserSettingDTO> Settings { get; }
        string Username { get; }
    }
}
