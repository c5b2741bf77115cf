// Stand-in for Syncfusion.Blazor.Buttons and Syncfusion.Blazor.SplitButtons (not served here):
// buttons, check boxes, switches and radio buttons as their HTML elements, bound to Checked/Value;
// the drop-down button as a button that opens a list of links. Only what the UI uses.
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using System.Linq.Expressions;

namespace Syncfusion.Blazor.Buttons
{
    /// <summary>Where a label sits; also the position of a chart's data label (one enum for both, as the
    /// pages name it unqualified with both namespaces imported).</summary>
    public enum LabelPosition { After, Before, Top, Bottom, Middle, Auto, Outer }

    public enum IconPosition { Left, Right, Top, Bottom }

    public class ChangeEventArgs<TChecked>
    {
        public TChecked Checked { get; set; }
        public object Event { get; set; }
        public string Value { get; set; }
    }

    public class ClickEventArgs
    {
        public string Name { get; set; }
    }

    public class SfButton : SfBaseComponent
    {
        [Parameter] public RenderFragment? ChildContent { get; set; }
        [Parameter] public string? Content { get; set; }
        [Parameter] public string? CssClass { get; set; }
        [Parameter] public string? IconCss { get; set; }
        /// <summary>
        /// IconPosition is accepted but ignored here: the icon span always comes before the text,
        /// whereas Syncfusion puts the icon after the text for Right.
        /// </summary>
        [Parameter] public IconPosition IconPosition { get; set; }
        [Parameter] public bool Disabled { get; set; }
        [Parameter] public bool IsPrimary { get; set; }
        /// <summary>
        /// IsToggle does nothing here. Syncfusion's toggle button switches an active look on each
        /// click, but this one keeps no such state.
        /// </summary>
        [Parameter] public bool IsToggle { get; set; }
        [Parameter] public EventCallback<MouseEventArgs> OnClick { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder b)
        {
            b.OpenElement(0, "button");
            b.AddAttribute(1, "type", "button");
            b.AddMultipleAttributes(2, Attrs("e-btn btn " + (IsPrimary ? "btn-primary e-primary " : "") + CssClass));
            b.AddAttribute(3, "disabled", Disabled);
            if (OnClick.HasDelegate) b.AddAttribute(4, "onclick", OnClick);
            if (!string.IsNullOrEmpty(IconCss)) { b.OpenElement(5, "span"); b.AddAttribute(6, "class", "e-btn-icon " + IconCss); b.CloseElement(); }
            b.AddContent(7, Content);
            b.AddContent(8, ChildContent);
            b.CloseElement();
        }
    }

    /// <summary>A button that shows progress; here a plain button.</summary>
    public class SfProgressButton : SfButton
    {
        /// <summary>
        /// Duration and EnableProgress are ignored, so no spinner or progress bar is shown.
        /// Syncfusion's progress button animates its progress over Duration.
        /// </summary>
        [Parameter] public double Duration { get; set; }
        [Parameter] public bool EnableProgress { get; set; }
    }

    /// <summary>Floating action button; here a plain button.</summary>
    public class SfFab : SfButton
    {
        /// <summary>
        /// Target and Position are ignored, so the button stays in the page flow. Syncfusion floats
        /// it at the given spot inside the Target element.
        /// </summary>
        [Parameter] public string? Target { get; set; }
        [Parameter] public FabPosition Position { get; set; }
    }

    public enum FabPosition { TopLeft, TopCenter, TopRight, MiddleLeft, MiddleCenter, MiddleRight, BottomLeft, BottomCenter, BottomRight }

    /// <summary>Base of the check box, switch and radio button: an &lt;input&gt; bound to Checked.</summary>
    public abstract class SfCheckedBase<TChecked> : SfBaseComponent
    {
        [CascadingParameter] private EditContext? EditContext { get; set; }
        [Parameter] public TChecked Checked { get; set; }
        [Parameter] public EventCallback<TChecked> CheckedChanged { get; set; }
        [Parameter] public Expression<Func<TChecked>>? CheckedExpression { get; set; }
        /// <summary>Raised after a change, with the new state as a bool.</summary>
        [Parameter] public EventCallback<ChangeEventArgs<bool>> ValueChange { get; set; }
        [Parameter] public string? Label { get; set; }
        [Parameter] public LabelPosition LabelPosition { get; set; }
        [Parameter] public bool Disabled { get; set; }
        [Parameter] public bool Enabled { get; set; } = true;
        [Parameter] public string? CssClass { get; set; }
        [Parameter] public string? Name { get; set; }

