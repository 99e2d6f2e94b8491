/*
 * Tests the API client against a fake HTTP handler that records the outgoing request and answers
 * with a fixed status and JSON body. The static constructor sets up Velopack with a test locator
 * once, before any client exists. The tests cover reading a camel-case body, unwrapping a success
 * envelope in GetAsyncV2, posting a DTO as JSON, and turning an error status into an error object.
 * The last two tests check that DTO lists reached through the shared interfaces are the DTO's own
 * lists.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using POSCelulares_WPF.API;
using MivoRio.POSCelulares.Common.DTO;
using POSCelulares_WPF.API.DTO;
using Velopack;
using Velopack.Locators;
using Xunit;

namespace POSCelulares.Tests;

public class ApiClientTests
{
    // Every request ends here; nothing goes to the network.
    private const string Url = "https://fake.test/api/v1/recurso";

    static ApiClientTests()
    {
        // App.Main runs Velopack before any client exists, and the client reads its channel.
        if (!VelopackLocator.IsCurrentSet)
        {
            // The IsCurrentSet check keeps a later run of this constructor from replacing a
            // locator that is already set; the locator gets an app id, a version and the temp
            // folder.
            VelopackApp.Build().SetLocator(new TestVelopackLocator("POSCelulares", "1.0.0", System.IO.Path.GetTempPath(), null)).Run();
        }
    }

    /// <summary>
    /// Keeps only the last request and its body, and answers every call with the same status and a
    /// UTF-8 application/json body.
    /// </summary>
    private sealed class FakeHandler : HttpMessageHandler
    {
        private readonly HttpStatusCode _status;
        private readonly string _body;

        public FakeHandler(HttpStatusCode status, string body)
        {
            _status = status;
            _body = body;
        }

        public HttpRequestMessage Request { get; private set; }
        public string RequestBody { get; private set; }

        protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            Request = request;
            // The body is read here, while the request is in hand; a request without content, such
            // as a GET, records null.
            RequestBody = request.Content == null ? null : await request.Content.ReadAsStringAsync(cancellationToken);
            return new HttpResponseMessage(_status) { Content = new StringContent(_body, Encoding.UTF8, "application/json") };
        }
    }

    [Fact]
    public async Task GetAsync_ReadsTheCamelCaseBody()
    {
        // The JSON keys start lowercase while the DTO properties start uppercase, so the client
        // must match names regardless of case; the +00:00 offset must come back as a
        // DateTimeOffset with a zero offset.
        var handler = new FakeHandler(HttpStatusCode.OK, "[{\"fechaHora\":\"2024-05-01T18:00:00+00:00\",\"descripcion\":\"Cambio de estado\"}]");
        var client = new PriveNiaApiClient(handler);

        var result = await client.GetAsync<IEnumerable<HistorialCambioDTO>>(Url);

        var cambio = Assert.Single(result.Value);
        Assert.Equal("Cambio de estado", cambio.Descripcion);
        Assert.Equal(new DateTimeOffset(2024, 5, 1, 18, 0, 0, TimeSpan.Zero), cambio.FechaHora);
    }

    [Fact]
    public async Task GetAsyncV2_ReturnsTheDataOfTheEnvelope()
    {
        // GetAsyncV2 must return only the data array as Value; isSuccess and message belong to the
        // envelope and do not appear in the result.
        var handler = new FakeHandler(HttpStatusCode.OK, "{\"isSuccess\":true,\"message\":null,\"data\":[{\"id\":7,\"texto\":\"Llamar al proveedor\"}]}");
        var client = new PriveNiaApiClient(handler);

        var result = await client.GetAsyncV2<IEnumerable<NotaDTO>>(Url);

        var nota = Assert.Single(result.Value);
        Assert.Equal(7, nota.Id);
        Assert.Equal("Llamar al proveedor", nota.Texto);
    }

    [Fact]
    public async Task PostAsync_SendsTheDtoAndHandsBackTheResponse()
    {
        // Created (201) with an empty object shows that any success status, not only 200, counts
        // as IsSuccess.
        var handler = new FakeHandler(HttpStatusCode.Created, "{}");
        var client = new PriveNiaApiClient(handler);

        var result = await client.PostAsync(Url, new CredentialsDTO { Username = "caja1", Password = "secreto" });

        Assert.True(result.IsSuccess);
        Assert.Equal(HttpStatusCode.Created, result.Value.StatusCode);
        Assert.Equal(HttpMethod.Post, handler.Request.Method);
        Assert.Equal(Url, handler.Request.RequestUri.ToString());
        // The sent JSON keeps the property names as declared and writes the null DeviceId and the
        // zero IatUnixTimestamp, so the request serializer neither uses camel case nor drops
        // default values.
        Assert.Equal("{\"Username\":\"caja1\",\"Password\":\"secreto\",\"DeviceId\":null,\"IatUnixTimestamp\":0}", handler.RequestBody);
    }

    // App.xaml.cs looks for the status name ("Unauthorized") in the exception text; the view
    // models look for the code at its end ("(409)").
    [Theory]
    [InlineData(HttpStatusCode.Unauthorized, "Unauthorized")]
    public async Task ErrorStatus_GivesAnApiErrorNamingTheStatusAndEndingWithTheCode(HttpStatusCode status, string name)
    {
        // The message and errorCode fields of the error body must land in Message and ErrorCode.
        var body = "{\"message\":\"Rechazado por el servidor\",\"errorCode\":\"B01\"}";
        var error = (await new PriveNiaApiClient(new FakeHandler(status, body)).GetAsync<NotaDTO>(Url)).Error;

        Assert.Equal(status, error.StatusCode);
        Assert.Equal("Rechazado por el servidor", error.Message);
        Assert.Equal("B01", error.ErrorCode);
        Assert.Contains(name, error.ToString());
        // For Unauthorized the error text must end with "(401)".
        Assert.EndsWith($"({(int)status})", error.ToString());
    }

    // The shared interfaces show the DTO lists as lists of the interface type: reads and
    // additions through them must reach the DTO's own list.
    [Fact]
    public void EntradaDetalles_ThroughTheInterface_AreTheDtoLines()
    {
        var entrada = new EntradaDTO { Detalles = new List<EntradaDetalleDTO> { new EntradaDetalleDTO { Id = 1 } } };
        IEntradaDTO view = entrada;

        Assert.Equal(1, Assert.Single(view.Detalles).Id);
        // Adding through the interface must raise the DTO's count from 1 to 2, which fails if the
        // interface hands out a copy of the list.
        view.Detalles.Add(new EntradaDetalleDTO { Id = 2 });
        Assert.Equal(2, entrada.Detalles.Count);
    }

    [Fact]
    public async Task TallerCollections_ThroughTheInterface_AreTheDeserializedLists()
    {
        // The two lists differ in id type: usuarios have a string id and tecnicos a numeric one.
        var handler = new FakeHandler(HttpStatusCode.OK, "{\"usuarios\":[{\"id\":\"u1\",\"nombre\":\"Ana\"}],\"tecnicos\":[{\"id\":3,\"nombre\":\"Luis\"}]}");
        ITallerCollectionsDTO collections = (await new PriveNiaApiClient(handler).GetAsync<TallerCollectionsDTO>(Url)).Value;

        Assert.Equal("Ana", Assert.Single(collections.Usuarios).Nombre);
        Assert.Equal("Luis", Assert.Single(collections.Tecnicos).Nombre);
    }
}
