/*
 * Wraps HttpClient as the app's API client. It picks the beta or production base URL from the
 * update channel, retries transport failures with jittered backoff, and turns each HTTP verb's
 * response into a Result holding either the message or an ApiError. Endpoint objects are created
 * lazily and build their URLs from App.PriveNiaApi.BaseUrl, so BaseUrl must be final before any
 * endpoint property is first read. Successful responses from the verb methods are returned
 * undisposed for the caller to read and dispose, while the typed GetAsync variants deserialize and
 * dispose the response themselves. A token set through SetAuthorizationHeader rides on every later
 * request.
 */
using CSharpFunctionalExtensions;
using POSCelulares_WPF.API.DTO;
using POSCelulares_WPF.API.Endpoints;
using POSCelulares_WPF.Internal;
using Polly;
using Polly.Contrib.WaitAndRetry;
using Polly.Retry;
using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;
using Velopack.Locators;

namespace POSCelulares_WPF.API
{
    [Obfuscation(Exclude = false, ApplyToMembers = true, Feature = "all")]
    public class PriveNiaApiClient : HttpClient
    {
        /// <summary>
        /// Backing fields for the endpoint properties below; each stays null until its property is
        /// first read, after which the same instance is reused.
        /// </summary>
        private EmailsEndpoint _emailsEndpoint;
        private EntradasEndpoint _entradasEndpoint;
        private SalidasEndpoint _salidasEndpoint;
        private CategoriasSalidaEndpoint _categoriasSalidaEndpoint;
        private AuthenticationEndpoint _authEndpoint;
        private UsuariosEndpoint _usuariosEndpoint;
        private TalleresEndpoint _talleresEndpoint;
        private BitacoraEndpoint _bitacoraEndpoint;
        private InventarioEndpoint _inventarioEndpoint;
        private ClientesEndpoint _clientesEndpoint;
        private DateTimeEndpoint _dateTimeEndpoint;
        private TecnicosEndpoint _tecnicosEndpoint;
        private EtiquetasEndpoint _etiquetasEndpoint;
        private NotasEndpoint _notasEndpoint;
        private ReabastecimientoEndpoint _reabastecimientoEndpoint;
        private const string _localBaseUrl = "https://localhost:5001/api";
        public string BaseUrl { get; set; }
        /// <summary>
        /// PublicKeyXml holds the RSA public key that PostEncryptedAsync loads on every encrypted
        /// post.
        /// </summary>
        public string PublicKeyXml { get; set; }
        /// <summary>
        /// AuthToken mirrors the token last given to SetAuthorizationHeader; assigning it directly
        /// does not change the request header.
        /// </summary>
        public string AuthToken { get; set; }
        /// <summary>
        /// Each endpoint's constructor reads BaseUrl once, so changing BaseUrl after first access
        /// leaves already created endpoints on the old URL.
        /// </summary>
        public EmailsEndpoint Emails => _emailsEndpoint ?? (_emailsEndpoint = new EmailsEndpoint());
        public EntradasEndpoint Entradas => _entradasEndpoint ?? (_entradasEndpoint = new EntradasEndpoint());
        public SalidasEndpoint Salidas => _salidasEndpoint ?? (_salidasEndpoint = new SalidasEndpoint());
        public CategoriasSalidaEndpoint CategoriasSalida => _categoriasSalidaEndpoint ?? (_categoriasSalidaEndpoint = new CategoriasSalidaEndpoint());
        public AuthenticationEndpoint Authentication => _authEndpoint ?? (_authEndpoint = new AuthenticationEndpoint());
        public UsuariosEndpoint Usuarios => _usuariosEndpoint ?? (_usuariosEndpoint = new UsuariosEndpoint());
        public TalleresEndpoint Talleres => _talleresEndpoint ?? (_talleresEndpoint = new TalleresEndpoint());
        public BitacoraEndpoint Bitacora => _bitacoraEndpoint ?? (_bitacoraEndpoint = new BitacoraEndpoint());
        public InventarioEndpoint Inventario => _inventarioEndpoint ?? (_inventarioEndpoint = new InventarioEndpoint());
        public ClientesEndpoint Clientes => _clientesEndpoint ?? (_clientesEndpoint = new ClientesEndpoint());
        public DateTimeEndpoint Datetime => _dateTimeEndpoint ?? (_dateTimeEndpoint = new DateTimeEndpoint());
        public TecnicosEndpoint Tecnicos => _tecnicosEndpoint ?? (_tecnicosEndpoint = new TecnicosEndpoint());
        public EtiquetasEndpoint Etiquetas => _etiquetasEndpoint ?? (_etiquetasEndpoint = new EtiquetasEndpoint());
        public NotasEndpoint Notas => _notasEndpoint ?? (_notasEndpoint = new NotasEndpoint());
        public ReabastecimientoEndpoint Reabastecimiento => _reabastecimientoEndpoint ?? (_reabastecimientoEndpoint = new ReabastecimientoEndpoint());

