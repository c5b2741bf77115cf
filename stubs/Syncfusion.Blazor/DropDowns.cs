// Stand-in for Syncfusion.Blazor.DropDowns (not served here): drop-down lists, combo boxes and
// multi-selects as HTML <select> elements bound to Value/ValueChanged (so @bind-Value works), and
// the list box as a plain list with move-up/move-down buttons. Only what the UI uses.
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Syncfusion.Blazor.Data;
using Syncfusion.Blazor.Inputs;

namespace Syncfusion.Blazor.DropDowns
{
    public enum VisualMode { Default, Box, Delimiter, CheckBox }
    public enum SortOrder { None, Ascending, Descending }

    public class ChangeEventArgs<TValue, TItem>
    {
        public TValue Value { get; set; }
        public TValue PreviousValue { get; set; }
        public TItem ItemData { get; set; }
        public TItem PreviousItemData { get; set; }
        public bool IsInteracted { get; set; }
        public string Name { get; set; }
    }

    public class FilteringEventArgs
    {
        public string Text { get; set; }
        public bool PreventDefaultAction { get; set; }
        public bool Cancel { get; set; }
    }

    public class SelectEventArgs<TItem>
    {
        public TItem ItemData { get; set; }
        public bool IsInteracted { get; set; }
        public bool Cancel { get; set; }
    }

    /// <summary>What the field-settings, events and template tags register with.</summary>
    public interface IDropDownHost
    {
        FieldSettingsBase? Fields { get; set; }
        object? EventsTag { get; set; }
        object? TemplatesTag { get; set; }
        object? ToolbarTag { get; set; }
        void Changed();
    }

    public abstract class FieldSettingsBase : ComponentBase
    {
        [CascadingParameter] private IDropDownHost? Host { get; set; }
        [Parameter] public string? Value { get; set; }
        [Parameter] public string? Text { get; set; }
        [Parameter] public string? IconCss { get; set; }
        [Parameter] public string? GroupBy { get; set; }
        protected override void OnParametersSet()
        {
            if (Host != null && (Host.Fields?.Value != Value || Host.Fields?.Text != Text)) { Host.Fields = this; Host.Changed(); }
            else if (Host != null) Host.Fields = this;
        }
    }

    public class DropDownListFieldSettings : FieldSettingsBase { }
    public class ComboBoxFieldSettings : FieldSettingsBase { }
    public class MultiSelectFieldSettings : FieldSettingsBase { }
    public class ListBoxFieldSettings : FieldSettingsBase { }
    public class AutoCompleteFieldSettings : FieldSettingsBase { }

    public abstract class DropDownChildBase : ComponentBase
    {
        [CascadingParameter] protected IDropDownHost? Host { get; set; }
    }

    public class DropDownListEvents<TValue, TItem> : DropDownChildBase
    {
        [Parameter] public EventCallback<ChangeEventArgs<TValue, TItem>> ValueChange { get; set; }
        [Parameter] public EventCallback<SelectEventArgs<TItem>> OnValueSelect { get; set; }
        [Parameter] public EventCallback<FilteringEventArgs> Filtering { get; set; }
        protected override void OnParametersSet() { if (Host != null) Host.EventsTag = this; }
    }

    public class ComboBoxEvents<TValue, TItem> : DropDownListEvents<TValue, TItem> { }

    public class MultiSelectEvents<TValue, TItem> : DropDownListEvents<TValue, TItem> { }

    public class DropDownListTemplates<TItem> : DropDownChildBase
    {
        /// <summary>
        /// Of these templates only HeaderTemplate (in SfDropDownList) and ItemTemplate and
        /// NoRecordsTemplate (in SfListBox) are rendered here. Syncfusion also renders the value,
        /// footer and no-records templates of its drop-down lists.
        /// </summary>
        [Parameter] public RenderFragment<TItem>? ItemTemplate { get; set; }
        [Parameter] public RenderFragment<TItem>? ValueTemplate { get; set; }
        [Parameter] public RenderFragment? HeaderTemplate { get; set; }
        [Parameter] public RenderFragment? FooterTemplate { get; set; }
        [Parameter] public RenderFragment? NoRecordsTemplate { get; set; }
        protected override void OnParametersSet() { if (Host != null) Host.TemplatesTag = this; }
    }

