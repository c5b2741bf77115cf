using Pelrifen.UI.Web.AppServices.Services;
using Microsoft.AspNetCore.Components;

namespace Pelrifen.UI.Web.Components;

public partial class NavBar
{
}
