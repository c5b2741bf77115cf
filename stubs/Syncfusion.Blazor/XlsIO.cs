// Stand-in for Syncfusion.XlsIO (not served here): only the path the UI takes to read an uploaded
// workbook — ExcelEngine → Excel.Workbooks.Open(stream) → Worksheets[0] → ExportDataTable(UsedRange,
// ColumnNames) — handed on to ExcelDataReader. Columns are untyped (object); empty cells are DBNull.
using System.Data;
using ExcelDataReader;

namespace Syncfusion.XlsIO
{
    public enum ExcelVersion { Excel97to2003, Excel2007, Excel2010, Excel2013, Excel2016, Xlsx }

    [Flags]
    public enum ExcelExportDataTableOptions
    {
        None = 0,
        ColumnNames = 1,
        ComputedFormulaValues = 2,
        DetectColumnTypes = 4,
        DefaultStyleColumnTypes = 8,
        PreserveOleDate = 16,
    }

    public sealed class ExcelEngine : IDisposable
    {
        public IApplication Excel { get; } = new Application();
        public void Dispose() { }
    }

    public interface IApplication
    {
        /// <summary>
        /// DefaultVersion is stored but never used when a workbook is read.
        /// </summary>
        ExcelVersion DefaultVersion { get; set; }
        IWorkbooks Workbooks { get; }
    }

    public interface IWorkbooks
    {
        IWorkbook Open(Stream stream);
    }

    public interface IWorkbook
    {
        IWorksheets Worksheets { get; }
        void Close();
    }

    public interface IWorksheets
    {
        IWorksheet this[int index] { get; }
        IWorksheet this[string name] { get; }
        int Count { get; }
    }

    public interface IRange
    {
        int Row { get; }
        int Column { get; }
        int LastRow { get; }
        int LastColumn { get; }
    }

    public interface IWorksheet
    {
        string Name { get; }
        IRange UsedRange { get; }
        DataTable ExportDataTable(IRange range, ExcelExportDataTableOptions options);
    }

    internal sealed class Application : IApplication, IWorkbooks
    {
        public ExcelVersion DefaultVersion { get; set; } = ExcelVersion.Xlsx;
        public IWorkbooks Workbooks => this;

        public IWorkbook Open(Stream stream)
        {
            // ExcelDataReader's configuration asks for code page 1252, which .NET provides only
            // through the code-pages provider.
            System.Text.Encoding.RegisterProvider(System.Text.CodePagesEncodingProvider.Instance);
            using var reader = ExcelReaderFactory.CreateReader(stream);
            var sheets = new List<Worksheet>();
            do
            {
                var rows = new List<object?[]>();
                while (reader.Read())
                {
                    var r = new object?[reader.FieldCount];
                    for (int i = 0; i < r.Length; i++) r[i] = reader.GetValue(i);
                    rows.Add(r);
                }
                sheets.Add(new Worksheet(reader.Name, rows));
            } while (reader.NextResult());
            return new Workbook(sheets);
        }
    }

    internal sealed class Workbook : IWorkbook, IWorksheets
    {
        private readonly List<Worksheet> sheets;
        public Workbook(List<Worksheet> sheets) => this.sheets = sheets;
        public IWorksheets Worksheets => this;
        public IWorksheet this[int index] => sheets[index];
        public IWorksheet this[string name] => sheets.First(s => s.Name == name);
        public int Count => sheets.Count;
        /// <summary>
        /// Close does nothing here, and neither does ExcelEngine.Dispose; Open has already read
        /// every sheet into memory and disposed its reader.
        /// </summary>
        public void Close() { }
    }

    internal sealed record Range(int Row, int Column, int LastRow, int LastColumn) : IRange;

    internal sealed class Worksheet : IWorksheet
    {
        private readonly List<object?[]> rows;

        public Worksheet(string name, List<object?[]> rows)
        {
            Name = name;
            this.rows = rows;
        }

        public string Name { get; }

        private static bool Blank(object? v) => v is null || v is DBNull || (v is string s && s.Length == 0);

        /// <summary>From the first to the last row and column holding a value (1-based, as in Excel).</summary>
        public IRange UsedRange
        {
            get
            {
                int r0 = int.MaxValue, c0 = int.MaxValue, r1 = 0, c1 = 0;
                for (int r = 0; r < rows.Count; r++)
                    for (int c = 0; c < rows[r].Length; c++)
                        if (!Blank(rows[r][c])) { r0 = Math.Min(r0, r + 1); c0 = Math.Min(c0, c + 1); r1 = Math.Max(r1, r + 1); c1 = Math.Max(c1, c + 1); }
                return r1 == 0 ? new Range(1, 1, 0, 0) : new Range(r0, c0, r1, c1);
            }
        }

        /// <summary>
        /// Every option other than ColumnNames is ignored in this stub.
        /// </summary>
        public DataTable ExportDataTable(IRange range, ExcelExportDataTableOptions options)
        {
            var table = new DataTable(Name);
            var first = range.Row;
            var withNames = options.HasFlag(ExcelExportDataTableOptions.ColumnNames);
            for (int c = range.Column; c <= range.LastColumn; c++)
            {
                var name = withNames ? Cell(first, c)?.ToString() : null;
                if (string.IsNullOrWhiteSpace(name)) name = $"Column{c - range.Column + 1}";
                while (table.Columns.Contains(name)) name += "_";
                table.Columns.Add(name, typeof(object));
            }
            for (int r = withNames ? first + 1 : first; r <= range.LastRow; r++)
            {
                var values = new object[table.Columns.Count];
                for (int c = range.Column; c <= range.LastColumn; c++)
                {
                    var v = Cell(r, c);
                    values[c - range.Column] = Blank(v) ? DBNull.Value : v!;
                }
                table.Rows.Add(values);
            }
            return table;
        }

        private object? Cell(int row, int column) => row - 1 < rows.Count && column - 1 < rows[row - 1].Length ? rows[row - 1][column - 1] : null;
    }
}
