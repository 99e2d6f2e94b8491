/*
 * Lists, creates and updates technicians through App.PriveNiaApi, using App.Mapper to map between
 * Tecnico models and TecnicoDTO; every failed call throws ApiException.
 */
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using POSCelulares_WPF.API.DTO;
using POSCelulares_WPF.Models;

namespace POSCelulares_WPF.API.Endpoints
{
    public class TecnicosEndpoint : BaseEndpoint
    {
        public TecnicosEndpoint() : base("/v1/tecnicos")
        {
        }
        
        public async Task<IEnumerable<Tecnico>> GetAll()
        {
            var callResult = await App.PriveNiaApi.GetAsync<IEnumerable<TecnicoDTO>>(EndpointUrl).ConfigureAwait(false);

            if (callResult.IsSuccess)
            {
                var list = callResult.Value;
                return App.Mapper.Map<IEnumerable<Tecnico>>(list);
            }

            throw new ApiException(callResult.Error.ToString());
        }
        
        public async Task<Tecnico> Insert(Tecnico tecnico)
        {
            var tecnicoDTO = App.Mapper.Map<TecnicoDTO>(tecnico);
            
            var callResult = await App.PriveNiaApi.PostAsync(EndpointUrl, tecnicoDTO).ConfigureAwait(false);

            if (callResult.IsSuccess)
            {
                // Only the server-assigned Id is copied back, onto the caller's own Tecnico, which
                // is then returned; any other fields in the response are ignored.
                var tecnicoStub = await callResult.Value.Content.ReadAsAsync<TecnicoDTO>().ConfigureAwait(false);
                tecnico.Id = tecnicoStub.Id;
                
                return tecnico;
            }
            
            throw new ApiException(callResult.Error.ToString());
        }

        public async Task Update(Tecnico tecnico)
        {
            // The path is EndpointUrl plus the technician's Id, so Id 12 gives EndpointUrl
            // followed by /12.
            var resource = $"{EndpointUrl}/{tecnico.Id}";
            var tecnicoDTO = App.Mapper.Map<TecnicoDTO>(tecnico);
            var callResult = await App.PriveNiaApi.PutAsync(resource, tecnicoDTO).ConfigureAwait(false);
            
            if (callResult.IsFailure)
                throw new ApiException(callResult.Error.ToString());
        }
    }
}
