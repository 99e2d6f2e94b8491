/*
 * Sends login, registration and password requests for user accounts through App.PriveNiaApi. It
 * turns the replies into domain objects, Result values or ApiException. The base path is empty, so
 * each route is appended straight to the API base URL. Login is the only call that encrypts its
 * body, and the only one that reports expected rejections (401 and 403) as a failed Result. The
 * other methods throw ApiException on any failure status, and transport errors that outlast the
 * client's retries propagate from every method.
 */
using CSharpFunctionalExtensions;
using POSCelulares_WPF.API.DTO;
using POSCelulares_WPF.Internal;
using POSCelulares_WPF.Models;
using System;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;

namespace POSCelulares_WPF.API.Endpoints
{
    public class AuthenticationEndpoint : BaseEndpoint
    {
        public AuthenticationEndpoint() : base(string.Empty) { }

        public async Task<Result<Usuario>> Login(string username, string password)
        {
            // IatUnixTimestamp is the current UTC time in whole seconds, taken when the DTO is
            // built, so it travels inside the encrypted body with the device id and credentials.
            var dto = new CredentialsDTO { Username = username, Password = password, DeviceId = App.Current.DeviceId, IatUnixTimestamp = DateTimeOffset.UtcNow.ToUnixTimeSeconds() };
            // PostEncryptedAsync RSA-encrypts the whole serialized DTO in one block, so the
            // combined length of username, password and the other fields is capped by the key
            // size.
            var result = await App.PriveNiaApi.PostEncryptedAsync(EndpointUrl + "/login", dto).ConfigureAwait(false);

            if (result.IsSuccess)
            {
                var dtoResponse = await result.Value.Content.ReadAsAsync<UsuarioDTO>().ConfigureAwait(false);

                var usuario = App.Mapper.Map<Usuario>(dtoResponse);
                // Settings are rebuilt from the server reply into a fresh UserSettings keyed by
                // the returned user id; the foreach needs Settings to be non-null.
                usuario.UserSettings = new UserSettings(dtoResponse.Id);
                foreach (var setting in dtoResponse.Settings)
                {
                    usuario.UserSettings.WriteNew(setting.Clave, setting.Valor, false);
                }

                return Result.Success(usuario);
            }
            else
            {
                // A 401 becomes a fixed wrong-credentials message and a 403 passes the server's
                // message through, both as failed Results for the caller to show; every other
                // status throws.
                if (result.Error.StatusCode == HttpStatusCode.Unauthorized)
                {
                    return Result.Failure<Usuario>("Nombre de usuario y/o contraseña incorrecta.");
                }
                else if (result.Error.StatusCode == HttpStatusCode.Forbidden)
                {
                    return Result.Failure<Usuario>(result.Error.Message);
                }
                else
                {
                    throw new ApiException(result.Error.ToString());
                }
            }
        }

        public async Task<Usuario> Register(Usuario usuario)
        {
            var registerRequest = App.Mapper.Map<UsuarioDTO>(usuario);
            // The workshop id is read from App.Current, so TallerInfo must be loaded before
            // registering.
            registerRequest.TallerId = App.Current.TallerInfo.Id;
            var result = await App.PriveNiaApi.PostAsync(EndpointUrl + "/register", registerRequest).ConfigureAwait(false);

            if (result.IsSuccess)
            {
                var dto = await result.Value.Content.ReadAsAsync<UsuarioDTO>().ConfigureAwait(false);

                // Only the server-assigned Id is copied back; the caller's object is mutated and
                // returned as the same instance.
                usuario.Id = dto.Id;

                return usuario;
            }
            else
            {
                var errorString = result.Error.ToString();
                // Contains is an ordinal, case-sensitive match on the error text, so "Username
                // 'user1' is already taken" maps to the DuplicatedUsername code while "Already
                // Taken" falls through to the raw error.
                if (errorString.Contains("already taken"))
                {
                    throw new ApiException("DuplicatedUsername");
                }
                else
                {
                    throw new ApiException(errorString);
                }
            }
        }

        public async Task<bool> CheckPassword(string username, string password)
        {
            var dto = new CredentialsDTO { Username = username, Password = password };
            var result = await App.PriveNiaApi.PostAsync(EndpointUrl + "/check-password", dto).ConfigureAwait(false);

            if (result.IsSuccess)
            {
                // bool.Parse ignores case and surrounding whitespace, so a body of true or False
                // parses, but an empty or quoted body throws FormatException.
                return bool.Parse(await result.Value.Content.ReadAsStringAsync().ConfigureAwait(false));
            }
            else
            {
                throw new ApiException(result.Error.ToString());
            }
        }

        public async Task ChangePassword(string username, string currentPassword, string newPassword)
        {
            var dto = new ChangeCredentialsDTO { Username = username, Password = currentPassword, NewPassword = newPassword };
            var result = await App.PriveNiaApi.PostAsync(EndpointUrl + "/change-password", dto).ConfigureAwait(false);

            // A 401 means a wrong current password; any other failure throws the server's error.
            if (result.IsFailure)
            {
                if (result.Error.StatusCode == HttpStatusCode.Unauthorized)
                {
                    throw new ApiException("La contraseña actual no es correcta.");
                }
                throw new ApiException(result.Error.ToString());
            }
        }
    }
}
