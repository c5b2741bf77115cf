/*
 * Login takes a TokenOutputDTO and Logout takes nothing. GetAuthenticationTokenAsync returns a
 * plain string, not a Task, so it is read without awaiting.
 */
using Pelrifen.Domain.Dtos;

namespace Pelrifen.Sync.Providers;

public interface IAuthorizeProvider
{
    Task Login(TokenOutputDTO tokenOutputDto);

    Task Logout();

    string GetAuthenticationTokenAsync();
}
