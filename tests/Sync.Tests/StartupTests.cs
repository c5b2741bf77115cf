/*
 * Starts a small ASP.NET Core server that answers the start-up routes and hosts a MessagePack
 * SignalR hub, then runs the Sync executable at step 3 against it. The routes and TestHub record
 * each call in one shared Calls queue. The test checks the order of login, terminal state and
 * time-log registration, and the console messages.
 */
using System.Collections.Concurrent;
using System.Security.Claims;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.SignalR;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Entities;

namespace Sync.Tests;

public class StartupTests
{
    /// <summary>What the small server below saw, in order.</summary>
    public class Calls : ConcurrentQueue<string>;

    public class TestHub(Calls calls) : Hub
    {
        public Task TerminalState(int empresaId)
        {
            calls.Enqueue($"TerminalState {empresaId}");
            return Task.CompletedTask;
        }

        public Task RegisterTimeLogHub(TimeLogHub data)
        {
            calls.Enqueue($"RegisterTimeLogHub {data.EmpresaId} {data.PersonalId} {(int)data.Dispositivo}");
            return Task.CompletedTask;
        }
    }

    /// <summary>A small stand-in for the remote API: the four start-up routes, the version file and a MessagePack hub.</summary>
    private static async Task<WebApplication> StartServer(Calls calls)
    {
        var builder = WebApplication.CreateBuilder();
        // Port 0 lets the operating system pick a free port, and server.Urls holds the real
        // address once StartAsync has run.
        builder.WebHost.UseUrls("http://127.0.0.1:0");
        builder.Logging.ClearProviders();
        // Hubs are created per call, so the one Calls singleton lets every TestHub write to the
        // queue the test reads.
        builder.Services.AddSingleton(calls);
        builder.Services.AddSignalR().AddMessagePackProtocol();
        var app = builder.Build();
        app.MapPost("/api/v5/Account/Login/Key", (LoginKeyDTO login) =>
        {
            calls.Enqueue($"Login {login.DeviceCode}");
            // A token is issued only for the test key and the expected security key, and any other
            // login gets 401.
            return login.Chave == TestIni.Key && login.SecurityKey == "YOUR_SECURITY_KEY"
                ? Results.Json(new { token = AuthorizeProviderTests.Jwt(new() { [ClaimTypes.NameIdentifier] = login.Chave }), expiration = DateTime.UtcNow.AddHours(8) })
                : Results.Unauthorized();
        });
        app.MapGet("/api/v5/empresakey/{chave}", (string chave) => new { empresaId = 1, chave, ambiente = "Producao" });
        // Two stores with different tipo are offered, and the test expects the console to report
        // one selected store.
        app.MapGet("/api/v5/empresa/lojas/{status}/{permissao}", () => new[] { new { lojaId = 1, tipo = "L" }, new { lojaId = 10, tipo = "X" } });
        app.MapGet("/api/v5/settings", () => new[] { new { id = 5, empresaId = 1, valor = "1" } });
        app.MapGet("/Sync360.Version.txt", () => "1.0.0.0");
        app.MapHub<TestHub>("/hub");
        await app.StartAsync();
        return app;
    }

    [Fact]
    public async Task Start_up_signs_in_with_the_key_reads_the_settings_and_connects_to_the_hub()
    {
        var calls = new Calls();
        await using var server = await StartServer(calls);
        using var sync = new SyncProcess(SyncProcess.Ini(3, "postgres", server.Urls.First()));

        // Waits up to the 40-second default for both the hub registration and the running message,
        // since either may come first.
        var connected = await sync.WaitFor(() => calls.Any(c => c.StartsWith("RegisterTimeLogHub")) && sync.Output.Contains("==Sincronizador: Em Execução"));

        Assert.True(connected, sync.Output);
        Assert.Equal(["Login 7", "TerminalState 1", $"RegisterTimeLogHub 1 {TestIni.Key} 7"], calls);
        Assert.Contains("==Loja(s) selecionada(s): 1", sync.Output);
        Assert.Contains("==Parâmetros baixados com sucesso", sync.Output);
    }
}
