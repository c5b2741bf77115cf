/*
 * bUnit tests for the result pages: the dashboard and its action plans, the financial statements
 * and the data entries. Each test registers canned replies, renders a page and drives its rows,
 * buttons and dialogs. It then checks the request paths, the JSON bodies and the toasts. The store
 * reply from the constructor is shared by every test. Xlsx builds a one-sheet workbook in memory
 * so that the import test can upload a real spreadsheet through InputFile. Within a test, order
 * matters: the page's load is awaited before any row or button is clicked.
 */
using System.IO.Compression;
using System.Text;
using Bunit;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.Extensions.DependencyInjection;
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Entities;
using Pelrifen.Domain.Enums;
using Pelrifen.UI.Web.AppServices.Services;
using Dashboard = Pelrifen.UI.Web.Pages.ApuracaoResultado.Dashboard;
using Demonstrativo = Pelrifen.UI.Web.Pages.ApuracaoResultado.Demonstrativo;
using EntradaDado = Pelrifen.UI.Web.Pages.ApuracaoResultado.EntradaDado;

namespace UI.Tests;

/// <summary>
/// Apuração de resultado pages (dashboard, demonstrativos, entrada de dados): each loads its data through 004's
/// clients and its main actions send what the page builds.
/// </summary>
public class ApuracaoResultadoPageTests : PageTestContext
{

    /// <summary>
    /// This reply is registered for every test in the class: store 1, number 001, is the only store
    /// the pages see, and it later appears as lojasId=1 or "lojas":"001".
    /// </summary>
    public ApuracaoResultadoPageTests()
    {
        Api.Reply("v5/empresa/lojas/A,I/True", new[] { new EmpresaLojaOutputDTO { LojaId = 1, NumeroLoja = "001", Status = "A" } });
    }

    [Fact]
    public void DashboardShowsTheCardsAndPostsTheActionPlanWithTheAnalyses()
    {
        // There are two cards: the positive result class on card 1 and the negative one on card 2
        // turn into resultado true and false in the posted plan.
        Api.Reply("v5/dashboard", new[]
        {
            new DashboardOutputDTO { Id = 1, Titulo = "Receita Líquida", Resultado = "i-dashboard-positivo", Valor = 10, Analise = "Receita acima do orçado.", Layout = "G" },
            new DashboardOutputDTO { Id = 2, Titulo = "Margem Bruta", Resultado = "i-dashboard-negativo", Valor = 5, Analise = "Margem abaixo da meta.", Layout = "F" },
        }).Reply("POST v5/dashboard/acao", "1 registro(s) gravado(s).");

        var cut = Render<Dashboard.Index>();

        cut.WaitForAssertion(() => Assert.Contains("Margem Bruta", cut.Markup));
        Assert.Contains("Receita Líquida", cut.Markup);
        // The dashboard request carries the loaded store's id as lojasId in its query string.
        Assert.Contains(Api.Requests, r => r.Path.StartsWith("v5/dashboard?lojasId=1"));

        // Ações opens the action plan, and Ok posts it.
        Click(cut, "Ações");
        Click(cut, "Ok");

        cut.WaitForAssertion(() => Assert.Contains(Api.Requests, r => r.Method == HttpMethod.Post && r.Path == "v5/dashboard/acao"));
        var body = Api.Requests.Single(r => r.Method == HttpMethod.Post).Body;
        // Traced: store 001 fills the lojas field, card Id 1 with i-dashboard-positivo gives item
        // 1 resultado true, and card Id 2 with i-dashboard-negativo gives item 2 resultado false.
        Assert.Contains("\"lojas\":\"001\"", body);
        Assert.Contains("\"item\":1,\"resultado\":true", body);
        Assert.Contains("\"item\":2,\"resultado\":false", body);
        Assert.Contains(Toasts, t => t.Level == EToastLevel.Sucesso);
    }

