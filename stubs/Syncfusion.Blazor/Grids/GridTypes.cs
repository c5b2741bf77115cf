// Stand-in for Syncfusion.Blazor.Grids (not served here): enums, event arguments, settings and
// export types that the UI's pages use. Only the members the pages read or set.
using Microsoft.AspNetCore.Components;

namespace Syncfusion.Blazor.Grids
{
    public enum TextAlign { Left, Right, Center, Justify }
    public enum ClipMode { Clip, Ellipsis, EllipsisWithTooltip }
    public enum ColumnType { None, String, Number, Integer, Decimal, Double, Long, Boolean, Date, DateTime, DateOnly, TimeOnly, CheckBox }
    public enum EditType { DefaultEdit, BooleanEdit, DropDownEdit, DatePickerEdit, DateTimePickerEdit, NumericEdit, TimePickerEdit }
    public enum EditMode { Normal, Dialog, Batch }
    public enum FilterType { FilterBar, Excel, Menu, CheckBox }
    public enum SelectionMode { Row, Cell, Both, Multiple }
    public enum SelectionType { Single, Multiple }
    public enum CellSelectionMode { Flow, Box, BoxWithBorder }
    public enum AggregateType { Sum, Average, Max, Min, Count, TrueCount, FalseCount, Custom }
    public enum NewRowPosition { Top, Bottom }
    public enum CommandButtonType { None, Edit, Delete, Save, Cancel }
    public enum WrapMode { Both, Header, Content }
    public enum SortDirection { Ascending, Descending }
    public enum ExportType { AllPages, CurrentPage }
    public enum PageOrientation { Landscape, Portrait }
    public enum ContentType { Text, PageNumber, Line, Image }
    public enum CheckboxSelectionType { Default, ResetOnRowClick }

    /// <summary>A rendered cell or row of the grid: the classes that events add to it.</summary>
    public class CellDOM
    {
        internal List<string> Classes { get; } = new();
        internal Dictionary<string, object> Attributes { get; } = new();
        public void AddClass(string[] classNames) => Classes.AddRange(classNames.Where(c => !string.IsNullOrWhiteSpace(c)));
        public void AddClass(string className) => AddClass(new[] { className });
        public void RemoveClass(string[] classNames) => Classes.RemoveAll(classNames.Contains);
        /// <summary>
        /// AddStyle and SetAttribute write to Attributes, but the stub grid never reads Attributes
        /// when it draws, so only the added classes reach the page; in Syncfusion a style added in
        /// QueryCellInfo or RowDataBound shows on the cell or row.
        /// </summary>
        public void AddStyle(string[] styles) => Attributes["style"] = string.Join(";", styles);
        public void SetAttribute(string name, object value) => Attributes[name] = value;
    }

    public class RowSelectEventArgs<T>
    {
        public T Data { get; set; }
        public int RowIndex { get; set; }
        public List<T> Datas { get; set; } = new();
        public bool IsInteracted { get; set; }
        public bool Cancel { get; set; }
    }

    public class RowDeselectEventArgs<T> : RowSelectEventArgs<T> { }

    public class RowSelectingEventArgs<T> : RowSelectEventArgs<T> { }

    public class QueryCellInfoEventArgs<T>
    {
        public T Data { get; set; }
        public GridColumn Column { get; set; }
        public CellDOM Cell { get; set; } = new();
        /// <summary>
        /// The stub grid never reads ColSpan or RowSpan, so cells are not merged as they are when
        /// these are set in Syncfusion's QueryCellInfo.
        /// </summary>
        public int ColSpan { get; set; } = 1;
        public int RowSpan { get; set; } = 1;
    }

    public class RowDataBoundEventArgs<T>
    {
        public T Data { get; set; }
        public CellDOM Row { get; set; } = new();
        /// <summary>
        /// The stub never reads IsSelectable, so a row set to false can still be clicked and
        /// selected, unlike in Syncfusion's grid.
        /// </summary>
        public bool IsSelectable { get; set; } = true;
    }

    public class CommandClickEventArgs<T>
    {
        public GridCommandColumn CommandColumn { get; set; }
        public T RowData { get; set; }
        public bool Cancel { get; set; }
    }

