// Stand-in for Syncfusion.Blazor.Popups (not served here): the dialog as a box (over a backdrop
// when modal) shown while Visible, with @bind-Visible; the tooltip as a title on its content.
// Only what the UI uses.
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace Syncfusion.Blazor.Popups
{
    public enum DialogEffect { None, Fade, FadeZoom, FlipLeftDown, FlipLeftUp, FlipRightDown, FlipRightUp, FlipXDown, FlipXUp, FlipYLeft, FlipYRight, SlideBottom, SlideLeft, SlideRight, SlideTop, Zoom }

    public enum Position { TopLeft, TopCenter, TopRight, BottomLeft, BottomCenter, BottomRight, LeftTop, LeftCenter, LeftBottom, RightTop, RightCenter, RightBottom }

    public class BeforeOpenEventArgs { public bool Cancel { get; set; } }
    public class BeforeCloseEventArgs { public bool Cancel { get; set; } }

    /// <summary>A dialog: its content is always rendered (so references inside stay valid) and shown
    /// while Visible. The close icon sets Visible to false through VisibleChanged.</summary>
    public class SfDialog : SfBaseComponent
    {
        [Parameter] public RenderFragment? ChildContent { get; set; }
        [Parameter] public bool Visible { get; set; } = true;
        [Parameter] public EventCallback<bool> VisibleChanged { get; set; }
        [Parameter] public bool IsModal { get; set; }
        [Parameter] public bool ShowCloseIcon { get; set; }
        /// <summary>
        /// CloseOnEscape, AllowDragging, Target and MinHeight are ignored in this stub, so Escape
        /// does not close the dialog and it cannot be dragged, unlike the Syncfusion dialog when
        /// these are set.
        /// </summary>
        [Parameter] public bool CloseOnEscape { get; set; } = true;
        [Parameter] public bool AllowDragging { get; set; }
        [Parameter] public string? Width { get; set; }
        [Parameter] public string? Height { get; set; }
        [Parameter] public string? MinHeight { get; set; }
        [Parameter] public double ZIndex { get; set; }
        [Parameter] public string? Target { get; set; }
        [Parameter] public string? CssClass { get; set; }
        [Parameter] public string? Header { get; set; }
        [Parameter] public string? Content { get; set; }

        /// <summary>
        /// The full-screen argument is ignored here.
        /// </summary>
        public async Task ShowAsync(bool? isFullScreen = null) { Visible = true; await VisibleChanged.InvokeAsync(true); await Rerender(); }
        public async Task HideAsync() { Visible = false; await VisibleChanged.InvokeAsync(false); await Rerender(); }

        protected override void BuildRenderTree(RenderTreeBuilder b)
        {
            var z = ZIndex > 0 ? ZIndex.ToString(System.Globalization.CultureInfo.InvariantCulture) : "1050";
            b.OpenElement(0, "div");
            b.AddAttribute(1, "class", "e-dlg-container");
            b.AddAttribute(2, "style", Visible
                ? $"position:fixed;inset:0;z-index:{z};display:flex;align-items:center;justify-content:center;{(IsModal ? "background:rgba(0,0,0,.4);" : "pointer-events:none;")}"
                : "display:none");
            b.OpenElement(3, "div");
            b.AddMultipleAttributes(4, Attrs("e-dialog e-popup bg-white border rounded shadow p-2 " + CssClass));
            b.AddAttribute(5, "role", "dialog");
            b.AddAttribute(6, "style", $"background:#fff;pointer-events:auto;max-height:95vh;overflow-y:auto;overflow-x:hidden;width:{(string.IsNullOrEmpty(Width) ? "auto" : Width)};{(string.IsNullOrEmpty(Height) ? "" : $"height:{Height};")}");
            if (ShowCloseIcon || Header != null)
            {
                b.OpenElement(7, "div");
                b.AddAttribute(8, "class", "d-flex justify-content-between align-items-start");
                b.OpenElement(9, "div");
                b.AddAttribute(10, "class", "e-dlg-header fw-bold");
                b.AddContent(11, Header);
                b.CloseElement();
                if (ShowCloseIcon)
                {
                    b.OpenElement(12, "button");
                    b.AddAttribute(13, "type", "button");
                    b.AddAttribute(14, "class", "btn-close e-dlg-closeicon-btn");
                    b.AddAttribute(15, "aria-label", "Fechar");
                    b.AddAttribute(16, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, HideAsync));
                    b.CloseElement();
                }
                b.CloseElement();
            }
            if (Content != null) { b.OpenElement(17, "div"); b.AddAttribute(18, "class", "e-dlg-content"); b.AddContent(19, Content); b.CloseElement(); }
            b.AddContent(20, ChildContent);
            b.CloseElement();
            b.CloseElement();
        }
    }

    /// <summary>The dialog's header, content and footer, drawn in place inside the dialog.</summary>
    public class DialogTemplates : ComponentBase
    {
        [Parameter] public RenderFragment? Header { get; set; }
        [Parameter] public RenderFragment? Content { get; set; }
        [Parameter] public RenderFragment? FooterTemplate { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder b)
        {
            if (Header != null) { b.OpenElement(0, "div"); b.AddAttribute(1, "class", "e-dlg-header fw-bold mb-2"); b.AddContent(2, Header); b.CloseElement(); }
            if (Content != null) { b.OpenElement(3, "div"); b.AddAttribute(4, "class", "e-dlg-content"); b.AddContent(5, Content); b.CloseElement(); }
            if (FooterTemplate != null) { b.OpenElement(6, "div"); b.AddAttribute(7, "class", "e-footer-content mt-2 d-flex justify-content-end gap-1"); b.AddContent(8, FooterTemplate); b.CloseElement(); }
        }
    }

    /// <summary>Where the real dialog opens; this one is centred.</summary>
    public class DialogPositionData : ComponentBase
    {
        [Parameter] public string? X { get; set; }
        [Parameter] public string? Y { get; set; }
    }

    /// <summary>
    /// Animation settings are not applied in this stub; the dialog appears and disappears at once.
    /// </summary>
    public class DialogAnimationSettings : ComponentBase
    {
        [Parameter] public DialogEffect Effect { get; set; }
        [Parameter] public double Duration { get; set; }
        [Parameter] public double Delay { get; set; }
    }

    /// <summary>
    /// OnOpen and OnClose are never raised by this stub, so setting Cancel has no effect;
    /// Syncfusion calls them before the dialog opens and closes.
    /// </summary>
    public class DialogEvents : ComponentBase
    {
        [Parameter] public EventCallback<BeforeOpenEventArgs> OnOpen { get; set; }
        [Parameter] public EventCallback<BeforeCloseEventArgs> OnClose { get; set; }
    }

    /// <summary>A tooltip: its content wrapped in a span whose title is the tooltip text
    /// (a content template is shown on hover as a small box).</summary>
    public class SfTooltip : SfBaseComponent
    {
        [Parameter] public RenderFragment? ChildContent { get; set; }
        [Parameter] public RenderFragment? ContentTemplate { get; set; }
        [Parameter] public string? Content { get; set; }
        [Parameter] public Position Position { get; set; }
        [Parameter] public string? Target { get; set; }
        [Parameter] public string? Width { get; set; }
        [Parameter] public string? CssClass { get; set; }
        /// <summary>
        /// Position, Target and OpensOn are ignored, and a Content string appears only as the
        /// browser's native title rather than in the Syncfusion tooltip popup.
        /// </summary>
        [Parameter] public string? OpensOn { get; set; }

        private bool hover;

        protected override void BuildRenderTree(RenderTreeBuilder b)
        {
            b.OpenElement(0, "span");
            b.AddMultipleAttributes(1, Attrs("e-tooltip position-relative d-inline-block " + CssClass));
            if (!string.IsNullOrEmpty(Content)) b.AddAttribute(2, "title", Content);
            if (ContentTemplate != null)
            {
                b.AddAttribute(3, "onmouseenter", EventCallback.Factory.Create<MouseEventArgs>(this, () => hover = true));
                b.AddAttribute(4, "onmouseleave", EventCallback.Factory.Create<MouseEventArgs>(this, () => hover = false));
            }
            b.AddContent(5, ChildContent);
            if (hover && ContentTemplate != null)
            {
                b.OpenElement(6, "div");
                b.AddAttribute(7, "class", "e-tooltip-wrap position-absolute bg-dark text-white small p-1 rounded");
                b.AddAttribute(8, "style", $"z-index:2000;left:0;top:100%;{(string.IsNullOrEmpty(Width) ? "min-width:200px" : $"width:{Width}")}");
                b.AddContent(9, ContentTemplate);
                b.CloseElement();
            }
            b.CloseElement();
        }
    }
}
