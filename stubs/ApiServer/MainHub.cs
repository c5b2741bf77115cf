using System.Collections.Concurrent;
using System.Security.Claims;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.SignalR;
using Pelrifen.Domain.Entities;

namespace ApiServer;

/// <summary>
/// The hub at /hub (MessagePack). A connection whose token has the role "Terminal" (the Sync's key sign-in) is
/// its company's terminal; the others are users. A user's request X(empresaId, personalId[, filter]) goes to the
/// terminal of its company as ExecTerminalX(empresaId, personalId[, filter]); the terminal's answer
/// ReturnClientY(personalId, payload...) goes to that user (SignalR user id = the token's nameidentifier) as
/// ReturnClientY(payload...). Filters and payloads are passed on as they came (opaque objects).
/// </summary>
public sealed class MainHub(Store store) : Hub
{
    static readonly ConcurrentDictionary<int, string> Terminals = new();      // empresaId -> connection id
    static readonly ConcurrentDictionary<string, int> Connections = new();    // connection id -> empresaId

    int Company => int.TryParse(Context.User?.FindFirst(ClaimTypes.PrimarySid)?.Value, out var e) ? e : 0;
    bool IsTerminal => Context.User?.IsInRole("Terminal") == true;
    static string Group(int empresaId) => $"empresa-{empresaId}";

    public override async Task OnConnectedAsync()
    {
        Connections[Context.ConnectionId] = Company;
        await Groups.AddToGroupAsync(Context.ConnectionId, Group(Company));
        if (IsTerminal)
        {
            Terminals[Company] = Context.ConnectionId;
            await Clients.Group(Group(Company)).SendAsync("ReturnClientTerminalState", Company, true);
        }
    }

    public override async Task OnDisconnectedAsync(Exception? exception)
    {
        Connections.TryRemove(Context.ConnectionId, out _);
        if (IsTerminal && Terminals.TryRemove(new KeyValuePair<int, string>(Company, Context.ConnectionId)))
            await Clients.Group(Group(Company)).SendAsync("ReturnClientTerminalState", Company, false);
    }

    // ---- registrations and state ----

    public async Task TerminalState(int empresaId)
    {
        bool online = Terminals.TryGetValue(empresaId, out var terminal);
        if (IsTerminal) await Clients.Group(Group(empresaId)).SendAsync("ReturnClientTerminalState", empresaId, online);
        else
        {
            await Clients.Caller.SendAsync("ReturnClientTerminalState", empresaId, online);
            // The terminal answers with ReturnClientTerminalVersion(personalId, state, version, update).
            if (online && empresaId == Company) await Clients.Client(terminal!).SendAsync("ExecTerminalVersion", Context.UserIdentifier);
        }
    }

    public Task ConnectedUsers() => Clients.Caller.SendAsync("ReturnClientConnectedUsers", Connections.Keys.ToList());

    /// <summary>Feeds GET v5/timeloghub: one row per PersonalId, with its latest connection.</summary>
    public void RegisterTimeLogHub(TimeLogHub data)
    {
        var row = Store.ToJson(data);
        lock (store.Sync)
        {
            Enrich(row, data.EmpresaId);
            Store.Set(row, "nome", UserName(data.PersonalId) ?? (IsTerminal ? "Sync360" : data.PersonalId));
            store.Upsert("timeloghub", row);
        }
    }

    /// <summary>Feeds GET v5/timelogconnections/{d1}/{d2}: one row per user sign-in.</summary>
    public void RegisterTimeLogConnection(TimeLogConnection data)
    {
        var row = Store.ToJson(data);
        lock (store.Sync)
        {
            Enrich(row, data.EmpresaId);
            var user = store.Rows("usuarios").FirstOrDefault(u => Store.Num(Store.Get(u, "id")) == data.UsuarioId);
            Store.Set(row, "nome", user == null ? "" : Store.Str(Store.Get(user, "nome")));
            Store.Set(row, "id", 0);
            store.Upsert("timelogconnections", row);
        }
    }

    void Enrich(JsonObject row, int empresaId)
    {
        var company = store.Rows("empresas").FirstOrDefault(e => Store.Num(Store.Get(e, "id")) == empresaId);
        Store.Set(row, "razaoSocial", company == null ? "" : Store.Str(Store.Get(company, "razaoSocial")));
        Store.Set(row, "nomeFantasia", company == null ? "" : Store.Str(Store.Get(company, "nomeFantasia")));
    }

