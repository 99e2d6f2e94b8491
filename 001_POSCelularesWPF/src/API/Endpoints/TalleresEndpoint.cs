/*
 * Client for the current taller resource. GetTallerInfo fetches a TallerDTO and maps it into a
 * Taller with its address, users, technicians and settings, while the other methods check an admin
 * password, upload logo or coupon bytes, or replace the settings. Each call goes through
 * App.PriveNiaApi, and a failed result becomes an ApiException.
 */
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using CSharpFunctionalExtensions;
using POSCelulares_WPF.API.DTO;
using POSCelulares_WPF.Internal;
using POSCelulares_WPF.Models;

namespace POSCelulares_WPF.API.Endpoints
{
    public class TalleresEndpoint : BaseEndpoint
    {
        public TalleresEndpoint() : base("/v1/talleres/current")
        {
        }
        
        public async Task<Taller> GetTallerInfo()
        {
            var callResult = await App.PriveNiaApi.GetAsync<TallerDTO>(EndpointUrl).ConfigureAwait(false);
            
            if (callResult.IsSuccess)
            {
                var tallerStub = callResult.Value;
                // The same DTO is mapped twice, into the Taller and into a separate Direccion,
                // because the address fields sit flat on TallerDTO.
                var taller = App.Mapper.Map<Taller>(tallerStub);
                taller.Direccion = App.Mapper.Map<Models.Direccion>(tallerStub);
                // Reads the concrete Collections lists, so a response without Collections or
                // Settings throws NullReferenceException; the mapped lists are copied into new
                // List instances.
                taller.Usuarios = new List<Usuario>(App.Mapper.Map<IList<Usuario>>(tallerStub.Collections.Usuarios));
                taller.Tecnicos = new List<Tecnico>(App.Mapper.Map<IList<Tecnico>>(tallerStub.Collections.Tecnicos));

                // Each Clave is written into taller.Settings by key through its indexer.
                foreach (var tallerSettingStub in tallerStub.Settings)
                    taller.Settings[tallerSettingStub.Clave] = tallerSettingStub.Valor;

                return taller;
            }
            
            throw new ApiException(callResult.Error.ToString());
        }

        public async Task<bool> CheckAdminPassword(string password)
        {
            // A null or empty password returns false without sending a request.
            if (string.IsNullOrEmpty(password)) return false;
            
            // Username is a fixed text; only Password comes from the caller.
            var credentials = new CredentialsDTO() { Username = "este valor es ignorado por el backend", Password = password };
            var callResult = await App.PriveNiaApi.PostAsync(EndpointUrl + "/check-admin-password", credentials).ConfigureAwait(false);
            if (callResult.IsSuccess)
                return bool.Parse(await callResult.Value.Content.ReadAsStringAsync().ConfigureAwait(false));
            
            throw new ApiException(callResult.Error.ToString());
        }

        public async Task UploadLogo(byte[] rawData)
        {
            // An empty array returns without a request; a null array throws at .Length.
            if (rawData.Length == 0)
                return;
            
            var fileArticle = new BinaryFileDTO() { RawData = rawData };
            var resource = EndpointUrl + "/upload-logo";
            var callResult = await App.PriveNiaApi.PostAsync(resource, fileArticle).ConfigureAwait(false);

            if (callResult.IsFailure)
                throw new ApiException(callResult.Error.Message);
        }

        public async Task UploadCupon(byte[] rawData, int cuponId)
        {
            if (rawData.Length == 0)
                return;
            
            var fileArticle = new BinaryFileDTO() { RawData = rawData };
            // For example, cuponId 7 posts to EndpointUrl followed by /upload-cupon/7.
            var resource = $"{EndpointUrl}/upload-cupon/{cuponId}";
            var callResult = await App.PriveNiaApi.PostAsync(resource, fileArticle).ConfigureAwait(false);

            if (callResult.IsFailure)
                throw new ApiException(callResult.Error.Message);
        }

        public async Task UpdateSettings(Dictionary<string,string> tallerSettings)
        {
            var resource = EndpointUrl + "/settings";
            
            var tallerSettingsDto = new List<TallerSettingDTO>();
            // Each entry becomes one TallerSettingDTO, and the whole list goes in a single PUT; an
            // empty dictionary sends an empty list.
            foreach (var kvp in tallerSettings)
            {
                tallerSettingsDto.Add(new TallerSettingDTO() { Clave = kvp.Key, Valor = kvp.Value });
            }
            
            var callResult = await App.PriveNiaApi.PutAsync(resource, tallerSettingsDto).ConfigureAwait(false);
            
            if (callResult.IsFailure)
                throw new ApiException(callResult.Error.ToString());
        }
    }
}
