/*
 * bUnit tests for the Controladoria pages: each test registers replies for the store list and the
 * page's data, then renders the page. It checks the markup, the query strings of the recorded
 * requests, and any PUT or DELETE the page sends. The shared Lojas array gives every page store 1,
 * number 001. The Orcamento theory runs one delete flow under two roles and expects the request
 * only for the editor role. Amounts are formatted with the same format strings under the test
 * process's culture, so the expected text follows that culture.
 */
using Bunit;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Entities;
using Pelrifen.Domain.Enums;
using Pelrifen.UI.Web.AppServices.Services;
using Controladoria = Pelrifen.UI.Web.Pages.Controladoria;

namespace UI.Tests;

/// <summary>
/// Controladoria pages that work through the REST API (monitoring, purchase limits, budgets, real time): each
/// loads its data through 004's clients and its main actions send what the page builds.
/// </summary>
public class ControladoriaPageTests : PageTestContext
{
    /// <summary>
    /// This single active store, id 1 and number 001, is shared by the tests and is why the query
    /// strings start with lojasId=1.
    /// </summary>
    private static readonly EmpresaLojaOutputDTO[] Lojas = { new() { LojaId = 1, NumeroLoja = "001", Status = "A" } };

    [Fact]
    public void MonitoramentoFinanceiroShowsTheDaysOfTheMonth()
    {
        Api.Reply("v5/empresa/lojas/A,I/True", Lojas)
           .Reply("v5/monitoramentosfinanceiros", new[] { new MonitoramentoFinanceiroOutputDTO { Item = 1, LojaId = 1, NumeroLoja = "001", Dia = new DateTime(2026, 12, 1), TotalPrevisaoRecebimento = 12345.67m, RealizadoPagamentoDespesa = 4200, SaldoDia = 8145.67m } });

        var cut = Render<Controladoria.Monitoramento.Financeiro.Index>();

        // Formatting 12345.67 with n2 in the test's culture gives the text the page renders for
        // the forecast total.
        cut.WaitForAssertion(() => Assert.Contains(12345.67m.ToString("n2"), cut.Markup));
        // The monitoring query carries the store id first and the daily type tipo=D.
        Assert.Contains(Api.Requests, r => r.Path.StartsWith("v5/monitoramentosfinanceiros?lojasId=1&") && r.Path.Contains("tipo=D"));
    }

    [Fact]
    public void LimiteCompraAsksForThePreviousMonthBalanceWhenTheSettingSaysSo()
    {
        // This page asks for stores with a different path, so it gets its own reply; setting 11
        // with Valor S is what makes the page send calculaSaldoMesAnterior=True.
        Api.Reply("v5/empresa/lojas/X,L,C,D,E/A,I/True", Lojas)
           .Reply("v5/setting/11", new Setting { EmpresaId = 1, Id = 11, Valor = "S" })
           .Reply("v5/limitecompras", new[] { new LimiteCompraOutputDTO { LojaId = 1, NumeroLoja = "001", Item = 1, MercadologicoId = 1, Mercadologico = "Mercearia", SaldoEstoqueTotal = 52000 } });

        var cut = Render<Controladoria.LimiteCompra.Index>();

        cut.WaitForAssertion(() => Assert.Contains("Mercearia", cut.Markup));
        Assert.Contains(Api.Requests, r => r.Path.StartsWith("v5/limitecompras?") && r.Path.Contains("calculaSaldoMesAnterior=True"));
    }

