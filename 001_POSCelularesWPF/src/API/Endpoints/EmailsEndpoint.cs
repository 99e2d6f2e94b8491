/*
 * Posts an EmailDTO to /v1/emails and, unlike the other endpoints, returns the raw Result to the
 * caller instead of raising an exception when the call fails.
 */
using CSharpFunctionalExtensions;
using POSCelulares_WPF.API.DTO;
using System.Net.Http;
using System.Threading.Tasks;

namespace POSCelulares_WPF.API.Endpoints
{
    public class EmailsEndpoint : BaseEndpoint
    {
        public EmailsEndpoint() : base("/v1/emails") { }

        public async Task<Result<HttpResponseMessage, ApiError>> SendAsync(EmailDTO email)
        {
            return await App.PriveNiaApi.PostAsync(EndpointUrl, email).ConfigureAwait(false);
        }
    }
}
