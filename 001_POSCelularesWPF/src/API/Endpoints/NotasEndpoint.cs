/*
 * Reads and writes notes on the /v2 route, mapping between Nota and NotaDTO with App.Mapper and
 * throwing ApiException on failure. Its awaits have no ConfigureAwait(false), so continuations
 * resume on the caller's context.
 */
using CSharpFunctionalExtensions;
using POSCelulares_WPF.API.DTO;
using POSCelulares_WPF.Models;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace POSCelulares_WPF.API.Endpoints
{
    public class NotasEndpoint : BaseEndpoint
    {
        public NotasEndpoint() : base("/v2/notas")
        { }

        public async Task<IEnumerable<Nota>> GetAll()
        {
            Result<IEnumerable<NotaDTO>, ApiError> result = await App.PriveNiaApi.GetAsyncV2<IEnumerable<NotaDTO>>(EndpointUrl);
            if (result.IsFailure)
            {
                throw new ApiException(result.Error.ToString());
            }
            var dto = result.Value;
            return App.Mapper.Map<IEnumerable<Nota>>(dto);
        }

        public async Task<Nota> Insert(Nota nota)
        {
            var dto = App.Mapper.Map<NotaDTO>(nota);
            Result<HttpResponseMessage, ApiError> result = await Post(dto);
            if(result.IsFailure)
            {
                throw new ApiException(result.Error.ToString());
            }
            // The v2 body is an ApiResponse envelope, so a call can succeed at the HTTP level and
            // still fail here. That case throws with the envelope's Message.
            var response = await result.Value.Content.ReadAsAsync<ApiResponse<NotaDTO>>();
            if(!response.IsSuccess)
            {
                throw new ApiException(response.Message);
            }
            nota.Id = response.Data.Id;
            // Id is written onto the caller's nota before mapping, so the returned Nota carries
            // the server Id.
            return App.Mapper.Map<Nota, Nota>(nota);
        }

        public async Task Update(Nota nota)
        {
            var notaDTO = App.Mapper.Map<Nota, NotaDTO>(nota);
            var url = $"{nota.Id}";
            var result = await PutAsync(url, notaDTO);
            if (result.IsFailure)
            {
                throw new ApiException(result.Error.ToString());
            }
        }

        public async Task Delete(Nota nota)
        {
            var url = $"{EndpointUrl}/{nota.Id}";
            var result = await App.PriveNiaApi.DeleteAsync(url);
            if(result.IsFailure)
            {
                throw new ApiException(result.Error.ToString());
            }
        }
    }
}
