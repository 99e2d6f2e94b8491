/*
 * Client for the repair-ticket (FolioBitacora) routes. Each method maps between model and DTO with
 * App.Mapper, builds a URL under this endpoint's route, and sends it through App.PriveNiaApi.
 * Several methods write server-assigned values back onto the FolioBitacora passed in, so the
 * caller's object stays in step with the server: Insert copies the folio, AltId and time, the
 * patch and delivery methods copy the concurrency stamp, and delivery also copies status and
 * delivery date. The status, technician and receipt-URL updates all go through PatchFolioBitacora
 * and differ only in URL and body.
 */
using AutoMapper;
using CSharpFunctionalExtensions;
using POSCelulares_WPF.API.DTO;
using POSCelulares_WPF.Models;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using MivoRio.Persistence.Common.Enums.dbo;

namespace POSCelulares_WPF.API.Endpoints
{
    /// <summary>
    /// Client for repair tickets. Every call goes through App.PriveNiaApi, and a failed result is
    /// thrown as ApiException, so callers get either data or an exception.
    /// </summary>
    public class BitacoraEndpoint : BaseEndpoint
    {
        /// <summary>
        /// Passes the route prefix to BaseEndpoint. The methods below build their URLs on
        /// EndpointUrl, except UpdateEstado, which targets a v2 route on App.PriveNiaApi.BaseUrl.
        /// </summary>
        public BitacoraEndpoint() : base("/v1/bitacora") { }

        /// <summary>
        /// Creates a ticket. The server fills in FechaHora, Folio and AltId, and these are copied
        /// onto the caller's object. The method returns a freshly mapped copy of that object
        /// together with the server's ResponseMessage.
        /// </summary>
        public async Task<(FolioBitacora folioBitacora, string responseMessage)> Insert(FolioBitacora folioBitacora, decimal pagoAnticipo)
        {
            FolioBitacoraDTO folioBitacoraDTO = App.Mapper.Map<FolioBitacoraDTO>(folioBitacora);
            // The advance payment arrives as a separate argument and is set on the DTO after
            // mapping, so it replaces whatever the mapping put in PagoAnticipo.
            folioBitacoraDTO.PagoAnticipo = pagoAnticipo;

            Result<HttpResponseMessage, ApiError> resultado = await App.PriveNiaApi.PostAsync(EndpointUrl, folioBitacoraDTO).ConfigureAwait(false);
            if (resultado.IsSuccess)
            {
                FolioBitacoraDTO folioBitacoraDTOResult = await resultado.Value.Content.ReadAsAsync<FolioBitacoraDTO>().ConfigureAwait(false);
                // LocalDateTime converts the server's offset time to this machine's clock. For
                // example, 20:30+00:00 becomes 14:30 on a machine at -06:00.
                folioBitacora.FechaHora = folioBitacoraDTOResult.FechaHora.LocalDateTime;
                folioBitacora.Folio = folioBitacoraDTOResult.Folio;
                folioBitacora.AltId = folioBitacoraDTOResult.AltId;

                // AutoMapper's Map<T> builds a new FolioBitacora, so the returned ticket is a
                // separate instance from the argument, which was already updated above.
                return (App.Mapper.Map<FolioBitacora>(folioBitacora), folioBitacoraDTOResult.ResponseMessage);
            }
            else
                throw new ApiException(resultado.Error.ToString());
        }

        /// <summary>
        /// Fetches every ticket the route returns and maps the DTO list to models.
        /// </summary>
        public async Task<IEnumerable<FolioBitacora>> GetAll()
        {
            Result<IEnumerable<FolioBitacoraDTO>, ApiError> resultado = await App.PriveNiaApi.GetAsync<IEnumerable<FolioBitacoraDTO>>(EndpointUrl).ConfigureAwait(false);
            if (resultado.IsSuccess)
            {
                IEnumerable<FolioBitacoraDTO> foliosBitacoraDTO = resultado.Value;
                return App.Mapper.Map<IEnumerable<FolioBitacora>>(foliosBitacoraDTO);
            }
            else
                throw new ApiException(resultado.Error.ToString());
        }

        /// <summary>
        /// The "o" round-trip format keeps the offset. For example, 2:30 pm at -06:00 is
        /// ...T14:30:00.0000000-06:00, sent URL-escaped.
        /// </summary>
        public async Task<IEnumerable<FolioBitacora>> GetBetweenDates(DateTimeOffset startDate, DateTimeOffset endDate)
        {
            // The dates are escaped so the "+" of a positive offset is not read as a space.
            string qsp1 = "start_date=" + Uri.EscapeDataString(startDate.ToString("o"));
            string qsp2 = "end_date=" + Uri.EscapeDataString(endDate.ToString("o"));

            // The final URL has the form EndpointUrl?start_date=...&end_date=..., with both values
            // escaped as described above.
            Result<IEnumerable<FolioBitacoraDTO>, ApiError> resultado = await App.PriveNiaApi.GetAsync<IEnumerable<FolioBitacoraDTO>>(EndpointUrl + "?" + qsp1 + "&" + qsp2).ConfigureAwait(false);
            if (resultado.IsSuccess)
            {
                IEnumerable<FolioBitacoraDTO> foliosBitacoraDTO = resultado.Value;
                return App.Mapper.Map<IEnumerable<FolioBitacora>>(foliosBitacoraDTO);
            }
            else
                throw new ApiException(resultado.Error.ToString());
        }

