using Pelrifen.Domain.Dtos;

namespace Pelrifen.UI.Web.Providers;

/// <summary>
/// The auth operations available to pages, separate from the framework AuthenticationStateProvider.
/// </summary>
public interface IAuthorizeProvider
{
    Task Login(TokenOutputDTO tokenOutputDto, bool manterLogado);
    Task Logout();
    /// <summary>
    /// Returns (user id, user group id, email, hours left), with zeros and null when signed out.
    /// </summary>
    Task<(int, int, string, int)> GetAuthenticatedUser();
    Task<bool> IsRoleUser(string role);
    Task<string?> GetAuthenticationTokenAsync();
}
