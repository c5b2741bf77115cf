using System.Security.Claims;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;

namespace ApiServer;

/// <summary>One line of routes.txt. Keys are (parameter, field) pairs; Set are (field, value or {param}).</summary>
public sealed record RouteEntry(string Verb, string Template, string Collection, string Mode,
    (string Param, string Field)[] Keys, Dictionary<string, string> Options, (string Field, string Value)[] Set);

/// <summary>
/// The table-driven part of the stand-in: every route in routes.txt is served by the same handler, which reads
/// or changes the route's collection. Responses follow what the 004 clients read: GET data only on 200 (204 when
/// nothing is found), POST/PUT/DELETE any 2xx with the body as a plain-text message.
/// </summary>
public sealed partial class RouteTable(List<RouteEntry> entries, Store store)
{
    public static RouteTable Load(string file, Store store)
    {
        var list = new List<RouteEntry>();
        foreach (var raw in File.ReadAllLines(file))
        {
            var line = raw.Trim();
            if (line.Length == 0 || line.StartsWith('#')) continue;
            var cols = Regex.Split(line, @"\s+");
            if (line.StartsWith('@'))
            {
                var o = cols.Skip(1).Select(c => c.Split('=', 2)).ToDictionary(p => p[0], p => p[1]);
                store.SetInfo(cols[0][1..], new CollectionInfo(
                    o.TryGetValue("keys", out var k) ? k.Split(',') : ["id"],
                    o.TryGetValue("tenant", out var t) ? (t == "-" ? null : t) : "empresaId",
                    o.TryGetValue("hide", out var h) ? h.Split(',') : [],
                    o.TryGetValue("counter", out var n) ? (n == "-" ? null : n) : (k is null or "id" || !k.Split(',').Contains("id") ? "id" : null)));
                continue;
            }
            var keys = cols[4] == "-" ? [] : cols[4].Split(',').Select(k =>
            {
                var p = k.Split('=', 2);
                return (p[0], p.Length > 1 ? p[1] : p[0]);
            }).ToArray();
            var opts = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            var set = new List<(string, string)>();
            foreach (var opt in cols.Length > 5 ? cols[5].Split(';') : [])
            {
                var p = opt.Split('=', 2);
                if (p[0] == "set") { var f = p[1].Split(':', 2); set.Add((f[0], f[1])); }
                else opts[p[0]] = p.Length > 1 ? p[1] : "";
            }
            list.Add(new RouteEntry(cols[0], cols[1], cols[2], cols[3], keys, opts, set.ToArray()));
        }
        return new RouteTable(list, store);
    }

    public void Map(WebApplication app)
    {
        foreach (var e in entries)
        {
            Func<HttpContext, Task<IResult>> handler = ctx => Handle(ctx, e);   // a Delegate, so the IResult is written
            var b = app.MapMethods("/" + e.Template, [e.Verb], handler);
            if (!e.Options.ContainsKey("anon")) b.RequireAuthorization();
        }
    }

    static int TokenCompany(ClaimsPrincipal u) =>
        int.TryParse(u.FindFirst(ClaimTypes.PrimarySid)?.Value, out var id) ? id : 0;

    /// <summary>Values asked for one key: the route value, else every query value; "A,I" gives A and I.</summary>
    static string[] Wanted(HttpContext ctx, string param)
    {
        var v = ctx.Request.RouteValues.TryGetValue(param, out var rv) && rv != null
            ? [rv.ToString()!]
            : ctx.Request.Query.FirstOrDefault(q => string.Equals(q.Key, param, StringComparison.OrdinalIgnoreCase)).Value.ToArray();
        return v.SelectMany(x => (x ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries)).ToArray();
    }

    List<JsonObject> Find(HttpContext ctx, RouteEntry e)
    {
        var info = store.Info(e.Collection);
        int company = TokenCompany(ctx.User);
        IEnumerable<JsonObject> rows = store.Rows(e.Collection);
        if (info.Tenant != null && company > 0 && !e.Options.ContainsKey("global"))
            rows = rows.Where(r => Store.Get(r, info.Tenant) is not { } t || Store.Num(t) == company);
        foreach (var (param, field) in e.Keys)
        {
            var wanted = Wanted(ctx, param);
            // any=V: the value V asks for every row (the admin pages pass 0 for "all companies").
            if (e.Options.TryGetValue("any", out var any)) wanted = wanted.Where(w => w != any).ToArray();
            if (wanted.Length > 0)
                rows = rows.Where(r => !Store.Has(r, field) || Store.Matches(Store.Get(r, field), wanted));
        }
        return rows.ToList();
    }

    JsonNode Output(JsonObject row, RouteEntry e)
    {
        var copy = (JsonObject)row.DeepClone();
        // show=field: a hidden field this route sends (the entity read that an edit page sends back whole).
        var show = e.Options.TryGetValue("show", out var sh) ? sh.Split(',') : [];
        foreach (var h in store.Info(e.Collection).Hide.Except(show, StringComparer.OrdinalIgnoreCase).Concat(e.Options.TryGetValue("omit", out var o) ? o.Split(',') : []))
            if (Store.Field(copy, h) is { } k) copy.Remove(k);
        return copy;
    }

    /// <summary>A route value as JSON: a number where it reads as one (and the field is not text), else text.</summary>
    static JsonNode Typed(string v, JsonNode? current) =>
        long.TryParse(v, out var n) && current?.GetValueKind() != JsonValueKind.String ? JsonValue.Create(n) : JsonValue.Create(v);

