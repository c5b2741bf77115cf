/*
 * bUnit tests that render the account, admin and settings pages in the shared PageTestContext and
 * give each page canned API replies keyed by verb and path. Each test then drives the markup
 * through clicks, input changes and form submits. It checks the rendered text, the requests the
 * page recorded and the toasts it raised. SignIn runs before Render, so the page finds its roles
 * and user id when it first loads. Each WaitForAssertion covers an async load or action, and the
 * plain asserts after it read the same settled markup.
 */
using Bunit;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Entities;
using Pelrifen.Domain.Enums;
using Pelrifen.UI.Web.AppServices.Services;
using Pages = Pelrifen.UI.Web.Pages;

namespace UI.Tests;

/// <summary>
/// Account, Admin and Configurações pages: each loads its data through 004's clients and its main action sends
/// what the page builds; the home menu opens a module only for the contract's role.
/// </summary>
public class AccountAdminConfiguracoesPageTests : PageTestContext
{
    [Fact]
    public void HomeMenuOpensOnlyTheModulesOfTheContractRole()
    {
        // Controller (contract "Pelrifen") opens Controladoria, Apuração and the account plans; Analytics stays closed.
        SignIn("Admin,Controller");

        // The page is rendered after SignIn, so the menu is built for the Admin and Controller
        // roles.
        var cut = Render<Pages.Index>();

        // The first link is awaited so that the later checks read markup rendered after the page's
        // load.
        cut.WaitForAssertion(() => Assert.Contains("href=\"/Orcamento\"", cut.Markup));
        Assert.Contains("href=\"/GrupoConta\"", cut.Markup);
        Assert.Contains("href=\"/Loja\"", cut.Markup);
        Assert.DoesNotContain("href=\"/Analytics/Dashboard/Loja\"", cut.Markup);
    }

    [Fact]
    public void ProfileLoadsTheSignedInUserAndResetsItsPassword()
    {
        // userId 3 is why the page asks for v5/usuario/3, and the reset path below also ends in
        // that id.
        SignIn("Admin", userId: 3);
        // The PUT path carries the new password, so the final assertion also checks which value
        // the page sent.
        Api.Reply("GET v5/usuario/3", new Usuario { Id = 3, Nome = "Gabriel Gerente", Login = "gerente@exemplo.com.br", Status = "A", Perfil = 2 })
           .Reply("PUT v5/usuario/redefinirsenha/3/Nova@1234", "1 registro(s) atualizado(s).");

        var cut = Render<Pages.Account.Profile>();

        cut.WaitForAssertion(() => Assert.Contains("Gabriel Gerente", cut.Markup));
        var senhas = cut.FindAll("input[type=password]");
        senhas[0].Change("Nova@1234");
        // The inputs are looked up again after the first change re-renders the form, and both
        // password fields get the same value.
        cut.FindAll("input[type=password]")[1].Change("Nova@1234");
        cut.Find("form").Submit();

        // The success toast shows the reply was taken as a success, and the request list then
        // proves the exact path the page built.
        cut.WaitForAssertion(() => Assert.Contains(Toasts, t => t.Level == EToastLevel.Success));
        Assert.Contains(Api.Requests, r => r.Method == HttpMethod.Put && r.Path == "v5/usuario/redefinirsenha/3/Nova@1234");
    }

    [Fact]
    public void ForgotPostsTheLoginAndReturnsToSignIn()
    {
        Api.Reply("POST v5/Account/Forgot", "Solicitação recebida.");

        var cut = Render<Pages.Account.Forgot>();
        cut.Find("input[type=email]").Change("gerente@exemplo.com.br");
        cut.Find("form").Submit();

        // On success the page navigates to a URI ending in /Account.
        cut.WaitForAssertion(() => Assert.EndsWith("/Account", Services.GetRequiredService<NavigationManager>().Uri));
        // Assert.Single also proves that the page sent no other request.
        var (method, path, body) = Assert.Single(Api.Requests);
        Assert.Equal((HttpMethod.Post, "v5/Account/Forgot"), (method, path));
        // The body is JSON whose camel-cased email property holds the typed login.
        Assert.Contains("\"email\":\"gerente@exemplo.com.br\"", body);
    }

