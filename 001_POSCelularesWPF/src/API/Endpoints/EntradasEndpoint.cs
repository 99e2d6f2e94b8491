/*
 * Wraps the entradas resource. Each public method builds a URL from EndpointUrl and calls
 * App.PriveNiaApi. On success it maps the returned DTOs to models with App.Mapper, and on failure
 * it throws ApiException. The two GetByDate overloads only build the query string and share
 * GetByDateRequest for the call itself. Insert writes the server-assigned Id and time back into
 * the caller's Entrada.
 */
using CSharpFunctionalExtensions;
using POSCelulares_WPF.API.DTO;
using POSCelulares_WPF.Models;
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;

namespace POSCelulares_WPF.API.Endpoints
{
    public class EntradasEndpoint : BaseEndpoint
    {
        public EntradasEndpoint()
            : base("/v1/entradas")
        {
        }

        public async Task<IEnumerable<Entrada>> GetByDate(DateTimeOffset dateTime)
        {
            // The "o" round-trip format keeps the offset and fractional seconds. UrlEncode escapes
            // characters such as "+" and ":", so an offset like +05:00 is not read as a space by
            // the server's query parser.
            string queryParameter = "date=" + WebUtility.UrlEncode(dateTime.ToString("o"));
            return await GetByDateRequest(queryParameter);
        }

        public async Task<IEnumerable<Entrada>> GetByDate(DateTimeOffset startDate, DateTimeOffset endDate)
        {
            string queryParameter = "date=" + WebUtility.UrlEncode(startDate.ToString("o")) +
                "&end_date=" + WebUtility.UrlEncode(endDate.ToString("o"));
            return await GetByDateRequest(queryParameter);
        }

        /// <summary>
        /// Shared by both GetByDate overloads; queryParameter is appended verbatim after "?", so
        /// its values must already be URL-encoded.
        /// </summary>
        async Task<IEnumerable<Entrada>> GetByDateRequest(string queryParameter)
        {
            var result = await App.PriveNiaApi.GetAsync<IEnumerable<EntradaDTO>>(EndpointUrl + "?" + queryParameter)
                .ConfigureAwait(false);
            if (result.IsSuccess)
            {
                return App.Mapper.Map<IEnumerable<Entrada>>(result.Value);
            }
            throw new ApiException(result.Error.ToString());
        }

        public async Task<Entrada> Get(long id)
        {
            var result = await App.PriveNiaApi.GetAsync<EntradaDTO>($"{EndpointUrl}/{id}")
                .ConfigureAwait(false);
            if (result.IsSuccess)
            {
                return App.Mapper.Map<Entrada>(result.Value);
            }
            throw new ApiException(result.Error.ToString());
        }

        /// <summary>
        /// Mutates and returns the same Entrada instance it was given. Only Id and FechaHora are
        /// replaced from the response, and the other fields keep their local values.
        /// </summary>
        public async Task<Entrada> Insert(Entrada entrada)
        {
            var dto = App.Mapper.Map<EntradaDTO>(entrada);
            var result = await App.PriveNiaApi.PostAsync(EndpointUrl, dto).ConfigureAwait(false);
            if (result.IsSuccess)
            {
                var entradaResponse = await result.Value.Content.ReadAsAsync<EntradaDTO>().ConfigureAwait(false);
                entrada.Id = entradaResponse.Id;
                // FechaHora.Value needs the response to carry a timestamp, and LocalDateTime
                // converts the server's offset into this machine's local clock.
                entrada.FechaHora = entradaResponse.FechaHora.Value.LocalDateTime;
                return entrada;
            }
            // Unlike the GET methods, a failure here uses Error.Message rather than
            // Error.ToString() as the exception text.
            throw new ApiException(result.Error.Message);
        }

        public async Task Delete(Entrada entrada)
        {
            var result = await App.PriveNiaApi.DeleteAsync($"{EndpointUrl}/{entrada.Id}").ConfigureAwait(false);
            if (result.IsFailure)
            {
                throw new ApiException(result.Error.ToString());
            }
        }

        /// <summary>
        /// Looks up sales of one article with its Barcode placed in the path as-is, so barcode
        /// 750123 gives EndpointUrl + "/ventas/750123". A null article is rejected before any
        /// request is sent.
        /// </summary>
        public async Task<IEnumerable<VentaArticulo>> GetVentas(Articulo articulo)
        {
            if (articulo is null)
            {
                throw new ArgumentNullException(nameof(articulo));
            }
            var url = EndpointUrl + "/ventas/" + articulo.Barcode;
            var result = await App.PriveNiaApi.GetAsync<IEnumerable<VentaArticuloDTO>>(url).ConfigureAwait(false);
            if (result.IsSuccess)
            {
                return App.Mapper.Map<IEnumerable<VentaArticulo>>(result.Value);
            }
            throw new ApiException(result.Error.ToString());
        }

        public async Task<IEnumerable<VentaArticulo>> GetVentas(DateTimeOffset startDate, DateTimeOffset endDate)
        {
            string queryParameter = "date=" + WebUtility.UrlEncode(startDate.ToString("o")) +
                "&end_date=" + WebUtility.UrlEncode(endDate.ToString("o"));
            string url = $"{EndpointUrl}/ventas?{queryParameter}";
            var result = await App.PriveNiaApi.GetAsync<IEnumerable<VentaArticuloDTO>>(url).ConfigureAwait(false);
            if (result.IsSuccess)
            {
                return App.Mapper.Map<IEnumerable<VentaArticulo>>(result.Value);
            }
            throw new ApiException(result.Error.ToString());
        }
    }
}