        /// <summary>
        /// Sends the enum's integer value in the query string with no body. For example, folio 123
        /// and a status with value 2 give {BaseUrl}/v2/bitacora/123/estado?value=2.
        /// </summary>
        public Task<FolioBitacora> UpdateEstado(FolioBitacora folioBitacora, Estatus estatus)
        {
            int estatusValue = (int)estatus;
            string patchUrl = string.Format("{0}/v2/bitacora/{1}/estado?value={2}", App.PriveNiaApi.BaseUrl, folioBitacora.Folio, estatusValue);
            return PatchFolioBitacora(folioBitacora, patchUrl, null);
        }

        public Task<FolioBitacora> UpdateTecnico(FolioBitacora folioBitacora, Tecnico tecnico)
        {
            // The technician's Id goes in the query string, e.g. .../123/tecnicoId?value=7, and
            // the PATCH has no body.
            string patchUrl = string.Format("{0}/{1}/tecnicoId?value={2}", EndpointUrl, folioBitacora.Folio, tecnico.Id);
            return PatchFolioBitacora(folioBitacora, patchUrl, null);
        }

        public Task<FolioBitacora> UpdateComprobanteEgresoUrl(FolioBitacora folioBitacora)
        {
            string patchUrl = string.Format("{0}/{1}/comprobanteEgresoUrl", EndpointUrl, folioBitacora.Folio);
            // The anonymous object is the request body. It carries the folio and the current
            // ComprobanteEgresoUrl of the ticket, so that property must be set before this call.
            var patch = new { folio = folioBitacora.Folio, urlComprobanteEgreso = folioBitacora.ComprobanteEgresoUrl };
            return PatchFolioBitacora(folioBitacora, patchUrl, patch);
        }

        public Task<FolioBitacora> UpdateComprobanteFirmadoUrl(FolioBitacora folioBitacora)
        {
            string patchUrl = string.Format("{0}/{1}/comprobanteFirmadoUrl", EndpointUrl, folioBitacora.Folio);
            // Same shape as the egress receipt patch, but it sends ComprobanteFirmadoUrl to its
            // own route.
            var patch = new { folio = folioBitacora.Folio, urlComprobanteFirmado = folioBitacora.ComprobanteFirmadoUrl };
            return PatchFolioBitacora(folioBitacora, patchUrl, patch);
        }

        /// <summary>
        /// Sends the PATCH and returns the same instance it was given. Only a 200 OK reply is read,
        /// as an ApiResponse wrapper, and its Data.ConcurrencyStamp is copied onto the ticket. Any
        /// other success code leaves the ticket unchanged.
        /// </summary>
        private async Task<FolioBitacora> PatchFolioBitacora(FolioBitacora folioBitacora, string endpointUrl, object patchDTO)
        {
            Result<HttpResponseMessage, ApiError> resultadoTask = await App.PriveNiaApi.PatchAsync(endpointUrl, patchDTO).ConfigureAwait(false);
            // The failure is handed to BaseEndpoint.ThrowApiException before resultadoTask.Value
            // is read below.
            if (!resultadoTask.IsSuccess)
                BaseEndpoint.ThrowApiException(resultadoTask);

            if (resultadoTask.Value.StatusCode == HttpStatusCode.OK)
            {
                ApiResponse<FolioBitacoraPatchResponseDTO> foliosBitacoraAPI = await resultadoTask.Value.Content.ReadAsAsync<ApiResponse<FolioBitacoraPatchResponseDTO>>().ConfigureAwait(false);
                folioBitacora.ConcurrencyStamp = foliosBitacoraAPI.Data.ConcurrencyStamp;
            }

            return folioBitacora;
        }

        /// <summary>
        /// The paid amount goes in the query string formatted with the invariant culture, so it is
        /// always sent as 150.50, whatever the machine's decimal separator.
        /// </summary>
        public async Task<string> Entregar(FolioBitacora folioBitacora, decimal cantidadPagada)
        {
            string patchUrl = string.Format(CultureInfo.InvariantCulture, "{0}/{1}/entregar?cantidad_pagada={2}", EndpointUrl, folioBitacora.Folio, cantidadPagada);
            // A PATCH with no body. The reply is a full FolioBitacoraDTO whose status, delivery
            // date and concurrency stamp are copied onto the caller's ticket.
            Result<HttpResponseMessage, ApiError> result = await App.PriveNiaApi.PatchAsync<object>(patchUrl, null).ConfigureAwait(false);
            if (result.IsSuccess)
            {
                FolioBitacoraDTO folioBitacoraDTO = await result.Value.Content.ReadAsAsync<FolioBitacoraDTO>().ConfigureAwait(false);
                // Estatus is read with .Value, so a reply without a status throws
                // InvalidOperationException. A missing FechaEntregado simply sets the local date
                // to null.
                folioBitacora.Estatus = folioBitacoraDTO.Estatus.Value;
                folioBitacora.FechaEntregado = folioBitacoraDTO.FechaEntregado?.LocalDateTime;
                folioBitacora.ConcurrencyStamp = folioBitacoraDTO.ConcurrencyStamp;
                return folioBitacoraDTO.ResponseMessage;
            }
            else
                throw new ApiException(result.Error.ToString());
        }

