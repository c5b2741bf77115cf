/*
 * Signs the user out when the route first loads and sends them to the login page.
 */
using Pelrifen.UI.Web.Providers;
using Microsoft.AspNetCore.Components;

namespace Pelrifen.UI.Web.Pages.Account
{
    [Route("/Account/Logout")]
    public class Logout : ComponentBase
    {
        [Inject] AuthorizeProvider _authProvider { get; set; }
        [Inject] NavigationManager _navigation { get; set; }

        protected override async Task OnInitializedAsync()
        {
            try
            {
                // Awaited first, so navigation happens only after sign-out completes; a thrown
                // error skips the navigation.
                await _authProvider.Logout();
                _navigation.NavigateTo("/Account/Login", false, false);
            }
            catch (Exception)
            {
                throw;
            }
        }
    }
}
