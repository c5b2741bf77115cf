/*
 * bUnit tests for pages that talk to the Sync through IHubClientAppService. Requests leave through
 * its Action* events, which the constructor subscribes to so that every payload lands in _sent.
 * Answers are fed back by calling its On* methods inside cut.InvokeAsync, so they run on the
 * renderer's dispatcher. Each test checks what the page sent, by type or by label, and then what
 * it renders once the answer arrives.
 */
using System.Collections.ObjectModel;
using System.Text.Json;
using Bunit;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Dtos.Analytics;
using Pelrifen.Domain.Entities;
using Pelrifen.Domain.Enums;
using Pelrifen.Domain.Filters;
using Pelrifen.Domain.Utils;
using Pelrifen.UI.Web.AppServices.Interfaces;
using Pelrifen.UI.Web.AppServices.Services;
using Pelrifen.UI.Web.Pages.Analytics.Dashboard;
using Configuracoes = Pelrifen.UI.Web.Pages.Configuracoes;

namespace UI.Tests;

/// <summary>
/// Pages that ask the Sync through the hub (Analytics dashboards, transaction log, synchronisation, terminal
/// restart): the request goes out through the UI's IHubClientAppService (whose Action* events the HubClient
/// forwards to the hub) and the Sync's answer is played back through its On* methods, as the HubClient does.
/// </summary>
public class HubPageTests : PageTestContext
{
    /// <summary>
    /// Filled in event order: analytics filters are stored as plain objects, log and PDV requests
    /// as (label, filter) tuples, and parameterless requests as strings.
    /// </summary>
    private readonly List<object> _sent = new();
    /// <summary>
    /// Store 3 has Status I, and the tests expect only stores 1 and 2 in the label and in the
    /// filter.
    /// </summary>
    private static readonly EmpresaLojaOutputDTO[] Lojas =
    {
        new() { LojaId = 1, NumeroLoja = "001", Status = "A" },
        new() { LojaId = 2, NumeroLoja = "002", Status = "A" },
        new() { LojaId = 3, NumeroLoja = "003", Status = "I" },
    };

    public HubPageTests()
    {
        Services.GetRequiredService<HubClientState>().SetState(true, "Orbis Sync360 Online");
        Hub.ActionAnalitycsHub += f => _sent.Add(f);
        Hub.ActionGetLogTransacao += f => _sent.Add(("GetLogTransacao", f));
        Hub.ActionGetConsistenciaPdv += f => _sent.Add(("GetConsistenciaPdv", f));
        Hub.ActionMercadologicoSincronizar += () => _sent.Add("MercadologicoSincronizar");
        Hub.ActionTerminalRestartParameters += () => _sent.Add("TerminalRestartParameters");
    }

    private IHubClientAppService Hub => Services.GetRequiredService<IHubClientAppService>();

    [Fact]
    public void DashboardLojaAsksReportZeroForTheActiveStoresAndShowsTheSyncsRows()
    {
        Api.Reply("v5/empresa/lojas/A,I/True", Lojas).Reply("v5/indicador", Array.Empty<IndicadorDTO>()).Reply("v5/indicador/lojas", Array.Empty<IndicadorLojaDTO>());
        var cut = Render<PorLoja>();
        cut.WaitForAssertion(() => Assert.Contains("001 | 002", cut.Markup));

        // Filtrar sends one analytics filter with report code 0 and the ids of the active stores.
        cut.Find("[title=Filtrar] button").Click();

        cut.WaitForAssertion(() => Assert.Single(_sent));
        var filter = Assert.IsType<AnalyticsHubFilter>(_sent[0]);
        Assert.Equal(0, filter.ReportCode);
        Assert.Equal(new[] { 1, 2 }, filter.LojasId);
        // the query just run is kept for the session
        cut.WaitForAssertion(() => Assert.Contains(JSInterop.Invocations, i => i.Identifier == "sessionStorage.setItem"
            && (string)i.Arguments[0]! == "filtroAnalytics" && ((string)i.Arguments[1]!).Contains("\"ReportCode\":0")));

        var dashboard = new DashboardLojaDTO();
        dashboard.AnaliseLoja.Add(new AnaliseLojaDTO { LojaId = 2, VendaPeriodo = 2540, ContribuicaoPeriodo = 990, MargemPeriodo = 0.3898m, CMVPeriodo = 1550 });
        // The answer carries the serialized dashboard in JsonValue, and the page re-renders with
        // store 2's figures.
        cut.InvokeAsync(() => Hub.OnAnalitycsHub(new AnalyticsDTO { ReportCode = 0, IsSuccess = true, JsonValue = JsonSerializer.Serialize(dashboard) }));

        cut.WaitForAssertion(() => Assert.Contains(2540m.ToString("n2"), cut.Markup));
        // A margin of 0.3898 with p2 gives 38.98 percent in the current culture's percent format.
        Assert.Contains(0.3898m.ToString("p2"), cut.Markup);
        Assert.Contains(1550m.ToString("n2"), cut.Markup);
    }