        private readonly string _betaBaseUrl = "https://pos-api-beta.example/api";
        private readonly string _prodBaseUrl = "https://pos-api.example/api";

        // Local
        private readonly string _localPublicKeyXml = "<RSAKeyValue><Modulus>uUoY7XytHwU9luq4ZcIe1mET3cZLcaHxSIrAHQcgU8bTY7EYuay2NPK1l1lJSasqoJOM1dAmJ35V7MfpC4NEpqF/TXUu56sZ4Fdz07yD8je5/wj/UjmRL2wRzEMoqRz346rJpolZzNDr/zTjkcBEH4Jss/I9sGtwNy1P89EE090Z7ZPTEKdjvhMvnI82jToyssPCcDGUKoRjbX2DWmjrw47a7Axb0UuToogeJAAPAwrkPDyEsUWkzD2PAXd0O2lrJyIcjJI51WpqUmxRMWBIO2UNPKKTj3g2EKSOaaXCqzA1xmcqKqusRu5Qp+DB6BmoPIMHJ7JiHrxJN4nlDqWyLTE8CBRKZ2s6bxQfXiImyclvr2sqGMpyCyUFg3FmiJMIjCoNlO++zP3JoKTYtFAKWfw3PUBwAAPRIB1o4QYNoF4IyuWhp/rIstsfahSKZ3rhLgKWCdNxe2eBt8nwV997ax5Nnwtc9UzM4HEx8VNtpLmeAVHCKoIO0iBPt5Mw9T8B</Modulus><Exponent>AQAB</Exponent></RSAKeyValue>";
        private readonly string _prodPublicKeyXml = "<RSAKeyValue><Modulus>vlniY9Mvugsadgh/aWr/D5UVsVhWeHG23QdloDh79EPWdwHow3bT+oc1wTBLp1nygUqkKac1ZDjU5k8jmg3Pgmvq7n7INYPurx50/YGXkB32eTocWMSNKFpVhTs9ohaJgeBYdmto8uPOMdJN0l+E+7gZy+7pIaZAvUojOlKHRTnFE8NAlkbzt0t2TbmSDZag90O3peRhtM63fU5rah3BwWcq1/DNYi5n4meo5czoMzdiXilVcWIyNYS2i0zECIb4/obcDZ/gpU2/AB226s08Lky5BMJLd+X4F4dPJZngDLLRQYhnyc4Xzo0uYKF9vZ60tLXPVnbZt0p+wykuqNkLxcm7oayxWdAPQSavUiighDQCp0I+iJymxiOYUqSgZ5BtgxE1A1hmKOWeViNuR77/lLTQQQU9z4zlzCaIDioRDNYrWjXUGqtqUXXi+HKnPP/ND9rt9xFDAa0oG1sbJ4qNOf+VZLeze1+qb3cW6tl4lZ4Wf/AVyn7AqzZmC9hdk8r1</Modulus><Exponent>AQAB</Exponent></RSAKeyValue>";
        private readonly AsyncRetryPolicy _retryPolicy;

        public PriveNiaApiClient(HttpMessageHandler messageHandler) : base(messageHandler)
        {
            // Only HttpRequestException triggers a retry, so error status codes return at once.
            // DecorrelatedJitterBackoffV2 yields five randomized delays around a one-second median
            // that grow roughly exponentially, so a call makes at most six attempts before the
            // last exception reaches the caller.
            _retryPolicy = Policy.Handle<HttpRequestException>().WaitAndRetryAsync(Backoff.DecorrelatedJitterBackoffV2(TimeSpan.FromSeconds(1), 5));
 
            // SecurityProtocol is process-wide; the OR adds TLS 1.2 and 1.3 to the protocols
            // already enabled without removing any, and it runs again for every client
            // constructed.
            ServicePointManager.SecurityProtocol |= SecurityProtocolType.Tls12 | SecurityProtocolType.Tls13;

            // Configure URL based on deploy type
            var channel = VelopackLocator.Current?.Channel;
            // A channel name containing "beta" in any letter case, such as "win-Beta", selects the
            // beta URL; other channel names select production.
            BaseUrl = Misc.Contains(channel, "beta", StringComparison.OrdinalIgnoreCase, true)
                ? _betaBaseUrl
                : _prodBaseUrl;

            // Always use PROD key
            PublicKeyXml = _prodPublicKeyXml;
        }

        /// <summary>
        /// The token becomes the default Bearer Authorization header, so every later request from
        /// this client, including endpoint calls, carries it; a new token replaces the old one.
        /// </summary>
        public void SetAuthorizationHeader(string token)
        {
            AuthToken = token;
            DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", AuthToken);
        }

