// Stand-in for the Syncfusion grid's PDF export (not served here): a plain table of the visible
// columns written with PDFsharp, in DejaVu Sans. The browser has no font files, so the font is this
// library's static file _content/Syncfusion.Blazor/fonts/DejaVuSans.ttf, fetched on the first export.
using PdfSharp.Drawing;
using PdfSharp.Fonts;
using PdfSharp.Pdf;

namespace Syncfusion.Blazor.Grids
{
    internal static class PdfTable
    {
        private sealed class EmbeddedFontResolver : IFontResolver
        {
            public FontResolverInfo? ResolveTypeface(string familyName, bool isBold, bool isItalic) => new FontResolverInfo("DejaVuSans");
            public byte[]? GetFont(string faceName) => font;
        }

        private static byte[]? font;

        /// <summary>Loads the font once (from the app's own address).</summary>
        public static async Task LoadFontAsync(string baseUri)
        {
            if (font != null) return;
            using var http = new HttpClient();
            font = await http.GetByteArrayAsync(new Uri(new Uri(baseUri), "_content/Syncfusion.Blazor/fonts/DejaVuSans.ttf"));
        }

        public static byte[] Write(List<GridColumn> cols, List<object?> rows, PdfExportProperties? props)
        {
            if (GlobalFontSettings.FontResolver is null) GlobalFontSettings.FontResolver = new EmbeddedFontResolver();
            var doc = new PdfDocument();
            var font = new XFont("DejaVuSans", 7);
            var landscape = props?.PageOrientation != PageOrientation.Portrait;
            const double margin = 20, rowH = 11;
            PdfPage? page = null; XGraphics? g = null; double y = 0;
            var n = Math.Max(1, cols.Count);

            void NewPage()
            {
                g?.Dispose();
                page = doc.AddPage();
                page.Orientation = landscape ? PdfSharp.PageOrientation.Landscape : PdfSharp.PageOrientation.Portrait;
                g = XGraphics.FromPdfPage(page);
                y = margin;
                // Every header content is drawn as plain black text, whatever its Type, colour or
                // Bold setting, and props.Footer is never read. Lines, page numbers, images and
                // footers therefore do not appear as they do in Syncfusion's PDF export.
                foreach (var c in props?.Header?.Contents ?? new())
                {
                    var size = c.Style?.FontSize > 0 ? c.Style.FontSize : 9;
                    g.DrawString(c.Value ?? "", new XFont("DejaVuSans", size), XBrushes.Black, margin + (c.Position?.X ?? 0), y + (c.Position?.Y ?? 0) + size);
                }
                if (props?.Header != null) y += Math.Max(props.Header.Height, 12);
                DrawRow(cols.Select(c => c.HeaderText ?? c.Field ?? "").ToList());
            }

            void DrawRow(List<string> cells)
            {
                var w = (page!.Width.Point - 2 * margin) / n;
                for (int i = 0; i < cells.Count; i++)
                {
                    var rect = new XRect(margin + i * w, y, w, rowH);
                    g!.DrawRectangle(XPens.LightGray, rect);
                    var text = cells[i];
                    while (text.Length > 1 && g.MeasureString(text, font).Width > w - 2) text = text[..^1];
                    g.DrawString(text, font, XBrushes.Black, new XRect(rect.X + 1, rect.Y, rect.Width - 2, rect.Height), XStringFormats.CenterLeft);
                }
                y += rowH;
            }

            NewPage();
            foreach (var row in rows)
            {
                if (y + rowH > page!.Height.Point - margin) NewPage();
                // Only data rows are written, with no aggregate rows after them, whereas
                // Syncfusion's PDF export also writes the grid's aggregates.
                DrawRow(cols.Select(c => c.FormatValue(SfData.GetValue(row, c.Field))).ToList());
            }
            g?.Dispose();
            using var ms = new MemoryStream();
            doc.Save(ms);
            return ms.ToArray();
        }
    }
}