        /// <summary>
        /// Same flow as Entregar, on the entregar-credito route and without an amount.
        /// </summary>
        public async Task<string> EntregarCredito(FolioBitacora folioBitacora)
        {
            string requestUri = string.Format("{0}/{1}/entregar-credito", EndpointUrl, folioBitacora.Folio);
            Result<HttpResponseMessage, ApiError> result = await App.PriveNiaApi.PatchAsync<object>(requestUri, null).ConfigureAwait(false);
            if (result.IsSuccess)
            {
                FolioBitacoraDTO folioBitacoraDTO = await result.Value.Content.ReadAsAsync<FolioBitacoraDTO>().ConfigureAwait(false);
                folioBitacora.Estatus = folioBitacoraDTO.Estatus.Value;
                folioBitacora.FechaEntregado = folioBitacoraDTO.FechaEntregado?.LocalDateTime;
                folioBitacora.ConcurrencyStamp = folioBitacoraDTO.ConcurrencyStamp;

                return folioBitacoraDTO.ResponseMessage;
            }
            else
                throw new ApiException(result.Error.ToString());
        }

        /// <summary>
        /// Same flow as Entregar, on the entregar-saldo-cliente route and without an amount.
        /// </summary>
        public async Task<string> EntregarSaldoCliente(FolioBitacora folioBitacora)
        {
            string requestUri = string.Format("{0}/{1}/entregar-saldo-cliente", EndpointUrl, folioBitacora.Folio);
            Result<HttpResponseMessage, ApiError> result = await App.PriveNiaApi.PatchAsync<object>(requestUri, null).ConfigureAwait(false);
            if (result.IsSuccess)
            {
                FolioBitacoraDTO folioBitacoraDTO = await result.Value.Content.ReadAsAsync<FolioBitacoraDTO>().ConfigureAwait(false);
                folioBitacora.Estatus = folioBitacoraDTO.Estatus.Value;
                folioBitacora.FechaEntregado = folioBitacoraDTO.FechaEntregado?.LocalDateTime;
                folioBitacora.ConcurrencyStamp = folioBitacoraDTO.ConcurrencyStamp;

                return folioBitacoraDTO.ResponseMessage;
            }
            else
                throw new ApiException(result.Error.ToString());
        }

        /// <summary>
        /// The status is set to Inactivo locally only after the server call succeeds. A failed call
        /// leaves the ticket as it was.
        /// </summary>
        public async Task Eliminar(FolioBitacora folioBitacora)
        {
            string patchUrl = string.Format("{0}/{1}/desactivar", EndpointUrl, folioBitacora.Folio);
            Result<HttpResponseMessage, ApiError> resultadoTask = await App.PriveNiaApi.PatchAsync<object>(patchUrl, null).ConfigureAwait(false);
            if (!resultadoTask.IsSuccess)
                BaseEndpoint.ThrowApiException(resultadoTask);

            folioBitacora.Estatus = Estatus.Inactivo;
        }

        /// <summary>
        /// Replaces the whole ticket with a PUT to EndpointUrl/{Folio}. The reply body is not read,
        /// so values such as ConcurrencyStamp are not refreshed on the object.
        /// </summary>
        public async Task Update(FolioBitacora folioBitacora)
        {
            FolioBitacoraDTO folioBitacoraDTO = App.Mapper.Map<FolioBitacoraDTO>(folioBitacora);
            string putUrl = string.Format("{0}/{1}", EndpointUrl, folioBitacora.Folio);

            Result<HttpResponseMessage, ApiError> resultado = await App.PriveNiaApi.PutAsync(putUrl, folioBitacoraDTO).ConfigureAwait(false);
            if (resultado.IsFailure)
                throw new ApiException(resultado.Error.ToString());
        }

        /// <summary>
        /// Reads the change history of one ticket from EndpointUrl/{Folio}/historial and maps it to
        /// HistorialCambio models.
        /// </summary>
        public async Task<IEnumerable<HistorialCambio>> GetHistorialCambios(FolioBitacora folioBitacora)
        {
            string endpoint = string.Format("{0}/{1}/historial", EndpointUrl, folioBitacora.Folio);
            Result<IEnumerable<HistorialCambioDTO>, ApiError> result = await App.PriveNiaApi.GetAsync<IEnumerable<HistorialCambioDTO>>(endpoint).ConfigureAwait(false);
            if (result.IsSuccess)
            {
                IEnumerable<HistorialCambioDTO> historialesCambiosDTO = result.Value;
                return App.Mapper.Map<IEnumerable<HistorialCambio>>(historialesCambiosDTO);
            }
            else
                throw new ApiException(result.Error.ToString());
        }
    }
}
