using System.Net;
using System.Security.Claims;
using System.Text;
using System.Text.Json;
using Bunit;
using Infrastructure.Extensions;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Pelrifen.Domain.Enums;
using Pelrifen.UI.Web.AppServices.Services;
using Pelrifen.Domain.Utils;
using Pelrifen.UI.Web.AppServices.Extensions;
using Pelrifen.UI.Web.Providers;
using Pelrifen.UI.Web.Utils;
using Syncfusion.Blazor;

namespace UI.Tests;

/// <summary>
/// Shared base of the page tests: the services Program.cs registers (004's API clients over an HttpClient whose
/// handler answers by path from <see cref="Api"/>, the UI's app services, HubClientState, AuthorizeProvider, the
/// Syncfusion stand-in), JSInterop loose, and a signed-in user whose token carries the claims the stand-in issues.
/// </summary>
public abstract class PageTestContext : BunitContext
{
    /// <summary>Records every request; answers "METHOD path" or "path" (path relative to the base, e.g. "v5/usuarios"), else 404.</summary>
    public sealed class ApiHandler : HttpMessageHandler
    {
        private readonly Dictionary<string, Func<HttpResponseMessage>> _answers = new(StringComparer.OrdinalIgnoreCase);
        public List<(HttpMethod Method, string Path, string Body)> Requests { get; } = new();

        /// <summary>Answers with <paramref name="body"/> as JSON (a string is sent as it is).</summary>
        public ApiHandler Reply(string key, object? body, HttpStatusCode status = HttpStatusCode.OK)
        {
            _answers[key] = () => new HttpResponseMessage(status)
            {
                Content = new StringContent(body as string ?? JsonSerializer.Serialize(body), Encoding.UTF8, body is string ? "text/plain" : "application/json")
            };
            return this;
        }

        protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            var body = request.Content is null ? "" : await request.Content.ReadAsStringAsync(cancellationToken);
            var path = request.RequestUri!.PathAndQuery.TrimStart('/');
            lock (Requests) Requests.Add((request.Method, path, body));
            var bare = path.Split('?')[0];
            foreach (var key in new[] { $"{request.Method} {path}", $"{request.Method} {bare}", path, bare })
                if (_answers.TryGetValue(key, out var answer)) return answer();
            return new HttpResponseMessage(HttpStatusCode.NotFound) { Content = new StringContent("") };
        }
    }

    protected ApiHandler Api { get; } = new();
    protected HttpClient Http { get; }
    /// <summary>The toasts the pages raised, in order.</summary>
    protected List<(string Title, string Message, EToastLevel Level)> Toasts { get; } = new();

    protected PageTestContext()
    {
        Http = new HttpClient(Api) { BaseAddress = new Uri("http://127.0.0.1:5080/") };
        JSInterop.Mode = JSRuntimeMode.Loose;
        Services.AddSingleton(Http);
        Services.AddApiClientServices();
        Services.AddServicesExtensions();
        Services.AddSingleton<HubClientState>();
        Services.AddScoped<AuthorizeProvider>();
        Services.AddScoped<AuthenticationStateProvider>(sp => sp.GetRequiredService<AuthorizeProvider>());
        Services.AddScoped<IAuthorizeProvider>(sp => sp.GetRequiredService<AuthorizeProvider>());
        // bUnit registers placeholder authorization services; the real ones evaluate the token's roles.
        Services.RemoveAll<IAuthorizationService>();
        Services.RemoveAll<IAuthorizationPolicyProvider>();
        Services.AddAuthorizationCore();
        Services.AddCascadingAuthenticationState();
        Services.AddSyncfusionBlazor();
        Services.AddSingleton(typeof(ISyncfusionStringLocalizer), typeof(SyncfusionLocalizer));
        Services.AddSingleton<IConfiguration>(new ConfigurationBuilder().AddInMemoryCollection(new Dictionary<string, string?>
        {
            ["HubServicesUrl"] = "http://127.0.0.1:5080/hub",
            ["ReportUrl"] = "http://127.0.0.1:5080/report/",
        }).Build());
        var notification = new NotificationAppService();
        notification.ShowToastTrigger += (t, m, l) => Toasts.Add((t, m, l));
        Services.AddSingleton(notification);
        SignIn("SysAdmin");
    }

    protected static void Click<T>(IRenderedComponent<T> cut, string text) where T : IComponent =>
        cut.FindAll("button").First(b => b.TextContent.Trim() == text).Click();

    /// <summary>Puts a token in localStorage as the sign-in page does (claims as stubs/ApiServer/Account.cs issues them);
    /// <paramref name="role"/> "A,B" gives the array form.</summary>
    protected void SignIn(string role, int empresaId = 1, int userId = 1, string login = "usuario@exemplo.com.br",
        string name = "Usuario Teste", string company = "Empresa Teste")
    {
        static string B64(string s) => Convert.ToBase64String(Encoding.UTF8.GetBytes(s)).TrimEnd('=');
        var payload = JsonSerializer.Serialize(new Dictionary<string, object>
        {
            [ClaimTypes.Role] = role.Contains(',') ? (object)role.Split(',') : role,
            [ClaimTypes.PrimarySid] = empresaId.ToString(),
            [ClaimTypes.Sid] = userId.ToString(),
            [ClaimTypes.NameIdentifier] = login,
            [ClaimTypes.Name] = name,
            [ClaimTypes.PrimaryGroupSid] = company,
        });
        JSInterop.Setup<string>("localStorage.getItem", AuthorizeProvider.tokenKey).SetResult($"{B64("{\"alg\":\"none\"}")}.{B64(payload)}.x");
        JSInterop.Setup<string>("localStorage.getItem", AuthorizeProvider.tokenValid).SetResult(DateTime.UtcNow.AddHours(8).ToString());
    }
}
