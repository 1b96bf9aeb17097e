// Stand-in for the Syncfusion Blazor component library: plain HTML components, written only from the client's calls.
using System.Text;
using Microsoft.JSInterop;
using MiniExcelLibs;
using UglyToad.PdfPig.Content;
using UglyToad.PdfPig.Core;
using UglyToad.PdfPig.Fonts.Standard14Fonts;
using UglyToad.PdfPig.Writer;

namespace Syncfusion.Blazor.Grids
{
    /// <summary>Exports: the rows shown, under the shown columns that have a field, downloaded through the page's saveAsFile(filename, base64).</summary>
    public partial class SfGrid<TValue>
    {
        private (List<string> Headers, List<List<string>> Rows) ExportTable()
        {
            var cols = Shown.Where(c => c.Field != null && c.Commands.Count == 0 && c.Type != ColumnType.CheckBox).ToList();
            var rows = CurrentViewData.Select(r => cols.Select(c => Util.Format(Util.Get(r, c.Field), c.Format)).ToList()).ToList();
            return (cols.Select(c => c.HeaderText ?? c.Field!).ToList(), rows);
        }

        /// <summary>
        /// Syncfusion downloads exports with its own script, but this stub needs the page to define
        /// saveAsFile.
        /// </summary>
        private async Task Save(string name, byte[] data) =>
            await JS.InvokeVoidAsync("saveAsFile", name, Convert.ToBase64String(data));

        public Task ExportToCsvAsync() => ExportToCsvAsync(null);
        public async Task ExportToCsvAsync(ExcelExportProperties? properties)
        {
            var (headers, rows) = ExportTable();
            static string Q(string s) => s.IndexOfAny(new[] { ',', '"', '\n', '\r' }) >= 0 ? "\"" + s.Replace("\"", "\"\"") + "\"" : s;
            var sb = new StringBuilder();
            foreach (var line in rows.Prepend(headers)) sb.Append(string.Join(",", line.Select(Q))).Append("\r\n");
            await Save(properties?.FileName ?? "Export.csv", Encoding.UTF8.GetBytes(sb.ToString()));
        }

        public Task ExportToExcelAsync() => ExportToExcelAsync(null);
        public async Task ExportToExcelAsync(ExcelExportProperties? properties)
        {
            var (headers, rows) = ExportTable();
            var sheet = rows.Select(r =>
            {
                var d = new Dictionary<string, object>();
                for (int i = 0; i < headers.Count; i++) d[Unique(d, headers[i])] = r[i];
                return d;
            }).ToList();
            if (sheet.Count == 0) sheet.Add(headers.Distinct().ToDictionary(h => h, _ => (object)""));
            using var ms = new MemoryStream();
            // Only formatted strings are written, with no styles, widths or number formats, unlike
            // Syncfusion's Excel export.
            ms.SaveAs(sheet);
            await Save(properties?.FileName ?? "Export.xlsx", ms.ToArray());
        }

        private static string Unique(Dictionary<string, object> d, string h)
        {
            var k = h; for (int n = 2; d.ContainsKey(k); n++) k = h + n; return k;
        }

        public Task ExportToPdfAsync() => ExportToPdfAsync(null);
        public async Task ExportToPdfAsync(PdfExportProperties? properties)
        {
            var (headers, rows) = ExportTable();
            var pdf = new PdfDocumentBuilder();
            var font = pdf.AddStandard14Font(Standard14Font.Helvetica);
            var bold = pdf.AddStandard14Font(Standard14Font.HelveticaBold);
            double colWidth = Math.Max(40, 800.0 / Math.Max(1, headers.Count));
            PdfPageBuilder? page = null;
            double y = 0;
            void Line(List<string> cells, PdfDocumentBuilder.AddedFont f)
            {
                if (page == null || y < 30) { page = pdf.AddPage(PageSize.A4, false); y = page.PageSize.Height - 40; }
                for (int i = 0; i < cells.Count; i++)
                {
                    // Only printable ASCII is kept, and text is cut to about colWidth/5 characters
                    // with no borders or wrapping, unlike Syncfusion's PDF export.
                    var text = new string(cells[i].Where(ch => ch >= ' ' && ch < 127).ToArray());
                    int max = (int)(colWidth / 5);
                    if (text.Length > max) text = text[..Math.Max(1, max - 1)];
                    page.AddText(text, 8, new PdfPoint(20 + i * colWidth, y), f);
                }
                y -= 14;
            }
            Line(headers, bold);
            foreach (var r in rows) Line(r, font);
            await Save(properties?.FileName ?? "Export.pdf", pdf.Build());
        }
    }
}