    [Fact]
    public void DashboardActionsLoadThePlanOfTheSelectedRowAndSaveIt()
    {
        // There is one plan row with Id 7; the acao/7 reply supplies its Acoes text and its item
        // description.
        Api.Reply("v5/dashboard/acoes", new[] { new DashboardAcaoOutputDTO { EmpresaId = 1, Id = 7, Lojas = "001", Periodo = "11/2026 : 11/2026", UsuarioNome = "Diana" } })
           .Reply("v5/dashboard/acao/7", new DashboardAcao { EmpresaId = 1, Id = 7, Acoes = "Revisar margem", Observacao = "Novembro", DashboardAcaoItens = { new DashboardAcaoItem { Item = 1, Resultado = false, Descricao = "Margem abaixo da meta." } } })
           .Reply("PUT v5/dashboard/acao", "1 registro(s) gravado(s).");

        var cut = Render<Dashboard.Acao.Index>();
        cut.WaitForAssertion(() => Assert.Contains("Diana", cut.Markup));

        // Clicking the first grid row starts the plan load, which the test awaits through the
        // textarea's value.
        cut.Find("tr.e-row").Click();
        cut.WaitForAssertion(() => Assert.Equal("Revisar margem", cut.Find("textarea").GetAttribute("value")));
        Assert.Contains("Margem abaixo da meta.", cut.Markup);
        Click(cut, "Salvar");

        cut.WaitForAssertion(() => Assert.Contains(Api.Requests, r => r.Method == HttpMethod.Put && r.Path == "v5/dashboard/acao"));
        // The save sends the loaded plan back, so its id 7 is in the PUT body.
        Assert.Contains("\"id\":7", Api.Requests.Single(r => r.Method == HttpMethod.Put).Body);
    }

    [Fact]
    public void DemonstrativoFinanceiroConsolidatesTheSelectedStatements()
    {
        var periodo = new DateTime(2026, 11, 1);
        // Two statements, for stores 001 and 002, share the same month; the entry list reply is
        // also answered for the page's load.
        Api.Reply("v5/entradadados/lista/F/A", new[] { new EntradaDadoOutputDTO { Id = 2, LojaId = 1, NumeroLoja = "001", Periodo = periodo, Layout = "F", Status = "A" } })
           .Reply("v5/demonstrativosfinanceiros", new[]
           {
               new DemonstrativoFinanceiroOutputDTO { EmpresaId = 1, LojaId = 1, NumeroLoja = "001", Id = 1, Tipo = "I", Periodo = periodo },
               new DemonstrativoFinanceiroOutputDTO { EmpresaId = 1, LojaId = 2, NumeroLoja = "002", Id = 2, Tipo = "I", Periodo = periodo },
           })
           .Reply("POST v5/demonstrativofinanceiro/consolidar", "Solicitação recebida.");

        var cut = Render<Demonstrativo.Financeiro.Index>();
        cut.WaitForAssertion(() => Assert.Equal(2, cut.FindAll("tr.e-row").Count));

        // Both rows are clicked, so both are selected before Consolidar.
        cut.FindAll("tr.e-row")[0].Click();
        cut.FindAll("tr.e-row")[1].Click();
        Click(cut, "Consolidar");
        // The dialog's first footer button confirms the consolidation.
        cut.FindAll(".e-footer-content button")[0].Click();

        cut.WaitForAssertion(() => Assert.Contains(Api.Requests, r => r.Path == "v5/demonstrativofinanceiro/consolidar"));
        var body = Api.Requests.Single(r => r.Path == "v5/demonstrativofinanceiro/consolidar").Body;
        // Each selected statement is sent with lojaId 0 and tipo C: statement 1 of store 1 and
        // statement 2 of store 2 both come out with no store.
        Assert.Contains("\"lojaId\":0,\"id\":1,\"tipo\":\"C\"", body);
        Assert.Contains("\"lojaId\":0,\"id\":2,\"tipo\":\"C\"", body);
    }

