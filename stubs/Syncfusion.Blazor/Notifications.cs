// Stand-in for Syncfusion.Blazor.Notifications (not served here): SfToast.ShowAsync shows the
// message (title and HTML content) in a fixed box at a corner until its timeout. Only what the UI uses.
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace Syncfusion.Blazor.Notifications
{
    public enum ProgressDirection { RTL, LTR }

    public class ToastModel
    {
        public string Title { get; set; }
        public string Content { get; set; }
        public string CssClass { get; set; }
        public string Icon { get; set; }
        public string Width { get; set; }
        public string Height { get; set; }
        public bool ShowCloseButton { get; set; }
        /// <summary>
        /// ShowProgressBar, ProgressDirection and Height are not used by this stub.
        /// </summary>
        public bool ShowProgressBar { get; set; }
        public ProgressDirection ProgressDirection { get; set; }
        public int Timeout { get; set; } = 5000;
    }

    public class SfToast : SfBaseComponent
    {
        [Parameter] public RenderFragment? ChildContent { get; set; }
        [Parameter] public string? Title { get; set; }
        [Parameter] public string? Content { get; set; }
        [Parameter] public string? CssClass { get; set; }
        [Parameter] public int Timeout { get; set; } = 5000;
        [Parameter] public string? Width { get; set; }
        /// <summary>
        /// ShowCloseButton is ignored here, both on the component and on ToastModel: every toast
        /// gets a close button, while Syncfusion shows one only when this is true.
        /// </summary>
        [Parameter] public bool ShowCloseButton { get; set; }
        [Parameter] public bool NewestOnTop { get; set; } = true;

        internal ToastPosition? Position { get; set; }
        private readonly List<ToastModel> shown = new();

        public async Task ShowAsync(ToastModel? model = null)
        {
            var m = model ?? new ToastModel { Title = Title, Content = Content, CssClass = CssClass, Timeout = Timeout, Width = Width, ShowCloseButton = ShowCloseButton };
            if (NewestOnTop) shown.Insert(0, m); else shown.Add(m);
            await Rerender();
            if (m.Timeout > 0)
                _ = Task.Delay(m.Timeout).ContinueWith(_ => InvokeAsync(() => { shown.Remove(m); StateHasChanged(); }));
        }

        public Task HideAsync(object? element = null) { if (shown.Count > 0) shown.RemoveAt(shown.Count - 1); return Rerender(); }

        protected override void BuildRenderTree(RenderTreeBuilder b)
        {
            b.OpenComponent<CascadingValue<SfToast>>(0);
            b.AddComponentParameter(1, "Value", this);
            b.AddComponentParameter(2, "IsFixed", true);
            b.AddComponentParameter(3, "ChildContent", ChildContent);
            b.CloseComponent();

            var x = (Position?.X ?? "Right").ToLowerInvariant();
            var y = (Position?.Y ?? "Top").ToLowerInvariant();
            b.OpenElement(10, "div");
            b.AddMultipleAttributes(11, Attrs("e-toast-container"));
            b.AddAttribute(12, "style", $"position:fixed;{(y == "bottom" ? "bottom" : "top")}:10px;{(x == "left" ? "left:10px" : x == "center" ? "left:50%;transform:translateX(-50%)" : "right:10px")};z-index:1000000;display:flex;flex-direction:column;gap:6px");
            foreach (var t in shown)
            {
                var toast = t;
                b.OpenElement(13, "div");
                b.SetKey(toast);
                b.AddAttribute(14, "class", "e-toast border rounded shadow-sm bg-white p-2 " + toast.CssClass);
                b.AddAttribute(15, "role", "alert");
                b.AddAttribute(16, "style", $"background:#fff;width:{(string.IsNullOrEmpty(toast.Width) ? "300px" : toast.Width)}");
                b.OpenElement(17, "div");
                b.AddAttribute(18, "class", "d-flex justify-content-between align-items-start gap-2");
                b.OpenElement(19, "div");
                b.AddAttribute(20, "class", "e-toast-title fw-bold");
                if (!string.IsNullOrEmpty(toast.Icon)) { b.OpenElement(21, "span"); b.AddAttribute(22, "class", "e-toast-icon me-1 " + toast.Icon); b.CloseElement(); }
                b.AddContent(23, toast.Title);
                b.CloseElement();
                b.OpenElement(24, "button");
                b.AddAttribute(25, "type", "button");
                b.AddAttribute(26, "class", "btn-close btn-sm e-toast-close-icon");
                b.AddAttribute(27, "aria-label", "Fechar");
                b.AddAttribute(28, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => shown.Remove(toast)));
                b.CloseElement();
                b.CloseElement();
                b.OpenElement(29, "div");
                b.AddAttribute(30, "class", "e-toast-content small");
                b.AddContent(31, new MarkupString(toast.Content ?? ""));
                b.CloseElement();
                b.CloseElement();
            }
            b.CloseElement();
        }
    }

    /// <summary>The corner where toasts appear ("Left"/"Center"/"Right", "Top"/"Bottom").</summary>
    public class ToastPosition : ComponentBase
    {
        [CascadingParameter] private SfToast? Toast { get; set; }
        [Parameter] public string? X { get; set; }
        [Parameter] public string? Y { get; set; }
        protected override void OnParametersSet() { if (Toast != null) Toast.Position = this; }
    }
}
