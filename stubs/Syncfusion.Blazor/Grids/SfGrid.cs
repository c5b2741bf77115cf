// Stand-in for Syncfusion.Blazor.Grids.SfGrid (not served here): a plain <table> of the data source
// over the registered columns, with the selection, batch cell editing, aggregates, events and
// methods that the UI's pages use. No sorting, filtering UI, grouping or virtualization.
using System.Globalization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using Syncfusion.Blazor.Data;

namespace Syncfusion.Blazor.Grids
{
    /// <summary>The grid without its row type: what its child tags register with.</summary>
    public abstract class SfGridBase : SfBaseComponent
    {
        internal readonly List<GridColumn> AllColumns = new();
        internal readonly List<GridAggregate> Aggregates = new();
        internal GridSelectionSettings? SelectionSettings;
        internal GridEditSettings? EditSettings;
        internal GridPageSettings? PageSettings;
        internal GridTemplates? Templates;
        internal object? EventsComponent;

        internal void AddColumn(GridColumn c) { if (!AllColumns.Contains(c)) { AllColumns.Add(c); ChildChanged(); } }
        internal void RemoveColumn(GridColumn c) { if (AllColumns.Remove(c)) ChildChanged(); }
        internal void AddAggregate(GridAggregate a) { if (!Aggregates.Contains(a)) { Aggregates.Add(a); ChildChanged(); } }
        internal void RemoveAggregate(GridAggregate a) { if (Aggregates.Remove(a)) ChildChanged(); }

        /// <summary>A child tag's settings changed: draw the table again.</summary>
        internal void ChildChanged() { ColumnsChanged(); _ = Rerender(); }

        /// <summary>The columns changed: the per-cell events must run again.</summary>
        protected virtual void ColumnsChanged() { }

        /// <summary>Columns that hold data (not the group headers of stacked columns).</summary>
        internal List<GridColumn> LeafColumns => AllColumns.Where(c => !AllColumns.Any(o => o.ParentColumn == c)).ToList();
        internal List<GridColumn> VisibleColumns => LeafColumns.Where(c => c.Visible && !c.HiddenByGrid).ToList();

        internal abstract Task OnCommandAsync(GridCommandColumn command, object? row);
    }

    [CascadingTypeParameter(nameof(TValue))]
    public class SfGrid<TValue> : SfGridBase, IDisposable
    {
        [Parameter] public IEnumerable<TValue>? DataSource { get; set; }
        [Parameter] public RenderFragment? ChildContent { get; set; }
        [Parameter] public string? Height { get; set; }
        [Parameter] public string? Width { get; set; }
        [Parameter] public string? CssClass { get; set; }
        [Parameter] public Query? Query { get; set; }
        [Parameter] public bool AllowSorting { get; set; }
        [Parameter] public bool AllowMultiSorting { get; set; }
        /// <summary>
        /// AllowResizing, AllowReordering, ShowColumnChooser, ShowColumnMenu, AllowRowDragAndDrop,
        /// EnablePersistence and RowHeight are accepted but never read. The stub gives none of the
        /// resizing, reordering, chooser, menu, row dragging, saved state or row height that
        /// Syncfusion's grid turns on with them.
        /// </summary>
        [Parameter] public bool AllowResizing { get; set; }
        [Parameter] public bool AllowPaging { get; set; }
        [Parameter] public bool AllowFiltering { get; set; }
        [Parameter] public bool AllowSelection { get; set; } = true;
        [Parameter] public bool EnableHover { get; set; } = true;
        [Parameter] public bool AllowReordering { get; set; }
        /// <summary>
        /// Neither export flag is read here, so both exports run whether or not the flag is set,
        /// whereas Syncfusion's grid exports only when it is.
        /// </summary>
        [Parameter] public bool AllowExcelExport { get; set; }
        [Parameter] public bool AllowPdfExport { get; set; }
        [Parameter] public bool AllowTextWrap { get; set; }
        [Parameter] public bool AllowGrouping { get; set; }
        /// <summary>
        /// ClipMode is never read: cells only get nowrap when AllowTextWrap is off, with no
        /// ellipsis or tooltip such as Syncfusion's Ellipsis modes give.
        /// </summary>
        [Parameter] public ClipMode ClipMode { get; set; }
        /// <summary>
        /// This defaults to false here, while Syncfusion's grid defaults EnableAltRow to true, so
        /// stripes appear only when a page sets it.
        /// </summary>
        [Parameter] public bool EnableAltRow { get; set; }
        [Parameter] public object? Toolbar { get; set; }
        [Parameter] public bool EnableStickyHeader { get; set; }
        [Parameter] public bool ShowColumnChooser { get; set; }
        [Parameter] public double RowHeight { get; set; }
        [Parameter] public bool IsResponsive { get; set; }
        [Parameter] public bool EnableHeaderFocus { get; set; }
        [Parameter] public bool EnableVirtualization { get; set; }
        [Parameter] public bool AllowRowDragAndDrop { get; set; }
        [Parameter] public bool ShowColumnMenu { get; set; }
        [Parameter] public bool EnablePersistence { get; set; }
        [Parameter] public bool EnableAutoFill { get; set; }
        [Parameter] public EventCallback<object> Created { get; set; }

