/*
 * Queries salidas by day or date range and creates, updates and deletes them. Each method builds a
 * URL from EndpointUrl, calls App.PriveNiaApi, maps with App.Mapper and throws ApiException on
 * failure. Insert writes the server's Id and time back into the caller's Salida.
 */
using CSharpFunctionalExtensions;
using POSCelulares_WPF.API.DTO;
using POSCelulares_WPF.Models;
using System;
using System.Collections.Generic;
using System.Net;
using System.Threading.Tasks;

namespace POSCelulares_WPF.API.Endpoints;

public class SalidasEndpoint : BaseEndpoint
{
    public SalidasEndpoint() : base("/v1/salidas")
    { }

    public async Task<IEnumerable<Salida>> GetByDate(DateTimeOffset dateTime)
    {
        string queryParameter = "date=" + WebUtility.UrlEncode(dateTime.ToString("o"));
        return await GetRequest(queryParameter);
    }

    public async Task<IEnumerable<Salida>> GetByDate(DateTimeOffset startDate, DateTimeOffset endDate)
    {
        string queryParameter = "date=" + WebUtility.UrlEncode(startDate.ToString("o")) +
            "&end_date=" + WebUtility.UrlEncode(endDate.ToString("o"));
        return await GetRequest(queryParameter);
    }

    /// <summary>
    /// Both GetByDate overloads funnel here, and the query string is appended verbatim, so its
    /// values must already be URL-encoded.
    /// </summary>
    async Task<IEnumerable<Salida>> GetRequest(string queryParameter)
    {
        var result = await App.PriveNiaApi.GetAsync<IEnumerable<SalidaDTO>>(EndpointUrl + "?" + queryParameter)
            .ConfigureAwait(false);
        if (result.IsSuccess)
        {
            var dto = result.Value;
            return App.Mapper.Map<IEnumerable<Salida>>(dto);
        }
        throw new ApiException(result.Error.ToString());
    }

    public async Task<Salida> Insert(Salida salida)
    {
        var dto = App.Mapper.Map<SalidaDTO>(salida);
        var result = await App.PriveNiaApi.PostAsync(EndpointUrl, dto).ConfigureAwait(false);
        if (result.IsSuccess)
        {
            // FechaHora.Value requires the server to return a time, which is converted to this
            // machine's local clock before being stored on the caller's Salida.
            var salidaDTO = await result.Value.Content.ReadAsAsync<SalidaDTO>().ConfigureAwait(false);
            salida.FechaHora = salidaDTO.FechaHora.Value.LocalDateTime;
            salida.Id = salidaDTO.Id;
            return salida;
        }
        throw new ApiException(result.Error.Message);
    }

    public async Task Update(Salida salida)
    {
        var url = $"{EndpointUrl}/{salida.Id}";
        var dto = App.Mapper.Map<SalidaDTO>(salida);
        var result = await App.PriveNiaApi.PutAsync(url, dto).ConfigureAwait(false);
        if (result.IsFailure)
        {
            throw new ApiException(result.Error.ToString());
        }
    }

    public async Task Delete(Salida salida, bool deleteReabastecimiento = false)
    {
        // The flag is formatted by bool.ToString, so the default call on Id 7 requests
        // "/7?delete_reabastecimiento=False", while true gives "True".
        var url = $"{EndpointUrl}/{salida.Id}?delete_reabastecimiento={deleteReabastecimiento}";
        var result = await App.PriveNiaApi.DeleteAsync(url).ConfigureAwait(false);
        if (result.IsFailure)
        {
            throw new ApiException(result.Error.ToString());
        }
    }
}
