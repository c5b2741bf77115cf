// Stand-in for Syncfusion.Blazor.Inputs (not served here): text, numeric and masked text boxes as
// HTML inputs bound to Value/ValueChanged (so @bind-Value works), and the uploader as an
// <InputFile> that raises the page's upload events with the file. Only what the UI uses.
using System.Globalization;
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;

namespace Syncfusion.Blazor.Inputs
{
    /// <summary>
    /// Renders text, masked and numeric inputs as plain HTML inputs whose change event passes the
    /// typed value through SetValueAsync to ValueChanged and the form's EditContext. The uploader
    /// is an InputFile that filters the chosen files and hands them to the UploaderEvents child,
    /// which registers itself through a cascading value.
    /// </summary>
    public enum FloatLabelType { Never, Always, Auto }
    public enum InputType { Text, Password, Email, Number, Tel, Url, Search }
    public enum AutoComplete { On, Off }

    public class NumericTextBoxModel<TValue>
    {
        public bool ShowClearButton { get; set; }
        public bool ShowSpinButton { get; set; } = true;
        public TValue Min { get; set; }
        public TValue Max { get; set; }
        public string Format { get; set; }
        public int? Decimals { get; set; }
        public bool ValidateDecimalOnType { get; set; }
    }

    /// <summary>Base of the value inputs: Value/ValueChanged/ValueExpression, placeholder as label.</summary>
    public abstract class SfInputBase<TValue> : SfBaseComponent
    {
        [CascadingParameter] private EditContext? EditContext { get; set; }
        [Parameter] public TValue Value { get; set; }
        [Parameter] public EventCallback<TValue> ValueChanged { get; set; }
        [Parameter] public Expression<Func<TValue>>? ValueExpression { get; set; }
        [Parameter] public string? Placeholder { get; set; }
        [Parameter] public FloatLabelType FloatLabelType { get; set; }
        [Parameter] public bool Readonly { get; set; }
        [Parameter] public bool Enabled { get; set; } = true;
        [Parameter] public bool Disabled { get; set; }
        [Parameter] public string? Width { get; set; }
        [Parameter] public string? CssClass { get; set; }
        [Parameter] public bool ShowClearButton { get; set; }
        [Parameter] public RenderFragment? ChildContent { get; set; }

        /// <summary>Sets the value and tells the page and the form.</summary>
        protected async Task SetValueAsync(TValue value)
        {
            Value = value;
            await ValueChanged.InvokeAsync(value);
            if (EditContext != null && ValueExpression != null) EditContext.NotifyFieldChanged(FieldIdentifier.Create(ValueExpression));
            await OnValueSetAsync(value);
        }

        protected virtual Task OnValueSetAsync(TValue value) => Task.CompletedTask;

        /// <summary>A wrapper with the placeholder shown as a label above, then the input itself.</summary>
        protected void Wrap(RenderTreeBuilder b, RenderFragment input)
        {
            b.OpenElement(0, "div");
            b.AddMultipleAttributes(1, Attrs("e-input-group e-control-wrapper mb-1 " + CssClass));
            if (!string.IsNullOrEmpty(Width)) b.AddAttribute(2, "style", $"width:{Width}");
            if (FloatLabelType != FloatLabelType.Never && !string.IsNullOrEmpty(Placeholder))
            {
                b.OpenElement(3, "label");
                b.AddAttribute(4, "class", "e-float-text form-label small mb-0");
                b.AddContent(5, Placeholder);
                b.CloseElement();
            }
            b.AddContent(6, input);
            b.CloseElement();
        }

        protected void CommonInputAttributes(RenderTreeBuilder b, int seq)
        {
            b.AddAttribute(seq, "class", "e-input form-control form-control-sm");
            b.AddAttribute(seq + 1, "readonly", Readonly);
            b.AddAttribute(seq + 2, "disabled", !Enabled || Disabled);
            if (FloatLabelType == FloatLabelType.Never || string.IsNullOrEmpty(Placeholder)) b.AddAttribute(seq + 3, "placeholder", Placeholder);
        }
    }

    public class SfTextBox : SfInputBase<string>
    {
        [Parameter] public InputType Type { get; set; }
        [Parameter] public bool Multiline { get; set; }
        [Parameter] public AutoComplete Autocomplete { get; set; }
        /// <summary>
        /// Input is never raised in this stub, and Value updates only on the change event, whereas
        /// Syncfusion's SfTextBox raises Input on each keystroke.
        /// </summary>
        [Parameter] public EventCallback<InputEventArgs> Input { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder b) => Wrap(b, ib =>
        {
            ib.OpenElement(0, Multiline ? "textarea" : "input");
            if (!Multiline) ib.AddAttribute(1, "type", Type.ToString().ToLowerInvariant());
            CommonInputAttributes(ib, 2);
            ib.AddAttribute(6, "autocomplete", Autocomplete == AutoComplete.Off ? "off" : "on");
            ib.AddAttribute(7, "value", Value);
            ib.AddAttribute(8, "onchange", EventCallback.Factory.Create<Microsoft.AspNetCore.Components.ChangeEventArgs>(this, e => SetValueAsync(e.Value?.ToString() ?? "")));
            ib.CloseElement();
        });
    }

