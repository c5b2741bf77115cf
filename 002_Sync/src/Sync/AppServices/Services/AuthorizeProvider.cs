/*
 * Keeps the current JWT and its expiry in memory and turns them into a Blazor authentication
 * state. Login stores the token, sets the bearer header on the shared HttpClient and notifies
 * listeners; Logout clears the token and header and notifies with an anonymous principal. Both
 * public getters check expiry first, and GetAuthenticationStateAsync logs out when the token is
 * missing or expired. Claims come from decoding the token's payload segment, with a role array
 * split into one claim per role.
 */
using Pelrifen.Domain.Dtos;
using Sync.Providers;
using Sync.Utils;
using Microsoft.AspNetCore.Components.Authorization;
using System.Net.Http.Headers;
using System.Security.Claims;
using System.Text.Json;

namespace Sync.AppServices.Services;

public class AuthorizeProvider : AuthenticationStateProvider, IAuthorizeProvider
{
    private readonly HttpClient http;
    private string? tokenKey;
    /// <summary>
    /// Holds the expiry as the string form of the DTO's Expiration; IsTokenExpired parses it back.
    /// </summary>
    private string? tokenValid;

    public AuthorizeProvider(HttpClient _htttp)
    {
        http = _htttp;
    }

    /// <summary>
    /// The identity has no authentication type, so it reports IsAuthenticated as false. A new one
    /// is built on each read.
    /// </summary>
    private AuthenticationState notAuthenticate => new(new ClaimsPrincipal(new ClaimsIdentity()));

    public override async Task<AuthenticationState> GetAuthenticationStateAsync()
    {
        var tokenExpiration = tokenValid;
        var token = tokenKey;

        if (IsTokenExpired(token, tokenExpiration))
        {
            await Logout();
            return notAuthenticate;
        }

        return CreateAuthenticationState(token);
    }

    private AuthenticationState CreateAuthenticationState(string? token)
    {
        // Setting the header here means that building a state for a token also makes later
        // requests on this HttpClient carry that token.
        http.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("bearer", token);
        // Passing "jwt" as the authentication type is what marks the identity as authenticated.
        return new AuthenticationState(new ClaimsPrincipal(new ClaimsIdentity(ParseClaimsFromJwt(token), "jwt")));
    }

    public string? GetAuthenticationTokenAsync()
    {
        var tokenExpiration = tokenValid;
        var token = tokenKey;

        if (IsTokenExpired(token, tokenExpiration)) return null;

        return token;
    }

    private bool IsTokenExpired(string? token, string? expiration)
    {
        // A null or empty token, as left by Logout, counts as expired.
        if (string.IsNullOrEmpty(token))
        {
            return true;
        }

        // Convert.ToDateTime returns DateTime.MinValue for a null string, so a token with no
        // stored expiry counts as expired.
        DateTime expiresAt = Convert.ToDateTime(expiration);
        DateTime utcNowNoKind = DateTime.UtcNow;

        // Compare looks only at ticks, not Kind. The token is expired once its parsed expiry is
        // earlier than the current UTC time.
        return DateTime.Compare(expiresAt, utcNowNoKind) < 0;
    }

    private IEnumerable<Claim>? ParseClaimsFromJwt(string jwt)
    {
        var claims = new List<Claim>();
        // A JWT has the form header.payload.signature, so index 1 is the payload.
        var payload = jwt.Split('.')[1];
        var jsonBytes = ParseBase64WithoutPadding(payload);
        var keyValuePairs = JsonSerializer.Deserialize<Dictionary<string, object>>(jsonBytes);
        // Roles are looked up under the ClaimTypes.Role URI key only.
        keyValuePairs.TryGetValue(ClaimTypes.Role, out object roles);

        if (roles != null)
        {
            // A JSON array such as ["a","b"] yields two role claims; any other value yields one
            // role claim with its raw text.
            if (roles.ToString().Trim().StartsWith("["))
            {
                var parsedRoles = JsonSerializer.Deserialize<string[]>(roles.ToString());

                foreach (var parsedRole in parsedRoles)
                {
                    claims.Add(new Claim(ClaimTypes.Role, parsedRole));
                }
            }
            else
            {
                claims.Add(new Claim(ClaimTypes.Role, roles.ToString()));
            }

            // Removing the key keeps the loop below from adding the roles a second time as one raw
            // claim.
            keyValuePairs.Remove(ClaimTypes.Role);
        }

        // Every remaining payload entry becomes a claim with its raw text value, so nested objects
        // stay as JSON text.
        claims.AddRange(keyValuePairs.Select(kvp => new Claim(kvp.Key, kvp.Value.ToString())));

        return claims;
    }

    private byte[]? ParseBase64WithoutPadding(string base64)
    {
        // Padding is restored so the length becomes a multiple of 4. A length of 10 gains "==" and
        // 11 gains "=". Remainder 0 or 1 is left unchanged.
        switch (base64.Length % 4)
        {
            case 2:
                base64 += "==";
                break;
            case 3:
                base64 += "=";
                break;
        }

        return Convert.FromBase64String(base64);
    }

    public async Task Login(TokenDTO tokenOutputDto)
    {
        try
        {
            tokenKey = tokenOutputDto.Token;
            // The expiry is kept as text here and also copied to the shared
            // Parameters.ValidadeToken.
            tokenValid = tokenOutputDto.Expiration.ToString();
            Parameters.ValidadeToken = tokenOutputDto.Expiration;

            // Building the state sets the bearer header before listeners are notified.
            await Task.Run(() =>
            {
                var state = CreateAuthenticationState(tokenOutputDto.Token);
                NotifyAuthenticationStateChanged(Task.FromResult(state));
            });
        }
        catch (Exception ex)
        {
            throw new Exception(ex.Message);
        }
    }

    public async Task Logout()
    {
        try
        {
            // Empty strings make IsTokenExpired treat the provider as signed out until the next
            // Login.
            tokenKey = string.Empty;
            tokenValid = string.Empty;

            await Task.Run(() =>
            {
                http.DefaultRequestHeaders.Authorization = null;
                NotifyAuthenticationStateChanged(Task.FromResult(notAuthenticate));
            });

        }
        catch (Exception ex)
        {
            throw new Exception(ex.Message);
        }
    }
}
