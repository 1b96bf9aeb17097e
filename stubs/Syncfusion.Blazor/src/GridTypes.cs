// Stand-in for the Syncfusion Blazor component library: plain HTML components, written only from the client's calls.
using Syncfusion.Blazor.Buttons;

namespace Syncfusion.Blazor.Grids
{
    public enum TextAlign { Left, Right, Center, Justify }
    public enum SelectionType { Single, Multiple }
    public enum SelectionMode { Row, Cell, Both }
    public enum FilterType { FilterBar, Excel, Menu, CheckBox }
    public enum FilterBarMode { OnEnter, Immediate }
    public enum EditMode { Normal, Dialog, Batch }
    public enum ColumnType { None, String, Number, Boolean, Date, DateTime, CheckBox }
    public enum CommandButtonType { None, Edit, Delete, Save, Cancel }

    public class CommandButtonOptions
    {
        public string? Content { get; set; }
        public string? CssClass { get; set; }
        public string? IconCss { get; set; }
        public bool Disabled { get; set; }
    }

    /// <summary>The command column a button belongs to, as CommandClickEventArgs reports it.</summary>
    public class CommandModel
    {
        public string? Title { get; set; }
        public CommandButtonType Type { get; set; }
        public CommandButtonOptions? ButtonOption { get; set; }
    }

    public interface IEditorSettings { }
    public class BooleanEditCellParams : IEditorSettings { public CheckBoxModel<bool>? Params { get; set; } }

    public class FilterSettings { public Operator Operator { get; set; } }

    /// <summary>A rendered cell or row: collects the CSS classes handlers add.</summary>
    public class CellDOM
    {
        internal List<string> Classes { get; } = new();
        public void AddClass(string[] classes) => Classes.AddRange(classes);
    }

    public class ExcelExportProperties { public string? FileName { get; set; } }
    public class PdfExportProperties { public string? FileName { get; set; } }

    public class CommandClickEventArgs<T>
    {
        public CommandModel CommandColumn { get; set; } = new();
        public T RowData { get; set; } = default!;
        public bool Cancel { get; set; }
    }

    public class RowSelectEventArgs<T>
    {
        public T Data { get; set; } = default!;
        public int RowIndex { get; set; }
        public bool IsInteracted { get; set; }
        public bool PreventRender { get; set; }
    }

    public class RowSelectingEventArgs<T> : RowSelectEventArgs<T> { public bool Cancel { get; set; } }
    public class RowDeselectEventArgs<T> : RowSelectEventArgs<T> { }
    public class RowDeselectingEventArgs<T> : RowSelectingEventArgs<T> { }

    public class RecordDoubleClickEventArgs<T> { public T RowData { get; set; } = default!; public int RowIndex { get; set; } }

    public class QueryCellInfoEventArgs<T>
    {
        public T Data { get; set; } = default!;
        public GridColumn Column { get; set; } = default!;
        public CellDOM Cell { get; set; } = new();
    }

    public class RowDataBoundEventArgs<T>
    {
        public T Data { get; set; } = default!;
        public CellDOM Row { get; set; } = new();
    }

    public class ActionEventArgs<T>
    {
        public string? RequestType { get; set; }
        public T Data { get; set; } = default!;
        public bool Cancel { get; set; }
        public bool PreventRender { get; set; }
    }
}

namespace Syncfusion.Blazor.Grids
{
    /// <summary>The context a column's FilterTemplate gets.</summary>
    public class FilteredColumn
    {
        public GridColumn Column { get; set; } = default!;
        public string? Field { get; set; }
        public object? Value { get; set; }
        public string? ForeignKeyValue { get; set; }
        public Operator Operator { get; set; } = Operator.Contains;
    }
}

namespace Syncfusion.Blazor.Grids
{
    public class SelectionSettings
    {
        public SelectionType Type { get; set; }
        public SelectionMode Mode { get; set; }
        public bool CheckboxOnly { get; set; }
        public bool PersistSelection { get; set; }
    }
}