        /// <summary>
        /// The WinHttp2Handler supplies timeouts, HTTP/2 and gzip decompression, and the default
        /// headers ask for JSON with gzip encoding.
        /// </summary>
        public static PriveNiaApiClient CreateInstance()
        {
            var httpHandler = new WinHttp2Handler();

            var apiClient = new PriveNiaApiClient(httpHandler);
            apiClient.DefaultRequestHeaders.Accept.Clear();
            apiClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

            apiClient.DefaultRequestHeaders.AcceptEncoding.Clear();
            apiClient.DefaultRequestHeaders.AcceptEncoding.Add(new StringWithQualityHeaderValue("gzip"));

            return apiClient;
        }

        public async Task<Result<T, ApiError>> GetAsync<T>(string url)
        {
            // ResponseHeadersRead returns once headers arrive, so the body streams straight into
            // the deserializer. Only the send is retried; a deserialization error throws to the
            // caller. The finally disposes the response on both paths.
            var httpResponse = await _retryPolicy.ExecuteAsync(async () => await GetAsync(url, HttpCompletionOption.ResponseHeadersRead).ConfigureAwait(false));

            try
            {
                if (httpResponse.IsSuccessStatusCode)
                {
                    var stream = await httpResponse.Content.ReadAsStreamAsync().ConfigureAwait(false);
                    var data = await JsonHelper.DeserializeAsync<T>(stream).ConfigureAwait(false);
                    return Result.Success<T, ApiError>(data);
                }

                var error = await ApiError.CreateFromHttpResponse(httpResponse).ConfigureAwait(false);
                return Result.Failure<T, ApiError>(error);
            }
            finally
            {
                httpResponse.Dispose();
            }
        }

        public async Task<Result<T, ApiError>> GetAsyncV2<T>(string url) where T : class
        {
            var httpResponse = await _retryPolicy.ExecuteAsync(async () => await GetAsync(url, HttpCompletionOption.ResponseHeadersRead).ConfigureAwait(false));

            try
            {
                if (httpResponse.IsSuccessStatusCode)
                {
                    var stream = await httpResponse.Content.ReadAsStreamAsync().ConfigureAwait(false);
                    // The body is an ApiResponse<T> envelope, and only its Data is handed back.
                    var apiResponse = await JsonHelper.DeserializeAsync<ApiResponse<T>>(stream).ConfigureAwait(false);
                    return Result.Success<T, ApiError>(apiResponse.Data);
                }

                var error = await ApiError.CreateFromHttpResponse(httpResponse).ConfigureAwait(false);
                return Result.Failure<T, ApiError>(error);
            }
            finally
            {
                httpResponse.Dispose();
            }
        }

        /// <summary>
        /// Hides HttpClient.GetAsync(string) so that a plain GET gets the same Result and retries
        /// as the other verbs. On success the caller owns the response and must dispose it.
        /// </summary>
        public new async Task<Result<HttpResponseMessage, ApiError>> GetAsync(string url)
        {
            // base.GetAsync is named explicitly because the unqualified call would resolve to this
            // method and recurse.
            var httpResponse = await _retryPolicy.ExecuteAsync(async () => await base.GetAsync(url).ConfigureAwait(false));

            if (httpResponse.IsSuccessStatusCode)
            {
                return Result.Success<HttpResponseMessage, ApiError>(httpResponse);
            }
            else
            {
                var error = await ApiError.CreateFromHttpResponse(httpResponse).ConfigureAwait(false);
                httpResponse.Dispose();
                return Result.Failure<HttpResponseMessage, ApiError>(error);
            }
        }

        /// <summary>
        /// On success the response is handed to the caller undisposed, and the caller owns it and
        /// must dispose it. On failure it is disposed here once the error is read.
        /// </summary>
        public async Task<Result<HttpResponseMessage, ApiError>> PostAsync<T>(string url, T dto)
        {
            // The lambda builds a fresh request and content on each attempt, so a retry resends
            // the same serialized dto.
            var httpResponse = await _retryPolicy.ExecuteAsync(async () => await this.PostAsJsonAsync(url, dto).ConfigureAwait(false));

            if(httpResponse.IsSuccessStatusCode)
            {
                return Result.Success<HttpResponseMessage, ApiError>(httpResponse);
            }
            else
            {
                var error = await ApiError.CreateFromHttpResponse(httpResponse).ConfigureAwait(false);
                httpResponse.Dispose();
                return Result.Failure<HttpResponseMessage, ApiError>(error);
            }
        }

