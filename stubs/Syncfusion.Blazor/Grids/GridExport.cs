// Stand-in for the Syncfusion grid's aggregates and Excel/PDF export (not served here): sums and
// counts for the footer, an .xlsx written by ClosedXML, a plain PDF table written by PDFsharp, and
// the hand-over of the file to the browser.
using System.Globalization;
using ClosedXML.Excel;
using Microsoft.JSInterop;

namespace Syncfusion.Blazor.Grids
{
    internal static class GridExport
    {
        public static AggregateTemplateContext Aggregate(GridAggregateColumn ac, IEnumerable<object?> rows)
        {
            var values = rows.Select(r => SfData.GetValue(r, ac.Field)).ToList();
            var nums = values.Where(v => v is IConvertible && v is not string && v is not bool && v is not DateTime)
                             .Select(v => Convert.ToDecimal(v, CultureInfo.InvariantCulture)).ToList();
            string F(decimal? d) => d is null ? "" : SfData.Format(d.Value, ac.Format);
            return new AggregateTemplateContext
            {
                Field = ac.Field,
                Sum = F(nums.Sum()),
                Average = F(nums.Count == 0 ? 0 : nums.Average()),
                Min = F(nums.Count == 0 ? null : nums.Min()),
                Max = F(nums.Count == 0 ? null : nums.Max()),
                Count = values.Count.ToString(CultureInfo.CurrentCulture),
                TrueCount = values.Count(v => v is true).ToString(CultureInfo.CurrentCulture),
                FalseCount = values.Count(v => v is false).ToString(CultureInfo.CurrentCulture),
                Custom = "",
            };
        }

        private static object? AggregateValue(GridAggregateColumn ac, IEnumerable<object?> rows)
        {
            var ctx = Aggregate(ac, rows);
            return ac.Type switch
            {
                AggregateType.Average => ctx.Average, AggregateType.Count => ctx.Count, AggregateType.Min => ctx.Min,
                AggregateType.Max => ctx.Max, AggregateType.Custom => null, _ => ctx.Sum
            };
        }

        public static byte[] ToXlsx(List<GridColumn> cols, List<object?> rows, List<GridAggregate> aggregates, Action<ExcelAggregateEventArgs> onAggregate)
        {
            using var wb = new XLWorkbook();
            var ws = wb.Worksheets.Add("Plan1");
            for (int c = 0; c < cols.Count; c++)
            {
                ws.Cell(1, c + 1).Value = cols[c].HeaderText ?? cols[c].Field ?? "";
                ws.Cell(1, c + 1).Style.Font.Bold = true;
            }
            int r = 2;
            foreach (var row in rows)
            {
                for (int c = 0; c < cols.Count; c++)
                    ws.Cell(r, c + 1).Value = ToXl(ForeignOrValue(cols[c], row));
                r++;
            }
            foreach (var agg in aggregates)
            {
                for (int c = 0; c < cols.Count; c++)
                    foreach (var ac in agg.Columns.Where(a => a.Field == cols[c].Field))
                    {
                        var args = new ExcelAggregateEventArgs { Column = ac, Value = AggregateValue(ac, rows)! };
                        args.Cell.Value = args.Value;
                        onAggregate(args);
                        ws.Cell(r, c + 1).Value = ToXl(args.Cell.Value);
                        ws.Cell(r, c + 1).Style.Font.Bold = true;
                    }
                r++;
            }
            ws.Columns().AdjustToContents(1, Math.Min(r, 200));
            using var ms = new MemoryStream();
            wb.SaveAs(ms);
            return ms.ToArray();
        }

        private static object? ForeignOrValue(GridColumn col, object? row)
        {
            var v = SfData.GetValue(row, col.Field);
            var m = col.GetType().GetMethod("Lookup", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
            return m is null ? v : m.Invoke(col, new[] { v });
        }

        private static XLCellValue ToXl(object? v) => v switch
        {
            null => Blank.Value,
            string s => s,
            bool b => b,
            DateTime d => d,
            DateOnly d => d.ToDateTime(TimeOnly.MinValue),
            TimeSpan t => t,
            Enum e => e.ToString(),
            IConvertible c when v is not char => Convert.ToDouble(c, CultureInfo.InvariantCulture),
            _ => v.ToString() ?? ""
        };

        /// <summary>A PDF with the header lines and a plain table; null (nothing downloaded) when it fails.</summary>
        public static async Task<byte[]?> ToPdfAsync(List<GridColumn> cols, List<object?> rows, PdfExportProperties? props, string baseUri)
        {
            // No aggregates are passed in, so the PDF carries no footer rows and
            // PdfAggregateTemplateInfo is never raised on this path, whereas Syncfusion's PDF
            // export writes the aggregate rows and raises that event for them.
            try { await PdfTable.LoadFontAsync(baseUri); return PdfTable.Write(cols, rows, props); }
            catch (Exception ex) { Console.Error.WriteLine($"PDF export: {ex.Message}"); return null; }
        }

        private static bool scriptReady;

        /// <summary>Hands a file to the browser (Blob + URL.createObjectURL + a clicked link).</summary>
        public static async Task DownloadAsync(IJSRuntime js, string fileName, string mime, byte[] bytes)
        {
            if (!scriptReady)
            {
                await js.InvokeVoidAsync("eval", "window.sfStubDownload = function (name, mime, b64) {" +
                    "var bin = atob(b64); var a = new Uint8Array(bin.length); for (var i = 0; i < bin.length; i++) a[i] = bin.charCodeAt(i);" +
                    "var url = URL.createObjectURL(new Blob([a], { type: mime })); var l = document.createElement('a');" +
                    "l.href = url; l.download = name; document.body.appendChild(l); l.click(); l.remove(); setTimeout(function () { URL.revokeObjectURL(url); }, 1000); };");
                scriptReady = true;
            }
            await js.InvokeVoidAsync("sfStubDownload", fileName, mime, Convert.ToBase64String(bytes));
        }
    }
}
