/*
 * Asks the server for its current time as an "o" round-trip string and returns it as a UTC
 * DateTime, raising ApiException when the request fails.
 */
using CSharpFunctionalExtensions;
using System;
using System.Globalization;
using System.Threading.Tasks;

namespace POSCelulares_WPF.API.Endpoints
{
    public class DateTimeEndpoint : BaseEndpoint
    {
        public DateTimeEndpoint() : base("/v1/datetime") { }

        public async Task<DateTime> GetUtcNow()
        {
            Result<string, ApiError> resultado = await App.PriveNiaApi.GetAsync<string>(EndpointUrl + "/now").ConfigureAwait(false);
            if (resultado.IsSuccess)
            {
                // Whatever offset the string carries, ToUniversalTime returns the instant in UTC.
                // For example, 14:30:00-06:00 becomes 20:30 UTC.
                return DateTime.ParseExact(resultado.Value, "o", DateTimeFormatInfo.InvariantInfo)
                               .ToUniversalTime();
            }
            else
            {
                throw new ApiException(resultado.Error.ToString());
            }
        }
    }
}
