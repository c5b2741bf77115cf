/*
 * Nav bar code-behind that takes a required boolean Notificacoes flag from its parent.
 */
using Pelrifen.UI.Web.AppServices.Services;
using Microsoft.AspNetCore.Components;

namespace Pelrifen.UI.Web.Components;

public partial class NavBarNotification
{
    [Parameter, EditorRequired]
    public bool Notificacoes { get; set; }

}