        protected abstract string InputType { get; }
        protected virtual bool IsChecked => Checked is true;
        protected virtual TChecked NewValue(bool isChecked) => (TChecked)(object)isChecked;

        protected virtual async Task OnChangedAsync(bool isChecked)
        {
            var v = NewValue(isChecked);
            Checked = v;
            await CheckedChanged.InvokeAsync(v);
            await AfterChangeAsync(v);
            if (EditContext != null && CheckedExpression != null) EditContext.NotifyFieldChanged(FieldIdentifier.Create(CheckedExpression));
            await ValueChange.InvokeAsync(new ChangeEventArgs<bool> { Checked = isChecked, Value = v?.ToString() ?? "" });
        }

        protected virtual Task AfterChangeAsync(TChecked v) => Task.CompletedTask;

        protected override void BuildRenderTree(RenderTreeBuilder b)
        {
            b.OpenElement(0, "label");
            b.AddMultipleAttributes(1, Attrs("form-check " + (InputType == "checkbox" && this is SfSwitch<TChecked> ? "form-switch " : "") + CssClass));
            if (LabelPosition == LabelPosition.Before) b.AddContent(2, Label);
            b.OpenElement(3, "input");
            b.AddAttribute(4, "type", InputType);
            b.AddAttribute(5, "class", "form-check-input");
            if (!string.IsNullOrEmpty(Name)) b.AddAttribute(6, "name", Name);
            b.AddAttribute(7, "checked", IsChecked);
            b.AddAttribute(8, "disabled", Disabled || !Enabled);
            b.AddAttribute(9, "onchange", EventCallback.Factory.Create<Microsoft.AspNetCore.Components.ChangeEventArgs>(this, e => OnChangedAsync(e.Value is bool x ? x : string.Equals(e.Value?.ToString(), "true", StringComparison.OrdinalIgnoreCase) || e.Value?.ToString() == "on")));
            b.CloseElement();
            // OnLabel and OffLabel are written here as plain text after the input. Syncfusion
            // draws them inside the switch track.
            if (this is SfSwitch<TChecked> sw && (sw.OnLabel != null || sw.OffLabel != null)) b.AddContent(10, IsChecked ? sw.OnLabel : sw.OffLabel);
            if (LabelPosition != LabelPosition.Before) b.AddContent(11, Label);
            b.CloseElement();
        }
    }

    public class SfCheckBox<TChecked> : SfCheckedBase<TChecked>
    {
        /// <summary>Same as Checked (some pages bind Value).</summary>
        [Parameter] public TChecked Value { get; set; }
        [Parameter] public EventCallback<TChecked> ValueChanged { get; set; }
        [Parameter] public Expression<Func<TChecked>>? ValueExpression { get; set; }
        /// <summary>
        /// EnableTriState is ignored: the box is only ever checked or unchecked. In Syncfusion, a
        /// null value shows the indeterminate state.
        /// </summary>
        [Parameter] public bool EnableTriState { get; set; }

        protected override string InputType => "checkbox";
        protected override bool IsChecked => Checked is true || (ValueChanged.HasDelegate && Value is true);
        protected override Task AfterChangeAsync(TChecked v) { Value = v; return ValueChanged.InvokeAsync(v); }
    }

    public class SfSwitch<TChecked> : SfCheckedBase<TChecked>
    {
        [Parameter] public string? OnLabel { get; set; }
        [Parameter] public string? OffLabel { get; set; }
        protected override string InputType => "checkbox";
    }

    /// <summary>A radio button: checked while Checked equals Value; choosing it sets Checked to Value.</summary>
    public class SfRadioButton<TChecked> : SfCheckedBase<TChecked>
    {
        [Parameter] public string? Value { get; set; }
        protected override string InputType => "radio";
        protected override bool IsChecked => Checked is not null && Checked.ToString() == Value;
        protected override TChecked NewValue(bool isChecked) => (TChecked)SfData.ConvertTo(Value, typeof(TChecked))!;
    }
}

namespace Syncfusion.Blazor.SplitButtons
{


    public class MenuEventArgs
    {
        public DropDownMenuItem Item { get; set; }
        public string Name { get; set; }
    }