        [Inject] private IJSRuntime JS { get; set; } = default!;
        [Inject] private NavigationManager Navigation { get; set; } = default!;

        private readonly List<TValue> selected = new();
        /// <summary>Rows whose detail row is open in a grid without selection (a click toggles it, like the expand arrow).</summary>
        private readonly HashSet<object> expanded = new(ReferenceEqualityComparer.Instance);
        private readonly List<(int Row, int Cell)> selectedCells = new();
        private (int Row, string Field)? editing;
        private string? editText;
        private int page;
        private object?[]? boundSignature;
        private readonly Dictionary<(object Row, GridColumn Col), CellDOM> cellInfo = new(new CellKeyComparer());
        private readonly Dictionary<object, CellDOM> rowInfo = new(ReferenceEqualityComparer.Instance);
        private bool created;
        private ElementReference editInput;
        private bool focusEdit;

        internal GridEvents<TValue>? Events => EventsComponent as GridEvents<TValue>;

        /// <summary>The rows shown: the data source, filtered by <see cref="Query"/>.</summary>
        private List<TValue> Rows
        {
            get
            {
                if (DataSource is null) return new();
                var rows = Query is null ? DataSource : Query.Apply(DataSource);
                if (!string.IsNullOrEmpty(searchText))
                    rows = rows.Where(r => VisibleColumns.Any(c => c.FormatValue(SfData.GetValue(r, c.Field)).Contains(searchText, StringComparison.OrdinalIgnoreCase)));
                return rows.ToList();
            }
        }

        private string? searchText;

        /// <summary>The grid's own toolbar items (Toolbar="Add", "Edit", "Delete", "Search", "ExcelExport", "PdfExport").</summary>
        private List<string> ToolbarItems => Toolbar is System.Collections.IEnumerable e && Toolbar is not string
            ? e.Cast<object>().Select(o => o is string str ? str : SfData.GetValue(o, "Text")?.ToString() ?? "").ToList()
            : new();

        private void RenderToolbar(RenderTreeBuilder b)
        {
            var items = ToolbarItems;
            if (items.Count == 0) return;
            b.OpenElement(200, "div");
            b.AddAttribute(201, "class", "e-toolbar d-flex flex-wrap gap-1 p-1");
            foreach (var item in items)
            {
                var name = item;
                if (name == "Search")
                {
                    // Labels and the search placeholder are fixed Portuguese words with no icons,
                    // where Syncfusion shows its localized texts, English by default, with icons.
                    b.OpenElement(202, "input");
                    b.AddAttribute(203, "type", "search");
                    b.AddAttribute(204, "class", "form-control form-control-sm ms-auto");
                    b.AddAttribute(205, "style", "max-width:250px");
                    b.AddAttribute(206, "placeholder", "Pesquisar");
                    b.AddAttribute(207, "value", searchText);
                    b.AddAttribute(208, "oninput", EventCallback.Factory.Create<ChangeEventArgs>(this, e => { searchText = e.Value?.ToString(); page = 0; }));
                    b.CloseElement();
                    continue;
                }
                b.OpenElement(209, "button");
                b.AddAttribute(210, "type", "button");
                b.AddAttribute(211, "class", "btn btn-sm btn-outline-secondary e-tbar-btn");
                b.AddAttribute(212, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => ToolbarClickAsync(name)));
                b.AddContent(213, name switch { "Add" => "Incluir", "Edit" => "Alterar", "Delete" => "Excluir", "Update" => "Salvar", "Cancel" => "Cancelar", "ExcelExport" => "Excel", "PdfExport" => "PDF", _ => name });
                b.CloseElement();
            }
            b.CloseElement();
        }

