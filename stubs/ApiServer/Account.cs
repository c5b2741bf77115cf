using System.Security.Claims;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace ApiServer;

/// <summary>
/// Issues HS256 JWTs with the claims the UI's and the Sync's AuthorizeProvider read (full ClaimTypes URIs):
/// role (string or array), primarysid = active company (EmpresaId), sid = user id (0 for the Sync),
/// nameidentifier = PersonalId (the user's login, or the Sync's key), name, primarygroupsid = the active company's
/// name (the UI's user menu shows it); plus exp/iat/nbf.
/// </summary>
public sealed class TokenIssuer(string key, int hours)
{
    public DateTime NewExpiry() => DateTime.UtcNow.AddHours(hours);

    public string Issue(int empresaId, int userId, string personalId, string name, string company, string[] roles, DateTime expiresUtc)
    {
        var now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        var payload = new JsonObject
        {
            [ClaimTypes.Role] = roles.Length == 1 ? JsonValue.Create(roles[0]) : new JsonArray(roles.Select(r => (JsonNode)r!).ToArray()),
            [ClaimTypes.PrimarySid] = empresaId.ToString(),
            [ClaimTypes.Sid] = userId.ToString(),
            [ClaimTypes.NameIdentifier] = personalId,
            [ClaimTypes.Name] = name,
            [ClaimTypes.PrimaryGroupSid] = company,
            ["nbf"] = now,
            ["iat"] = now,
            ["exp"] = new DateTimeOffset(expiresUtc).ToUnixTimeSeconds(),
        };
        // The clients decode the payload with Convert.FromBase64String, which rejects the base64url characters
        // '-' and '_'. ASCII JSON yields them only for '>', '?', '~' (and DEL); the default encoder already
        // escapes '>' and non-ASCII, so '?' and '~' are escaped too (still the same JSON).
        var json = payload.ToJsonString().Replace("?", "\\u003F").Replace("~", "\\u007E");
        var head = B64("{\"alg\":\"HS256\",\"typ\":\"JWT\"}"u8.ToArray()) + "." + B64(Encoding.UTF8.GetBytes(json));
        var sig = HMACSHA256.HashData(Encoding.UTF8.GetBytes(key), Encoding.ASCII.GetBytes(head));
        return head + "." + B64(sig);
    }

    static string B64(byte[] b) => Convert.ToBase64String(b).TrimEnd('=').Replace('+', '-').Replace('/', '_');
}

/// <summary>The Account routes: sign-in by user/password and by the Sync's key, and the company refresh.</summary>
public static class Account
{
    record LoginIn(string? Email, string? Password, bool ManterLogado, int DeviceCode);
    record LoginKeyIn(string? Chave, string? SecurityKey, int DeviceCode);

    static readonly JsonSerializerOptions CaseInsensitive = new() { PropertyNameCaseInsensitive = true };

    public static void Map(WebApplication app, Store store, TokenIssuer tokens, string securityKey)
    {
        app.MapPost("/v5/Account/Login", async (HttpContext ctx) =>
        {
            var input = await JsonSerializer.DeserializeAsync<LoginIn>(ctx.Request.Body, CaseInsensitive);
            lock (store.Sync)
            {
                var user = store.Rows("usuarios").FirstOrDefault(u =>
                    string.Equals(Store.Str(Store.Get(u, "login")), input?.Email, StringComparison.OrdinalIgnoreCase)
                    && Store.Str(Store.Get(u, "senha")) == input?.Password);
                if (user == null) return Results.Text("Usuário ou senha inválidos.", statusCode: 401);
                if (Store.Str(Store.Get(user, "status")) != "A") return Results.Text("Usuário bloqueado ou inativo.", statusCode: 401);
                return Results.Json(UserToken(store, tokens, user, (int)Store.Num(Store.Get(user, "empresaId"))));
            }
        });

        app.MapPost("/v5/Account/Login/Key", async (HttpContext ctx) =>
        {
            var input = await JsonSerializer.DeserializeAsync<LoginKeyIn>(ctx.Request.Body, CaseInsensitive);
            lock (store.Sync)
            {
                var key = store.Rows("empresaskeys").FirstOrDefault(k => Store.Str(Store.Get(k, "chave")) == input?.Chave);
                if (key == null || input?.SecurityKey != securityKey)
                    return Results.Text("Chave de acesso inválida.", statusCode: 401);
                // The contract as the seed (or the admin pages) holds it: active and not cancelled.
                var cancel = Store.Str(Store.Get(key, "dataCancelamento"));
                if (Store.Str(Store.Get(key, "status")) != "A"
                    || (DateTime.TryParse(cancel, out var c) && c <= DateTime.UtcNow))
                    return Results.Text("Chave de acesso bloqueada ou cancelada.", statusCode: 401);
                int empresaId = (int)Store.Num(Store.Get(key, "empresaId"));
                var exp = tokens.NewExpiry();
                var company = Company(store, empresaId);
                return Results.Json(new JsonObject
                {
                    ["companyName"] = company,
                    ["userName"] = "Sync360",
                    ["userLogin"] = input!.Chave,
                    ["userProfile"] = "Terminal",
                    ["token"] = tokens.Issue(empresaId, 0, input.Chave!, "Sync360", company, ["Terminal"], exp),
                    ["expiration"] = exp,
                });
            }
        });

        app.MapPost("/v5/Account/refresh/token/{empresaId:int}/{deviceType:int}", (HttpContext ctx, int empresaId, int deviceType) =>
        {
            lock (store.Sync)
            {
                int userId = int.TryParse(ctx.User.FindFirst(ClaimTypes.Sid)?.Value, out var u) ? u : 0;
                var user = store.Rows("usuarios").FirstOrDefault(r => Store.Num(Store.Get(r, "id")) == userId);
                if (user == null) return Results.Text("Usuário não localizado.", statusCode: 401);
                if (!store.Rows("empresas").Any(e => Store.Num(Store.Get(e, "id")) == empresaId))
                    return Results.Text("Empresa não localizada.", statusCode: 404);
                var roles = Roles(store, user);
                bool allowed = Store.Num(Store.Get(user, "empresaId")) == empresaId
                               || roles.Contains("SysAdmin") || roles.Contains("MultiAcesso")
                               || (Store.Get(user, "empresas") as JsonArray)?.Any(x => Store.Num(x) == empresaId) == true;
                if (!allowed) return Results.Text("Usuário sem acesso a esta empresa.", statusCode: 403);
                return Results.Json(UserToken(store, tokens, user, empresaId));
            }
        }).RequireAuthorization();
    }

