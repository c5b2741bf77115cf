// Stand-in for the remote API (the `v5/...` REST routes) and its SignalR hub (`/hub`), which are not in this
// repository. It is built from what the callers (004 API clients, the UI and the Sync) send and read: every route
// listed in routes.txt maps to an in-memory collection seeded from seed.json; the Account routes issue JWTs;
// the hub relays the UI's calls to its company's Sync terminal and the terminal's answers back.
// It listens on 127.0.0.1 only (appsettings.json "Urls"). Nothing is persisted: a restart starts from the seed.
using System.Security.Claims;
using System.Text;
using ApiServer;
using Microsoft.AspNetCore.Authentication.JwtBearer;
using Microsoft.IdentityModel.Tokens;

var builder = WebApplication.CreateBuilder(new WebApplicationOptions { Args = args, ContentRootPath = AppContext.BaseDirectory });
var cfg = builder.Configuration.GetSection("Stub");
var store = Store.Load(Path.Combine(AppContext.BaseDirectory, cfg["SeedFile"] ?? "seed.json"));
var tokens = new TokenIssuer(cfg["JwtKey"]!, cfg.GetValue("TokenHours", 8));
var routes = RouteTable.Load(Path.Combine(AppContext.BaseDirectory, cfg["RoutesFile"] ?? "routes.txt"), store);

builder.Services.AddSingleton(store);
builder.Services.AddSingleton(tokens);
builder.Services.AddAuthentication(JwtBearerDefaults.AuthenticationScheme).AddJwtBearer(o =>
{
    o.MapInboundClaims = false;
    o.TokenValidationParameters = new TokenValidationParameters
    {
        ValidateIssuer = false,
        ValidateAudience = false,
        ValidateLifetime = true,
        ClockSkew = TimeSpan.FromMinutes(1),
        IssuerSigningKey = new SymmetricSecurityKey(Encoding.UTF8.GetBytes(cfg["JwtKey"]!)),
        NameClaimType = ClaimTypes.Name,
        RoleClaimType = ClaimTypes.Role,
    };
    // Browsers (and the .NET client over WebSockets) send the hub token in the query string.
    o.Events = new JwtBearerEvents
    {
        OnMessageReceived = c =>
        {
            var t = c.Request.Query["access_token"].ToString();
            if (t.Length > 0 && c.Request.Path.StartsWithSegments("/hub")) c.Token = t;
            return Task.CompletedTask;
        }
    };
});
builder.Services.AddAuthorization();
builder.Services.AddSignalR().AddMessagePackProtocol();
// The UI runs in a browser on another origin (Blazor WebAssembly): let it call the routes and the hub.
builder.Services.AddCors(o => o.AddDefaultPolicy(p => p.SetIsOriginAllowed(_ => true).AllowAnyHeader().AllowAnyMethod().AllowCredentials()));

var app = builder.Build();
app.UsePathBase("/api");            // the Sync's base address ends in /api/; /v5/... works too
app.UseStaticFiles();               // wwwroot: the Sync's version file (Sync360.Version.txt)
app.UseRouting();
app.UseCors();
app.UseAuthentication();
app.UseAuthorization();

Account.Map(app, store, tokens, cfg["SecurityKey"] ?? "");
routes.Map(app);
Extras.Map(app, store, cfg["BrokerApiKey"] ?? "");
app.MapHub<MainHub>("/hub").RequireAuthorization();

app.Run();