        private async Task ToolbarClickAsync(string item)
        {
            var list = DataSource as IList<TValue>;
            switch (item)
            {
                case "Add" when list is { IsReadOnly: false }:
                    TValue row;
                    try { row = Activator.CreateInstance<TValue>(); }
                    catch (MissingMethodException) { return; }
                    // a numeric primary key gets the next number
                    var pk = LeafColumns.FirstOrDefault(c => c.IsPrimaryKey)?.Field;
                    if (pk != null)
                    {
                        var keys = list.Select(r => SfData.GetValue(r, pk)).Where(k => k is IConvertible && k is not string).Select(k => Convert.ToDecimal(k)).ToList();
                        SfData.SetValue(row, pk, (keys.Count == 0 ? 0 : keys.Max()) + 1);
                    }
                    // The new row goes straight into the data source list, with the next numeric
                    // key. Syncfusion's grid instead opens an add form, or a pending batch row,
                    // and keeps the record out of the data source until it is saved.
                    if (EditSettings?.NewRowPosition == NewRowPosition.Top) list.Insert(0, row); else list.Add(row);
                    boundSignature = null;
                    var index = Rows.IndexOf(row);
                    if (AllowPaging && index >= 0) page = index / PageSize;
                    selected.Clear(); selected.Add(row);
                    var first = VisibleColumns.FirstOrDefault(c => c.AllowEditing && !c.IsPrimaryKey && c.Field != null);
                    if (first != null && index >= 0) await EditCellAsync(index, first.Field!);
                    break;
                case "Edit":
                    var sel = selected.FirstOrDefault();
                    var col = VisibleColumns.FirstOrDefault(c => c.AllowEditing && !c.IsPrimaryKey && c.Field != null);
                    if (sel != null && col != null) await EditCellAsync(Rows.IndexOf(sel), col.Field!);
                    break;
                case "Delete" when list is { IsReadOnly: false }:
                    foreach (var r in selected.ToList()) list.Remove(r);
                    selected.Clear();
                    boundSignature = null;
                    break;
                case "Update":
                    await EndEditAsync();
                    break;
                case "Cancel":
                    await CloseEditAsync();
                    break;
                case "ExcelExport":
                    await ExportToExcelAsync(null);
                    break;
                case "PdfExport":
                    await ExportToPdfAsync(null);
                    break;
            }
        }

        protected override async Task OnParametersSetAsync()
        {
            // An ObservableCollection data source shows its added and removed rows, as the grid does.
            if (!ReferenceEquals(observed, DataSource))
            {
                if (observed != null) observed.CollectionChanged -= OnCollectionChanged;
                observed = DataSource as System.Collections.Specialized.INotifyCollectionChanged;
                if (observed != null) observed.CollectionChanged += OnCollectionChanged;
            }
            await BindIfChangedAsync();
        }

        private System.Collections.Specialized.INotifyCollectionChanged? observed;
        private void OnCollectionChanged(object? sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e) =>
            _ = InvokeAsync(async () => { await BindIfChangedAsync(); StateHasChanged(); });
        public void Dispose() { if (observed != null) observed.CollectionChanged -= OnCollectionChanged; }

