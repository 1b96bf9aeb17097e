// Stand-in for the Syncfusion Blazor component library: plain HTML components, written only from the client's calls.
using System.Collections;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using Syncfusion.Blazor.Navigations;

namespace Syncfusion.Blazor.Grids
{
    /// <summary>
    /// A plain HTML table of DataSource under its columns: formats, templates, command buttons,
    /// row selection, toolbar buttons with a search box, column filters and CSV/xlsx/pdf export.
    /// </summary>
    public partial class SfGrid<TValue> : SfGridBase
    {
        [Inject] private IJSRuntime JS { get; set; } = default!;
        [Parameter] public IEnumerable<TValue>? DataSource { get; set; }
        [Parameter] public RenderFragment? ChildContent { get; set; }
        /// <summary>Built-in item names ("ExcelExport", "Search"...) or ItemModel entries.</summary>
        [Parameter] public IEnumerable<object>? Toolbar { get; set; }
        [Parameter] public bool AllowFiltering { get; set; }
        [Parameter] public bool EnableAltRow { get; set; }

        private readonly List<TValue> selected = new();
        private readonly Dictionary<string, string> filters = new();
        private readonly Dictionary<GridColumn, FilteredColumn> filterContexts = new();
        private string search = "";
        private bool loaded;

        private GridEvents<TValue>? Events => EventsComponent as GridEvents<TValue>;
        private GridColumn? KeyColumn => Columns.FirstOrDefault(c => c.IsPrimaryKey);
        private IEnumerable<GridColumn> Shown => Columns.Where(c => c.Visible && !c.Stacked);

        /// <summary>The rows shown: DataSource after the search box and column filters.</summary>
        public List<TValue> CurrentViewData => (DataSource ?? Enumerable.Empty<TValue>()).Where(Matches).ToList();

        private bool Matches(TValue row)
        {
            foreach (var (field, text) in filters)
                if (!Util.Format(Util.Get(row, field), null).Contains(text, StringComparison.OrdinalIgnoreCase)) return false;
            if (search.Length == 0) return true;
            return Columns.Where(c => c.Field != null).Any(c =>
                Util.Format(Util.Get(row, c.Field), c.Format).Contains(search, StringComparison.OrdinalIgnoreCase));
        }

        private bool Same(TValue a, TValue b)
        {
            if (ReferenceEquals(a, b)) return true;
            var k = KeyColumn?.Field;
            return k != null && a != null && b != null && Equals(Util.Get(a, k), Util.Get(b, k));
        }

        /// <summary>A row is selected by its place (the row itself), not by its key: two rows may share a key.</summary>
        private bool IsSelected(TValue row) => selected.Any(s => ReferenceEquals(s, row));

        protected override void OnParametersSet()
        {
            // Keep the selection of rows that are still in the data: the same row, else (new data) a row with its key not kept yet.
            var data = DataSource?.ToList() ?? new List<TValue>();
            var keep = new List<TValue>();
            foreach (var s in selected)
            {
                var i = data.FindIndex(r => ReferenceEquals(r, s));
                if (i < 0) i = data.FindIndex(r => Same(r, s) && !keep.Any(k => ReferenceEquals(k, r)));
                if (i >= 0) keep.Add(data[i]);
            }
            selected.Clear();
            selected.AddRange(keep);
        }

        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            Rendered = true;
            Rebuilding = false;
            // OnLoad is raised once, after the first render that finds the events component.
            // Syncfusion raises OnLoad before the grid renders.
            if (!loaded && Events != null) { loaded = true; await Events.OnLoad.InvokeAsync(this); }
        }

        // ---- methods the client calls ----
        public Task<List<TValue>> GetSelectedRecordsAsync() =>
            Task.FromResult((DataSource ?? Enumerable.Empty<TValue>()).Where(IsSelected).ToList());

        public Task<List<int>> GetSelectedRowIndexesAsync()
        {
            var view = CurrentViewData;
            return Task.FromResult(Enumerable.Range(0, view.Count).Where(i => IsSelected(view[i])).ToList());
        }

        public async Task SelectRowsAsync(int[] indexes)
        {
            var view = CurrentViewData;
            selected.Clear();
            foreach (var i in indexes) if (i >= 0 && i < view.Count) selected.Add(view[i]);
            Rerender();
            if (selected.Count > 0 && Events != null)
                await Events.RowSelected.InvokeAsync(new RowSelectEventArgs<TValue> { Data = selected[^1], RowIndex = indexes[^1] });
        }