    /// <summary>A button with a list of items: a &lt;details&gt; element.</summary>
    public class SfDropDownButton : SfBaseComponent
    {
        [Parameter] public RenderFragment? ChildContent { get; set; }
        [Parameter] public string? Content { get; set; }
        [Parameter] public string? CssClass { get; set; }
        [Parameter] public string? IconCss { get; set; }
        [Parameter] public bool Disabled { get; set; }
        [Parameter] public List<DropDownMenuItem>? Items { get; set; }

        internal readonly List<DropDownMenuItem> Registered = new();
        internal DropDownButtonEvents? Events { get; set; }
        private bool open;

        internal void Changed() => _ = Rerender();

        protected override void BuildRenderTree(RenderTreeBuilder b)
        {
            b.OpenComponent<CascadingValue<SfDropDownButton>>(0);
            b.AddComponentParameter(1, "Value", this);
            b.AddComponentParameter(2, "IsFixed", true);
            b.AddComponentParameter(3, "ChildContent", ChildContent);
            b.CloseComponent();

            b.OpenElement(10, "div");
            b.AddMultipleAttributes(11, Attrs("e-dropdown-btn dropdown d-inline-block " + CssClass));
            b.OpenElement(12, "button");
            b.AddAttribute(13, "type", "button");
            b.AddAttribute(14, "class", "btn e-btn dropdown-toggle");
            b.AddAttribute(15, "disabled", Disabled);
            // Only this button opens and closes the list, so a click elsewhere leaves it open.
            // Syncfusion closes its popup on an outside click.
            b.AddAttribute(16, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => open = !open));
            if (!string.IsNullOrEmpty(IconCss)) { b.OpenElement(17, "span"); b.AddAttribute(18, "class", IconCss); b.CloseElement(); }
            b.AddContent(19, Content);
            b.CloseElement();
            if (open)
            {
                b.OpenElement(20, "ul");
                b.AddAttribute(21, "class", "dropdown-menu show");
                foreach (var item in (Items ?? new()).Concat(Registered))
                {
                    b.OpenElement(22, "li");
                    b.OpenElement(23, "a");
                    b.AddAttribute(24, "class", "dropdown-item");
                    b.AddAttribute(25, "href", string.IsNullOrEmpty(item.Url) ? "javascript:void(0)" : item.Url);
                    b.AddAttribute(26, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => SelectAsync(item)));
                    if (!string.IsNullOrEmpty(item.IconCss)) { b.OpenElement(27, "span"); b.AddAttribute(28, "class", item.IconCss + " me-1"); b.CloseElement(); }
                    b.AddContent(29, item.Text);
                    b.CloseElement();
                    b.CloseElement();
                }
                b.CloseElement();
            }
            b.CloseElement();
        }

        private async Task SelectAsync(DropDownMenuItem item)
        {
            open = false;
            if (Events?.ItemSelected.HasDelegate == true) await Events.ItemSelected.InvokeAsync(new MenuEventArgs { Item = item, Name = "select" });
        }
    }

    public class DropDownButtonEvents : ComponentBase
    {
        [CascadingParameter] private SfDropDownButton? Button { get; set; }
        [Parameter] public EventCallback<MenuEventArgs> ItemSelected { get; set; }
        protected override void OnParametersSet() { if (Button != null) Button.Events = this; }
    }

    public class DropDownMenuItems : ComponentBase
    {
        [Parameter] public RenderFragment? ChildContent { get; set; }
        protected override void BuildRenderTree(RenderTreeBuilder b) => b.AddContent(0, ChildContent);
    }

    public class DropDownMenuItem : ComponentBase, IDisposable
    {
        [CascadingParameter] private SfDropDownButton? Button { get; set; }
        [Parameter] public string? Text { get; set; }
        [Parameter] public string? IconCss { get; set; }
        [Parameter] public string? Url { get; set; }
        [Parameter] public string? Id { get; set; }
        /// <summary>
        /// Disabled and Separator are ignored: a disabled item still renders as a clickable link,
        /// and a separator renders as an empty one. Syncfusion greys out the first and draws a
        /// divider line for the second.
        /// </summary>
        [Parameter] public bool Disabled { get; set; }
        [Parameter] public bool Separator { get; set; }

        protected override void OnInitialized() { if (Button != null) { Button.Registered.Add(this); Button.Changed(); } }
        public void Dispose() => Button?.Registered.Remove(this);
    }
}
