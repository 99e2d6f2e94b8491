/*
 * Extends CredentialsDTO with user profile data and satisfies IUsuarioDTO through explicit members
 * that return the concrete UserToken and UserSettingDTO values as their interface types.
 */
using System.Collections.Generic;
using MivoRio.POSCelulares.Common.DTO;

namespace POSCelulares_WPF.API.DTO
{
    public class UsuarioDTO : CredentialsDTO, IUsuarioDTO
    {
        public string Id { get; set; }
        public string Nombre { get; set; }
        public long? TallerId { get; set; }
        public IList<string> Roles { get; set; }
        public UserToken UserToken { get; set; }
        public MivoRio.Persistence.Common.Enums.dbo.Estatus Estatus { get; set; }
        public IEnumerable<UserSettingDTO> Settings { get; set; }

        IUserToken IUsuarioDTO.UserToken => UserToken;

        /// <summary>
        /// IEnumerable covariance lets the UserSettingDTO sequence be returned directly as
        /// IUserSettingDTO.
        /// </summary>
        IEnumerable<IUserSettingDTO> IUsuarioDTO.Settings => Settings;
    }
}
