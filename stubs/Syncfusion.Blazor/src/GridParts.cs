// Stand-in for the Syncfusion Blazor component library: plain HTML components, written only from the client's calls.
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Syncfusion.Blazor.Navigations;

namespace Syncfusion.Blazor.Grids
{
    /// <summary>What the grid's child components talk to (the grid itself is generic).</summary>
    public abstract class SfGridBase : SfBaseComponent
    {
        internal List<GridColumn> Columns { get; } = new();
        internal object? EventsComponent;
        internal SelectionType SelectionKind = SelectionType.Single;
        internal bool Rendered, Rebuilding;
        internal int Generation;

        internal void AddColumn(GridColumn c)
        {
            // The columns of a stacked header stand in its place, after their parent.
            var at = c.Parent == null ? -1 : Columns.FindLastIndex(x => x == c.Parent || x.Parent == c.Parent);
            if (at < 0) Columns.Add(c); else Columns.Insert(at + 1, c);
            // A column that appears after the first render may belong anywhere: rebuild the set so it registers in order.
            if (Rendered && !Rebuilding) { Rebuilding = true; Columns.Clear(); Generation++; }
            Rerender();
        }

        internal void RemoveColumn(GridColumn c) { if (Columns.Remove(c)) Rerender(); }
    }

    /// <summary>Base of the grid's settings/column components: they render nothing of their own.</summary>
    public abstract class GridChild : SfBaseComponent
    {
        [CascadingParameter] public SfGridBase? Grid { get; set; }
        [Parameter] public RenderFragment? ChildContent { get; set; }
        protected override void BuildRenderTree(RenderTreeBuilder b) => b.AddContent(0, ChildContent);
    }

    public class GridColumns : GridChild { }
    /// <summary>
    /// Edit, page and filter settings pass their content through but take no parameters of their
    /// own, so page size, editing and filtering options are absorbed and not given to the grid,
    /// unlike in Syncfusion.
    /// </summary>
    public class GridEditSettings : GridChild { }
    public class GridPageSettings : GridChild { }
    public class GridFilterSettings : GridChild { }

    public class GridSelectionSettings : GridChild
    {
        [Parameter] public SelectionType Type { get; set; }
        /// <summary>
        /// Only the selection type reaches the grid, and other Syncfusion selection options such as
        /// Mode are absorbed.
        /// </summary>
        protected override void OnParametersSet() { if (Grid != null) Grid.SelectionKind = Type; }
    }

    public class GridColumn : GridChild, IDisposable
    {
        [Parameter] public string? Field { get; set; }
        [Parameter] public string? HeaderText { get; set; }
        [Parameter] public string? Format { get; set; }
        [Parameter] public string? Width { get; set; }
        [Parameter] public TextAlign TextAlign { get; set; }
        [Parameter] public bool Visible { get; set; } = true;
        [Parameter] public bool IsPrimaryKey { get; set; }
        [Parameter] public bool AllowFiltering { get; set; } = true;
        [Parameter] public bool DisplayAsCheckBox { get; set; }
        [Parameter] public ColumnType Type { get; set; }
        [Parameter] public RenderFragment<object>? Template { get; set; }
        [Parameter] public RenderFragment<object>? FilterTemplate { get; set; }
        [Parameter] public FilterSettings? FilterSettings { get; set; }

        /// <summary>The stacked header this column stands under, if any.</summary>
        [CascadingParameter] public GridColumn? Parent { get; set; }
        internal bool Stacked;
        internal List<GridCommandColumn> Commands { get; } = new();
        private string? shape;

        protected override void OnInitialized()
        {
            if (Parent != null) Parent.Stacked = true;
            Grid?.AddColumn(this);
        }

        protected override void OnParametersSet()
        {
            var s = $"{Field}|{HeaderText}|{Format}|{Width}|{TextAlign}|{Visible}|{Type}|{DisplayAsCheckBox}";
            if (shape != null && s != shape) Grid?.Rerender();
            shape = s;
        }

        internal void AddCommand(GridCommandColumn c) { Commands.Add(c); Grid?.Rerender(); }

        protected override void BuildRenderTree(RenderTreeBuilder b)
        {
            b.OpenComponent<CascadingValue<GridColumn>>(0);
            b.AddComponentParameter(1, "Value", this);
            b.AddComponentParameter(2, "IsFixed", true);
            b.AddComponentParameter(3, "ChildContent", ChildContent);
            b.CloseComponent();
        }

        public void Dispose() => Grid?.RemoveColumn(this);
    }

    public class GridCommandColumns : GridChild { }

    public class GridCommandColumn : GridChild, IDisposable
    {
        [CascadingParameter] public GridColumn? Column { get; set; }
        [Parameter] public string? Title { get; set; }
        [Parameter] public CommandButtonType Type { get; set; }
        [Parameter] public CommandButtonOptions? ButtonOption { get; set; }

        protected override void OnInitialized() => Column?.AddCommand(this);
        public void Dispose() => Column?.Commands.Remove(this);
        internal CommandModel Model => new() { Title = Title, Type = Type, ButtonOption = ButtonOption };
    }

    /// <summary>The grid's event bindings.</summary>
    public class GridEvents<TValue> : GridChild
    {
        [Parameter] public EventCallback<CommandClickEventArgs<TValue>> CommandClicked { get; set; }
        [Parameter] public EventCallback<RowSelectingEventArgs<TValue>> RowSelecting { get; set; }
        [Parameter] public EventCallback<RowSelectEventArgs<TValue>> RowSelected { get; set; }
        [Parameter] public EventCallback<RowDeselectingEventArgs<TValue>> RowDeselecting { get; set; }
        [Parameter] public EventCallback<RowDeselectEventArgs<TValue>> RowDeselected { get; set; }
        [Parameter] public EventCallback<ClickEventArgs> OnToolbarClick { get; set; }
        [Parameter] public EventCallback<QueryCellInfoEventArgs<TValue>> QueryCellInfo { get; set; }
        [Parameter] public EventCallback<RowDataBoundEventArgs<TValue>> RowDataBound { get; set; }
        [Parameter] public EventCallback<RecordDoubleClickEventArgs<TValue>> OnRecordDoubleClick { get; set; }
        [Parameter] public EventCallback<ActionEventArgs<TValue>> OnActionBegin { get; set; }
        [Parameter] public EventCallback<ActionEventArgs<TValue>> OnActionComplete { get; set; }
        [Parameter] public EventCallback<object> OnLoad { get; set; }
        [Parameter] public EventCallback<object> DataBound { get; set; }

        protected override void OnParametersSet() { if (Grid != null) Grid.EventsComponent = this; }
    }
}
