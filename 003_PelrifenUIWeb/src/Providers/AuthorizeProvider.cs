/*
 * Keeps the app's sign-in state from a JWT held in browser storage. Login writes the token and its
 * expiration to localStorage or sessionStorage, and later lookups prefer localStorage. A valid
 * token's payload is turned into claims, and it is set as the bearer header on the shared
 * HttpClient. Logout and the expired paths remove the header. Each state change is pushed through
 * NotifyAuthenticationStateChanged so that components watching authentication refresh.
 */
using Pelrifen.Domain.Dtos;
using Pelrifen.UI.Web.AppServices.Extensions;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.JSInterop;
using System.Net.Http.Headers;
using System.Security.Claims;
using System.Text.Json;

namespace Pelrifen.UI.Web.Providers;

public class AuthorizeProvider : AuthenticationStateProvider, IAuthorizeProvider
{
    /// <summary>
    /// Storage keys for the raw token and for its expiration text. Both are written together and
    /// looked up separately.
    /// </summary>
    public static readonly string tokenKey = "tokenKey";
    public static readonly string tokenValid = "tokenValid";

    private readonly IJSRuntime _js;
    private readonly HttpClient _http;

    public AuthorizeProvider(IJSRuntime js, HttpClient http)
    {
        _js = js;
        _http = http;
    }

    /// <summary>
    /// A ClaimsIdentity with no authentication type reports IsAuthenticated as false, which makes
    /// this the signed-out state, and a new instance is built on each read.
    /// </summary>
    private AuthenticationState notAuthenticate => new AuthenticationState(new ClaimsPrincipal(new ClaimsIdentity()));

    public override async Task<AuthenticationState> GetAuthenticationStateAsync()
    {
        // localStorage first, then sessionStorage (a sign-in without "stay signed in"), as the other
        // token lookups do; a reload (Account/Active forces one) keeps a session-only sign-in.
        string token = await _js.GetFromLocalStorage(tokenKey) == null ? await _js.GetFromSessionStorage(tokenKey) : await _js.GetFromLocalStorage(tokenKey);
        string tokenExpiration = await _js.GetFromLocalStorage(tokenValid) == null ? await _js.GetFromSessionStorage(tokenValid) : await _js.GetFromLocalStorage(tokenValid);

        // A missing token or a past expiration clears storage and the header through Logout before
        // the method answers signed out.
        if (IsTokenExpired(token, tokenExpiration))
        {
            await Logout();
            return notAuthenticate;
        }

        return CreateAuthenticationState(token);
    }

    private AuthenticationState CreateAuthenticationState(string token)
    {
        // Every later request through this shared HttpClient carries the token until Logout or an
        // expired lookup sets the header to null. Passing "jwt" below is what makes the identity
        // count as authenticated.
        _http.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("bearer", token);

        var claimsPrincipal = new ClaimsPrincipal(new ClaimsIdentity(ParseClaimsFromJwt(token), "jwt"));
        return new AuthenticationState(claimsPrincipal);
    }

    public async Task<string?> GetAuthenticationTokenAsync()
    {
        string token = await _js.GetFromLocalStorage(tokenKey) == null ? await _js.GetFromSessionStorage(tokenKey) : await _js.GetFromLocalStorage(tokenKey);
        string tokenExpiration = await _js.GetFromLocalStorage(tokenValid) == null ? await _js.GetFromSessionStorage(tokenValid) : await _js.GetFromLocalStorage(tokenValid);

        // Unlike GetAuthenticationStateAsync, an expired token here only yields null, and storage
        // and the header stay as they are.
        if (IsTokenExpired(token, tokenExpiration))
            return null;

        return token;
    }

    public bool IsTokenExpired(string token, string expiration)
    {
        if (string.IsNullOrEmpty(token))
        {
            return true;
        }

        // Convert.ToDateTime parses with the current culture. It returns DateTime.MinValue for a
        // null string, so a token with no stored expiration counts as expired, and it throws
        // FormatException for unparseable text.
        DateTime tokenExpiration = Convert.ToDateTime(expiration);
        DateTime dateTimeNowUTC = DateTime.UtcNow;

        // The parsed value is compared with UtcNow regardless of its Kind, so the stored text is
        // taken as UTC. An expiration one second before now gives -1 (expired), and an equal one
        // gives 0 (still valid).
        return DateTime.Compare(tokenExpiration, dateTimeNowUTC) < 0;
    }

    private IEnumerable<Claim> ParseClaimsFromJwt(string jwt)
    {
        var claims = new List<Claim>();
        // A JWT is header.payload.signature, and only the payload segment is read. A string with
        // no dot throws IndexOutOfRangeException.
        var payload = jwt.Split('.')[1];
        var jsonBytes = ParseBase64WithoutPadding(payload);
        // Each value comes back as a JsonElement, whose ToString gives the string value for JSON
        // strings and the raw JSON text for arrays, numbers and objects.
        var keyValuePairs = JsonSerializer.Deserialize<Dictionary<string, object>>(jsonBytes);

        // Only a payload key equal to the full ClaimTypes.Role URI is read as roles. A shorter
        // role key falls through to the generic claims below.
        keyValuePairs.TryGetValue(ClaimTypes.Role, out object roles);

        if (roles != null)
        {
            // A role array such as ["a","b"] arrives as raw text starting with [ and becomes one
            // role claim per entry, while a single string becomes one claim.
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

            // Removed so that the roles are not added a second time as one claim holding the raw
            // array text.
            keyValuePairs.Remove(ClaimTypes.Role);
        }

        claims.AddRange(keyValuePairs.Select(kvp => new Claim(kvp.Key, kvp.Value.ToString())));

        return claims;
    }

