/*
 * Lists, creates, deactivates and updates articles, changes their image in bulk and reads two
 * per-article histories. Several methods choose a single-item or a multi-item route by counting
 * the given articles. After a successful call they apply the server's answer to the caller's
 * Articulo objects: new fields after Insert, Inactivo after Eliminar, a new ConcurrencyStamp after
 * UpdateImageUrl. Failures surface as ApiException.
 */
using CSharpFunctionalExtensions;
using POSCelulares_WPF.API.DTO;
using POSCelulares_WPF.Internal;
using POSCelulares_WPF.Models;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using MivoRio.Persistence.Common.Enums.dbo;


namespace POSCelulares_WPF.API.Endpoints
{
    public class InventarioEndpoint : BaseEndpoint
    {
        public InventarioEndpoint() : base("/v1/articulos") 
        { }

        public async Task<IEnumerable<Articulo>> GetAll()
        {
            var result = await App.PriveNiaApi.GetAsync<IEnumerable<ArticuloDTO>>(EndpointUrl)
                .ConfigureAwait(false);
            if (result.IsSuccess)
            {
                var articulosDTO = result.Value;
                return App.Mapper.Map<IEnumerable<Articulo>>(articulosDTO);
            }
            throw new ApiException(result.Error.Message);
        }

        /// <summary>
        /// Maps the response DTO back onto the same articulo instance, so server-filled fields
        /// overwrite the local ones. It returns the server's ResponseMessage.
        /// </summary>
        public async Task<string> Insert(Articulo articulo)
        {
            var dto = App.Mapper.Map<ArticuloDTO>(articulo);
            var result = await App.PriveNiaApi.PostAsync(EndpointUrl, dto).ConfigureAwait(false);
            if (result.IsSuccess)
            {
                var responseDTO = await result.Value.Content.ReadAsAsync<ArticuloDTO>()
                    .ConfigureAwait(false);
                App.Mapper.Map(responseDTO, articulo);
                return responseDTO.ResponseMessage;
            }
            throw new ApiException(result.Error.Message);
        }

        public async Task Eliminar(IEnumerable<Articulo> articulos)
        {
            Result<HttpResponseMessage, ApiError> result;
            string url;
            // Two or more articles go in one PATCH of their barcodes to /desactivar-multiple,
            // while exactly one goes to /{barcode}/desactivar with no body. An empty sequence
            // reaches First() and throws InvalidOperationException before any request is sent.
            if (articulos.Count() > 1)
            {
                url = EndpointUrl + "/desactivar-multiple";
                result = await App.PriveNiaApi.PatchAsync<IEnumerable<string>>(url,
                    articulos.Select(x => x.Barcode)).ConfigureAwait(false);
            }
            else
            {
                var articulo = articulos.First();
                url = EndpointUrl + "/" + articulo.Barcode + "/desactivar";
                result = await App.PriveNiaApi.PatchAsync<object>(url, null).ConfigureAwait(false);
            }
            if (result.IsFailure)
            {
                throw new ApiException(result.Error.Message);
            }
            // Estatus is set locally only after the server call succeeded, so a failed call leaves
            // the models unchanged.
            foreach (var item in articulos)
            {
                item.Estatus = Estatus.Inactivo;
            }
        }

        public async Task Update(IEnumerable<Articulo> articulos)
        {
            foreach (var articulo in articulos)
            {
                // Suppliers that fail the NullOrWhitespace(false) check become "N/A" on the
                // caller's objects before mapping, so this change stays on the models even if the
                // PUT fails.
                articulo.Proveedor = articulo.Proveedor.NullOrWhitespace(false) ? "N/A" : articulo.Proveedor;
            }

            string url = "";
            object dto;
            // One article is PUT to /{Id} as a single DTO; any other count, including zero, is PUT
            // as a list to /multiple.
            if (articulos.Count() == 1)
            {
                var articulo = articulos.First();
                dto = App.Mapper.Map<ArticuloDTO>(articulo);
                url = $"{EndpointUrl}/{articulo.Id}";
            }
            else
            {
                dto = App.Mapper.Map<IEnumerable<ArticuloDTO>>(articulos);
                url = $"{EndpointUrl}/multiple";
            }

            var result = await App.PriveNiaApi.PutAsync(url, dto).ConfigureAwait(false);
            if (result.IsFailure)
            {
                // The exception text depends on ErrorCode: the code itself for "4", the whole
                // error via ToString() for "409", and Error.Message otherwise.
                if (result.Error.ErrorCode == "4")
                {
                    throw new ApiException(result.Error.ErrorCode);
                }
                else if(result.Error.ErrorCode == "409")
                {
                    throw new ApiException(result.Error.ToString());
                }
                else 
                { 
                    throw new ApiException(result.Error.Message);
                }
            }
        }

        public async Task UpdateImageUrl(IEnumerable<Articulo> articulos, string imageUrl)
        {
            var url = EndpointUrl + "/imageUrl-multiple";
            // A single PATCH carries every barcode together with the shared image URL.
            ArticuloImageUrlPatchDTO requestDTO = new() 
            { 
                Barcodes = articulos.Select(x => x.Barcode),
                ImageUrl = imageUrl
            };
            var result = await App.PriveNiaApi.PatchAsync(url, requestDTO).ConfigureAwait(false);
            if(result.IsFailure)
            {
                throw new ApiException(result.Error.Message);
            }
            var results = await result.Value.Content.ReadAsAsync<ApiResponse<IEnumerable<ArticuloPatchResponseDTO>>>().ConfigureAwait(false);
            // Only articles named in the response are updated, each matched by Barcode, and the
            // returned ConcurrencyStamp replaces the local one. Duplicate barcodes among articulos
            // make SingleOrDefault throw.
            foreach(var articuloResponse in results.Data)
            {
                var articulo = articulos.SingleOrDefault(x => x.Barcode == articuloResponse.Barcode);
                
                articulo.ConcurrencyStamp = articuloResponse.ConcurrencyStamp;
                articulo.ImageUrl = imageUrl;
            }
        }

        public async Task<IEnumerable<CambioExistenciaArticulo>> GetHistorialExistencia(Articulo articulo)
        {
            if (articulo is null)
            {
                throw new System.ArgumentNullException(nameof(articulo));
            }
            var endpoint = EndpointUrl + "/" + articulo.Barcode + "/historial-existencias";
            // The response is deserialized straight into CambioExistenciaArticulo with no mapping
            // step, unlike GetHistorialCambios, which maps from HistorialCambioDTO.
            var result = await App.PriveNiaApi.GetAsync<IEnumerable<CambioExistenciaArticulo>>(endpoint).ConfigureAwait(false);
            if(result.IsSuccess)
            {
                return result.Value;
            }
            throw new ApiException(result.Error.ToString());
        }

        public async Task<IEnumerable<HistorialCambio>> GetHistorialCambios(Articulo articulo)
        {
            var endpoint = EndpointUrl + "/" + articulo.Barcode + "/cambios";
            var result = await App.PriveNiaApi.GetAsync<IEnumerable<HistorialCambioDTO>>(endpoint).ConfigureAwait(false);
            if(result.IsSuccess)
            {
                var historial = result.Value;
                return App.Mapper.Map<IEnumerable<HistorialCambio>>(historial);
            }
            throw new ApiException(result.Error.ToString());
        }
    }
}