        public Task SelectRowAsync(int index) => SelectRowsAsync(new[] { index });
        public Task ClearSelectionAsync() { selected.Clear(); Rerender(); return Task.CompletedTask; }
        public Task ClearRowSelectionAsync() => ClearSelectionAsync();
        public Task Refresh() { Rerender(); return Task.CompletedTask; }
        public Task RefreshAsync() => Refresh();

        /// <summary>Replaces the row whose primary key is <paramref name="key"/> by <paramref name="data"/>.</summary>
        public Task SetRowDataAsync(object key, TValue data)
        {
            var k = KeyColumn?.Field;
            if (k != null && DataSource != null)
            {
                var list = DataSource as IList<TValue>;
                var rows = DataSource.ToList();
                for (int i = 0; i < rows.Count; i++)
                {
                    if (!Equals(Util.Get(rows[i], k)?.ToString(), key?.ToString())) continue;
                    if (list != null && !list.IsReadOnly) list[i] = data;
                    else foreach (var p in typeof(TValue).GetProperties().Where(p => p.CanWrite)) p.SetValue(rows[i], p.GetValue(data));
                    for (int s = 0; s < selected.Count; s++) if (Same(selected[s], rows[i])) selected[s] = data;
                    break;
                }
            }
            Rerender();
            return Task.CompletedTask;
        }

        /// <summary>Removes the selected rows from DataSource (when it is a list).</summary>
        public Task DeleteRecordAsync()
        {
            if (DataSource is IList<TValue> list && !list.IsReadOnly) foreach (var s in selected) list.Remove(s);
            selected.Clear();
            Rerender();
            return Task.CompletedTask;
        }

        /// <summary>Removes <paramref name="data"/> from DataSource (when it is a list).</summary>
        public Task DeleteRecordAsync(string fieldName, TValue data)
        {
            if (DataSource is IList<TValue> list && !list.IsReadOnly) list.Remove(data);
            selected.RemoveAll(s => Same(s, data));
            Rerender();
            return Task.CompletedTask;
        }

        /// <summary>
        /// filterOperator is ignored: each filter is a case-insensitive contains test on the
        /// unformatted value. Syncfusion applies the operator given.
        /// </summary>
        public Task FilterByColumnAsync(string fieldName, string filterOperator, object? filterValue)
        {
            var text = Util.Format(filterValue, null);
            if (text.Length == 0) filters.Remove(fieldName); else filters[fieldName] = text;
            Rerender();
            return Task.CompletedTask;
        }

        public Task ClearFilteringAsync() { filters.Clear(); Rerender(); return Task.CompletedTask; }
        public Task SearchAsync(string text) { search = text ?? ""; Rerender(); return Task.CompletedTask; }

        // ---- interaction ----
        private async Task RowClicked(TValue row)
        {
            var ev = Events;
            int index = CurrentViewData.FindIndex(r => ReferenceEquals(r, row));
            if (IsSelected(row))
            {
                selected.RemoveAll(s => ReferenceEquals(s, row));
                if (ev != null) await ev.RowDeselected.InvokeAsync(new RowDeselectEventArgs<TValue> { Data = row, RowIndex = index, IsInteracted = true });
                return;
            }
            var selecting = new RowSelectingEventArgs<TValue> { Data = row, RowIndex = index, IsInteracted = true };
            if (ev != null) await ev.RowSelecting.InvokeAsync(selecting);
            if (selecting.Cancel) return;
            if (SelectionKind == SelectionType.Single) selected.Clear();
            selected.Add(row);
            if (ev != null) await ev.RowSelected.InvokeAsync(new RowSelectEventArgs<TValue> { Data = row, RowIndex = index, IsInteracted = true });
        }

        /// <summary>
        /// Only CommandClicked is raised. In Syncfusion, built-in command types such as Edit,
        /// Delete, Save and Cancel also carry out their edit action.
        /// </summary>
        private async Task CommandClicked(TValue row, GridCommandColumn command)
        {
            if (Events != null)
                await Events.CommandClicked.InvokeAsync(new CommandClickEventArgs<TValue> { CommandColumn = command.Model, RowData = row });
        }

        private static readonly Dictionary<string, string> BuiltIn = new(StringComparer.OrdinalIgnoreCase)
        {
            ["ExcelExport"] = "Excel Export", ["PdfExport"] = "PDF Export", ["CsvExport"] = "CSV Export",
            ["ColumnChooser"] = "Columns", ["Add"] = "Add", ["Edit"] = "Edit", ["Delete"] = "Delete",
            ["Update"] = "Update", ["Cancel"] = "Cancel", ["Print"] = "Print",
        };