    public class InputEventArgs
    {
        public string Value { get; set; }
        public string PreviousValue { get; set; }
    }

    public class SfMaskedTextBox : SfInputBase<string>
    {
        [Parameter] public string? Mask { get; set; }
        [Parameter] public char PromptChar { get; set; } = '_';

        protected override void BuildRenderTree(RenderTreeBuilder b) => Wrap(b, ib =>
        {
            ib.OpenElement(0, "input");
            ib.AddAttribute(1, "type", "text");
            CommonInputAttributes(ib, 2);
            // The mask is only shown as a tooltip and is not enforced, unlike Syncfusion's
            // SfMaskedTextBox, which restricts typing to the mask.
            ib.AddAttribute(6, "title", Mask);
            ib.AddAttribute(7, "value", Value);
            ib.AddAttribute(8, "onchange", EventCallback.Factory.Create<Microsoft.AspNetCore.Components.ChangeEventArgs>(this, e => SetValueAsync(e.Value?.ToString() ?? "")));
            ib.CloseElement();
        });
    }

    /// <summary>A number input; the typed text is converted to TValue (empty gives null for nullable types).</summary>
    public class SfNumericTextBox<TValue> : SfInputBase<TValue>
    {
        [Parameter] public string? Format { get; set; }
        [Parameter] public TValue Min { get; set; }
        [Parameter] public TValue Max { get; set; }
        [Parameter] public TValue Step { get; set; }
        [Parameter] public int? Decimals { get; set; }
        /// <summary>
        /// StrictMode, Format and Decimals are ignored here, so a typed value outside Min and Max
        /// is kept as typed, unlike Syncfusion, where strict mode restricts the value to that range
        /// and Format sets how it is displayed.
        /// </summary>
        [Parameter] public bool StrictMode { get; set; } = true;
        [Parameter] public bool ShowSpinButton { get; set; } = true;
        [Parameter] public bool ValidateDecimalOnType { get; set; }
        [Parameter] public string? Type { get; set; }

        private static string? Invariant(object? v) => v is IFormattable f ? f.ToString(null, CultureInfo.InvariantCulture) : v?.ToString();

        protected override void BuildRenderTree(RenderTreeBuilder b) => Wrap(b, ib =>
        {
            ib.OpenElement(0, "input");
            ib.AddAttribute(1, "type", "number");
            CommonInputAttributes(ib, 2);
            // A Min or Max equal to the type's default, such as 0, is not written out, so the
            // browser sets no bound for it.
            if (Min is not null && !Equals(Min, default(TValue))) ib.AddAttribute(6, "min", Invariant(Min));
            if (Max is not null && !Equals(Max, default(TValue))) ib.AddAttribute(7, "max", Invariant(Max));
            ib.AddAttribute(8, "step", Step is not null && !Equals(Step, default(TValue)) ? Invariant(Step) : "any");
            ib.AddAttribute(9, "value", Invariant(Value));
            ib.AddAttribute(10, "onchange", EventCallback.Factory.Create<Microsoft.AspNetCore.Components.ChangeEventArgs>(this, OnChange));
            ib.CloseElement();
        });

        private async Task OnChange(Microsoft.AspNetCore.Components.ChangeEventArgs e)
        {
            var text = e.Value?.ToString();
            var type = Nullable.GetUnderlyingType(typeof(TValue)) ?? typeof(TValue);
            TValue value;
            if (string.IsNullOrWhiteSpace(text)) value = default!;
            else
            {
                try { value = (TValue)Convert.ChangeType(decimal.Parse(text, NumberStyles.Any, CultureInfo.InvariantCulture), type, CultureInfo.InvariantCulture); }
                catch { return; }
            }
            await SetValueAsync(value);
        }
    }

    // ---- uploader ----

    public class FileInfo
    {
        public string Name { get; set; }
        public double Size { get; set; }
        public string Type { get; set; }
        public string MimeContentType { get; set; }
        public string Status { get; set; }
        /// <summary>The file as a data URL ("data:mime;base64,...").</summary>
        public object RawFile { get; set; }
    }

    public class UploadingEventArgs
    {
        public FileInfo FileData { get; set; }
        public bool Cancel { get; set; }
        public object CustomFormData { get; set; }
    }

    public class UploadFiles
    {
        public IBrowserFile File { get; set; }
        public FileInfo FileInfo { get; set; }
        public Stream Stream { get; set; }
    }