        protected override void ColumnsChanged() => boundSignature = null;

        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            if (boundSignature == null)
            {
                // the child tags (columns, events) have registered by now
                await BindIfChangedAsync();
                StateHasChanged();
            }
            if (focusEdit)
            {
                focusEdit = false;
                try { await editInput.FocusAsync(); } catch { }
            }
            if (firstRender && !created)
            {
                created = true;
                if (Created.HasDelegate) await Created.InvokeAsync(null!);
            }
        }

        /// <summary>Runs the per-cell and per-row events once for each new set of rows (not on every render,
        /// since a page re-renders after each event).</summary>
        private async Task BindIfChangedAsync(bool force = false)
        {
            var rows = Rows;
            var sig = rows.Cast<object?>().ToArray();
            if (!force && boundSignature != null && sig.Length == boundSignature.Length && sig.Zip(boundSignature).All(p => ReferenceEquals(p.First, p.Second)))
                return;
            boundSignature = sig;
            selected.RemoveAll(s => !rows.Any(r => ReferenceEquals(r, s) || Equals(r, s)));
            cellInfo.Clear(); rowInfo.Clear();
            var ev = Events;
            if (ev != null && (ev.QueryCellInfo.HasDelegate || ev.RowDataBound.HasDelegate))
            {
                var cols = LeafColumns;
                foreach (var row in rows)
                {
                    if (row is null) continue;
                    if (ev.RowDataBound.HasDelegate)
                    {
                        var ra = new RowDataBoundEventArgs<TValue> { Data = row };
                        await ev.RowDataBound.InvokeAsync(ra);
                        rowInfo[row] = ra.Row;
                    }
                    if (ev.QueryCellInfo.HasDelegate)
                        foreach (var c in cols)
                        {
                            var qa = new QueryCellInfoEventArgs<TValue> { Data = row, Column = c };
                            await ev.QueryCellInfo.InvokeAsync(qa);
                            cellInfo[(row, c)] = qa.Cell;
                        }
                }
            }
            if (ev != null && ev.DataBound.HasDelegate) await ev.DataBound.InvokeAsync(null!);
        }

        // ---- methods the pages call ----

        public Task<List<TValue>> GetSelectedRecordsAsync() => Task.FromResult(selected.ToList());

        public Task<List<int>> GetSelectedRowIndexesAsync()
        {
            var rows = Rows;
            return Task.FromResult(selected.Select(s => rows.IndexOf(s)).Where(i => i >= 0).ToList());
        }

        public Task<List<(int, int)>> GetSelectedRowCellIndexesAsync() => Task.FromResult(selectedCells.ToList());

        public Task<List<string>> GetColumnFieldNamesAsync() => Task.FromResult(VisibleColumns.Select(c => c.Field ?? "").ToList());

        public Task<List<GridColumn>> GetColumnsAsync() => Task.FromResult(LeafColumns);

        public Task<List<TValue>> GetCurrentViewRecordsAsync() => Task.FromResult(PageRows(Rows).ToList());

        public Task Refresh() => RefreshAsync();

        public async Task RefreshAsync()
        {
            await InvokeAsync(async () => { await BindIfChangedAsync(force: true); StateHasChanged(); });
        }

        /// <summary>Selects these rows (the others are deselected), raising RowSelected for each.</summary>
        public async Task SelectRowsAsync(int[] rowIndexes)
        {
            var rows = Rows;
            selected.Clear();
            var added = new List<(TValue Row, int Index)>();
            foreach (var i in rowIndexes)
                if (i >= 0 && i < rows.Count && !selected.Contains(rows[i])) { selected.Add(rows[i]); added.Add((rows[i], i)); }
            await Rerender();
            var ev = Events;
            if (ev?.RowSelected.HasDelegate == true)
                foreach (var (row, index) in added)
                    await ev.RowSelected.InvokeAsync(new RowSelectEventArgs<TValue> { Data = row, RowIndex = index, Datas = selected.ToList() });
        }

        public Task SelectRowAsync(int rowIndex) => SelectRowsAsync(new[] { rowIndex });

        public async Task ClearSelectionAsync()
        {
            selected.Clear(); selectedCells.Clear();
            await Rerender();
        }

        /// <summary>Index of the row whose primary-key column holds <paramref name="key"/>, or -1.</summary>
        public Task<int> GetRowIndexByPrimaryKeyAsync(object key)
        {
            var pk = LeafColumns.FirstOrDefault(c => c.IsPrimaryKey)?.Field;
            var rows = Rows;
            for (int i = 0; i < rows.Count; i++)
                if (pk != null && SfData.SameValue(SfData.GetValue(rows[i], pk), key)) return Task.FromResult(i);
            return Task.FromResult(-1);
        }

        public async Task EditCellAsync(int rowIndex, string field)
        {
            var rows = Rows;
            if (rowIndex < 0 || rowIndex >= rows.Count) return;
            var col = LeafColumns.FirstOrDefault(c => c.Field == field);
            // Only the column's own AllowEditing and primary-key flags are checked. EditSettings
            // (AllowEditing, Mode) is not, whereas Syncfusion's EditCellAsync works only in batch
            // mode with editing allowed.
            if (col is null || !col.AllowEditing || col.IsPrimaryKey) return;
            editing = (rowIndex, field);
            focusEdit = true;
            editText = ToEditText(SfData.GetValue(rows[rowIndex], field));
            var ev = Events;
            if (ev != null && ev.OnCellEdit.HasDelegate)
            {
                var a = new CellEditArgs<TValue> { Data = rows[rowIndex], RowData = rows[rowIndex], ColumnName = field, Value = SfData.GetValue(rows[rowIndex], field)! };
                await ev.OnCellEdit.InvokeAsync(a);
                if (a.Cancel) editing = null;
            }
            await Rerender();
        }

        public async Task EndEditAsync()
        {
            if (editing is { } e) await SaveCellAsync(e.Row, e.Field, editText);
            editing = null;
            await Rerender();
        }

        public async Task CloseEditAsync() { editing = null; await Rerender(); }

        /// <summary>Replaces the row whose primary key is <paramref name="key"/> with <paramref name="data"/>.</summary>
        public async Task SetRowDataAsync(object key, TValue data)
        {
            var idx = await GetRowIndexByPrimaryKeyAsync(key);
            if (idx >= 0 && DataSource is IList<TValue> list && !list.IsReadOnly)
            {
                var row = Rows[idx];
                var at = list.IndexOf(row);
                if (at >= 0 && !ReferenceEquals(list[at], data)) list[at] = data;
            }
            await Rerender();
        }

        public async Task SetCellValueAsync(object key, string field, object value)
        {
            var idx = await GetRowIndexByPrimaryKeyAsync(key);
            if (idx >= 0) SfData.SetValue(Rows[idx], field, value);
            await Rerender();
        }

        public Task ShowColumnAsync(string name, string showBy = "") => SetColumnHidden(name, showBy, false);
        public Task HideColumnAsync(string name, string hideBy = "") => SetColumnHidden(name, hideBy, true);
        public Task ShowColumnsAsync(string[] names, string showBy = "") => Task.WhenAll(names.Select(n => SetColumnHidden(n, showBy, false)));
        public Task HideColumnsAsync(string[] names, string hideBy = "") => Task.WhenAll(names.Select(n => SetColumnHidden(n, hideBy, true)));

        private async Task SetColumnHidden(string name, string by, bool hidden)
        {
            foreach (var c in LeafColumns.Where(c => by == "HeaderText" ? c.HeaderText == name : c.Field == name))
                c.HiddenByGrid = hidden;
            await Rerender();
        }

        public Task ExportToExcelAsync() => ExportToExcelAsync(null);

        /// <summary>Writes the rows' visible columns to an .xlsx (ClosedXML) and hands it to the browser.</summary>
        public async Task ExportToExcelAsync(ExcelExportProperties? properties)
        {
            var cols = ExportColumns(properties?.Columns, properties?.IncludeHiddenColumn == true, properties?.IncludeTemplateColumn == true);
            var rows = ExportRows(properties?.DataSource, properties?.ExportType ?? ExportType.AllPages);
            var bytes = GridExport.ToXlsx(cols, rows, Aggregates, ev => Events?.ExcelAggregateTemplateInfo?.Invoke(ev));
            await GridExport.DownloadAsync(JS, properties?.FileName ?? "Export.xlsx", "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet", bytes);
        }

        public Task ExportToExcelAsync(bool isMultipleExport, ExcelExportProperties? properties = null) => ExportToExcelAsync(properties);

        public Task ExportToPdfAsync() => ExportToPdfAsync(null);

        /// <summary>Writes the rows' visible columns to a plain PDF table (PDFsharp) and hands it to the browser.</summary>
        public async Task ExportToPdfAsync(PdfExportProperties? properties)
        {
            var cols = ExportColumns(properties?.Columns, properties?.IncludeHiddenColumn == true, properties?.IncludeTemplateColumn == true);
            var rows = ExportRows(properties?.DataSource, properties?.ExportType ?? ExportType.AllPages);
            var bytes = await GridExport.ToPdfAsync(cols, rows, properties, Navigation.BaseUri);
            if (bytes is null) return;
            await GridExport.DownloadAsync(JS, properties?.FileName ?? "Export.pdf", "application/pdf", bytes);
        }

        public Task ExportToPdfAsync(PdfExportProperties? properties, object? theme) => ExportToPdfAsync(properties);
        public Task ExportToPdfAsync(bool isMultipleExport, PdfExportProperties? properties = null) => ExportToPdfAsync(properties);

        /// <summary>The columns written to a file: those with a field (template-only columns have no value to write).</summary>
        private List<GridColumn> ExportColumns(List<GridColumn>? given, bool hidden, bool templates) =>
            given ?? (hidden ? LeafColumns : VisibleColumns).Where(c => !string.IsNullOrEmpty(c.Field) && c.Commands.Count == 0).ToList();

        private List<object?> ExportRows(object? source, ExportType type)
        {
            if (source is System.Collections.IEnumerable e && source is not string) return e.Cast<object?>().ToList();
            var rows = Rows;
            return (type == ExportType.CurrentPage ? PageRows(rows) : rows).Cast<object?>().ToList();
        }

        // ---- rendering ----

        private int PageSize => PageSettings?.PageSize > 0 ? PageSettings.PageSize : 12;

        private IEnumerable<TValue> PageRows(List<TValue> rows) => AllowPaging ? rows.Skip(page * PageSize).Take(PageSize) : rows;

        protected override void BuildRenderTree(RenderTreeBuilder b)
        {
            b.OpenComponent<CascadingValue<SfGridBase>>(0);
            b.AddComponentParameter(1, "Value", this);
            b.AddComponentParameter(2, "IsFixed", true);
            b.AddComponentParameter(3, "ChildContent", ChildContent);
            b.CloseComponent();

            var rows = Rows;
            var cols = VisibleColumns;
            var pages = Math.Max(1, (rows.Count + PageSize - 1) / PageSize);
            if (page >= pages) page = pages - 1;

            RenderToolbar(b);

            b.OpenElement(10, "div");
            b.AddMultipleAttributes(11, Attrs("e-grid " + CssClass));
            var style = (string.IsNullOrEmpty(Width) ? "" : $"width:{Width};") + (string.IsNullOrEmpty(Height) || Height == "100%" || Height == "auto" ? "" : $"max-height:{Height};") + "overflow:auto;";
            b.AddAttribute(12, "style", style);
            b.OpenElement(13, "table");
            b.AddAttribute(14, "class", "e-table table table-sm" + (EnableHover ? " table-hover" : "") + (EnableAltRow ? " table-striped" : ""));

            // header: a group row for stacked columns, then one cell per visible column
            b.OpenElement(15, "thead");
            // the header stays in view while the rows scroll inside the grid's height
            b.AddAttribute(155, "style", "position:sticky;top:0;z-index:1;background:#fff");
            if (cols.Any(c => c.ParentColumn != null))
            {
                b.OpenElement(16, "tr");
                foreach (var grp in Groups(cols))
                {
                    b.OpenElement(17, "th");
                    b.AddAttribute(18, "colspan", grp.Span);
                    b.AddAttribute(19, "class", "text-center");
                    b.AddContent(20, grp.Parent?.HeaderText);
                    b.CloseElement();
                }
                b.CloseElement();
            }
            b.OpenElement(21, "tr");
            foreach (var c in cols)
            {
                b.OpenElement(22, "th");
                b.AddAttribute(23, "style", $"{WidthStyle(c.Width)}text-align:{Align(c.HeaderTextAlign ?? c.TextAlign)};");
                if (c.HeaderTemplate != null) b.AddContent(24, c.HeaderTemplate(c));
                else b.AddContent(25, c.HeaderText ?? c.Field);
                b.CloseElement();
            }
            b.CloseElement();
            b.CloseElement();

            // body
            b.OpenElement(30, "tbody");
            if (rows.Count == 0)
            {
                b.OpenElement(31, "tr");
                b.OpenElement(32, "td");
                b.AddAttribute(33, "colspan", Math.Max(1, cols.Count));
                // With no template the stub shows a Portuguese message, while Syncfusion's default
                // text is "No records to display" unless it is localized.
                if (Templates?.EmptyRecordTemplate != null) b.AddContent(34, Templates.EmptyRecordTemplate(new EmptyRecordTemplateContext()));
                else b.AddContent(35, "Nenhum registro para exibir");
                b.CloseElement();
                b.CloseElement();
            }
            var start = AllowPaging ? page * PageSize : 0;
            var rowIndex = start;
            foreach (var row in PageRows(rows))
            {
                var ri = rowIndex++;
                b.OpenElement(40, "tr");
                var cls = new List<string> { "e-row" };
                var isSel = selected.Any(s => ReferenceEquals(s, row) || Equals(s, row));
                if (isSel) cls.Add("e-active table-active");
                if (row != null && rowInfo.TryGetValue(row, out var rd)) cls.AddRange(rd.Classes);
                b.AddAttribute(41, "class", string.Join(" ", cls));
                if (isSel) b.AddAttribute(141, "style", "background-color:#cfe2ff");
                b.AddAttribute(42, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, e => { if (!AllowSelection && Templates?.DetailTemplate != null && row != null && !expanded.Remove(row)) expanded.Add(row); return RowClickAsync(row, ri, -1, e); }));
                for (int ci = 0; ci < cols.Count; ci++)
                {
                    var c = cols[ci];
                    var cellIndex = ci;
                    b.OpenElement(43, "td");
                    var ccls = new List<string> { "e-rowcell" };
                    if (row != null && cellInfo.TryGetValue((row, c), out var cd)) ccls.AddRange(cd.Classes);
                    if (selectedCells.Contains((ri, ci))) ccls.Add("e-cellselectionbackground table-active");
                    if (c.CustomAttributes != null) b.AddMultipleAttributes(44, c.CustomAttributes.Where(kv => kv.Key != "class"));
                    if (c.CustomAttributes != null && c.CustomAttributes.TryGetValue("class", out var extra)) ccls.Add(extra?.ToString() ?? "");
                    b.AddAttribute(45, "class", string.Join(" ", ccls));
                    b.AddAttribute(46, "style", $"text-align:{Align(c.TextAlign)};" + (AllowTextWrap ? "" : "white-space:nowrap;"));
                    b.AddAttribute(47, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => CellClickAsync(row, ri, cellIndex)));
                    b.AddAttribute(48, "ondblclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => CellDoubleClickAsync(ri, c)));
                    if (editing is { } ed && ed.Row == ri && ed.Field == c.Field)
                    {
                        // Every edited cell gets a plain text box, whatever the column's EditType
                        // or type, and the text is converted to the field's type only on save.
                        // Syncfusion shows numeric, date or checkbox editors instead.
                        b.OpenElement(49, "input");
                        b.AddAttribute(50, "class", "form-control form-control-sm");
                        b.AddAttribute(51, "value", editText);
                        b.AddAttribute(52, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, e => { editText = e.Value?.ToString(); return SaveCellAsync(ri, c.Field!, editText); }));
                        b.AddAttribute(53, "onkeydown", EventCallback.Factory.Create<KeyboardEventArgs>(this, e => e.Key == "Escape" ? CloseEditAsync() : Task.CompletedTask));
                        b.AddAttribute(54, "autofocus", true);
                        b.AddElementReferenceCapture(154, r => editInput = r);
                        b.CloseElement();
                    }
                    else if (c.Commands.Count > 0)
                    {
                        foreach (var cmd in c.Commands)
                        {
                            b.OpenElement(55, "button");
                            b.AddAttribute(56, "type", "button");
                            b.AddAttribute(57, "class", "btn btn-sm e-btn " + cmd.ButtonOption?.CssClass);
                            b.AddAttribute(58, "title", cmd.Title);
                            b.AddAttribute(59, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => OnCommandAsync(cmd, row)));
                            b.AddEventStopPropagationAttribute(60, "onclick", true);
                            if (!string.IsNullOrEmpty(cmd.ButtonOption?.IconCss)) { b.OpenElement(61, "span"); b.AddAttribute(62, "class", cmd.ButtonOption!.IconCss); b.CloseElement(); }
                            b.AddContent(63, cmd.ButtonOption?.Content ?? (string.IsNullOrEmpty(cmd.ButtonOption?.IconCss) ? cmd.Title ?? cmd.ID : null));
                            b.CloseElement();
                        }
                    }
                    else if (c.Template != null) b.AddContent(64, c.Template(row!));
                    else
                    {
                        var v = SfData.GetValue(row, c.Field);
                        // Any bool value is drawn as a disabled checkbox even without
                        // DisplayAsCheckBox, while Syncfusion shows bool values as text unless
                        // that is set.
                        if (c.DisplayAsCheckBox || c.Type == ColumnType.CheckBox || v is bool)
                        {
                            b.OpenElement(65, "input");
                            b.AddAttribute(66, "type", "checkbox");
                            b.AddAttribute(67, "disabled", true);
                            b.AddAttribute(68, "checked", v is true);
                            b.CloseElement();
                        }
                        else b.AddContent(69, c.FormatValue(v));
                    }
                    b.CloseElement();
                }
                b.CloseElement();

                // The detail row opens under each selected row and each toggled row, and no
                // expand-arrow column is drawn, unlike Syncfusion, where that arrow opens and
                // closes it.
                if (Templates?.DetailTemplate != null && row != null && (selected.Any(s => ReferenceEquals(s, row)) || expanded.Contains(row)))
                {
                    b.OpenElement(70, "tr");
                    b.AddAttribute(71, "class", "e-detailrow");
                    b.OpenElement(72, "td");
                    b.AddAttribute(73, "colspan", Math.Max(1, cols.Count));
                    b.AddContent(74, Templates.DetailTemplate(row));
                    b.CloseElement();
                    b.CloseElement();
                }
            }
            b.CloseElement();

            // footer: one row per aggregate
            if (Aggregates.Count > 0 && rows.Count > 0)
            {
                b.OpenElement(80, "tfoot");
                foreach (var agg in Aggregates)
                {
                    b.OpenElement(81, "tr");
                    b.AddAttribute(82, "class", "e-summaryrow");
                    foreach (var c in cols)
                    {
                        b.OpenElement(83, "td");
                        b.AddAttribute(84, "style", $"text-align:{Align(c.TextAlign)};font-weight:bold;");
                        foreach (var ac in agg.Columns.Where(a => a.Field == c.Field || (a.ColumnName != null && a.ColumnName == c.Field)))
                        {
                            var ctx = GridExport.Aggregate(ac, rows.Cast<object?>());
                            if (ac.FooterTemplate != null) b.AddContent(85, ac.FooterTemplate(ctx));
                            else b.AddContent(86, ac.Type switch
                            {
                                AggregateType.Average => ctx.Average, AggregateType.Count => ctx.Count, AggregateType.Min => ctx.Min,
                                AggregateType.Max => ctx.Max, AggregateType.Custom => ctx.Custom, _ => ctx.Sum
                            });
                        }
                        b.CloseElement();
                    }
                    b.CloseElement();
                }
                b.CloseElement();
            }
            b.CloseElement(); // table

            // The pager has only previous and next buttons and a count, not Syncfusion's numbered
            // page buttons and page-size controls.
            if (AllowPaging && pages > 1)
            {
                b.OpenElement(90, "div");
                b.AddAttribute(91, "class", "e-pager d-flex gap-2 align-items-center p-1");
                b.OpenElement(92, "button");
                b.AddAttribute(93, "type", "button");
                b.AddAttribute(94, "class", "btn btn-sm btn-outline-secondary");
                b.AddAttribute(95, "disabled", page == 0);
                b.AddAttribute(96, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => page--));
                b.AddContent(97, "‹");
                b.CloseElement();
                b.OpenElement(98, "span");
                b.AddContent(99, $"{page + 1} / {pages} ({rows.Count})");
                b.CloseElement();
                b.OpenElement(100, "button");
                b.AddAttribute(101, "type", "button");
                b.AddAttribute(102, "class", "btn btn-sm btn-outline-secondary");
                b.AddAttribute(103, "disabled", page >= pages - 1);
                b.AddAttribute(104, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => page++));
                b.AddContent(105, "›");
                b.CloseElement();
                b.CloseElement();
            }
            b.CloseElement(); // div
        }

        private static IEnumerable<(GridColumn? Parent, int Span)> Groups(List<GridColumn> cols)
        {
            GridColumn? cur = null; int span = 0; bool first = true;
            foreach (var c in cols)
            {
                if (!first && c.ParentColumn == cur) { span++; continue; }
                if (!first) yield return (cur, span);
                cur = c.ParentColumn; span = 1; first = false;
            }
            if (!first) yield return (cur, span);
        }

        private static string WidthStyle(string? w) => string.IsNullOrEmpty(w) ? "" : $"width:{(w.All(char.IsDigit) ? w + "px" : w)};";

        private static string Align(TextAlign? a) => a switch { TextAlign.Right => "right", TextAlign.Center => "center", TextAlign.Justify => "justify", _ => "left" };

        private async Task RowClickAsync(TValue row, int rowIndex, int cellIndex, MouseEventArgs e)
        {
            if (!AllowSelection || row is null) return;
            var mode = SelectionSettings?.Mode ?? SelectionMode.Row;
            if (mode == SelectionMode.Cell) return;
            var multiple = SelectionSettings?.Type == SelectionType.Multiple;
            var ev = Events;
            var isSelected = selected.Any(s => ReferenceEquals(s, row) || Equals(s, row));
            if (isSelected && (multiple || SelectionSettings?.PersistSelection == true || e.CtrlKey))
            {
                selected.RemoveAll(s => ReferenceEquals(s, row) || Equals(s, row));
                if (ev?.RowDeselected.HasDelegate == true) await ev.RowDeselected.InvokeAsync(new RowDeselectEventArgs<TValue> { Data = row, RowIndex = rowIndex, Datas = selected.ToList(), IsInteracted = true });
                return;
            }
            // In single selection, clicking an already selected row without Ctrl or
            // PersistSelection leaves it selected. Syncfusion's grid by default (EnableToggle)
            // deselects it.
            if (isSelected) return;
            // With Type Multiple, a plain click adds the row and keeps the others selected, as
            // Ctrl+click would. Syncfusion's grid needs Ctrl or Shift to add rows and otherwise
            // selects only the clicked one.
            if (!multiple)
            {
                foreach (var old in selected.ToList())
                {
                    selected.Remove(old);
                    if (ev?.RowDeselected.HasDelegate == true) await ev.RowDeselected.InvokeAsync(new RowDeselectEventArgs<TValue> { Data = old, RowIndex = Rows.IndexOf(old), Datas = selected.ToList(), IsInteracted = true });
                }
            }
            selected.Add(row);
            if (ev?.RowSelected.HasDelegate == true) await ev.RowSelected.InvokeAsync(new RowSelectEventArgs<TValue> { Data = row, RowIndex = rowIndex, Datas = selected.ToList(), IsInteracted = true });
        }

        private async Task CellClickAsync(TValue row, int rowIndex, int cellIndex)
        {
            var mode = SelectionSettings?.Mode ?? SelectionMode.Row;
            if (!AllowSelection || mode == SelectionMode.Row) return;
            if (SelectionSettings?.Type != SelectionType.Multiple) selectedCells.Clear();
            if (!selectedCells.Contains((rowIndex, cellIndex))) selectedCells.Add((rowIndex, cellIndex));
            var ev = Events;
            if (ev?.CellSelected.HasDelegate == true)
                await ev.CellSelected.InvokeAsync(new CellSelectEventArgs<TValue> { Data = row, RowIndex = rowIndex, CellIndex = cellIndex, IsInteracted = true });
        }

        private async Task CellDoubleClickAsync(int rowIndex, GridColumn c)
        {
            if (EditSettings?.AllowEditing == true && c.Field != null) await EditCellAsync(rowIndex, c.Field);
        }

        private async Task SaveCellAsync(int rowIndex, string field, string? text)
        {
            var rows = Rows;
            if (rowIndex < 0 || rowIndex >= rows.Count) { editing = null; return; }
            var row = rows[rowIndex];
            var previous = SfData.GetValue(row, field);
            var type = SfData.GetFieldType(typeof(TValue), field) ?? typeof(string);
            object? value;
            try { value = SfData.ConvertTo(text, type); }
            catch { editing = null; return; }
            editing = null;
            if (SfData.SameValue(previous, value)) return;
            var args = new CellSaveArgs<TValue> { Data = row, RowData = row, ColumnName = field, Value = value!, PreviousValue = previous! };
            // The value is written to the row at once, with no later Update step. In Syncfusion's
            // batch mode, changes stay pending until saved, and Cancel drops them.
            SfData.SetValue(row, field, value);
            var ev = Events;
            if (ev?.CellSaved.HasDelegate == true) await ev.CellSaved.InvokeAsync(args);
            if (args.Cancel) SfData.SetValue(row, field, previous);
        }

        private static string? ToEditText(object? v) => v switch
        {
            null => "",
            DateTime d => d.ToString("d", CultureInfo.CurrentCulture),
            IFormattable f => f.ToString(null, CultureInfo.CurrentCulture),
            _ => v.ToString()
        };

        internal override async Task OnCommandAsync(GridCommandColumn command, object? row)
        {
            var ev = Events;
            // Only CommandClicked is raised, and the command's Type and Cancel are not read. Edit,
            // Delete, Save and Cancel buttons therefore do not edit or remove the row as
            // Syncfusion's built-in commands do.
            if (ev?.CommandClicked.HasDelegate == true)
                await ev.CommandClicked.InvokeAsync(new CommandClickEventArgs<TValue> { CommandColumn = command, RowData = (TValue)row! });
        }

        private sealed class CellKeyComparer : IEqualityComparer<(object Row, GridColumn Col)>
        {
            public bool Equals((object Row, GridColumn Col) x, (object Row, GridColumn Col) y) => ReferenceEquals(x.Row, y.Row) && ReferenceEquals(x.Col, y.Col);
            public int GetHashCode((object Row, GridColumn Col) k) => HashCode.Combine(System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(k.Row), System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(k.Col));
        }
    }
}
