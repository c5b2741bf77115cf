/*
 * Runs the real API clients over a real HttpClient whose handler answers every request with one
 * fixed status and body and records each request line and body. The tests check three outcomes:
 * 200 gives a success holding the deserialized value, 204 gives a failure with each service's own
 * not-found message, and an error status gives a failure carrying the server's body text and the
 * status code. Two further tests pin the exact routes every EntradaDado method calls and the JSON
 * bodies sent by the write methods.
 */
using System.Net;
using System.Text.Json;
using Infrastructure.Services.ApiClient;
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Entities;
using Pelrifen.Domain.Filters;

namespace Infrastructure.Tests;

/// <summary>
/// The real clients over a real HttpClient; a handler plays the server, answering every request
/// with one status and body and recording what was sent.
/// </summary>
public class ApiClientTests
{
    /// <summary>
    /// Each instance serves one test; because the same answer is returned for every route, the
    /// route assertions do not depend on any response.
    /// </summary>
    private sealed class Server(HttpStatusCode status, string body) : HttpMessageHandler
    {
        /// <summary>
        /// Holds "METHOD path?query" per request, in call order.
        /// </summary>
        public List<string> Requests { get; } = [];
        /// <summary>
        /// Holds one entry per request, kept in step with Requests, so Bodies[i] is the body of the
        /// i-th call.
        /// </summary>
        public List<string> Bodies { get; } = [];

        protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            // PathAndQuery keeps the query string, so filter parameters show up in the recorded
            // line.
            Requests.Add($"{request.Method} {request.RequestUri!.PathAndQuery}");
            // A request without content is recorded as an empty string so the two lists stay
            // aligned.
            Bodies.Add(request.Content == null ? "" : await request.Content.ReadAsStringAsync(cancellationToken));
            // Each request gets its own response message carrying the same status and body.
            return new HttpResponseMessage(status) { Content = new StringContent(body) };
        }
    }

    /// <summary>
    /// The base address ends in '/', so the clients' relative routes are appended to the root; that
    /// is why every recorded path starts with /v5/.
    /// </summary>
    private static HttpClient Client(Server server) => new(server) { BaseAddress = new Uri("http://127.0.0.1/") };

    [Fact]
    public async Task Status200_GivesTheValue()
    {
        // A single body serves both clients: the settings client reads "parametro" and the data
        // client reads "item", both in lower case.
        var http = Client(new Server(HttpStatusCode.OK, """{"id":7,"item":2,"parametro":"x"}"""));

        var setting = await new SettingApiService(http).GetAsync(7);
        var dado = await new EntradaDadoApiService(http).GetGerencialAsync(7, 2);

        Assert.True(setting.IsSuccess && dado.IsSuccess);
        Assert.Equal("x", setting.Value.Parametro);
        Assert.Equal(2, dado.Value.Item);
    }

    [Fact]
    public async Task Status204_GivesTheNotFoundMessage()
    {
        // An empty 204 response is not treated as a value; each service substitutes its own
        // not-found message.
        var http = Client(new Server(HttpStatusCode.NoContent, ""));

        var setting = await new SettingApiService(http).GetAsync(7);
        var dado = await new EntradaDadoApiService(http).GetGerencialAsync(7, 2);

        Assert.False(setting.IsSuccess || dado.IsSuccess);
        Assert.Equal("Parâmetros não localizados!", setting.Message);
        Assert.Equal("Dado Gerencial não localizado!", dado.Message);
    }

    [Fact]
    public async Task ErrorStatus_GivesTheServersMessage()
    {
        // A plain-text body on an error status is passed through verbatim as the message, and the
        // failed result keeps the 400 status code.
        var http = Client(new Server(HttpStatusCode.BadRequest, "Movimento fechado."));

        var setting = await new SettingApiService(http).GetAsync(7);
        var dado = await new EntradaDadoApiService(http).PutAsync(new DadoGerencial());

        Assert.False(setting.IsSuccess || dado.IsSuccess);
        Assert.Equal(HttpStatusCode.BadRequest, dado.StatusCode);
        Assert.Equal("Movimento fechado.", setting.Message);
        Assert.Equal("Movimento fechado.", dado.Message);
    }

    [Fact]
    public async Task EntradaDado_CallsItsRoutes()
    {
        // The JSON literal null is a valid body for any return type, so every call can read a
        // response while the test checks only the routes.
        var server = new Server(HttpStatusCode.OK, "null");
        var api = new EntradaDadoApiService(Client(server));
        // Dates in routes and queries are formatted as yyyy-MM-dd, as the expected lines show.
        var periodo = new DateTime(2026, 3, 1);

        await api.PostAsync(new EntradaDado());
        await api.PostAsync(new DadoGerencial());
        await api.PostAsync(new DadoFinanceiro());
        // The boolean flags become path segments in their .NET text form, True and False.
        await api.PostGerencialImportarAsync(7, true, false, true, []);
        await api.PostFinanceiroImportarAsync(7, false, true, false, []);
        await api.PutAsync(new DadoGerencial());
        await api.PutAsync(new DadoFinanceiro());
        await api.PutCorrigirVinculadosAsync([]);
        await api.PutCorrigirIgnoradosAsync("E", []);
        await api.DeleteAsync(7);
        await api.DeleteAsync(7, 2, "F");
        await api.GetLojasConsolidadasAsync(9, "E");
        await api.GetAsync(3, periodo, "F");
        await api.GetFinanceiroAsync(7, 2);
        await api.GetGerencialAsync(7, 2);
        // The filter becomes query parameters, with the store list repeated as lojasId and both
        // dates in yyyy-MM-dd.
        await api.GetAsync(new EntradaDadoFilter { LojasId = [1, 2], Layout = "E", Status = "A", PeriodoInicial = periodo, PeriodoFinal = periodo.AddMonths(1) });
        await api.GetAsync([1, 2], "F", "A");
        await api.GetGerencialAsync(7);
        await api.GetGerencialItemAsync(9, 4);
        await api.GetFinanceiroAsync(7);
        await api.GetFinanceiroItemAsync(9, 4);
        await api.GetOcorrenciaCorrigirAsync("E");

        // The order matches the calls above. Writes and single-entry reads go to "entradadado",
        // while list reads go to "entradadados"; a store list is sent as repeated lojasId in the
        // query.
        Assert.Equal(new[]
        {
            "POST /v5/entradadado",
            "POST /v5/entradadado/gerencial",
            "POST /v5/entradadado/financeiro",
            "POST /v5/entradadado/gerencial/importar/7/True/False/True",
            "POST /v5/entradadado/financeiro/importar/7/False/True/False",
            "PUT /v5/entradadado/gerencial",
            "PUT /v5/entradadado/financeiro",
            "PUT /v5/entradadado/corrigir/vinculados",
            "PUT /v5/entradadado/corrigir/ignorados/E",
            "DELETE /v5/entradadado/7",
            "DELETE /v5/entradadado/item/7/2/F",
            "GET /v5/entradadado/lojasconsolidadas/9/E",
            "GET /v5/entradadado/loja/3/2026-03-01/F",
            "GET /v5/entradadado/financeiro/7/2",
            "GET /v5/entradadado/gerencial/7/2",
            "GET /v5/entradadados?lojasId=1&lojasId=2&layout=E&status=A&periodoInicial=2026-03-01&periodoFinal=2026-04-01",
            "GET /v5/entradadados/lista/F/A?lojasId=1&lojasId=2",
            "GET /v5/entradadados/gerencial/7",
            "GET /v5/entradadados/gerencial/item/9/4",
            "GET /v5/entradadados/financeiro/7",
            "GET /v5/entradadados/financeiro/item/9/4",
            "GET /v5/entradadados/ocorrencias/E",
        }, server.Requests);
    }

    [Fact]
    public async Task EntradaDado_SendsItsBodies_AndReadsTheEntryBack()
    {
        // The same JSON answers both posts; only the first call's result is read back.
        var server = new Server(HttpStatusCode.OK, """{"id":5,"status":"A"}""");
        var api = new EntradaDadoApiService(Client(server));
        // The clients serialize names in a different case from the C# properties, so a
        // case-insensitive read is needed to decode the captured bodies.
        var options = new JsonSerializerOptions { PropertyNameCaseInsensitive = true };

        var entrada = await api.PostAsync(new EntradaDado { LojaId = 3, Layout = "E" });
        await api.PostGerencialImportarAsync(5, false, false, false, [new DadoGerencial { Item = 1 }, new DadoGerencial { Item = 2 }]);

        Assert.Equal(5, entrada.Value.Id);
        Assert.Equal("A", entrada.Value.Status);
        // Bodies[0] is the entry from the first post and Bodies[1] is the imported list from the
        // second.
        var enviado = JsonSerializer.Deserialize<EntradaDado>(server.Bodies[0], options)!;
        Assert.Equal((3, "E"), (enviado.LojaId, enviado.Layout));
        var itens = JsonSerializer.Deserialize<List<DadoGerencial>>(server.Bodies[1], options)!;
        Assert.Equal(new[] { 1, 2 }, itens.Select(x => x.Item));
    }
}