    public class UploadChangeEventArgs
    {
        public List<UploadFiles> Files { get; set; } = new();
    }

    /// <summary>An &lt;InputFile&gt;: a chosen file raises OnUploadStart (with the file as a data URL) and
    /// ValueChange (with the file, to read its stream).</summary>
    public class SfUploader : SfBaseComponent
    {
        [Parameter] public RenderFragment? ChildContent { get; set; }
        [Parameter] public bool AllowMultiple { get; set; } = true;
        [Parameter] public bool ShowFileList { get; set; } = true;
        [Parameter] public string? AllowedExtensions { get; set; }
        [Parameter] public double MaxFileSize { get; set; } = 30000000;
        [Parameter] public double MinFileSize { get; set; }
        [Parameter] public bool AutoUpload { get; set; } = true;
        [Parameter] public bool Enabled { get; set; } = true;

        internal UploaderEvents? Events { get; set; }
        private int inputKey;
        private List<string> names = new();

        public Task ClearAllAsync() { names.Clear(); inputKey++; return Rerender(); }

        protected override void BuildRenderTree(RenderTreeBuilder b)
        {
            b.OpenComponent<CascadingValue<SfUploader>>(0);
            b.AddComponentParameter(1, "Value", this);
            b.AddComponentParameter(2, "IsFixed", true);
            b.AddComponentParameter(3, "ChildContent", ChildContent);
            b.CloseComponent();

            b.OpenElement(10, "div");
            b.AddMultipleAttributes(11, Attrs("e-upload"));
            b.OpenComponent<InputFile>(12);
            b.SetKey(inputKey);
            var attrs = new Dictionary<string, object> { ["class"] = "form-control form-control-sm" };
            if (AllowMultiple) attrs["multiple"] = true;
            if (!string.IsNullOrEmpty(AllowedExtensions)) attrs["accept"] = AllowedExtensions!;
            if (!Enabled) attrs["disabled"] = true;
            b.AddComponentParameter(13, "AdditionalAttributes", attrs);
            b.AddComponentParameter(14, "OnChange", EventCallback.Factory.Create<InputFileChangeEventArgs>(this, OnChangeAsync));
            b.CloseComponent();
            if (ShowFileList && names.Count > 0)
            {
                b.OpenElement(15, "ul");
                b.AddAttribute(16, "class", "e-upload-files small");
                foreach (var n in names) { b.OpenElement(17, "li"); b.AddContent(18, n); b.CloseElement(); }
                b.CloseElement();
            }
            b.CloseElement();
        }

        private async Task OnChangeAsync(InputFileChangeEventArgs e)
        {
            var files = (AllowMultiple ? e.GetMultipleFiles(100) : new[] { e.File }).ToList();
            var exts = (AllowedExtensions ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
            files = files.Where(f => (exts.Length == 0 || exts.Any(x => f.Name.EndsWith(x, StringComparison.OrdinalIgnoreCase))) && f.Size <= MaxFileSize && f.Size >= MinFileSize).ToList();
            if (files.Count == 0) return;
            names = files.Select(f => f.Name).ToList();
            if (Events?.OnUploadStart.HasDelegate == true)
                foreach (var f in files)
                {
                    using var ms = new MemoryStream();
                    await f.OpenReadStream((long)MaxFileSize).CopyToAsync(ms);
                    var info = Info(f);
                    info.RawFile = $"data:{f.ContentType};base64,{Convert.ToBase64String(ms.ToArray())}";
                    await Events.OnUploadStart.InvokeAsync(new UploadingEventArgs { FileData = info });
                }
            if (Events?.ValueChange.HasDelegate == true)
                await Events.ValueChange.InvokeAsync(new UploadChangeEventArgs { Files = files.Select(f => new UploadFiles { File = f, FileInfo = Info(f) }).ToList() });
        }

        private static FileInfo Info(IBrowserFile f) => new()
        {
            Name = f.Name, Size = f.Size, Type = Path.GetExtension(f.Name).TrimStart('.'), MimeContentType = f.ContentType, Status = "Ready to upload"
        };
    }

    public class UploaderEvents : ComponentBase
    {
        [CascadingParameter] private SfUploader? Uploader { get; set; }
        [Parameter] public EventCallback<UploadingEventArgs> OnUploadStart { get; set; }
        [Parameter] public EventCallback<UploadChangeEventArgs> ValueChange { get; set; }
        protected override void OnParametersSet() { if (Uploader != null) Uploader.Events = this; }
    }

    /// <summary>Server addresses of the real uploader; the files are handed to the page instead.</summary>
    public class UploaderAsyncSettings : ComponentBase
    {
        [Parameter] public string? SaveUrl { get; set; }
        [Parameter] public string? RemoveUrl { get; set; }
    }
}
