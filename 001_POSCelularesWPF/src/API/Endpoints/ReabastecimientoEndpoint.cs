/*
 * Lists, creates and reverses reabastecimiento records on the /v2 route. Insert and Reverse read
 * an ApiResponse envelope after the HTTP call. Reverse returns a Result, so the caller can handle
 * a "NegativeStock" refusal without catching an exception.
 */
using CSharpFunctionalExtensions;
using POSCelulares_WPF.API.DTO;
using POSCelulares_WPF.Models;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace POSCelulares_WPF.API.Endpoints
{
    public class ReabastecimientoEndpoint : BaseEndpoint
    {
        public ReabastecimientoEndpoint() : base("/v2/reabastecimiento")
        { }

        public async Task<IEnumerable<Reabastecimiento>> GetAll()
        {
            Result<IEnumerable<ReabastecimientoDTO>, ApiError> result = await App.PriveNiaApi.GetAsyncV2<IEnumerable<ReabastecimientoDTO>>(EndpointUrl);
            if (result.IsFailure)
            {
                throw new ApiException(result.Error.ToString());
            }
            var dto = result.Value;
            return App.Mapper.Map<IEnumerable<Reabastecimiento>>(dto);
        }

        public async Task<Reabastecimiento> Insert(Reabastecimiento reabastecimiento)
        {
            var dto = App.Mapper.Map<Reabastecimiento, ReabastecimientoDTO>(reabastecimiento);
            Result<System.Net.Http.HttpResponseMessage, ApiError> result = await Post(dto);
            if(result.IsFailure)
            {
                throw new ApiException(result.Error.ToString());
            }
            var response = await result.Value.Content.ReadAsAsync<ApiResponse<ReabastecimientoDTO>>();
            if(!response.IsSuccess)
            {
                throw new ApiException(response.Message);
            }
            // GetValueOrDefault turns a missing Id into 0 instead of throwing.
            reabastecimiento.Id = response.Data.Id.GetValueOrDefault();
            return App.Mapper.Map<Reabastecimiento, Reabastecimiento>(reabastecimiento);
        }

        public async Task<Result> Reverse(Reabastecimiento reabastecimiento)
        {
            if(reabastecimiento == null)
            {
                throw new ArgumentNullException(nameof(reabastecimiento));
            }
            string url = $"{EndpointUrl}/{reabastecimiento.Id}/reverse";
            // The model itself, not a mapped DTO, is posted as the body. Id 12 gives EndpointUrl +
            // "/12/reverse".
            var result = await App.PriveNiaApi.PostAsync(url, reabastecimiento);
            if(result.IsFailure)
            {
                // Only the exact code "NegativeStock" (ordinal, case-sensitive) becomes
                // Result.Failure carrying that code. Other failures are handed to
                // ThrowApiException.
                if("NegativeStock".Equals(result.Error.ErrorCode, StringComparison.Ordinal))
                {
                    return Result.Failure(result.Error.ErrorCode);
                }
                ThrowApiException(result);
            }
            var response = await result.Value.Content.ReadAsAsync<ApiResponse<ReabastecimientoDTO>>();
            // An empty body (null envelope) counts as success, as does an envelope reporting
            // IsSuccess; only an envelope that reports failure throws.
            if (response is null || response.IsSuccess)
            {
                return Result.Success();
            }
            throw new ApiException(response.Message);
        }
    }
}
