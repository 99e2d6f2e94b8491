/*
 * Declares a read-only token string together with its Expiration instant, reached through
 * IUsuarioDTO.UserToken.
 */
using System;

namespace MivoRio.POSCelulares.Common.DTO
{
    public interface IUserToken
    {
        DateTimeOffset Expiration { get; }
        string Token { get; }
    }
}
