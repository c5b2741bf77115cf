/*
 * Nav bar code-behind whose only member is an injected NavigationManager instance.
 */
using Pelrifen.UI.Web.AppServices.Services;
using Microsoft.AspNetCore.Components;

namespace Pelrifen.UI.Web.Components;

public partial class NavBarUsersAuth
{
    [Inject]
    private NavigationManager _navigation { get; set; }
}