    private byte[] ParseBase64WithoutPadding(string base64)
    {
        // Restores the padding that JWT segments drop. A length of 10 leaves remainder 2 and gets
        // "==" to reach 12, and remainder 3 gets "=". Remainder 0 is already whole, and remainder
        // 1 is left as is, so Convert.FromBase64String throws FormatException.
        switch (base64.Length % 4)
        {
            case 2: base64 += "=="; break;
            case 3: base64 += "="; break;
        }
        return Convert.FromBase64String(base64);
    }

    public async Task Login(TokenOutputDTO tokenOutputDto, bool manterLogado)
    {
        try
        {
            // manterLogado selects localStorage, which outlives the browser session, over
            // sessionStorage. keepLoggedIn later tells the two apart by looking only at
            // localStorage.
            if (manterLogado)
            {
                await _js.SetInLocalStorage(tokenKey, tokenOutputDto.Token);
                // The expiration is stored as its ToString text and parsed back by IsTokenExpired
                // under the culture in effect at read time, so the two must agree for the check to
                // work.
                await _js.SetInLocalStorage(tokenValid, tokenOutputDto.Expiration.ToString());
            }
            else
            {
                await _js.SetInSessionStorage(tokenKey, tokenOutputDto.Token);
                await _js.SetInSessionStorage(tokenValid, tokenOutputDto.Expiration.ToString());
            }

            var authState = CreateAuthenticationState(tokenOutputDto.Token);
            // Pushes the new state to authentication subscribers at once, without waiting for
            // another GetAuthenticationStateAsync call.
            NotifyAuthenticationStateChanged(Task.FromResult(authState));
        }
        catch (Exception)
        {
            throw;
        }
    }

    public async Task Logout()
    {
        try
        {
            await _js.RemoveItemLocalStorage(tokenKey);
            await _js.RemoveItemLocalStorage(tokenValid);
            // Clears all of sessionStorage, including keys other code set, while localStorage
            // loses only the two token keys.
            await _js.ClearSessionStorage();

            _http.DefaultRequestHeaders.Authorization = null;

            NotifyAuthenticationStateChanged(Task.FromResult(notAuthenticate));
        }
        catch (Exception)
        {
            throw;
        }
    }

    /// <summary>
    /// Returns (company id, user id, personal id, whole hours left) from the primarysid, sid and
    /// nameidentifier claims; all zeros and null when the token is missing or expired.
    /// </summary>
    public async Task<(int EmpresaId, int UserId, string PersonalId, int Validade)> GetAuthenticatedUser()
    {
        try
        {
            string token = await _js.GetFromLocalStorage(tokenKey) == null ? await _js.GetFromSessionStorage(tokenKey) : await _js.GetFromLocalStorage(tokenKey);
            string tokenExpiration = await _js.GetFromLocalStorage(tokenValid) == null ? await _js.GetFromSessionStorage(tokenValid) : await _js.GetFromLocalStorage(tokenValid);

            if (IsTokenExpired(token, tokenExpiration))
            {
                // Only localStorage is cleared here, so a session-only token stays in
                // sessionStorage and is found again, still expired, on the next lookup.
                await _js.RemoveItemLocalStorage(tokenKey);
                await _js.RemoveItemLocalStorage(tokenValid);

                _http.DefaultRequestHeaders.Authorization = null;

                NotifyAuthenticationStateChanged(Task.FromResult(notAuthenticate));
            }
            else
            {
                var authState = new AuthenticationState(new ClaimsPrincipal(new ClaimsIdentity(ParseClaimsFromJwt(token), "jwt")));

                // Convert.ToInt32 turns a missing claim's null into 0, so an absent claim reads as
                // id 0. Non-numeric text throws FormatException, which is rewrapped below.
                int UsuarioId = Convert.ToInt32(authState.User.FindFirst(c => c.Type == ClaimTypes.PrimarySid)?.Value);
                int GrupoUsuarioId = Convert.ToInt32(authState.User.FindFirst(c => c.Type == ClaimTypes.Sid)?.Value);
                string Email = authState.User.FindFirst(c => c.Type == ClaimTypes.NameIdentifier)?.Value;

                TimeSpan timeRemaining = Convert.ToDateTime(tokenExpiration) - DateTime.UtcNow;
                // Hours is the hours component, not the total: 1 day 3 hours remaining gives 3,
                // not 27.
                int hours = timeRemaining.Hours;

                return (UsuarioId, GrupoUsuarioId, Email, hours);
            }

            return (0, 0, null, 0);
        }
        catch (Exception ex)
        {
            // Callers receive a plain Exception that carries only the original message.
            throw new Exception(ex.Message);
        }
    }

    public async Task<bool> IsRoleUser(string role)
    {
        try
        {
            string token = await _js.GetFromLocalStorage(tokenKey) == null ? await _js.GetFromSessionStorage(tokenKey) : await _js.GetFromLocalStorage(tokenKey);

            // There is no expiry check here, so an expired token still answers by its roles.
            // IsInRole matches the ClaimTypes.Role claims built above, because that is
            // ClaimsIdentity's default role claim type.
            var authState = new AuthenticationState(new ClaimsPrincipal(new ClaimsIdentity(ParseClaimsFromJwt(token), "jwt")));

            return authState.User.IsInRole(role);
        }
        catch (Exception ex)
        {
            throw new Exception(ex.Message);
        }
    }

    public async Task<bool> keepLoggedIn()
    {
        try
        {
            // Returns true only for a token written with manterLogado, and does not check
            // expiration.
            var token = await _js.GetFromLocalStorage(tokenKey);
            if (token != null)
            {
                return true;
            }

            return false;
        }
        catch (Exception ex)
        {
            throw new Exception(ex.Message);
        }
    }
}