    [Fact]
    public void DemonstrativoVisualizarShowsSummaryLinesAndDrillsDownAnAnalyticLine()
    {
        // Item 115 is a summary line (Tipo CS) and item 11 an analytic line (Tipo CA), both in
        // SubGrupo 15; the detail reply answers the analytic line's PlanoContaId 16.
        Api.Reply("v5/demonstrativosfinanceiros/itens/1/", new[]
        {
            new DemonstrativoFinanceiroItemOutputDTO { DemonstrativoFinanceiroId = 1, Item = 115, SubGrupo = 15, PlanoContaId = 15, PlanoConta = "Recebimentos", Tipo = "CS", ValorRealizado = 10 },
            new DemonstrativoFinanceiroItemOutputDTO { DemonstrativoFinanceiroId = 1, Item = 11, SubGrupo = 15, PlanoContaId = 16, PlanoConta = "Recebimento em Dinheiro", Tipo = "CA", ValorRealizado = 10 },
        }).Reply("v5/entradadados/financeiro/item/1/16", new[] { new DadoFinanceiroOutputDTO { EntradaDadoId = 2, Item = 1, NumeroLoja = "001", Nome = "Cliente A", ValorLiquido = 10 } });

        // Id 1 is the statement whose items the page asks for, and the other parameters describe
        // that statement.
        var cut = Render<Demonstrativo.Financeiro.Visualizar>(p => p
            .Add(x => x.Id, 1).Add(x => x.EntradaDadoId, 0).Add(x => x.NumeroLoja, "001").Add(x => x.Periodo, new DateTime(2026, 11, 1)).Add(x => x.Tipo, "I"));

        cut.WaitForAssertion(() => Assert.Contains("Recebimentos", cut.Markup));
        // At first only the summary line shows, and its analytic line stays hidden.
        Assert.DoesNotContain("Recebimento em Dinheiro", cut.Markup);

        // Clicking the summary row opens its lines, and Detalhes on the analytic line asks for the
        // entries behind it.
        cut.Find("tr.e-row").Click();
        cut.WaitForAssertion(() => Assert.Contains("Recebimento em Dinheiro", cut.Markup));
        cut.Find("button[title=Detalhes]").Click();

        cut.WaitForAssertion(() => Assert.Contains("Cliente A", cut.Markup));
        // The detail path carries the statement Id 1 and the line's PlanoContaId 16.
        Assert.Contains(Api.Requests, r => r.Path == "v5/entradadados/financeiro/item/1/16");
    }

    [Fact]
    public void EntradaDadoGeneratesTheStatementOfAFinancialEntryAndRefusesAnEntryWithOccurrences()
    {
        var periodo = new DateTime(2026, 11, 1);
        // Entry 1 (layout E) has one occurrence and entry 2 (layout F) has none; each has 4
        // records.
        Api.Reply("v5/entradadados", new[]
        {
            new EntradaDadoOutputDTO { EmpresaId = 1, LojaId = 1, NumeroLoja = "001", Id = 1, Periodo = periodo, Layout = "E", Status = "A", Registro = 4, Ocorrencia = 1 },
            new EntradaDadoOutputDTO { EmpresaId = 1, LojaId = 1, NumeroLoja = "001", Id = 2, Periodo = periodo, Layout = "F", Status = "A", Registro = 4, Ocorrencia = 0 },
        }).Reply("POST v5/demonstrativofinanceiro/gerar", "1 registro(s) gravado(s).");

        var cut = Render<EntradaDado.Index>();
        cut.WaitForAssertion(() => Assert.Equal(2, cut.FindAll("tr.e-row").Count));

        // Gerar on the first row, whose Ocorrencia is 1, gives a warning containing CORRIGIR and
        // sends no request.
        cut.FindAll("tr.e-row")[0].Click();
        cut.FindAll("button[title=Gerar]")[0].Click();
        cut.WaitForAssertion(() => Assert.Contains(Toasts, t => t.Level == EToastLevel.Warning && t.Message.Contains("CORRIGIR")));
        Assert.DoesNotContain(Api.Requests, r => r.Method == HttpMethod.Post);

        // Gerar on the second row, which has no occurrences, posts entry 2, and the row's status
        // then reads Fechado.
        cut.FindAll("tr.e-row")[1].Click();
        cut.FindAll("button[title=Gerar]")[1].Click();
        cut.WaitForAssertion(() => Assert.Contains(Api.Requests, r => r.Method == HttpMethod.Post && r.Path == "v5/demonstrativofinanceiro/gerar"));
        Assert.Contains("\"id\":2", Api.Requests.Single(r => r.Method == HttpMethod.Post).Body);
        cut.WaitForAssertion(() => Assert.Contains("Fechado", cut.FindAll("tr.e-row")[1].TextContent));
    }