    public class ComboBoxTemplates<TItem> : DropDownListTemplates<TItem> { }
    public class ListBoxTemplates<TItem> : DropDownListTemplates<TItem> { }

    public class ListBoxToolbarSettings : DropDownChildBase
    {
        [Parameter] public string[]? Items { get; set; }
        protected override void OnParametersSet() { if (Host != null) Host.ToolbarTag = this; }
    }

    public class ListBoxSelectionSettings : DropDownChildBase
    {
        /// <summary>
        /// ShowCheckbox is accepted but does nothing, since this tag never registers with its host.
        /// In Syncfusion it adds a checkbox to each list box item.
        /// </summary>
        [Parameter] public bool ShowCheckbox { get; set; }
    }

    /// <summary>Base of the list-based inputs: the data source, its fields and the child tags.</summary>
    [CascadingTypeParameter(nameof(TValue))]
    [CascadingTypeParameter(nameof(TItem))]
    public abstract class SfDropDownBase<TValue, TItem> : SfInputBase<TValue>, IDropDownHost
    {
        [Parameter] public IEnumerable<TItem>? DataSource { get; set; }
        [Parameter] public string? PopupHeight { get; set; }
        [Parameter] public string? PopupWidth { get; set; }
        [Parameter] public bool AllowFiltering { get; set; }
        [Parameter] public string? FilterBarPlaceholder { get; set; }
        [Parameter] public Query? Query { get; set; }
        [Parameter] public SortOrder SortOrder { get; set; }

        public FieldSettingsBase? Fields { get; set; }
        public object? EventsTag { get; set; }
        public object? TemplatesTag { get; set; }
        public object? ToolbarTag { get; set; }
        public void Changed() => _ = Rerender();

        protected DropDownListEvents<TValue, TItem>? Events => EventsTag as DropDownListEvents<TValue, TItem>;
        protected DropDownListTemplates<TItem>? Templates => TemplatesTag as DropDownListTemplates<TItem>;

        /// <summary>Items after a page's FilterAsync (null: the whole data source).</summary>
        protected List<TItem>? filtered;

        protected List<TItem> Items
        {
            get
            {
                var src = filtered ?? (DataSource is null ? new List<TItem>() : DataSource.ToList());
                return Query is null ? src : Query.Apply(src).ToList();
            }
        }

        protected object? ItemValue(TItem item) => Fields?.Value is { Length: > 0 } f && item is not string ? SfData.GetValue(item, f) : item;

        protected string ItemText(TItem item)
        {
            var f = Fields?.Text ?? Fields?.Value;
            return (f is { Length: > 0 } && item is not string ? SfData.GetValue(item, f) : item)?.ToString() ?? "";
        }

        protected TItem? FindItem(object? value) => Items.FirstOrDefault(i => SfData.SameValue(ItemValue(i), value));

        /// <summary>Shows only the given items (filtered by the query); the pages call it from Filtering.</summary>
        public Task FilterAsync(IEnumerable<TItem> dataSource, Query? query = null, object? fields = null)
        {
            filtered = query is null ? dataSource.ToList() : query.Apply(dataSource).ToList();
            return Rerender();
        }

        public Task RefreshDataAsync() { filtered = null; return Rerender(); }

        public List<TItem> GetItems() => Items;

        protected string? filterText;

        protected void RenderFilter(RenderTreeBuilder b, int seq)
        {
            if (!AllowFiltering) return;
            b.OpenElement(seq, "input");
            b.AddAttribute(seq + 1, "type", "search");
            b.AddAttribute(seq + 2, "class", "form-control form-control-sm mb-1");
            b.AddAttribute(seq + 3, "placeholder", FilterBarPlaceholder ?? "Filtrar...");
            b.AddAttribute(seq + 4, "value", filterText);
            b.AddAttribute(seq + 5, "oninput", EventCallback.Factory.Create<Microsoft.AspNetCore.Components.ChangeEventArgs>(this, OnFilterAsync));
            b.CloseElement();
        }