        /// <summary>
        /// Every item, built-in or not, only raises OnToolbarClick. In Syncfusion, built-in items
        /// such as Print, or Add and Delete when editing is allowed, also run their own action.
        /// </summary>
        private async Task ToolbarClicked(ItemModel item)
        {
            if (Events != null) await Events.OnToolbarClick.InvokeAsync(new ClickEventArgs { Item = item });
        }

        // ---- rendering ----
        protected override void BuildRenderTree(RenderTreeBuilder b)
        {
            var ev = Events;
            b.OpenElement(0, "div");
            b.AddAttribute(1, "class", ("e-grid " + CssClass).Trim());
            if (ID != null) b.AddAttribute(2, "id", ID);

            // The columns, settings and events register themselves; they show nothing.
            b.OpenElement(3, "div");
            b.AddAttribute(4, "style", "display:none");
            b.SetKey(Generation);
            b.OpenComponent<CascadingValue<SfGridBase>>(5);
            b.AddComponentParameter(6, "Value", this);
            b.AddComponentParameter(7, "IsFixed", true);
            b.AddComponentParameter(8, "ChildContent", ChildContent);
            b.CloseComponent();
            b.CloseElement();

            if (Toolbar != null) RenderToolbar(b);

            b.OpenElement(20, "table");
            b.AddAttribute(21, "class", "e-table");
            b.OpenElement(22, "thead");
            b.OpenElement(23, "tr");
            foreach (var c in Shown)
            {
                b.OpenElement(24, "th");
                if (c.Width != null) b.AddAttribute(25, "style", "width:" + (c.Width.All(char.IsDigit) ? c.Width + "px" : c.Width));
                // A stacked header gets no header row of its own; its HeaderText only prefixes
                // each child column's single cell. Syncfusion renders stacked headers in a
                // separate row spanning their columns.
                b.AddContent(26, (c.Parent == null ? "" : c.Parent.HeaderText + " ") + (c.HeaderText ?? c.Field));
                b.CloseElement();
            }
            b.CloseElement();
            if (AllowFiltering) RenderFilterRow(b);
            b.CloseElement();

            b.OpenElement(40, "tbody");
            var view = CurrentViewData;
            if (view.Count == 0)
            {
                b.OpenElement(41, "tr");
                b.OpenElement(42, "td");
                b.AddAttribute(43, "colspan", Math.Max(1, Shown.Count()));
                b.AddContent(44, "No records to display");
                b.CloseElement();
                b.CloseElement();
            }
            for (int i = 0; i < view.Count; i++)
            {
                var row = view[i];
                var rowDom = new CellDOM();
                if (ev != null) Util.CallNow(ev.RowDataBound, new RowDataBoundEventArgs<TValue> { Data = row, Row = rowDom });
                var sel = IsSelected(row);
                b.OpenElement(50, "tr");
                b.AddAttribute(51, "class", string.Join(" ", new[] { "e-row", EnableAltRow && i % 2 == 1 ? "e-altrow" : "", sel ? "e-active" : "" }.Concat(rowDom.Classes).Where(s => s != "")));
                b.AddAttribute(52, "aria-selected", sel ? "true" : "false");
                b.AddAttribute(53, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => RowClicked(row)));
                if (ev != null && ev.OnRecordDoubleClick.HasDelegate)
                    b.AddAttribute(54, "ondblclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => ev.OnRecordDoubleClick.InvokeAsync(new RecordDoubleClickEventArgs<TValue> { RowData = row })));
                foreach (var c in Shown) RenderCell(b, row, c, sel, ev);
                b.CloseElement();
            }
            b.CloseElement();
            b.CloseElement();
            b.CloseElement();
        }