    [Fact]
    public void EntradaDadoFinanceiroImportReadsTheSpreadsheetAndPostsTheRowsOfTheStoreAndPeriod()
    {
        // Account 16's TagId "16" is what an ID_HISTORICO of 16 in the sheet resolves to; the
        // occurrence tag reply answers the page's load.
        Api.Reply("v5/planocontas/F", new[] { new PlanoConta { Id = 16, Layout = "F", Tipo = "A", Descricao = "Recebimento em Dinheiro", TagId = "16" } })
           .Reply("v5/ocorrenciatag/F", new OcorrenciaTag { EmpresaId = 1, Layout = "F" })
           .Reply("POST v5/entradadado/financeiro/importar/2/False/False/False", "1 registro(s) gravado(s).");

        var cut = Render<EntradaDado.Financeiro.Importar>(p => p
            .Add(x => x.Id, 2).Add(x => x.LojaId, 1).Add(x => x.NumeroLoja, "001").Add(x => x.Periodo, new DateTime(2026, 11, 1)));
        // Waiting for the occurrence tag request makes sure the page's load has run before the
        // file is uploaded.
        cut.WaitForAssertion(() => Assert.Contains(Api.Requests, r => r.Path == "v5/ocorrenciatag/F"));

        // A header row comes first, then two data rows: the first for store 1, which the page was
        // opened with, and the second for store 2.
        var xlsx = Xlsx(
            ["LOJA", "ID_PESSOA", "NOME", "ID_HISTORICO", "HISTORICO", "NRO_DOC", "DT_VENCTO", "VLR_PARCELA", "VLR_ABAT", "VLR_DEDUCAO", "VLR_ACRES", "OBSERVACAO"],
            ["1", "10", "Cliente A", "16", "RECEBIMENTO", "DOC1", "2026-11-20", "1500.5", "0", "0", "0", "planilha"],
            ["2", "11", "Outra loja", "16", "RECEBIMENTO", "DOC2", "2026-11-20", "99", "0", "0", "0", ""]);
        // The bytes are handed to the page's InputFile as if a user had picked entrada.xlsx.
        cut.FindComponent<InputFile>().UploadFiles(InputFileContent.CreateFromBinary(xlsx, "entrada.xlsx"));
        cut.WaitForAssertion(() => Assert.Contains("Cliente A", cut.Markup));
        // The store-2 row is not shown, so only the row of the page's own store is kept.
        Assert.DoesNotContain("Outra loja", cut.Markup);

        Click(cut, "Importar");

        cut.WaitForAssertion(() => Assert.Contains(Api.Requests, r => r.Method == HttpMethod.Post));
        var (_, path, body) = Api.Requests.Single(r => r.Method == HttpMethod.Post);
        // The import goes to entry Id 2, the Id parameter, and ends in three False flags.
        Assert.Equal("v5/entradadado/financeiro/importar/2/False/False/False", path);
        // Only the store-1 row is posted: ID_HISTORICO 16 resolves to planoContaId 16, DOC1 is
        // present and DOC2 is absent.
        Assert.Contains("\"planoContaId\":16", body);
        Assert.Contains("\"DOC1\"", body);
        Assert.DoesNotContain("DOC2", body);
    }