    public class CellSelectEventArgs<T>
    {
        public T Data { get; set; }
        public int RowIndex { get; set; }
        public int CellIndex { get; set; }
        public bool IsInteracted { get; set; }
    }

    public class CellEditArgs<T>
    {
        public T Data { get; set; }
        public T RowData { get; set; }
        public string ColumnName { get; set; }
        public object Value { get; set; }
        public bool Cancel { get; set; }
    }

    public class CellSaveArgs<T>
    {
        public T Data { get; set; }
        public T RowData { get; set; }
        public string ColumnName { get; set; }
        public object Value { get; set; }
        public object PreviousValue { get; set; }
        public bool Cancel { get; set; }
    }

    public class ActionEventArgs<T>
    {
        public T Data { get; set; }
        public T RowData { get; set; }
        public bool Cancel { get; set; }
    }

    /// <summary>Context of an aggregate's footer template: the aggregate values as text.</summary>
    public class AggregateTemplateContext
    {
        public string Sum { get; set; }
        public string Average { get; set; }
        public string Min { get; set; }
        public string Max { get; set; }
        public string Count { get; set; }
        public string TrueCount { get; set; }
        public string FalseCount { get; set; }
        public string Custom { get; set; }
        public string Field { get; set; }
        public string Key { get; set; }
    }

    /// <summary>Context of the empty-record template.</summary>
    public class EmptyRecordTemplateContext { }

    /// <summary>Context of a filter template.</summary>
    public class PredicateModel<T>
    {
        public string Field { get; set; }
        public string Operator { get; set; }
        public T Value { get; set; }
        public bool IgnoreCase { get; set; }
        public string Predicate { get; set; }
    }

    public class PredicateModel : PredicateModel<object> { }

    public class ExportCell
    {
        public object Value { get; set; }
    }

    public class ExcelAggregateEventArgs
    {
        public GridAggregateColumn Column { get; set; }
        public ExportCell Cell { get; set; } = new();
        public object Value { get; set; }
    }

    public class PdfAggregateEventArgs
    {
        public GridAggregateColumn Column { get; set; }
        public ExportCell Cell { get; set; } = new();
        public object Value { get; set; }
    }

    public class CommandButtonOptions
    {
        public string Content { get; set; }
        public string IconCss { get; set; }
        public string CssClass { get; set; }
        public bool Disabled { get; set; }
        public bool IsPrimary { get; set; }
    }

    public interface IEditorSettings { }

    public class NumericEditCellParams : IEditorSettings
    {
        public Syncfusion.Blazor.Inputs.NumericTextBoxModel<object> Params { get; set; }
    }

    public class ExcelExportProperties
    {
        public string FileName { get; set; }
        public ExportType ExportType { get; set; }
        public bool IncludeTemplateColumn { get; set; }
        public bool IncludeHiddenColumn { get; set; }
        public List<GridColumn> Columns { get; set; }
        public object DataSource { get; set; }
    }

    public class PdfPosition
    {
        public double X { get; set; }
        public double Y { get; set; }
    }

    public class PdfContentStyle
    {
        public string TextBrushColor { get; set; }
        public double FontSize { get; set; }
        public string PenColor { get; set; }
        public bool Bold { get; set; }
    }

    public class PdfHeaderFooterContent
    {
        public ContentType Type { get; set; }
        public string Value { get; set; }
        public PdfPosition Position { get; set; }
        public PdfContentStyle Style { get; set; }
    }

    public class PdfHeader
    {
        public double FromTop { get; set; }
        public double Height { get; set; }
        public List<PdfHeaderFooterContent> Contents { get; set; }
    }

    public class PdfFooter : PdfHeader
    {
        public double FromBottom { get; set; }
    }

    public class PdfExportProperties
    {
        public string FileName { get; set; }
        public ExportType ExportType { get; set; }
        public bool IncludeTemplateColumn { get; set; }
        public bool IncludeHiddenColumn { get; set; }
        public PageOrientation PageOrientation { get; set; }
        public PdfHeader Header { get; set; }
        public PdfFooter Footer { get; set; }
        public List<GridColumn> Columns { get; set; }
        public object DataSource { get; set; }
    }
}
