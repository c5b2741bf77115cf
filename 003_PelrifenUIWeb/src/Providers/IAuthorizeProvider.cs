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
    /// Returns (company id, user id, personal id, hours left), with zeros and null when signed out.
    /// </summary>
    Task<(int EmpresaId, int UserId, string PersonalId, int Validade)> GetAuthenticatedUser();
    Task<bool> IsRoleUser(string role);
    Task<string?> GetAuthenticationTokenAsync();
}
