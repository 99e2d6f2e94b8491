/*
 * Configures a WinHttpHandler with 60-second send, header and body receive timeouts,
 * pre-authentication and gzip decompression. It asks for HTTP/2 on each request when
 * OSVersionHelper reports Windows 10 or later; otherwise the request keeps its version.
 */
using POSCelulares_WPF.Internal;
using System;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace POSCelulares_WPF.API
{
    public class WinHttp2Handler : WinHttpHandler
    {
        public WinHttp2Handler() : base()
        {
            var timeoutValue = TimeSpan.FromSeconds(60);
            SendTimeout = timeoutValue;
            ReceiveDataTimeout = timeoutValue;
            ReceiveHeadersTimeout = timeoutValue;
            PreAuthenticate = true;
            AutomaticDecompression = DecompressionMethods.GZip;
        }

        protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            if (OSVersionHelper.IsWindows10OrGreater)
            {
                // The version is overwritten on the request itself, so whatever version the caller
                // set is replaced.
                request.Version = new Version(2, 0);
            }

            return base.SendAsync(request, cancellationToken);
        }
    }
}