        private async Task OnFilterAsync(Microsoft.AspNetCore.Components.ChangeEventArgs e)
        {
            filterText = e.Value?.ToString() ?? "";
            var args = new FilteringEventArgs { Text = filterText };
            if (Events?.Filtering.HasDelegate == true) await Events.Filtering.InvokeAsync(args);
            if (!args.PreventDefaultAction)
            {
                var all = DataSource?.ToList() ?? new();
                // The default filter keeps items whose text contains the typed text anywhere,
                // ignoring case. Syncfusion drop-down lists match the start of the text by
                // default.
                filtered = string.IsNullOrEmpty(filterText) ? null : all.Where(i => ItemText(i).Contains(filterText, StringComparison.OrdinalIgnoreCase)).ToList();
            }
        }

        protected void RenderHost(RenderTreeBuilder b, RenderFragment? childContent)
        {
            b.OpenComponent<CascadingValue<IDropDownHost>>(100);
            b.AddComponentParameter(101, "Value", this);
            b.AddComponentParameter(102, "IsFixed", true);
            b.AddComponentParameter(103, "ChildContent", childContent);
            b.CloseComponent();
        }
    }

    /// <summary>A single-choice list: an HTML &lt;select&gt;.</summary>
    public class SfDropDownList<TValue, TItem> : SfDropDownBase<TValue, TItem>
    {
        /// <summary>
        /// Index is accepted but never read, so it selects nothing here. Syncfusion selects the
        /// item at that position.
        /// </summary>
        [Parameter] public int? Index { get; set; }

        public TItem? GetDataByValue(TValue value) => FindItem(value);

        protected override void BuildRenderTree(RenderTreeBuilder b)
        {
            RenderHost(b, ChildContent);
            var items = Items;
            var current = FindItem(Value);
            var hasCurrent = Value is not null && items.Any(i => SfData.SameValue(ItemValue(i), Value));
            Wrap(b, ib =>
            {
                if (Templates?.HeaderTemplate != null) ib.AddContent(0, Templates.HeaderTemplate);
                RenderFilter(ib, 1);
                ib.OpenElement(10, "select");
                CommonInputAttributes(ib, 11);
                ib.AddAttribute(15, "class", "e-dropdownlist form-select form-select-sm");
                ib.AddAttribute(16, "disabled", !Enabled || Readonly || Disabled);
                ib.AddAttribute(17, "value", hasCurrent ? items.FindIndex(i => SfData.SameValue(ItemValue(i), Value)).ToString() : "");
                ib.AddAttribute(18, "onchange", EventCallback.Factory.Create<Microsoft.AspNetCore.Components.ChangeEventArgs>(this, e => OnSelectAsync(e.Value?.ToString())));
                ib.OpenElement(19, "option");
                ib.AddAttribute(20, "value", "");
                ib.AddContent(21, FloatLabelType == FloatLabelType.Never ? Placeholder : "");
                ib.CloseElement();
                for (int i = 0; i < items.Count; i++)
                {
                    ib.OpenElement(22, "option");
                    ib.AddAttribute(23, "value", i.ToString());
                    ib.AddAttribute(24, "selected", hasCurrent && SfData.SameValue(ItemValue(items[i]), Value));
                    ib.AddContent(25, ItemText(items[i]));
                    ib.CloseElement();
                }
                ib.CloseElement();
            });
        }

        protected async Task OnSelectAsync(string? indexText)
        {
            var items = Items;
            var previous = Value;
            var previousItem = FindItem(Value);
            TItem item = default!;
            TValue value = default!;
            if (int.TryParse(indexText, out var i) && i >= 0 && i < items.Count)
            {
                item = items[i];
                value = (TValue)SfData.ConvertTo(ItemValue(item), typeof(TValue))!;
            }
            await SetValueAsync(value);
            if (Events?.ValueChange.HasDelegate == true)
                await Events.ValueChange.InvokeAsync(new ChangeEventArgs<TValue, TItem> { Value = value, PreviousValue = previous, ItemData = item, PreviousItemData = previousItem!, IsInteracted = true });
        }
    }

