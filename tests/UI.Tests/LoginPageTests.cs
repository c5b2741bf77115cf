/*
 * Renders the Login page with bUnit against hand-registered services and checks the sign-in flow
 * end to end. The nested handler records each outgoing request and answers every one with a 200
 * JSON body holding a freshly built token and an expiry eight hours ahead. The test fills the
 * email and password fields and submits the form. It then waits for navigation to the root and
 * inspects the single recorded request and the client's default authorization header.
 */
using System.Net;
using System.Text;
using Bunit;
using Infrastructure.Services.ApiClient;
using Infrastructure.Services.ApiClient.Interface;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;
using Pelrifen.UI.Web.AppServices.Services;
using Pelrifen.UI.Web.Pages.Account;
using Pelrifen.UI.Web.Providers;

namespace UI.Tests;

/// <summary>
/// The sign-in page renders and posts the login through 004's AccountApiService, over an HttpClient whose handler
/// the test controls.
/// </summary>
public class LoginPageTests : BunitContext
{
    private sealed class ApiHandler : HttpMessageHandler
    {
        public List<(HttpMethod Method, string Path, string Body)> Requests { get; } = new();

        protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            var body = request.Content is null ? "" : await request.Content.ReadAsStringAsync(cancellationToken);
            // AbsolutePath drops any query but keeps the "/api/" base prefix, which is why the
            // expected path below starts with "/api/".
            Requests.Add((request.Method, request.RequestUri!.AbsolutePath, body));
            var json = $"{{\"token\":\"{Jwt()}\",\"expiration\":\"{DateTime.UtcNow.AddHours(8):O}\"}}";
            return new HttpResponseMessage(HttpStatusCode.OK) { Content = new StringContent(json, Encoding.UTF8, "application/json") };
        }

        private static string Jwt()
        {
            // Trimming padding and swapping '+' and '/' gives the URL-safe Base64 form that token
            // segments use.
            static string B64(string s) => Convert.ToBase64String(Encoding.UTF8.GetBytes(s)).TrimEnd('=').Replace('+', '-').Replace('/', '_');
            var payload = "{\"http://schemas.microsoft.com/ws/2008/06/identity/claims/role\":\"Admin\",\"http://schemas.xmlsoap.org/ws/2005/05/identity/claims/name\":\"Usuario Teste\"}";
            return $"{B64("{\"alg\":\"none\"}")}.{B64(payload)}.x";
        }
    }

    [Fact]
    public void SignInPageRendersAndPostsTheLogin()
    {
        var handler = new ApiHandler();
        var http = new HttpClient(handler) { BaseAddress = new Uri("http://127.0.0.1:5080/api/") };
        // Loose mode lets unconfigured JS calls return defaults instead of throwing.
        JSInterop.Mode = JSRuntimeMode.Loose;
        Services.AddSingleton(http);
        Services.AddScoped<IAccountApiService, AccountApiService>();
        Services.AddSingleton<NotificationAppService>();
        Services.AddScoped<AuthorizeProvider>();

        var cut = Render<Login>();

        Assert.Contains("Entre com sua conta corporativa", cut.Markup);
        cut.Find("input[type=email]").Change("usuario@exemplo.com.br");
        cut.Find("input[type=password]").Change("Senha@123");
        cut.Find("form").Submit();

        // Submission runs asynchronously, so the check retries until navigation lands on the root.
        cut.WaitForAssertion(() => Assert.EndsWith("/", Services.GetRequiredService<NavigationManager>().Uri));
        var (method, path, body) = Assert.Single(handler.Requests);
        Assert.Equal(HttpMethod.Post, method);
        Assert.Equal("/api/v5/Account/Login", path);
        Assert.Contains("\"Email\":\"usuario@exemplo.com.br\"", body);
        Assert.Contains("\"Password\":\"Senha@123\"", body);
        // The page must store the returned token on the shared client, which is registered as a
        // singleton.
        Assert.Equal("bearer", http.DefaultRequestHeaders.Authorization?.Scheme);
    }
}
