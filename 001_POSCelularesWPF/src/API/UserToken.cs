/*
 * Holds an authentication token string and its expiration time, both set in the constructor and
 * writable afterward.
 */
using MivoRio.POSCelulares.Common.DTO;
using System;

namespace POSCelulares_WPF.API
{
    public class UserToken : IUserToken
    {
        public UserToken(string authToken, DateTimeOffset expireDateTime)
        {
            Token = authToken;
            Expiration = expireDateTime;
        }

        public string Token { get; set; }
        public DateTimeOffset Expiration { get; set; }
    }
}
