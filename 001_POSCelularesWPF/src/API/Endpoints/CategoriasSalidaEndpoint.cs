/*
 * Reads, creates and updates CategoriaSalida records through App.PriveNiaApi on
 * /v1/categoriasSalida, mapping between models and DTOs with App.Mapper and raising ApiException
 * when a call fails.
 */
using AutoMapper;
using CSharpFunctionalExtensions;
using POSCelulares_WPF.API.DTO;
using POSCelulares_WPF.Models;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace POSCelulares_WPF.API.Endpoints
{
    public class CategoriasSalidaEndpoint : BaseEndpoint
    {
        public CategoriasSalidaEndpoint() : base("/v1/categoriasSalida") { }

        public async Task<IEnumerable<CategoriaSalida>> GetAll()
        {
            Result<IEnumerable<CategoriaSalidaDTO>, ApiError> resultado = await App.PriveNiaApi.GetAsync<IEnumerable<CategoriaSalidaDTO>>(EndpointUrl).ConfigureAwait(false);
            if (resultado.IsSuccess)
            {
                IEnumerable<CategoriaSalidaDTO> categoriasSalidaDTO = resultado.Value;
                return App.Mapper.Map<IEnumerable<CategoriaSalida>>(categoriasSalidaDTO);
            }
            else
                throw new ApiException(resultado.Error.Message);
        }

        public async Task<CategoriaSalida> Insert(CategoriaSalida categoriaSalida)
        {
            CategoriaSalidaDTO categoriaSalidaDTO = App.Mapper.Map<CategoriaSalidaDTO>(categoriaSalida);
            Result<HttpResponseMessage, ApiError> resultado = await App.PriveNiaApi.PostAsync(EndpointUrl, categoriaSalidaDTO).ConfigureAwait(false);
            if (resultado.IsSuccess)
            {
                CategoriaSalidaDTO categoriaSalidaResult = await resultado.Value.Content.ReadAsAsync<CategoriaSalidaDTO>().ConfigureAwait(false);
                // The server's reply replaces the local variable, so the caller gets a new
                // instance with server-assigned values, and the argument object is not changed.
                categoriaSalida = App.Mapper.Map<CategoriaSalida>(categoriaSalidaResult);
                return categoriaSalida;
            }
            else
                throw new ApiException(resultado.Error.ToString());
        }

        public async Task Update(CategoriaSalida categoriaSalida)
        {
            // The record is addressed by Id and sent with PUT, whatever the variable name says.
            // The reply body is ignored.
            string patchUrl = string.Format("{0}/{1}", EndpointUrl, categoriaSalida.Id);
            CategoriaSalidaDTO bitacoraDTO = App.Mapper.Map<CategoriaSalidaDTO>(categoriaSalida);
            Result<HttpResponseMessage, ApiError> resultado = await App.PriveNiaApi.PutAsync(patchUrl, bitacoraDTO).ConfigureAwait(false);
            if (resultado.IsFailure)
                throw new ApiException(resultado.Error.ToString());
        }
    }
}
