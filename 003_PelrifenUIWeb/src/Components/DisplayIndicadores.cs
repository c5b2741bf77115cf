/*
 * Renders an icon followed by a secondary badge whose text is StartSymbol, Value and EndSymbol in
 * that order.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace Pelrifen.UI.Web.Components
{
    public class DisplayIndicadores : ComponentBase
    {
        [Parameter]
        public string Value { get; set; }
        [Parameter]
        public string StartSymbol { get; set; }
        [Parameter]
        public string EndSymbol { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.AddMarkupContent(0, "<i class=\"i-realtime-indicador\"></i>");
            builder.OpenElement(1, "span");
            builder.AddAttribute(2, "class", "badge bg-secondary");
            // The three parts are separate text frames with nothing between them, so Value "42"
            // with symbols "R$" and "%" shows as R$42%.
            builder.AddContent(3, StartSymbol);
            builder.AddContent(4, Value);
            builder.AddContent(5, EndSymbol);
            builder.CloseElement();
        }
    }
}