        /// <summary>
        /// Serializes dto to JSON, RSA-encrypts the UTF-8 bytes with PublicKeyXml and posts the
        /// Base64 text through PostAsync, so it shares PostAsync's retries and ownership rule.
        /// </summary>
        public async Task<Result<HttpResponseMessage, ApiError>> PostEncryptedAsync<T>(string url, T dto)
        {
            var serializedDto = JsonSerializer.Serialize(dto);
            var encryptedDto = string.Empty;
            using (var rsaCryptoService = RSA.Create())
            {
                rsaCryptoService.FromXmlString(PublicKeyXml);
                var dtoBytes = Encoding.UTF8.GetBytes(serializedDto);
                // PKCS#1 v1.5 accepts at most the modulus length in bytes minus 11, so the JSON
                // must fit in one block or Encrypt throws CryptographicException; for instance, a
                // 2048-bit key allows 245 bytes.
                var encryptedDtoBytes = rsaCryptoService.Encrypt(dtoBytes, RSAEncryptionPadding.Pkcs1);
                encryptedDto = Convert.ToBase64String(encryptedDtoBytes);
            }

            // encryptedDto is a string, so the body goes out as a single JSON string value.
            return await PostAsync(url, encryptedDto);
        }

        public async Task<Result<HttpResponseMessage, ApiError>> PatchAsync<T>(string url, T dto) where T : class
        {
            // The request message is built inside the lambda because an HttpRequestMessage can be
            // sent only once; reusing one across retries would throw InvalidOperationException.
            var httpResponse = await _retryPolicy.ExecuteAsync(async () =>
            {
                var httpMethod = new HttpMethod("PATCH");
                var httpContent = BuildJsonHttpContent(dto);
                var httpRequestMessage = new HttpRequestMessage(httpMethod, url)
                {
                    Content = httpContent
                };

                return await this.SendAsync(httpRequestMessage).ConfigureAwait(false);
            });

            if (httpResponse.IsSuccessStatusCode)
            {
                return Result.Success<HttpResponseMessage, ApiError>(httpResponse);
            }
            else
            {
                var error = await ApiError.CreateFromHttpResponse(httpResponse).ConfigureAwait(false);
                httpResponse.Dispose();
                return Result.Failure<HttpResponseMessage, ApiError>(error);
            }
        }

        public async Task<Result<HttpResponseMessage, ApiError>> PutAsync<T>(string url, T dto) where T : class
        {
            var httpResponse = await _retryPolicy.ExecuteAsync(async () => await this.PutAsJsonAsync(url, dto).ConfigureAwait(false));

            if (httpResponse.IsSuccessStatusCode)
            {
                return Result.Success<HttpResponseMessage, ApiError>(httpResponse);
            }
            else
            {
                var error = await ApiError.CreateFromHttpResponse(httpResponse).ConfigureAwait(false);
                httpResponse.Dispose();
                return Result.Failure<HttpResponseMessage, ApiError>(error);
            }
        }

        public async Task<Result<HttpResponseMessage, ApiError>> DeleteAsync(string url)
        {
            // base.DeleteAsync is named explicitly because this method hides
            // HttpClient.DeleteAsync(string) and would otherwise call itself.
            var httpResponse = await _retryPolicy.ExecuteAsync(async () => await base.DeleteAsync(url).ConfigureAwait(false));

            if (httpResponse.IsSuccessStatusCode)
            {
                return Result.Success<HttpResponseMessage, ApiError>(httpResponse);
            }
            else
            {
                var error = await ApiError.CreateFromHttpResponse(httpResponse).ConfigureAwait(false);
                httpResponse.Dispose();
                return Result.Failure<HttpResponseMessage, ApiError>(error);
            }
        }

        public async Task<bool> CheckSystemTimeIsWrong()
        {
            // Grab date from backend to compare with local time
            var serverUtcNow = await Datetime.GetUtcNow().ConfigureAwait(false);

            // Returns true if client's time is more than 5 seconds out of sync
            return !Misc.KindaEquals(DateTime.UtcNow, serverUtcNow, 5);
        }

        public async Task PingServer()
        {
            // Only a non-success status becomes an ApiException here; transport failures surface
            // as HttpRequestException once the retries are used up.
            var getResult = await GetAsync<string>("https://pos-api.example").ConfigureAwait(false);
            if (getResult.IsFailure)
            {
                throw new ApiException(getResult.Error.ToString());
            }
        }

        /// <summary>
        /// Used by PatchAsync: serializes with System.Text.Json default options and labels the
        /// UTF-8 bytes as application/json.
        /// </summary>
        private ByteArrayContent BuildJsonHttpContent(object obj)
        {
            var json = JsonSerializer.Serialize(obj);
            return new ByteArrayContent(Encoding.UTF8.GetBytes(json))
            {
                Headers =
                {
                    ContentType = new MediaTypeHeaderValue("application/json")
                }
            };
        }
    }
}
