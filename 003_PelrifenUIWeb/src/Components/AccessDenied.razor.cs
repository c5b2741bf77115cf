/*
 * Component code-behind holding an injected JavaScript runtime and a FullMessage parameter that
 * defaults to true.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using Syncfusion.Blazor.Buttons;

namespace Pelrifen.UI.Web.Components
{
    public partial class AccessDenied
    {
        [Inject] private IJSRuntime _js { get; set; }

        [Parameter]
        public bool FullMessage { get; set; } = true;
    }
}
