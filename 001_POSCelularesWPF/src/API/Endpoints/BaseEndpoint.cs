/*
 * Serves as the base for endpoint classes. It stores the full route as the API base URL plus a
 * path. Subclasses get shorthand calls that post to that route, put to route/id, and turn a failed
 * Result into an ApiException.
 */
using CSharpFunctionalExtensions;
using POSCelulares_WPF.Internal;
using System.Net.Http;
using System.Threading.Tasks;

namespace POSCelulares_WPF.API.Endpoints
{
    public class BaseEndpoint
    {
        public BaseEndpoint(string endpointPath)
        {
            EndpointUrl = App.PriveNiaApi.BaseUrl + endpointPath;
        }

        public string EndpointUrl { get; protected set; }

        protected static void ThrowApiException(Result<HttpResponseMessage, ApiError> result)
        {
            // ErrorCode is preferred as the exception message; when Misc.NullOrWhitespace treats
            // it as blank, the error's ToString is used instead.
            var reason = Misc.NullOrWhitespace(result.Error.ErrorCode, false) ? result.Error.ToString() : result.Error.ErrorCode;
            throw new ApiException(reason);
        }

        protected Task<Result<HttpResponseMessage, ApiError>> Post<T>(T dto)
        {
            return App.PriveNiaApi.PostAsync(EndpointUrl, dto);
        }

        protected Task<Result<HttpResponseMessage, ApiError>> PutAsync<T>(string id, T dto) where T : class
        {
            // The id is appended as a path segment, e.g. id "42" on route R puts to R/42.
            return App.PriveNiaApi.PutAsync($"{EndpointUrl}/{id}", dto);
        }
    }
}
