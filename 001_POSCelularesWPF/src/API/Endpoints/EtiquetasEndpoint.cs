/*
 * Creates custom labels and reads the current folio through App.PriveNiaApi, returning folio
 * numbers as int and throwing ApiException with Error.Message when a call fails.
 */
using CSharpFunctionalExtensions;
using POSCelulares_WPF.API.DTO;
using POSCelulares_WPF.Models;
using System.Net.Http;
using System.Threading.Tasks;

namespace POSCelulares_WPF.API.Endpoints
{
    public class EtiquetasEndpoint : BaseEndpoint
    {
        public EtiquetasEndpoint() : base("/v1/etiquetas")
        { }

        public async Task<int> Insert(EtiquetaPersonalizada etiqueta)
        {
            var dto = App.Mapper.Map<EtiquetaDTO>(etiqueta);
            var result = await App.PriveNiaApi.PostAsync(EndpointUrl, dto).ConfigureAwait(false);
            if (result.IsSuccess)
            {
                var etiquetaResponse = await result.Value.Content.ReadAsAsync<EtiquetaDTO>()
                    .ConfigureAwait(false);
                // The folio comes from the server's response, and Folio.Value throws
                // InvalidOperationException if the response leaves it null.
                return etiquetaResponse.Folio.Value;
            }

            throw new ApiException(result.Error.Message);
        }

        public async Task<int> GetCurrentFolio()
        {
            var result = await App.PriveNiaApi.GetAsync(EndpointUrl + "/current-folio")
                .ConfigureAwait(false);
            if (result.IsSuccess)
            {
                // The body is read as a string and then parsed, so a non-numeric body makes
                // int.Parse throw FormatException.
                int folio = int.Parse(await result.Value.Content.ReadAsAsync<string>().ConfigureAwait(false));
                return folio;
            }

            throw new ApiException(result.Error.Message);
        }
    }
}
