/*
 * Client for workshop customers on /v1/clientesTaller, and for each customer's credit movements
 * and benefit movements. Requests go through App.PriveNiaApi and are mapped with App.Mapper, and a
 * failed Result becomes an ApiException. Routes are keyed differently: Update and the
 * credit-movement calls use the customer's Id, while Get and the benefit movements use GlobalId.
 * Insert writes the server-assigned identifiers back onto the caller's object.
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
    public class ClientesEndpoint : BaseEndpoint
    {
        public ClientesEndpoint() : base("/v1/clientesTaller") { }

        public async Task<IEnumerable<Cliente>> GetAll(bool ignoreStatus = true)
        {
            // string.Format writes the bool with its ToString form, so the default sends
            // ignore_status=True and false sends ignore_status=False.
            string qsp = string.Format("ignore_status={0}", ignoreStatus);
            Result<IEnumerable<ClienteDTO>, ApiError> resultado = await App.PriveNiaApi.GetAsync<IEnumerable<ClienteDTO>>(EndpointUrl + "?" + qsp).ConfigureAwait(false);
            if (resultado.IsSuccess)
            {
                IEnumerable<ClienteDTO> clientesDTO = resultado.Value;
                return App.Mapper.Map<IEnumerable<Cliente>>(clientesDTO);
            }
            else
                throw new ApiException(resultado.Error.Message);
        }

        public async Task<Cliente> Get(long globalId)
        {
            // The lookup key is the GlobalId, not Id, giving a URL such as EndpointUrl/987.
            Result<ClienteDTO, ApiError> resultado = await App.PriveNiaApi.GetAsync<ClienteDTO>(string.Format("{0}/{1}", EndpointUrl, globalId)).ConfigureAwait(false);
            if (resultado.IsSuccess)
            {
                ClienteDTO clienteDTO = resultado.Value;
                return App.Mapper.Map<Cliente>(clienteDTO);
            }
            else
                throw new ApiException(resultado.Error.Message);
        }

        /// <summary>
        /// Posts the new customer, then copies Id, GlobalId and FechaAlta from the mapped reply
        /// onto the caller's object and returns that same instance. Other fields keep the values
        /// the caller set.
        /// </summary>
        public async Task<Cliente> Insert(Cliente cliente)
        {
            ClienteDTO clienteDTO = App.Mapper.Map<ClienteDTO>(cliente);

            Result<HttpResponseMessage, ApiError> resultado = await App.PriveNiaApi.PostAsync(EndpointUrl, clienteDTO).ConfigureAwait(false);
            if (resultado.IsSuccess)
            {
                ClienteDTO clienteDTOResult = await resultado.Value.Content.ReadAsAsync<ClienteDTO>().ConfigureAwait(false);
                Cliente clienteResult = App.Mapper.Map<Cliente>(clienteDTOResult);
                cliente.Id = clienteResult.Id;
                cliente.GlobalId = clienteResult.GlobalId;
                cliente.FechaAlta = clienteResult.FechaAlta;
                return cliente;
            }
            else
                throw new ApiException(resultado.Error.Message);
        }

        public async Task Update(Cliente cliente)
        {
            // The URL uses Id, and the whole customer is sent with PUT. The reply body is not
            // read.
            string patchUrl = EndpointUrl + "/" + cliente.Id;
            ClienteDTO clienteDTO = App.Mapper.Map<ClienteDTO>(cliente);

            Result<HttpResponseMessage, ApiError> resultado = await App.PriveNiaApi.PutAsync(patchUrl, clienteDTO).ConfigureAwait(false);

            if (resultado.IsFailure)
                throw new ApiException(resultado.Error.ToString());
        }
        
        public async Task<IEnumerable<MovimientoCredito>> GetMovimientosCredito(Cliente cliente)
        {
            // Credit movements are addressed by the customer's Id, e.g.
            // EndpointUrl/15/movimientosCredito.
            string getUrl = string.Format("{0}/{1}/movimientosCredito", EndpointUrl, cliente.Id);
            Result<IEnumerable<MovimientoCreditoDTO>, ApiError> resultado = await App.PriveNiaApi.GetAsync<IEnumerable<MovimientoCreditoDTO>>(getUrl).ConfigureAwait(false);
            if (resultado.IsSuccess)
            {
                IEnumerable<MovimientoCreditoDTO> movimientosCreditoDTO = resultado.Value;
                return App.Mapper.Map<IEnumerable<MovimientoCredito>>(movimientosCreditoDTO);
            }
            else
                throw new ApiException(resultado.Error.Message);
        }

        public async Task<MovimientoCredito> InsertMovimientoCredito(MovimientoCredito movimiento)
        {
            // The route comes from the movement's own IdCliente, so the movement must carry its
            // customer's id before the call. The result is a new instance mapped from the server's
            // reply.
            string getUrl = string.Format("{0}/{1}/movimientosCredito", EndpointUrl, movimiento.IdCliente);
            MovimientoCreditoDTO movimientoCreditoDTO = App.Mapper.Map<MovimientoCreditoDTO>(movimiento);

            Result<HttpResponseMessage, ApiError> resultado = await App.PriveNiaApi.PostAsync(getUrl, movimientoCreditoDTO).ConfigureAwait(false);
            if (resultado.IsSuccess)
            {
                MovimientoCreditoDTO movimientoCreditoDTOResult = await resultado.Value.Content.ReadAsAsync<MovimientoCreditoDTO>().ConfigureAwait(false);
                return App.Mapper.Map<MovimientoCredito>(movimientoCreditoDTOResult);
            }
            else
                throw new ApiException(resultado.Error.Message);
        }

        // Movimientos de beneficio de un cliente
        public async Task<IEnumerable<Entrada>> GetMovimientosBeneficios(Cliente cliente)
        {
            // Unlike the credit movements, this route is keyed by GlobalId, and the items are
            // mapped to Entrada models.
            string getUrl = string.Format("{0}/{1}/movimientosBeneficios", EndpointUrl, cliente.GlobalId);
            Result<IEnumerable<EntradaDTO>, ApiError> resultado = await App.PriveNiaApi.GetAsync<IEnumerable<EntradaDTO>>(getUrl).ConfigureAwait(false);
            if (resultado.IsSuccess)
            {
                IEnumerable<EntradaDTO> movimientosCreditoDTO = resultado.Value;
                return App.Mapper.Map<IEnumerable<Entrada>>(movimientosCreditoDTO);
            }
            else
                throw new ApiException(resultado.Error.Message);
        }
    }
}
