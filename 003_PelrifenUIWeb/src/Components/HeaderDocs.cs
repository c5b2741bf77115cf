/*
 * Renders a header row with the title in a wide column and an Ajuda link in a narrow,
 * right-aligned column. Clicking the link uses JavaScript interop to call window.open on a
 * documentation page, passing Parameter as the query value.
 */
using System;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;

namespace Pelrifen.UI.Web.Components
{
    public class HeaderDocs : ComponentBase
    {
        [Parameter, EditorRequired]
        public string Title { get; set; }

        [Parameter, EditorRequired]
        public string Parameter { get; set; }

        /// <summary>
        /// Injected by the framework before the component renders, and used only by the link's
        /// click handler.
        /// </summary>
        [Inject]
        private IJSRuntime _js { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "row");

            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "col-10 align-content-center");
            builder.AddContent(4, Title);
            builder.CloseElement();

            builder.OpenElement(5, "div");
            builder.AddAttribute(6, "class", "col-2 d-flex flex-row-reverse");
            builder.OpenElement(7, "a");
            builder.AddAttribute(8, "class", "link-primary");
            builder.AddAttribute(9, "style", "cursor:pointer;");
            builder.AddAttribute(10, "onclick", EventCallback.Factory.Create(this, (Action)(() =>
            {
                // The call is not awaited, so the click handler returns at once. Parameter is read
                // when the link is clicked rather than when it is rendered, so the latest value
                // set by the parent is used.
                _ = _js.InvokeVoidAsync("window.open", $"https://docs.example/?docs={Parameter}");
            })));
            builder.AddContent(11, "Ajuda");
            builder.CloseElement();
            builder.CloseElement();

            builder.CloseElement();
        }
    }
}
