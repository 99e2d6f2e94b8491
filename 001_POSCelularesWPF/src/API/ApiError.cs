using System;
using System.Net;
using System.Net.Http;
using System.Text.Json;
using System.Threading.Tasks;

namespace POSCelulares_WPF.API
{
    /// <summary>
    /// A refused request: the HTTP status plus the message and code from the server's error body.
    /// </summary>
    public class ApiError
    {
        public HttpStatusCode StatusCode { get; set; }
        public string Message { get; set; }
        public string ErrorCode { get; set; }

        /// <summary>
        /// Reads a JSON body with message and errorCode fields (names in any case). A JSON string
        /// or a non-JSON body becomes the message as it is, and an empty body leaves the reason
        /// phrase.
        /// </summary>
        public static async Task<ApiError> CreateFromHttpResponse(HttpResponseMessage httpResponse)
        {
            var error = new ApiError
            {
                StatusCode = httpResponse.StatusCode,
                Message = httpResponse.ReasonPhrase
            };

            var body = httpResponse.Content == null
                ? null
                : await httpResponse.Content.ReadAsStringAsync().ConfigureAwait(false);
            if (string.IsNullOrWhiteSpace(body))
            {
                return error;
            }

            try
            {
                using var document = JsonDocument.Parse(body);
                var root = document.RootElement;
                if (root.ValueKind == JsonValueKind.String)
                {
                    error.Message = root.GetString();
                }
                else if (root.ValueKind == JsonValueKind.Object)
                {
                    foreach (var property in root.EnumerateObject())
                    {
                        if (string.Equals(property.Name, "message", StringComparison.OrdinalIgnoreCase))
                        {
                            error.Message = property.Value.ToString();
                        }
                        else if (string.Equals(property.Name, "errorCode", StringComparison.OrdinalIgnoreCase))
                        {
                            error.ErrorCode = property.Value.ToString();
                        }
                    }
                }
            }
            catch (JsonException)
            {
                error.Message = body;
            }

            return error;
        }

        /// <summary>
        /// Ends with the numeric status in parentheses, e.g. "Conflicto - Conflict (409)", and
        /// always names the status, which callers look for in exception messages.
        /// </summary>
        public override string ToString()
        {
            var status = $"{StatusCode} ({(int)StatusCode})";
            return string.IsNullOrWhiteSpace(Message) ? status : $"{Message} - {status}";
        }
    }
}