    /// <summary>
    /// The user's permissions as the Usuario pages keep them (usuarioRoles → segurancaroles.role), else the seed's
    /// plain "roles".
    /// </summary>
    static string[] Roles(Store store, JsonObject user)
    {
        if (Store.Get(user, "usuarioRoles") is JsonArray { Count: > 0 } links)
            return links.OfType<JsonObject>()
                .Select(l => store.Rows("segurancaroles").FirstOrDefault(r => Store.Num(Store.Get(r, "id")) == Store.Num(Store.Get(l, "roleId"))))
                .Where(r => r != null).Select(r => Store.Str(Store.Get(r!, "role"))).ToArray();
        return PlainRoles(user);
    }

    static string[] PlainRoles(JsonObject user) => Store.Get(user, "roles") switch
    {
        JsonArray a => a.Select(Store.Str).ToArray(),
        { } v => [Store.Str(v)],
        null => [],
    };

    /// <summary>
    /// The modules the company's contract licenses, as the role the home menu gates on: its environment
    /// (EmpresaAuxiliaryData.Ambiente) A = Analytics360 → Analytics, C = Pelrifen → Controller, P = Premium360 → PlatForm.
    /// </summary>
    static string[] Module(Store store, int empresaId)
    {
        var key = store.Rows("empresaskeys").FirstOrDefault(k => Store.Num(Store.Get(k, "empresaId")) == empresaId);
        return Store.Str(Store.Get(key ?? [], "ambiente")) switch
        {
            "A" => ["Analytics"],
            "C" => ["Controller"],
            "P" => ["PlatForm"],
            _ => [],
        };
    }

    static string Company(Store store, int empresaId)
    {
        // The company's own row (tipo G) names it; else its first store.
        var row = store.Rows("empresas").Where(e => Store.Num(Store.Get(e, "id")) == empresaId)
            .OrderByDescending(e => Store.Str(Store.Get(e, "tipo")) == "G").FirstOrDefault();
        return row == null ? "" : Store.Str(Store.Get(row, "nomeFantasia") ?? Store.Get(row, "razaoSocial"));
    }

    static JsonObject UserToken(Store store, TokenIssuer tokens, JsonObject user, int empresaId)
    {
        var exp = tokens.NewExpiry();
        var login = Store.Str(Store.Get(user, "login"));
        var name = Store.Str(Store.Get(user, "nome"));
        return new JsonObject
        {
            ["companyName"] = Company(store, empresaId),
            ["userName"] = name,
            ["userLogin"] = login,
            ["userPicture"] = Store.Str(Store.Get(user, "fotoId")),
            ["userProfile"] = Store.Str(Store.Get(user, "perfil")),
            ["token"] = tokens.Issue(empresaId, (int)Store.Num(Store.Get(user, "id")), login, name, Company(store, empresaId), [.. Roles(store, user), .. Module(store, empresaId)], exp),
            ["expiration"] = exp,
        };
    }
}
