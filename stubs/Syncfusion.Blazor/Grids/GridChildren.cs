// Stand-in for the child tags of Syncfusion.Blazor.Grids.SfGrid (not served here): columns,
// aggregates, events and settings. Each registers with its grid through a cascading value and
// renders nothing of its own; the grid draws the table.
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace Syncfusion.Blazor.Grids
{
    /// <summary>Base of the grid's child tags: finds the grid and redraws it when its values change.</summary>
    public abstract class GridChildBase : ComponentBase, IDisposable
    {
        [CascadingParameter] internal SfGridBase? Grid { get; set; }
        [Parameter(CaptureUnmatchedValues = true)] public Dictionary<string, object>? HtmlAttributes { get; set; }
        [Parameter] public RenderFragment? ChildContent { get; set; }

        private string? lastSignature;

        /// <summary>The values that matter for drawing; a change redraws the grid.</summary>
        protected virtual string Signature() => "";

        protected override void OnParametersSet()
        {
            Register();
            var sig = Signature();
            if (lastSignature != null && sig != lastSignature) Grid?.ChildChanged();
            lastSignature = sig;
        }

        protected virtual void Register() { }
        protected virtual void Unregister() { }
        public void Dispose() => Unregister();

        protected override void BuildRenderTree(RenderTreeBuilder b) => b.AddContent(0, ChildContent);
    }

    public class GridColumns : GridChildBase { }

    public class GridColumn : GridChildBase
    {
        [CascadingParameter] internal GridColumn? ParentColumn { get; set; }
        [Parameter] public string? Field { get; set; }
        [Parameter] public string? HeaderText { get; set; }
        [Parameter] public string? Width { get; set; }
        [Parameter] public string? MinWidth { get; set; }
        [Parameter] public string? MaxWidth { get; set; }
        [Parameter] public TextAlign TextAlign { get; set; }
        [Parameter] public TextAlign? HeaderTextAlign { get; set; }
        [Parameter] public string? Format { get; set; }
        [Parameter] public bool AllowFiltering { get; set; } = true;
        [Parameter] public bool AllowSorting { get; set; } = true;
        [Parameter] public bool AllowGrouping { get; set; } = true;
        [Parameter] public bool AllowEditing { get; set; } = true;
        [Parameter] public bool AllowResizing { get; set; } = true;
        [Parameter] public object? FilterSettings { get; set; }
        [Parameter] public ColumnType Type { get; set; }
        [Parameter] public bool Visible { get; set; } = true;
        [Parameter] public bool IsPrimaryKey { get; set; }
        [Parameter] public bool IsIdentity { get; set; }
        [Parameter] public RenderFragment<object>? Template { get; set; }
        [Parameter] public RenderFragment<object>? HeaderTemplate { get; set; }
        [Parameter] public RenderFragment<object>? FilterTemplate { get; set; }
        [Parameter] public RenderFragment<object>? EditTemplate { get; set; }
        [Parameter] public IDictionary<string, object>? CustomAttributes { get; set; }
        [Parameter] public EditType EditType { get; set; }
        [Parameter] public bool AutoFit { get; set; }
        [Parameter] public IEditorSettings? EditorSettings { get; set; }
        [Parameter] public bool IsFrozen { get; set; }
        [Parameter] public bool DisplayAsCheckBox { get; set; }
        [Parameter] public ClipMode ClipMode { get; set; }
        [Parameter] public object? DefaultValue { get; set; }
        [Parameter] public bool ShowInColumnChooser { get; set; } = true;
        [Parameter] public List<GridColumn>? Columns { get; set; }

        /// <summary>Hidden through the grid's HideColumnAsync.</summary>
        internal bool HiddenByGrid { get; set; }
        internal List<GridCommandColumn> Commands { get; } = new();
        internal Syncfusion.Blazor.Grids.FilterSettings? FilterSettingsTag { get; set; }

        protected override string Signature() => $"{Field}|{HeaderText}|{Width}|{TextAlign}|{HeaderTextAlign}|{Format}|{Visible}|{Type}|{IsPrimaryKey}|{AllowEditing}|{DisplayAsCheckBox}";

        protected override void Register() => Grid?.AddColumn(this);
        protected override void Unregister() => Grid?.RemoveColumn(this);

        internal string FormatValue(object? v) => SfData.Format(v, Format);

        protected override void BuildRenderTree(RenderTreeBuilder b)
        {
            b.OpenComponent<CascadingValue<GridColumn>>(0);
            b.AddComponentParameter(1, "Value", this);
            b.AddComponentParameter(2, "IsFixed", true);
            b.AddComponentParameter(3, "ChildContent", ChildContent);
            b.CloseComponent();
        }
    }

    /// <summary>A column that shows, for its key, a value looked up in another list.</summary>
    public class GridForeignColumn<TValue> : GridColumn
    {
        [Parameter] public IEnumerable<TValue>? ForeignDataSource { get; set; }
        [Parameter] public string? ForeignKeyField { get; set; }
        [Parameter] public string? ForeignKeyValue { get; set; }

        internal object? Lookup(object? key)
        {
            if (ForeignDataSource is null) return key;
            var match = ForeignDataSource.FirstOrDefault(x => SfData.SameValue(SfData.GetValue(x, ForeignKeyField ?? Field), key));
            return match is null ? key : SfData.GetValue(match, ForeignKeyValue);
        }
    }

    /// <summary>Filter settings of a column: a value the pages create (new FilterSettings { Operator = ... })
    /// and also a tag inside a column. Operator and Type are plain properties so that pages may set them;
    /// the tag's attributes arrive as text ("Syncfusion.Blazor.Operator.Contains") and are read by name.</summary>
    public class FilterSettings : ComponentBase
    {
        [CascadingParameter] internal GridColumn? Column { get; set; }
        [Parameter(CaptureUnmatchedValues = true)] public Dictionary<string, object>? Attributes { get; set; }
        public Operator? Operator { get; set; }
        public FilterType? Type { get; set; }
        public bool IgnoreAccent { get; set; }

        protected override void OnParametersSet()
        {
            foreach (var (k, v) in Attributes ?? new())
            {
                var name = v?.ToString()?.Split('.').Last();
                if (k.Equals(nameof(Operator), StringComparison.OrdinalIgnoreCase) && Enum.TryParse<Operator>(name, true, out var op)) Operator = op;
                else if (k.Equals(nameof(Type), StringComparison.OrdinalIgnoreCase) && Enum.TryParse<FilterType>(name, true, out var t)) Type = t;
                else if (v is Operator o) Operator = o;
            }
            if (Column != null) Column.FilterSettingsTag = this;
        }
    }

    public class GridCommandColumns : GridChildBase { }

    public class GridCommandColumn : ComponentBase, IDisposable
    {
        [CascadingParameter] internal GridColumn? Column { get; set; }
        [Parameter(CaptureUnmatchedValues = true)] public Dictionary<string, object>? HtmlAttributes { get; set; }
        [Parameter] public string? ID { get; set; }
        [Parameter] public string? Title { get; set; }
        [Parameter] public CommandButtonType Type { get; set; }
        [Parameter] public CommandButtonOptions? ButtonOption { get; set; }

        protected override void OnInitialized() { if (Column != null && !Column.Commands.Contains(this)) Column.Commands.Add(this); }
        public void Dispose() => Column?.Commands.Remove(this);
    }

    public class GridAggregates : GridChildBase { }

    /// <summary>One footer row of aggregates.</summary>
    public class GridAggregate : GridChildBase
    {
        internal List<GridAggregateColumn> Columns { get; } = new();
        protected override void Register() => Grid?.AddAggregate(this);
        protected override void Unregister() => Grid?.RemoveAggregate(this);

        protected override void BuildRenderTree(RenderTreeBuilder b)
        {
            b.OpenComponent<CascadingValue<GridAggregate>>(0);
            b.AddComponentParameter(1, "Value", this);
            b.AddComponentParameter(2, "IsFixed", true);
            b.AddComponentParameter(3, "ChildContent", ChildContent);
            b.CloseComponent();
        }
    }

    public class GridAggregateColumns : GridChildBase { }

    public class GridAggregateColumn : GridChildBase
    {
        [CascadingParameter] internal GridAggregate? Aggregate { get; set; }
        [Parameter] public string? Field { get; set; }
        [Parameter] public string? ColumnName { get; set; }
        [Parameter] public AggregateType Type { get; set; }
        [Parameter] public string? Format { get; set; }
        [Parameter] public RenderFragment<object>? FooterTemplate { get; set; }
        [Parameter] public RenderFragment<object>? GroupFooterTemplate { get; set; }
        [Parameter] public RenderFragment<object>? GroupCaptionTemplate { get; set; }

        protected override string Signature() => $"{Field}|{Type}|{Format}";
        protected override void Register()
        {
            if (Aggregate != null && !Aggregate.Columns.Contains(this)) { Aggregate.Columns.Add(this); Grid?.ChildChanged(); }
        }
        protected override void Unregister() => Aggregate?.Columns.Remove(this);
    }

    /// <summary>The grid's events. Per-cell and per-row events run once for each new set of rows.</summary>
    public class GridEvents<TValue> : GridChildBase
    {
        [Parameter] public EventCallback<RowSelectEventArgs<TValue>> RowSelected { get; set; }
        [Parameter] public EventCallback<RowDeselectEventArgs<TValue>> RowDeselected { get; set; }
        [Parameter] public EventCallback<RowSelectingEventArgs<TValue>> RowSelecting { get; set; }
        [Parameter] public EventCallback<QueryCellInfoEventArgs<TValue>> QueryCellInfo { get; set; }
        [Parameter] public EventCallback<RowDataBoundEventArgs<TValue>> RowDataBound { get; set; }
        [Parameter] public EventCallback<CommandClickEventArgs<TValue>> CommandClicked { get; set; }
        [Parameter] public EventCallback<CellSelectEventArgs<TValue>> CellSelected { get; set; }
        [Parameter] public EventCallback<CellSaveArgs<TValue>> CellSaved { get; set; }
        [Parameter] public EventCallback<CellEditArgs<TValue>> OnCellEdit { get; set; }
        [Parameter] public EventCallback<object> DataBound { get; set; }
        [Parameter] public EventCallback<object> Created { get; set; }
        [Parameter] public EventCallback<ActionEventArgs<TValue>> OnActionBegin { get; set; }
        [Parameter] public EventCallback<ActionEventArgs<TValue>> OnActionComplete { get; set; }
        [Parameter] public Action<ExcelAggregateEventArgs>? ExcelAggregateTemplateInfo { get; set; }
        [Parameter] public Action<PdfAggregateEventArgs>? PdfAggregateTemplateInfo { get; set; }

        protected override void Register() { if (Grid != null) Grid.EventsComponent = this; }
    }

    public class GridSelectionSettings : GridChildBase
    {
        [Parameter] public SelectionMode Mode { get; set; }
        [Parameter] public SelectionType Type { get; set; }
        [Parameter] public bool PersistSelection { get; set; }
        [Parameter] public bool AllowDragSelection { get; set; }
        [Parameter] public CellSelectionMode CellSelectionMode { get; set; }
        [Parameter] public bool EnableToggle { get; set; } = true;
        [Parameter] public CheckboxSelectionType CheckboxMode { get; set; }
        protected override void Register() { if (Grid != null) Grid.SelectionSettings = this; }
        protected override string Signature() => $"{Mode}|{Type}";
    }

    public class GridEditSettings : GridChildBase
    {
        [Parameter] public bool AllowAdding { get; set; }
        [Parameter] public bool AllowDeleting { get; set; }
        [Parameter] public bool AllowEditing { get; set; }
        [Parameter] public EditMode Mode { get; set; }
        [Parameter] public bool ShowConfirmDialog { get; set; } = true;
        [Parameter] public bool ShowDeleteConfirmDialog { get; set; }
        [Parameter] public bool AllowNextRowEdit { get; set; }
        [Parameter] public bool AllowEditOnDblClick { get; set; } = true;
        [Parameter] public NewRowPosition NewRowPosition { get; set; }
        protected override void Register() { if (Grid != null) Grid.EditSettings = this; }
    }

    public class GridPageSettings : GridChildBase
    {
        [Parameter] public int PageSize { get; set; } = 12;
        [Parameter] public object? PageSizes { get; set; }
        [Parameter] public int PageCount { get; set; }
        [Parameter] public int CurrentPage { get; set; }
        protected override void Register() { if (Grid != null) Grid.PageSettings = this; }
        protected override string Signature() => PageSize.ToString();
    }

    public class GridTemplates : GridChildBase
    {
        [Parameter] public RenderFragment<EmptyRecordTemplateContext>? EmptyRecordTemplate { get; set; }
        [Parameter] public RenderFragment<object>? DetailTemplate { get; set; }
        [Parameter] public RenderFragment? ToolbarTemplate { get; set; }
        protected override void Register() { if (Grid != null) Grid.Templates = this; }
        protected override void BuildRenderTree(RenderTreeBuilder b) { }
    }

    /// <summary>
    /// Register is left empty, so nothing here hands these values to the grid; in Syncfusion this
    /// tag picks the filter UI (filter bar, menu, checkbox or Excel-like) and options such as
    /// accent and case handling.
    /// </summary>
    public class GridFilterSettings : GridChildBase
    {
        [Parameter] public FilterType Type { get; set; }
        [Parameter] public bool IgnoreAccent { get; set; }
        [Parameter] public bool EnableCaseSensitivity { get; set; }
        [Parameter] public bool ShowFilterBarOperator { get; set; }
    }

    public class GridFilterColumns : GridChildBase { }

    /// <summary>
    /// Like GridFilterSettings, it does not register, so these fields set no initial filter in this
    /// stub; in Syncfusion, GridFilterColumn tags inside GridFilterSettings filter the grid when it
    /// first loads.
    /// </summary>
    public class GridFilterColumn : GridChildBase
    {
        [Parameter] public string? Field { get; set; }
        [Parameter] public bool MatchCase { get; set; }
        [Parameter] public Operator Operator { get; set; }
        [Parameter] public string? Predicate { get; set; }
        [Parameter] public object? Value { get; set; }
    }

    /// <summary>
    /// GridSortSettings, GridSortColumns and GridSortColumn leave Register empty, so AllowUnsort
    /// and the listed sort columns set nothing here; in Syncfusion they decide whether a column can
    /// return to unsorted and give the sort order the grid starts with.
    /// </summary>
    public class GridSortSettings : GridChildBase { [Parameter] public bool AllowUnsort { get; set; } = true; }
    public class GridSortColumns : GridChildBase { }

    public class GridSortColumn : GridChildBase
    {
        [Parameter] public string? Field { get; set; }
        [Parameter] public SortDirection Direction { get; set; }
    }

    /// <summary>
    /// Does not register, so Columns groups nothing at start and ShowDropArea, ShowToggleButton and
    /// CaptionTemplate take no effect through this tag; in Syncfusion these configure grouping.
    /// </summary>
    public class GridGroupSettings : GridChildBase
    {
        [Parameter] public string[]? Columns { get; set; }
        [Parameter] public bool ShowDropArea { get; set; } = true;
        [Parameter] public bool ShowGroupedColumn { get; set; } = true;
        [Parameter] public bool ShowToggleButton { get; set; }
        [Parameter] public RenderFragment<object>? CaptionTemplate { get; set; }
    }

    /// <summary>
    /// Does not register, so WrapMode changes nothing here; in Syncfusion it chooses whether the
    /// header, the content or both wrap when text wrapping is on.
    /// </summary>
    public class GridTextWrapSettings : GridChildBase { [Parameter] public WrapMode WrapMode { get; set; } }

    /// <summary>
    /// TargetID is not handed to the grid in this stub; in Syncfusion it names the grid that rows
    /// dragged out of this one are dropped into.
    /// </summary>
    public class GridRowDropSettings : GridChildBase { [Parameter] public string? TargetID { get; set; } }
}