    [Fact]
    public void DashboardMercadologicoShowsTheSyncsRefusalAsAWarning()
    {
        Api.Reply("v5/empresa/lojas/A,I/True", Lojas);
        var cut = Render<PorMercadologico>();
        cut.WaitForAssertion(() => Assert.Contains("001 | 002", cut.Markup));

        // A failed answer, with IsSuccess false, is shown as a warning toast carrying the Sync's
        // message.
        cut.InvokeAsync(() => Hub.OnAnalitycsHub(new AnalyticsDTO { ReportCode = 1, IsSuccess = false, Message = "Relatório 1 não disponível." }));

        cut.WaitForAssertion(() => Assert.Contains(Toasts, t => t.Message == "Relatório 1 não disponível." && t.Level == EToastLevel.Warning));
    }

    [Fact]
    public void TimeLogAsksTheSyncForItsLogAndPdvConsistencyAndListsThem()
    {
        // The time-log reply path repeats today's date, matching the page's default period of
        // today to today.
        Api.Reply("v5/empresa/lojas/A,I/True", Lojas).Reply($"v5/timelogs/{DateTime.Today:yyyy-MM-dd}/{DateTime.Today:yyyy-MM-dd}", Array.Empty<TimeLogOutputDTO>());
        var cut = Render<Configuracoes.TimeLog.Index>();
        cut.WaitForAssertion(() => Assert.Contains(Api.Requests, r => r.Path == "v5/empresa/lojas/A,I/True"));

        cut.Find("[title=Filtrar] button").Click();

        // One Filtrar click sends two requests, the transaction log first and the PDV consistency
        // second, and the first one's DataInicial is today.
        cut.WaitForAssertion(() => Assert.Equal(2, _sent.Count));
        Assert.Equal(new object[] { "GetLogTransacao", "GetConsistenciaPdv" }, _sent.Select(s => (object)(((string, ParametroHubFilter))s).Item1));
        var (_, filter) = ((string, ParametroHubFilter))_sent[0];
        Assert.Equal(DateTime.Today, filter.DataInicial);

        // The two answers fill two lists: the log row shows right away, and the consistency row
        // shows after its tab button is clicked.
        cut.InvokeAsync(() => Hub.OnLogTransacao(new ObservableCollection<LogTransacaoDTO> { new() { Id_Loja = 2, Nome = "GERENTE", Formulario = "TIPO SAIDA", TipoTransacao = "ALTERACAO", Referencia = 3, DataHora = DateTime.Today.AddHours(9) } }));
        cut.InvokeAsync(() => Hub.OnConsistenciaPdv(new ObservableCollection<ConsistenciaPdvDTO> { new() { Id = 45, Id_Loja = 1, Data = DateTime.Today } }));

        cut.WaitForAssertion(() => Assert.Contains("TIPO SAIDA", cut.Markup));
        cut.Find("[title='Consistência PDV'] button").Click();
        // PDV consistency id 45 is shown zero-padded to five digits.
        cut.WaitForAssertion(() => Assert.Contains("00045", cut.Markup));
    }

    [Fact]
    public void MercadologicoSincronizarAsksTheSyncAndShowsItsProgress()
    {
        var cut = Render<Configuracoes.Mercadologico.Sincronizar>();

        // Sincronizar sends one parameterless request, and the progress answer then supplies the
        // message shown.
        cut.FindAll("button").First(b => b.TextContent.Trim() == "Sincronizar").Click();
        cut.InvokeAsync(() => Hub.OnProgress(new HubProgressDTO { Index = 100, Origem = "P", Acao = "Sql", Ocorrencia = "Ok", Mensagem = "Total sincronizado 6 registro(s)." }));

        // Exactly one request was sent by the click.
        Assert.Equal(new object[] { "MercadologicoSincronizar" }, _sent);
        cut.WaitForAssertion(() => Assert.Contains("Total sincronizado 6 registro(s).", cut.Markup));
    }

    [Fact]
    public void SettingAlterarTellsTheTerminalToReloadOnlyWhenTheSaveSucceeds()
    {
        // The first PUT reply is a 400 with the text Falha.
        Api.Reply("v5/setting/5", new Setting { EmpresaId = 1, Id = 5, GrupoId = 1, Parametro = "MercadologicoNivel", Valor = "3" })
           .Reply("PUT v5/setting", "Falha", System.Net.HttpStatusCode.BadRequest);
        var cut = Render<Configuracoes.Setting.Alterar>(p => p.Add(x => x.Id, 5));
        cut.WaitForAssertion(() => Assert.Contains(Api.Requests, r => r.Path == "v5/setting/5"));

        cut.Find("form").Submit();
        cut.WaitForAssertion(() => Assert.Contains(Api.Requests, r => r.Method == HttpMethod.Put));
        // After the failed save, nothing has been sent to the hub.
        Assert.Empty(_sent);

        // Registering the same key again makes the next PUT succeed; the page then tells the
        // terminal to reload its parameters and moves to /Setting.
        Api.Reply("PUT v5/setting", "1 registro(s) gravado(s).");
        cut.Find("form").Submit();
        cut.WaitForAssertion(() => Assert.Equal(new object[] { "TerminalRestartParameters" }, _sent));
        Assert.EndsWith("/Setting", Services.GetRequiredService<NavigationManager>().Uri);
    }
}
