/*
 * Declares Login with a TokenDTO and Logout, both returning Task, and GetAuthenticationTokenAsync,
 * which returns a plain string.
 */
using Pelrifen.Domain.Dtos;
using System.Threading.Tasks;

namespace Sync.Providers
{
    public interface IAuthorizeProvider
    {
        Task Login(TokenDTO tokenOutputDto);
        Task Logout();
        string GetAuthenticationTokenAsync();
    }
}
