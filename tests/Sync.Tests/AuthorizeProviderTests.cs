/*
 * Tests AuthorizeProvider's token handling. A live token is returned and set as the HttpClient's
 * bearer header, while an expired one is dropped and leaves the user anonymous. Login stores the
 * expiry in Parameters.ValidadeToken, and a role array in the payload becomes one role claim per
 * entry.
 */
using System.Security.Claims;
using System.Text;
using System.Text.Json;
using Pelrifen.Domain.Dtos;
using Sync.AppServices.Services;
using Sync.Utils;

namespace Sync.Tests;

public class AuthorizeProviderTests
{
    /// <summary>
    /// xUnit builds a new instance for every test, so TestIni.Ensure runs before each one.
    /// </summary>
    public AuthorizeProviderTests() => TestIni.Ensure();

    /// <summary>A JWT-shaped token (the provider reads the payload only, without checking the signature).</summary>
    public static string Jwt(Dictionary<string, object> claims) =>
        "e30." + Convert.ToBase64String(Encoding.UTF8.GetBytes(JsonSerializer.Serialize(claims))).TrimEnd('=') + ".c2ln";

    /// <summary>
    /// Holds a name identifier and a two-entry role array, which the roles test checks.
    /// </summary>
    private static readonly string token = Jwt(new() { [ClaimTypes.NameIdentifier] = "abc", [ClaimTypes.Role] = new[] { "Terminal", "Sync" } });

    [Fact]
    public async Task A_token_before_its_expiry_is_handed_out_and_sent_as_bearer()
    {
        var http = new HttpClient();
        var provider = new AuthorizeProvider(http);

        await provider.Login(new TokenDTO { Token = token, Expiration = DateTime.UtcNow.AddHours(1) });

        Assert.Equal(token, provider.GetAuthenticationTokenAsync());
        Assert.Equal(token, http.DefaultRequestHeaders.Authorization?.Parameter);
    }

    [Fact]
    public async Task A_token_past_its_expiry_is_dropped_and_the_user_is_anonymous()
    {
        var http = new HttpClient();
        var provider = new AuthorizeProvider(http);
        // The expiry lies one minute in the past, so the token is already expired when the state
        // is read.
        await provider.Login(new TokenDTO { Token = token, Expiration = DateTime.UtcNow.AddMinutes(-1) });

        var state = await provider.GetAuthenticationStateAsync();

        Assert.Null(provider.GetAuthenticationTokenAsync());
        Assert.False(state.User.Identity?.IsAuthenticated);
        Assert.Null(http.DefaultRequestHeaders.Authorization);
    }

    [Fact]
    public async Task Login_publishes_the_expiry_for_the_token_renewal()
    {
        var expiration = DateTime.UtcNow.AddHours(8);

        await new AuthorizeProvider(new HttpClient()).Login(new TokenDTO { Token = token, Expiration = expiration });

        Assert.Equal(expiration, Parameters.ValidadeToken);
    }

    [Fact]
    public async Task Roles_sent_as_an_array_become_one_claim_each()
    {
        var provider = new AuthorizeProvider(new HttpClient());
        await provider.Login(new TokenDTO { Token = token, Expiration = DateTime.UtcNow.AddHours(1) });

        var user = (await provider.GetAuthenticationStateAsync()).User;

        Assert.True(user.IsInRole("Terminal") && user.IsInRole("Sync"));
        Assert.Equal("abc", user.FindFirst(ClaimTypes.NameIdentifier)?.Value);
    }
}