    /// <summary>A combo box: the drop-down list with a filter box (raising Filtering).</summary>
    public class SfComboBox<TValue, TItem> : SfDropDownList<TValue, TItem>
    {
        /// <summary>
        /// AllowCustom and Autofill are ignored. This combo box is the same select element as the
        /// drop-down list, so no typed value can be entered or completed, unlike in Syncfusion's
        /// combo box.
        /// </summary>
        [Parameter] public bool AllowCustom { get; set; }
        [Parameter] public bool Autofill { get; set; }
    }

    /// <summary>A multiple-choice list: an HTML &lt;select multiple&gt; bound to an array value.</summary>
    public class SfMultiSelect<TValue, TItem> : SfDropDownBase<TValue, TItem>
    {
        /// <summary>
        /// Mode, DelimiterChar, ShowSelectAll, HideSelectedItem and MaximumSelectionLength are not
        /// read. Every mode renders the same plain multiple select, and any number of items can be
        /// chosen. Syncfusion shows chips, delimited text or checkboxes and enforces the maximum.
        /// </summary>
        [Parameter] public VisualMode Mode { get; set; }
        [Parameter] public string? DelimiterChar { get; set; }
        [Parameter] public bool AllowCustomValue { get; set; }
        [Parameter] public bool IgnoreCase { get; set; } = true;
        [Parameter] public bool ShowSelectAll { get; set; }
        [Parameter] public bool HideSelectedItem { get; set; } = true;
        [Parameter] public int MaximumSelectionLength { get; set; } = 1000;

        private static Type ElementType => typeof(TValue).IsArray ? typeof(TValue).GetElementType()! : typeof(TValue).IsGenericType ? typeof(TValue).GetGenericArguments()[0] : typeof(object);

        private bool IsSelected(TItem item) => Value is System.Collections.IEnumerable e && e.Cast<object?>().Any(v => SfData.SameValue(ItemValue(item), v));

        protected override void BuildRenderTree(RenderTreeBuilder b)
        {
            RenderHost(b, ChildContent);
            var items = Items;
            Wrap(b, ib =>
            {
                RenderFilter(ib, 1);
                ib.OpenElement(10, "select");
                ib.AddAttribute(11, "multiple", true);
                ib.AddAttribute(12, "class", "e-multiselect form-select form-select-sm");
                ib.AddAttribute(13, "disabled", !Enabled || Readonly || Disabled);
                ib.AddAttribute(14, "onchange", EventCallback.Factory.Create<Microsoft.AspNetCore.Components.ChangeEventArgs>(this, OnChangeAsync));
                for (int i = 0; i < items.Count; i++)
                {
                    ib.OpenElement(15, "option");
                    ib.AddAttribute(16, "value", i.ToString());
                    ib.AddAttribute(17, "selected", IsSelected(items[i]));
                    ib.AddContent(18, ItemText(items[i]));
                    ib.CloseElement();
                }
                ib.CloseElement();
            });
        }

        private async Task OnChangeAsync(Microsoft.AspNetCore.Components.ChangeEventArgs e)
        {
            var items = Items;
            var idx = (e.Value as string[] ?? Array.Empty<string>()).Select(s => int.TryParse(s, out var i) ? i : -1).Where(i => i >= 0 && i < items.Count);
            var values = idx.Select(i => SfData.ConvertTo(ItemValue(items[i]), ElementType)).ToList();
            var arr = Array.CreateInstance(ElementType, values.Count);
            for (int i = 0; i < values.Count; i++) arr.SetValue(values[i], i);
            object result = typeof(TValue).IsArray ? arr : Activator.CreateInstance(typeof(TValue), arr)!;
            var previous = Value;
            await SetValueAsync((TValue)result);
            if (Events?.ValueChange.HasDelegate == true)
                await Events.ValueChange.InvokeAsync(new ChangeEventArgs<TValue, TItem> { Value = (TValue)result, PreviousValue = previous, IsInteracted = true });
        }
    }