    static async Task<List<JsonObject>> Body(HttpContext ctx)
    {
        try
        {
            var node = await JsonNode.ParseAsync(ctx.Request.Body);
            return node switch
            {
                JsonObject o => [o],
                JsonArray a => a.OfType<JsonObject>().Select(o => (JsonObject)o.DeepClone()).ToList(),
                _ => [],      // the JSON string "" of the action PUTs
            };
        }
        catch (JsonException) { return []; }
    }

    /// <summary>
    /// The lists show the state's and the city's names, which the API joins from their ids; an edit page sends the
    /// ids with the names empty (or as the entity's objects), so the row keeps the names of its ids.
    /// </summary>
    void Names(JsonObject item)
    {
        foreach (var (idField, field, collection, name) in new[] { ("estadoId", "estado", "estados", "sigla"), ("municipioId", "municipio", "municipios", "nome") })
            if (Store.Get(item, idField) is { } id && Store.Get(item, field) is null or JsonObject
                && store.Rows(collection).FirstOrDefault(r => Store.Num(Store.Get(r, "id")) == Store.Num(id)) is { } row)
                Store.Set(item, field, Store.Get(row, name)?.DeepClone());
    }

    async Task<IResult> Handle(HttpContext ctx, RouteEntry e)
    {
        var body = e.Mode is "upsert" or "merge" or "ok" ? await Body(ctx) : [];
        lock (store.Sync)
        {
            var company = TokenCompany(ctx.User);
            switch (e.Mode)
            {
                case "list":
                {
                    var rows = Find(ctx, e);
                    if (e.Options.TryGetValue("distinct", out var d))
                        rows = rows.DistinctBy(r => Store.Str(Store.Get(r, d))).ToList();
                    return rows.Count == 0 ? Results.NoContent() : Results.Json(new JsonArray(rows.Select(r => Output(r, e)).ToArray()));
                }
                case "one":
                {
                    var row = Find(ctx, e).FirstOrDefault();
                    return row == null ? Results.NoContent() : Results.Json(Output(row, e));
                }
                case "exists":
                    return Find(ctx, e).Count > 0 ? Results.Ok() : Results.NoContent();
                case "text":
                {
                    var row = Find(ctx, e).FirstOrDefault();
                    return row == null ? Results.NoContent() : Results.Text(Store.Str(Store.Get(row, e.Options["field"])));
                }
                case "count":
                    return Results.Json(Find(ctx, e).Count);
                case "upsert":
                {
                    var info = store.Info(e.Collection);
                    JsonObject? last = null;
                    foreach (var item in body)
                    {
                        foreach (var (param, field) in e.Keys)
                            if (ctx.Request.RouteValues.TryGetValue(param, out var v) && v != null)
                                Store.Set(item, field, Typed(v.ToString()!, null));
                        if (info.Tenant != null && company > 0 && Store.Num(Store.Get(item, info.Tenant)) == 0)
                            Store.Set(item, info.Tenant, company);
                        // keep: get or create; a row with the same identity is answered as it is, a new one takes the set= values.
                        last = e.Options.ContainsKey("keep") ? store.Rows(e.Collection).FirstOrDefault(r => info.Keys.All(k => Store.Str(Store.Get(r, k)) == Store.Str(Store.Get(item, k)))) : null;
                        if (last != null) continue;
                        foreach (var (field, value) in e.Set) Store.Set(item, field, value);
                        Names(item);
                        last = store.Upsert(e.Collection, item);
                    }
                    if (e.Options.ContainsKey("return") && last != null) return Results.Json(Output(last, e));
                    return Results.Text(body.Count == 0 ? "Nenhum registro recebido." : $"{body.Count} registro(s) gravado(s).");
                }
                case "merge":
                {
                    var info = store.Info(e.Collection);
                    var rename = e.Options.TryGetValue("rename", out var rn) ? rn.Split(':') : null;
                    int n = 0;
                    foreach (var item in body)
                    {
                        var row = store.Rows(e.Collection).FirstOrDefault(r =>
                            (info.Tenant == null || company == 0 || Store.Num(Store.Get(r, info.Tenant)) == company || !Store.Has(r, info.Tenant))
                            && info.Keys.All(k => Store.Str(Store.Get(r, k)) == Store.Str(Store.Get(item, k))));
                        if (row == null) continue;
                        foreach (var (k, v) in item.ToList())
                        {
                            var target = rename != null && string.Equals(k, rename[0], StringComparison.OrdinalIgnoreCase) ? rename[1] : k;
                            Store.Set(row, target, v?.DeepClone());
                        }
                        n++;
                    }
                    return Results.Text($"{n} registro(s) atualizado(s).");
                }
                case "set":
                {
                    var rows = Find(ctx, e);
                    if (rows.Count == 0) return Results.NoContent();
                    foreach (var row in rows)
                        foreach (var (field, value) in e.Set)
                        {
                            var v = value.StartsWith('{') ? ctx.Request.RouteValues[value.Trim('{', '}')]?.ToString() : value;
                            Store.Set(row, field, Typed(v ?? "", Store.Get(row, field)));
                        }
                    return Results.Text($"{rows.Count} registro(s) atualizado(s).");
                }
                case "delete":
                {
                    var rows = Find(ctx, e);
                    if (rows.Count == 0) return Results.NoContent();
                    store.Rows(e.Collection).RemoveAll(rows.Contains);
                    return Results.Text($"{rows.Count} registro(s) excluído(s).");
                }
                case "ok":
                {
                    foreach (var item in body) store.Rows(e.Collection).Add(item);
                    return Results.Text("Solicitação recebida.");
                }
                default:
                    return Results.Problem($"routes.txt: unknown mode {e.Mode}");
            }
        }
    }
}