        private void RenderToolbar(RenderTreeBuilder b)
        {
            b.OpenElement(10, "div");
            b.AddAttribute(11, "class", "e-toolbar");
            foreach (var entry in Toolbar!)
            {
                if (entry is string s && s.Equals("Search", StringComparison.OrdinalIgnoreCase))
                {
                    b.OpenElement(12, "input");
                    b.AddAttribute(13, "type", "search");
                    b.AddAttribute(14, "class", "e-search");
                    b.AddAttribute(15, "placeholder", "Search");
                    b.AddAttribute(16, "value", search);
                    b.AddAttribute(17, "oninput", EventCallback.Factory.Create<ChangeEventArgs>(this, e => search = e.Value?.ToString() ?? ""));
                    b.CloseElement();
                    continue;
                }
                var item = entry as ItemModel ?? new ItemModel
                {
                    Text = BuiltIn.TryGetValue(entry?.ToString() ?? "", out var t) ? t : entry?.ToString(),
                    Id = $"{ID}_{entry?.ToString()?.ToLowerInvariant()}",
                };
                if (!item.Visible) continue;
                b.OpenElement(18, "button");
                b.AddAttribute(19, "type", "button");
                b.AddAttribute(20, "class", "e-btn e-tbar-btn");
                if (item.Id != null) b.AddAttribute(21, "id", item.Id);
                b.AddAttribute(22, "title", item.TooltipText ?? item.Text);
                b.AddAttribute(23, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => ToolbarClicked(item)));
                b.AddContent(24, item.Text);
                b.CloseElement();
            }
            b.CloseElement();
        }

        private void RenderFilterRow(RenderTreeBuilder b)
        {
            b.OpenElement(30, "tr");
            b.AddAttribute(31, "class", "e-filterbar");
            foreach (var c in Shown)
            {
                b.OpenElement(32, "th");
                if (c.FilterTemplate != null)
                {
                    if (!filterContexts.TryGetValue(c, out var ctx)) filterContexts[c] = ctx = new FilteredColumn { Column = c, Field = c.Field };
                    b.AddContent(33, c.FilterTemplate(ctx));
                }
                else if (c.AllowFiltering && c.Field != null && c.Type != ColumnType.CheckBox)
                {
                    var field = c.Field;
                    b.OpenElement(34, "input");
                    b.AddAttribute(35, "class", "e-filtertext");
                    b.AddAttribute(36, "value", filters.GetValueOrDefault(field, ""));
                    // Each keystroke filters at once. Syncfusion's default filter bar mode filters
                    // only when Enter is pressed.
                    b.AddAttribute(37, "oninput", EventCallback.Factory.Create<ChangeEventArgs>(this, e => FilterByColumnAsync(field, "contains", e.Value)));
                    b.CloseElement();
                }
                b.CloseElement();
            }
            b.CloseElement();
        }

        private void RenderCell(RenderTreeBuilder b, TValue row, GridColumn c, bool sel, GridEvents<TValue>? ev)
        {
            var cell = new CellDOM();
            if (ev != null) Util.CallNow(ev.QueryCellInfo, new QueryCellInfoEventArgs<TValue> { Data = row, Column = c, Cell = cell });
            b.OpenElement(60, "td");
            var cls = string.Join(" ", cell.Classes);
            if (cls != "") b.AddAttribute(61, "class", cls);
            if (c.TextAlign != TextAlign.Left) b.AddAttribute(62, "style", "text-align:" + c.TextAlign.ToString().ToLowerInvariant());
            var value = Util.Get(row, c.Field);
            if (c.Type == ColumnType.CheckBox)
            {
                // The selection checkbox.
                b.OpenElement(63, "input");
                b.AddAttribute(64, "type", "checkbox");
                b.AddAttribute(65, "class", "e-checkselect");
                b.AddAttribute(66, "checked", sel);
                b.CloseElement();
            }
            else if (c.Commands.Count > 0)
            {
                foreach (var cmd in c.Commands)
                {
                    b.OpenElement(70, "button");
                    b.AddAttribute(71, "type", "button");
                    b.AddAttribute(72, "class", ("e-btn e-unboundcellbutton " + cmd.ButtonOption?.CssClass).Trim());
                    b.AddAttribute(73, "title", cmd.Title);
                    b.AddAttribute(74, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => CommandClicked(row, cmd)));
                    b.AddEventStopPropagationAttribute(75, "onclick", true);
                    b.AddContent(76, cmd.ButtonOption?.Content ?? cmd.Title);
                    b.CloseElement();
                }
            }
            else if (c.Template != null) b.AddContent(80, c.Template(row!));
            else if (value is bool flag && (c.DisplayAsCheckBox || c.Type == ColumnType.Boolean))
            {
                b.OpenElement(81, "input");
                b.AddAttribute(82, "type", "checkbox");
                b.AddAttribute(83, "disabled", true);
                b.AddAttribute(84, "checked", flag);
                b.CloseElement();
            }
            else b.AddContent(85, Util.Format(value, c.Format));
            b.CloseElement();
        }
    }
}