    /// <summary>A one-sheet .xlsx with inline strings (the first row holds the column names).</summary>
    private static byte[] Xlsx(params string[][] rows)
    {
        // Column letters are 'A' plus the index, which covers indexes 0 to 25 (A to Z); the 12
        // columns used here run from A to L.
        static string Col(int i) => ((char)('A' + i)).ToString();
        var data = new StringBuilder();
        for (var r = 0; r < rows.Length; r++)
        {
            // Sheet rows are numbered from 1, so array row r becomes row r + 1.
            data.Append($"<row r=\"{r + 1}\">");
            // Cells of data rows that parse as invariant decimals become numeric value cells, and
            // every other cell becomes an inline string: every header cell, dates, names and empty
            // strings. For example, "1500.5" at r 1, c 7 becomes <c r="H2"><v>1500.5</v></c>,
            // while "2026-11-20" stays text.
            for (var c = 0; c < rows[r].Length; c++)
                data.Append(r > 0 && decimal.TryParse(rows[r][c], System.Globalization.NumberStyles.Number, System.Globalization.CultureInfo.InvariantCulture, out _)
                    ? $"<c r=\"{Col(c)}{r + 1}\"><v>{rows[r][c]}</v></c>"
                    : $"<c r=\"{Col(c)}{r + 1}\" t=\"inlineStr\"><is><t>{rows[r][c]}</t></is></c>");
            data.Append("</row>");
        }
        const string head = "<?xml version=\"1.0\" encoding=\"UTF-8\"?>";
        // The package holds five parts: the content types, the package relationship to the
        // workbook, a workbook with the single sheet Plan1, the workbook's relationship to that
        // sheet, and the sheet holding the rows.
        var parts = new Dictionary<string, string>
        {
            ["[Content_Types].xml"] = head + "<Types xmlns=\"http://schemas.openxmlformats.org/package/2006/content-types\"><Default Extension=\"rels\" ContentType=\"application/vnd.openxmlformats-package.relationships+xml\"/><Default Extension=\"xml\" ContentType=\"application/xml\"/><Override PartName=\"/xl/workbook.xml\" ContentType=\"application/vnd.openxmlformats-officedocument.spreadsheetml.sheet.main+xml\"/><Override PartName=\"/xl/worksheets/sheet1.xml\" ContentType=\"application/vnd.openxmlformats-officedocument.spreadsheetml.worksheet+xml\"/></Types>",
            ["_rels/.rels"] = head + "<Relationships xmlns=\"http://schemas.openxmlformats.org/package/2006/relationships\"><Relationship Id=\"rId1\" Type=\"http://schemas.openxmlformats.org/officeDocument/2006/relationships/officeDocument\" Target=\"xl/workbook.xml\"/></Relationships>",
            ["xl/workbook.xml"] = head + "<workbook xmlns=\"http://schemas.openxmlformats.org/spreadsheetml/2006/main\" xmlns:r=\"http://schemas.openxmlformats.org/officeDocument/2006/relationships\"><sheets><sheet name=\"Plan1\" sheetId=\"1\" r:id=\"rId1\"/></sheets></workbook>",
            ["xl/_rels/workbook.xml.rels"] = head + "<Relationships xmlns=\"http://schemas.openxmlformats.org/package/2006/relationships\"><Relationship Id=\"rId1\" Type=\"http://schemas.openxmlformats.org/officeDocument/2006/relationships/worksheet\" Target=\"worksheets/sheet1.xml\"/></Relationships>",
            ["xl/worksheets/sheet1.xml"] = head + $"<worksheet xmlns=\"http://schemas.openxmlformats.org/spreadsheetml/2006/main\"><sheetData>{data}</sheetData></worksheet>",
        };
        using var ms = new MemoryStream();
        // The archive is disposed at the end of this block, before ToArray, because ZipArchive
        // writes its central directory on dispose; reading the stream any earlier would give an
        // incomplete zip.
        using (var zip = new ZipArchive(ms, ZipArchiveMode.Create))
            foreach (var (name, text) in parts)
                using (var w = new StreamWriter(zip.CreateEntry(name).Open())) w.Write(text);
        return ms.ToArray();
    }
}