    [Fact]
    public void OrcamentoAlterarLoadsTheBudgetAndSavesIt()
    {
        Api.Reply("v5/orcamento/4", new Orcamento { EmpresaId = 1, LojaId = 1, Id = 4, Status = "A", Periodo = new DateTime(2026, 12, 1), MetaVenda = 1000000, Empresa = new Empresa { NumeroLoja = "001" } })
           .Reply("PUT v5/orcamento", "1 registro(s) gravado(s).");

        var cut = Render<Controladoria.Orcamento.Alterar>(p => p.Add(x => x.Id, 4));
        cut.WaitForAssertion(() => Assert.Contains(Api.Requests, r => r.Path == "v5/orcamento/4"));
        // The absence of an error or danger toast shows that the budget loaded without failing
        // before the save.
        Assert.DoesNotContain(Toasts, t => t.Level is EToastLevel.Error or EToastLevel.Danger);

        Click(cut, "Salvar");

        cut.WaitForAssertion(() => Assert.Contains(Api.Requests, r => r.Method == HttpMethod.Put && r.Path == "v5/orcamento"));
        // The PUT body carries the loaded budget's id 4.
        Assert.Contains("\"id\":4", Api.Requests.Single(r => r.Method == HttpMethod.Put).Body);
    }

    [Theory]
    [InlineData("Comercial", false)]
    [InlineData("ComercialEditar", true)]
    public void OrcamentoDeletesTheSelectedBudgetOnlyForAnEditorRole(string role, bool deletes)
    {
        SignIn(role);
        Api.Reply("v5/empresa/lojas/A,I/True", Lojas)
           .Reply("v5/orcamentos", new[] { new OrcamentoOutputDTO { EmpresaId = 1, LojaId = 1, NumeroLoja = "001", Id = 4, Status = "A", Periodo = new DateTime(2026, 12, 1) } })
           .Reply("DELETE v5/orcamento/4", "1 registro(s) excluído(s).");

        var cut = Render<Controladoria.Orcamento.Index>();
        cut.WaitForAssertion(() => Assert.Single(cut.FindAll("tr.e-row")));
        cut.Find("tr.e-row").Click();
        Click(cut, "Excluir");
        // FirstOrDefault with ?. lets the denied case go on when no footer button is shown.
        cut.FindAll(".e-footer-content button").FirstOrDefault()?.Click();

        if (deletes)
            cut.WaitForAssertion(() => Assert.Contains(Api.Requests, r => r.Method == HttpMethod.Delete && r.Path == "v5/orcamento/4"));
        else
        {
            // For the Comercial role the page shows the denial toast and sends no DELETE.
            Assert.Contains(Toasts, t => t.Message == "Permissão de Acesso Negado.");
            Assert.DoesNotContain(Api.Requests, r => r.Method == HttpMethod.Delete);
        }
    }

    [Fact]
    public void RealTimeLoadsTheTargetsOfTheStoresAndTheIndicatorsOfTheMonth()
    {
        // Here authorization is set up directly with the Admin role, instead of through SignIn.
        AddAuthorization().SetAuthorized("Usuario Teste").SetRoles("Admin");
        // The store request here uses the status filter A alone.
        Api.Reply("v5/empresa/lojas/L,C,D,E/A/True", Lojas)
           .Reply("v5/realtime/lojas", new[] { new RealTimeOutputDTO { LojaId = 1, NumeroLoja = "001", OrcadoVendaLiquida = 4586.40m, OrcadoValorContribuicao = 1146.60m } })
           .Reply("v5/realtime/mercadologicos", new[] { new RealTimeOutputDTO { LojaId = 1, NumeroLoja = "001", MercadologicoId = 1, Mercadologico = "Mercearia", OrcadoVendaLiquida = 4586.40m } });

        var cut = Render<Controladoria.RealTime.Index>();

        cut.WaitForAssertion(() => Assert.Contains(Api.Requests, r => r.Path.StartsWith("v5/indicador?")));
        Assert.Contains(4586.40m.ToString("c2"), cut.Markup);
        var indicador = Api.Requests.Single(r => r.Path.StartsWith("v5/indicador?")).Path;
        // The expected indicator query uses the first day of the current month: run on 2026-12-15,
        // it would be v5/indicador?lojasId=1&periodo=2026-12-01.
        Assert.Equal($"v5/indicador?lojasId=1&periodo={DateTime.Now:yyyy-MM}-01", indicador);
    }
}