    [Fact]
    public void ContratoListsTheContractsAndBlocksTheSelectedOneWithTheAuthorization()
    {
        Api.Reply("GET v5/empresaskeys", new[] { new EmpresaKeyContratoDTO { EmpresaId = 1, Chave = "chave-1", Ambiente = "P", Status = "A", RazaoSocial = "Supermercados Exemplo Ltda", NomeFantasia = "Supermercados Exemplo" } })
           .Reply("PUT v5/empresakey/contrato/bloquear/1/123456", "1 registro(s) atualizado(s).");

        var cut = Render<Pages.Admin.Contrato.Index>();

        cut.WaitForAssertion(() => Assert.Contains("Supermercados Exemplo Ltda", cut.Markup));
        // Clicking the contract's row selects it, and the test waits for Bloquear to show up
        // before using it.
        cut.FindAll("tr").Last(tr => tr.TextContent.Contains("Supermercados Exemplo Ltda")).Click();
        cut.WaitForAssertion(() => Assert.Contains(cut.FindAll("button"), b => b.TextContent.Trim() == "Bloquear"));
        Click(cut, "Bloquear");
        // The authorization typed into the dialog becomes the last path segment of the PUT, after
        // EmpresaId 1.
        cut.Find(".e-dlg-container input").Change("123456");
        cut.FindAll(".e-dlg-container button").First(b => b.TextContent.Trim() == "Ok").Click();

        cut.WaitForAssertion(() => Assert.Contains(Api.Requests, r => r.Method == HttpMethod.Put && r.Path == "v5/empresakey/contrato/bloquear/1/123456"));
    }

    [Fact]
    public void UsuarioListsTheUsersAndBlocksTheSelectedOne()
    {
        // The page's list request carries the status filter A,B in its path.
        Api.Reply("GET v5/usuarios/A,B", new[] { new UsuarioOutputDTO { Id = 3, Nome = "Gabriel Gerente", Login = "gerente@exemplo.com.br", Status = "A", Perfil = EUsuarioPerfil.Gerente } })
           .Reply("PUT v5/usuario/bloquear/3", "1 registro(s) atualizado(s).");

        var cut = Render<Pages.Configuracoes.Usuario.Index>();

        cut.WaitForAssertion(() => Assert.Contains("gerente@exemplo.com.br", cut.Markup));
        cut.FindAll("tr").Last(tr => tr.TextContent.Contains("Gabriel Gerente")).Click();
        cut.WaitForAssertion(() => Assert.Contains(cut.FindAll("button"), b => b.TextContent.Trim() == "Bloquear"));
        Click(cut, "Bloquear");
        // The dialog's confirm button is also labelled Bloquear, so it is looked up inside
        // .e-dlg-container.
        cut.FindAll(".e-dlg-container button").First(b => b.TextContent.Trim() == "Bloquear").Click();

        cut.WaitForAssertion(() => Assert.Contains(Api.Requests, r => r.Method == HttpMethod.Put && r.Path == "v5/usuario/bloquear/3"));
        Assert.Contains(Toasts, t => t.Level == EToastLevel.Success);
    }

    [Fact]
    public void PlanoContaKpiListsTheSyntheticAccounts()
    {
        Api.Reply("GET v5/planocontas/lista/kpi/A/S/E,A", new[] { new PlanoContaListaKpiOutputDTO { Id = 4, Status = "A", Fluxo = "S", Layout = "E", Descricao = "Deduções", Kpi = 2.5m } });

        var cut = Render<Pages.Configuracoes.PlanoConta.Kpi>();

        cut.WaitForAssertion(() => Assert.Contains("Deduções", cut.Markup));
        // Right after the load nothing has been edited, and the Salvar button is still disabled.
        Assert.True(cut.FindAll("button").First(b => b.TextContent.Contains("Salvar")).HasAttribute("disabled"));
    }
}