    string? UserName(string personalId)
    {
        var u = store.Rows("usuarios").FirstOrDefault(r => string.Equals(Store.Str(Store.Get(r, "login")), personalId, StringComparison.OrdinalIgnoreCase));
        return u == null ? null : Store.Str(Store.Get(u, "nome"));
    }

    // ---- user -> terminal ----

    async Task Exec(int empresaId, string method, params object?[] args)
    {
        if (empresaId == Company && Terminals.TryGetValue(empresaId, out var terminal))
            await Clients.Client(terminal).SendCoreAsync(method, args);
        else
            await Clients.Caller.SendAsync("ReturnClientTerminalState", empresaId, false);
    }

    public Task TerminalRestartParameters(int e, string p) => Exec(e, "ExecTerminalRestartParameters", p);
    public Task GetLojas(int e, string p) => Exec(e, "ExecTerminalGetLojas", e, p);
    public Task MercadologicoSincronizar(int e, string p) => Exec(e, "ExecTerminalMercadologicoSincronizar", e, p);
    public Task TipoEntradaSaidaSincronizar(int e, string p) => Exec(e, "ExecTerminalTipoEntradaSaidaSincronizar", e, p);
    public Task GetLogTransacao(int e, string p, object f) => Exec(e, "ExecTerminalGetLogTransacao", e, p, f);
    public Task GetConsistenciaPdv(int e, string p, object f) => Exec(e, "ExecTerminalGetConsistenciaPdv", e, p, f);
    public Task OrcamentoPreCalculo(int e, string p, object f) => Exec(e, "ExecTerminalOrcamentoPreCalculo", e, p, f);
    public Task OrcamentoCalcular(int e, string p, object f) => Exec(e, "ExecTerminalOrcamentoCalcular", e, p, f);
    public Task OrcamentoExportar(int e, string p, object f) => Exec(e, "ExecTerminalBalanceteSintetico", e, p, f);
    public Task EntradaDadosImportar(int e, string p, object f) => Exec(e, "ExecTerminalEntradaDadosImportar", e, p, f);
    public Task LimiteCompra(int e, string p, object f) => Exec(e, "ExecTerminalLimiteCompra", e, p, f);
    public Task MonitoramentoSincronizar(int e, string p, object f) => Exec(e, "ExecTerminalMonitoramentoSincronizar", e, p, f);
    public Task GetPdvHoje(int e, string p, object f) => Exec(e, "ExecTerminalGetPdvHoje", e, p, f);
    public Task GetAnalitycsHub(int e, string p, object f) => Exec(e, "ExecTerminalAnalitycsHub", e, p, f);
    public Task GetControllerHub(int e, string p, object f) => Exec(e, "ExecTerminalControllerHub", e, p, f);

    // ---- terminal -> user (the first argument names the user; it is dropped) ----

    Task Reply(string to, string method, params object?[] args) =>
        IsTerminal ? Clients.User(to).SendCoreAsync(method, args) : Task.CompletedTask;

    public Task ReturnClientTerminalVersion(string to, string state, string version, bool update) => Reply(to, "ReturnClientTerminalVersion", state, version, update);
    public Task ReturnClientProgress(string to, int value, string origem, string acao, string ocorrencia, string mensagem) =>
        Reply(to, "ReturnClientProgress", value, origem, acao, ocorrencia, mensagem);
    public Task ReturnClientGetLojas(string to, object data) => Reply(to, "ReturnClientGetLojas", data);
    public Task ReturnClientGetLogTransacao(string to, object data) => Reply(to, "ReturnClientGetLogTransacao", data);
    public Task ReturnClientGetConsistenciaPdv(string to, object data) => Reply(to, "ReturnClientGetConsistenciaPdv", data);
    public Task ReturnClientOrcamentoPreCalculo(string to, object data) => Reply(to, "ReturnClientOrcamentoPreCalculo", data);
    public Task ReturnClientPdvHojeLoja(string to, object data) => Reply(to, "ReturnClientPdvHojeLoja", data);
    public Task ReturnClientPdvHojeMercadologico(string to, object data) => Reply(to, "ReturnClientPdvHojeMercadologico", data);
    public Task ReturnClientPdvHojeFinalizadora(string to, object data) => Reply(to, "ReturnClientPdvHojeFinalizadora", data);
    public Task ReturnClientAnalitycsHub(string to, object data) => Reply(to, "ReturnClientAnalitycsHub", data);
    public Task ReturnClientControllerHub(string to, object data) => Reply(to, "ReturnClientControllerHub", data);
}
