using System.Text.Json.Nodes;

namespace ApiServer;

/// <summary>
/// Endpoints that 004's other clients reach when a try points them here: the push service (OneSignal-style
/// POST v1/notifications, Basic authorization) and the broker (POST/DELETE {version}/gatilhos?jobid=..., header
/// X-Api-Key, answer {"mensagem": ...}). Both only record what they receive. Also the report page that ReportUrl opens.
/// </summary>
public static class Extras
{
    public static void Map(WebApplication app, Store store, string brokerKey)
    {
        // The tag ids and names already taken by the company's other accounts of the layout (PlanoContaTagsOutputDTO),
        // which the chart-of-accounts pages check a new tag against.
        app.MapGet("/v5/planoconta/tags/{id:int}/{layout}", (HttpContext ctx, int id, string layout) =>
        {
            int company = int.TryParse(ctx.User.FindFirst(System.Security.Claims.ClaimTypes.PrimarySid)?.Value, out var c) ? c : 0;
            lock (store.Sync)
            {
                var rows = store.Rows("planocontas").Where(r => Store.Num(Store.Get(r, "empresaId")) == company
                    && Store.Num(Store.Get(r, "id")) != id && Store.Str(Store.Get(r, "layout")) is var l && (l == layout || l == "A" || layout == "A")).ToList();
                JsonArray Split(string field) => new(rows.SelectMany(r => Store.Str(Store.Get(r, field)).Split(';', StringSplitOptions.RemoveEmptyEntries))
                    .Select(v => (JsonNode)JsonValue.Create(v)!).ToArray());
                return Results.Json(new JsonObject { ["empresaId"] = company, ["tagId"] = Split("tagId"), ["tag"] = Split("tag") });
            }
        }).RequireAuthorization();

        // The report server that the UI's ReportUrl names (a window opened with ?report=&id=&eid=&uid=, or Export.aspx?...): a plain page
        // naming the report asked for.
        app.MapGet("/report/{**page}", (HttpContext ctx) => Results.Content(
            $"<html><body><h3>Relatório {System.Net.WebUtility.HtmlEncode(ctx.Request.Query["report"].ToString())}</h3><p>{System.Net.WebUtility.HtmlEncode(ctx.Request.QueryString.Value)}</p></body></html>",
            "text/html"));

        app.MapPost("/v1/notifications", async (HttpContext ctx) =>
        {
            if (!ctx.Request.Headers.Authorization.ToString().StartsWith("Basic ", StringComparison.OrdinalIgnoreCase))
                return Results.Text("Authorization required.", statusCode: 401);
            var body = await JsonNode.ParseAsync(ctx.Request.Body) as JsonObject ?? [];
            lock (store.Sync)
            {
                var row = store.Upsert("notificacoespush", body);
                var ids = Store.Get(row, "include_external_user_ids") as JsonArray;
                return Results.Json(new JsonObject { ["id"] = Store.Str(Store.Get(row, "id")), ["recipients"] = ids?.Count ?? 0 });
            }
        });

        app.MapMethods("/{version}/gatilhos", ["POST", "DELETE"], (HttpContext ctx, string version, long jobid, string? agendado) =>
        {
            if (ctx.Request.Headers["X-Api-Key"].ToString() != brokerKey)
                return Results.Json(new JsonObject { ["mensagem"] = "Chave da API inválida." }, statusCode: 401);
            lock (store.Sync)
            {
                var rows = store.Rows("brokergatilhos");
                if (HttpMethods.IsDelete(ctx.Request.Method))
                {
                    int n = rows.RemoveAll(r => Store.Num(Store.Get(r, "jobId")) == jobid);
                    return Results.Json(new JsonObject { ["mensagem"] = n > 0 ? $"Gatilho {jobid} removido." : $"Gatilho {jobid} não localizado." });
                }
                rows.RemoveAll(r => Store.Num(Store.Get(r, "jobId")) == jobid);
                rows.Add(new JsonObject { ["jobId"] = jobid, ["agendado"] = agendado });
                return Results.Json(new JsonObject { ["mensagem"] = $"Gatilho {jobid} agendado ({agendado})." });
            }
        });
    }
}