    /// <summary>A list of items (with its item template); MoveUp/MoveDown reorder the selected item.</summary>
    public class SfListBox<TValue, TItem> : SfDropDownBase<TValue, TItem>
    {
        [Parameter] public string? Scope { get; set; }
        /// <summary>
        /// Scope and AllowDragAndDrop are ignored, so items can only be reordered with the toolbar
        /// buttons. Syncfusion also lets items be dragged, and moved between list boxes that share
        /// a scope.
        /// </summary>
        [Parameter] public bool AllowDragAndDrop { get; set; }
        [Parameter] public string? Height { get; set; }

        private List<TItem>? order;
        private IEnumerable<TItem>? orderSource;
        private int selectedIndex = -1;

        /// <summary>The items in their current order.</summary>
        public IEnumerable<TItem> GetDataList() => List;

        private List<TItem> List
        {
            get
            {
                // A new source, or the same collection refilled (an ObservableCollection cleared and added to), is read again.
                if (order == null || !ReferenceEquals(orderSource, DataSource) || order.Count != (DataSource?.Count() ?? 0)) { order = Items; orderSource = DataSource; }
                return order;
            }
        }

        protected override void BuildRenderTree(RenderTreeBuilder b)
        {
            RenderHost(b, ChildContent);
            var items = List;
            var tb = (ToolbarTag as ListBoxToolbarSettings)?.Items ?? Array.Empty<string>();
            b.OpenElement(0, "div");
            b.AddMultipleAttributes(1, Attrs("e-listbox-wrapper d-flex gap-2 " + CssClass));
            b.OpenElement(2, "ul");
            b.AddAttribute(3, "class", "list-group flex-grow-1");
            b.AddAttribute(4, "style", $"overflow:auto;{(string.IsNullOrEmpty(Height) ? "" : $"max-height:{Height};")}");
            if (items.Count == 0 && Templates?.NoRecordsTemplate != null) b.AddContent(5, Templates.NoRecordsTemplate);
            for (int i = 0; i < items.Count; i++)
            {
                var index = i;
                b.OpenElement(6, "li");
                b.AddAttribute(7, "class", "list-group-item list-group-item-action" + (i == selectedIndex ? " active" : ""));
                // Clicking an item only marks it for the move buttons. Value and ValueChanged are
                // left untouched, whereas Syncfusion's list box binds its selected items to Value.
                b.AddAttribute(8, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => selectedIndex = index));
                if (Templates?.ItemTemplate != null) b.AddContent(9, Templates.ItemTemplate(items[i]));
                else b.AddContent(10, ItemText(items[i]));
                b.CloseElement();
            }
            b.CloseElement();
            if (tb.Length > 0)
            {
                b.OpenElement(11, "div");
                b.AddAttribute(12, "class", "e-listbox-tool d-flex flex-column gap-1");
                foreach (var t in tb)
                {
                    var cmd = t;
                    b.OpenElement(13, "button");
                    b.AddAttribute(14, "type", "button");
                    b.AddAttribute(15, "class", "btn btn-sm btn-outline-secondary");
                    b.AddAttribute(16, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => Move(cmd)));
                    b.AddContent(17, cmd switch { "MoveUp" => "▲", "MoveDown" => "▼", "MoveTop" => "⤒", "MoveBottom" => "⤓", _ => cmd });
                    b.CloseElement();
                }
                b.CloseElement();
            }
            b.CloseElement();
        }

        private void Move(string cmd)
        {
            var items = List;
            if (selectedIndex < 0 || selectedIndex >= items.Count) return;
            // Only the four move commands act. Any other toolbar item, such as a transfer between
            // list boxes, renders as a text button that changes nothing.
            var to = cmd switch { "MoveUp" => selectedIndex - 1, "MoveDown" => selectedIndex + 1, "MoveTop" => 0, "MoveBottom" => items.Count - 1, _ => selectedIndex };
            if (to < 0 || to >= items.Count || to == selectedIndex) return;
            var item = items[selectedIndex];
            items.RemoveAt(selectedIndex);
            items.Insert(to, item);
            selectedIndex = to;
        }
    }
}
