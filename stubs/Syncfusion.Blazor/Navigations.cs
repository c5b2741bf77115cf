// Stand-in for Syncfusion.Blazor.Navigations (not served here): the toolbar as a flex row of its
// items' templates (left, centre, then right-aligned), the menu as nested <ul> lists of links.
// Only what the UI uses.
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace Syncfusion.Blazor.Navigations
{
    public enum ItemAlign { Left, Center, Right }
    public enum ItemType { Button, Separator, Input }
    public enum Orientation { Horizontal, Vertical }
    public enum OverflowMode { Scrollable, Popup, MultiRow, Extended }

    public class SfToolbar : SfBaseComponent
    {
        [Parameter] public RenderFragment? ChildContent { get; set; }
        [Parameter] public string? Width { get; set; }
        [Parameter] public string? Height { get; set; }
        [Parameter] public string? CssClass { get; set; }
        /// <summary>
        /// OverflowMode and Height are not used in this stub, so items simply wrap onto further
        /// rows, whereas the Syncfusion toolbar keeps one row and scrolls or moves extra items into
        /// a popup depending on the mode.
        /// </summary>
        [Parameter] public OverflowMode OverflowMode { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder b)
        {
            b.OpenElement(0, "div");
            b.AddMultipleAttributes(1, Attrs("e-toolbar d-flex flex-wrap align-items-center gap-1 p-1 border-bottom " + CssClass));
            if (!string.IsNullOrEmpty(Width)) b.AddAttribute(2, "style", $"width:{Width}");
            b.AddContent(3, ChildContent);
            // pushes the right-aligned items (flex order 3) to the end
            b.OpenElement(4, "div");
            b.AddAttribute(5, "style", "order:2;flex-grow:1");
            b.CloseElement();
            b.CloseElement();
        }
    }

    public class ToolbarItems : ComponentBase
    {
        [Parameter] public RenderFragment? ChildContent { get; set; }
        protected override void BuildRenderTree(RenderTreeBuilder b) => b.AddContent(0, ChildContent);
    }

    /// <summary>One toolbar item: its template (or a button with its text and icon).</summary>
    public class ToolbarItem : ComponentBase
    {
        [Parameter(CaptureUnmatchedValues = true)] public Dictionary<string, object>? HtmlAttributes { get; set; }
        [Parameter] public string? Id { get; set; }
        [Parameter] public string? Text { get; set; }
        [Parameter] public string? TooltipText { get; set; }
        [Parameter] public string? PrefixIcon { get; set; }
        [Parameter] public string? CssClass { get; set; }
        [Parameter] public ItemAlign Align { get; set; }
        [Parameter] public ItemType Type { get; set; }
        [Parameter] public RenderFragment? Template { get; set; }
        [Parameter] public bool Visible { get; set; } = true;
        [Parameter] public bool Disabled { get; set; }
        [Parameter] public string? Width { get; set; }
        [Parameter] public EventCallback<ClickEventArgs> OnClick { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder b)
        {
            if (!Visible) return;
            b.OpenElement(0, "div");
            b.AddAttribute(1, "class", "e-toolbar-item " + CssClass + (Disabled ? " e-overlay opacity-50 pe-none" : ""));
            b.AddAttribute(2, "title", TooltipText);
            b.AddAttribute(3, "style", $"order:{(Align == ItemAlign.Right ? 3 : Align == ItemAlign.Center ? 1 : 0)}");
            if (Type == ItemType.Separator) { b.OpenElement(4, "span"); b.AddAttribute(5, "class", "vr mx-1"); b.CloseElement(); }
            else if (Template != null) b.AddContent(6, Template);
            else if (Text != null || PrefixIcon != null)
            {
                b.OpenElement(7, "button");
                b.AddAttribute(8, "type", "button");
                b.AddAttribute(9, "class", "e-tbar-btn btn btn-sm");
                b.AddAttribute(10, "disabled", Disabled);
                b.AddAttribute(11, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => OnClick.InvokeAsync(new ClickEventArgs { Item = this })));
                if (PrefixIcon != null) { b.OpenElement(12, "span"); b.AddAttribute(13, "class", PrefixIcon); b.CloseElement(); }
                b.AddContent(14, Text);
                b.CloseElement();
            }
            b.CloseElement();
        }
    }

    public class ClickEventArgs
    {
        public ToolbarItem Item { get; set; }
        /// <summary>
        /// Cancel is never read by this stub.
        /// </summary>
        public bool Cancel { get; set; }
    }

    public class MenuEventArgs<TValue>
    {
        public TValue Item { get; set; }
        public string Name { get; set; }
    }

    /// <summary>A menu: nested lists of links (its MenuItems/MenuItem tags).</summary>
    public class SfMenu<TValue> : SfBaseComponent
    {
        [Parameter] public RenderFragment? ChildContent { get; set; }
        [Parameter] public List<TValue>? Items { get; set; }
        [Parameter] public string? CssClass { get; set; }
        /// <summary>
        /// EnableScrolling, ShowItemOnClick and HamburgerMode are ignored, and Items is never
        /// rendered: only the MenuItems/MenuItem tags build the menu, while Syncfusion can also
        /// build it from the Items list.
        /// </summary>
        [Parameter] public bool EnableScrolling { get; set; }
        [Parameter] public Orientation Orientation { get; set; }
        [Parameter] public bool ShowItemOnClick { get; set; }
        [Parameter] public bool HamburgerMode { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder b)
        {
            b.OpenElement(0, "nav");
            b.AddMultipleAttributes(1, Attrs("e-menu-wrapper " + (Orientation == Orientation.Vertical ? "e-vertical " : "e-horizontal ") + CssClass));
            b.AddContent(2, ChildContent);
            b.CloseElement();
        }
    }

    public class MenuItems : ComponentBase
    {
        [CascadingParameter] private MenuItem? Parent { get; set; }
        [Parameter] public RenderFragment? ChildContent { get; set; }
        protected override void BuildRenderTree(RenderTreeBuilder b)
        {
            b.OpenElement(0, "ul");
            // the top level is a row; a submenu is a column under its item
            b.AddAttribute(1, "class", Parent is null ? "e-menu list-unstyled d-flex flex-wrap gap-3 mb-0" : "e-ul list-unstyled ps-3 mb-0");
            b.AddContent(2, ChildContent);
            b.CloseElement();
        }
    }

    /// <summary>A menu item: a link (or its text); an item with sub-items opens them on click.</summary>
    public class MenuItem : ComponentBase
    {
        [Parameter] public RenderFragment? ChildContent { get; set; }
        [Parameter] public string? Id { get; set; }
        [Parameter] public string? Text { get; set; }
        [Parameter] public string? IconCss { get; set; }
        [Parameter] public string? Url { get; set; }
        [Parameter] public bool Disabled { get; set; }
        /// <summary>
        /// Separator, Items and HtmlAttributes are accepted but not rendered here.
        /// </summary>
        [Parameter] public bool Separator { get; set; }
        [Parameter] public List<MenuItem>? Items { get; set; }
        [Parameter] public object? HtmlAttributes { get; set; }

        private bool open;

        protected override void BuildRenderTree(RenderTreeBuilder b)
        {
            b.OpenElement(0, "li");
            b.AddAttribute(1, "class", "e-menu-item" + (open ? " e-selected" : ""));
            var hasSub = ChildContent != null;
            b.OpenElement(2, string.IsNullOrEmpty(Url) ? "span" : "a");
            if (!string.IsNullOrEmpty(Url)) b.AddAttribute(3, "href", Url);
            b.AddAttribute(4, "class", "e-menu-text d-inline-flex align-items-center gap-1" + (Disabled ? " disabled" : "") + (hasSub ? " e-menu-caret" : ""));
            if (hasSub)
            {
                b.AddAttribute(5, "role", "button");
                // Sub-items open only on click in this stub, whereas Syncfusion opens them on
                // hover unless ShowItemOnClick is set.
                b.AddAttribute(6, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => open = !open));
            }
            if (!string.IsNullOrEmpty(IconCss)) { b.OpenElement(7, "span"); b.AddAttribute(8, "class", "e-menu-icon " + IconCss); b.CloseElement(); }
            b.AddContent(9, Text);
            b.CloseElement();
            if (hasSub && open)
            {
                b.OpenComponent<CascadingValue<MenuItem>>(10);
                b.AddComponentParameter(11, "Value", this);
                b.AddComponentParameter(12, "IsFixed", true);
                b.AddComponentParameter(13, "ChildContent", ChildContent);
                b.CloseComponent();
            }
            b.CloseElement();
        }
    }
}
