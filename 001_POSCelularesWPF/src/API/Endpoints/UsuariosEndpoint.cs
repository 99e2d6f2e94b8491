/*
 * Reads and updates users through App.PriveNiaApi and saves the current user's settings. GetAll
 * hands a failure back inside a Result instead of throwing, and GetUsuario turns a 404 into null.
 * All other failures in this class throw ApiException.
 */
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using CSharpFunctionalExtensions;
using POSCelulares_WPF.API.DTO;
using POSCelulares_WPF.Internal;
using POSCelulares_WPF.Models;

namespace POSCelulares_WPF.API.Endpoints
{
    public class UsuariosEndpoint : BaseEndpoint
    {
        public UsuariosEndpoint() : base("/v1/usuarios")
        {
        }
        
        public async Task<Result<IEnumerable<Usuario>, ApiError>> GetAll()
        {
            var callResult = await App.PriveNiaApi.GetAsync<IEnumerable<UsuarioDTO>>(EndpointUrl).ConfigureAwait(false);

            if (callResult.IsSuccess)
            {
                var list = callResult.Value;
                return Result.Success<IEnumerable<Usuario>, ApiError>(App.Mapper.Map<IEnumerable<Usuario>>(list));
            }

            return Result.Failure<IEnumerable<Usuario>, ApiError>(callResult.Error);
        }
        
        public async Task<Usuario> GetUsuario(string id)
        {
            var callResult = await App.PriveNiaApi.GetAsync<UsuarioDTO>(EndpointUrl + "/" + id).ConfigureAwait(false);

            if (callResult.IsSuccess)
            {
                var stubList = callResult.Value;
                var usuario = App.Mapper.Map<Usuario>(stubList);
                // Before it is returned, the user gets a new UserSettings built from the DTO Id,
                // and Load is called on it.
                usuario.UserSettings = new UserSettings(stubList.Id);
                usuario.UserSettings.Load();
                
                return usuario;
            }
            
            // Only NotFound maps to null; any other failure status throws.
            if(callResult.Error.StatusCode == HttpStatusCode.NotFound)
                return null;
            
            throw new ApiException(callResult.Error.ToString());
        }

        public async Task Update(Usuario usuario)
        {
            var resource = EndpointUrl + "/" + usuario.Id;
            var usuarioDTO = App.Mapper.Map<UsuarioDTO>(usuario);
            // The outgoing DTO's Password is always overwritten with the fixed text "x", whatever
            // the mapping produced.
            usuarioDTO.Password = "x";
            var callResult = await App.PriveNiaApi.PutAsync(resource, usuarioDTO).ConfigureAwait(false);
            if (callResult.IsFailure)
            {
                var error = callResult.Error.ToString();
                
                // A message containing "already taken" becomes the fixed message
                // DuplicatedUsername, which callers can match; all other errors keep their full
                // text.
                if (error.Contains("already taken"))
                    throw new ApiException("DuplicatedUsername");

                throw new ApiException(error);
            }
        }

        public async Task UpdateSettings(Dictionary<string, string> userSettings)
        {
            // Targets the current user's settings; each dictionary entry becomes one
            // UserSettingDTO, and all are sent in a single PUT.
            var resource = EndpointUrl + "/current/settings";
            
            var saveUserSettingDtos = new List<UserSettingDTO>();
            foreach (var kvp in userSettings)
            {
                saveUserSettingDtos.Add(new UserSettingDTO { Clave = kvp.Key, Valor = kvp.Value });
            }
            
            var callResult = await App.PriveNiaApi.PutAsync(resource, saveUserSettingDtos).ConfigureAwait(false);
            
            if (callResult.IsFailure)
                throw new ApiException(callResult.Error.ToString());
        }
    }
}
