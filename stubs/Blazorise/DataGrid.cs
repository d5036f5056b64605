// Stand-in for Blazorise, written from the project's callers (not from Blazorise's source).
using System.Globalization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace Blazorise.DataGrid;

public enum DataGridEditMode { Form, Inline, Popup }

/// <summary>
/// Blazorise also has a virtualization mode; this stub has only Paging, and ReadDataMode below
/// always reports it.
/// </summary>
public enum DataGridReadDataMode { Paging }

/// What a DisplayTemplate receives: the row item.
public class CellDisplayContext<TItem>
{
    public CellDisplayContext(TItem item) => Item = item;

    public TItem Item { get; }
}

public class DataGridColumnInfo
{
    public DataGridColumnInfo(string? field, string? sortField, SortDirection sortDirection)
    {
        Field = field;
        SortField = sortField;
        SortDirection = sortDirection;
    }

    public string? Field { get; }
    public string? SortField { get; }
    public SortDirection SortDirection { get; }
}

public class DataGridReadDataEventArgs<TItem> : EventArgs
{
    public DataGridReadDataEventArgs(int page, int pageSize, IEnumerable<DataGridColumnInfo> columns, CancellationToken cancellationToken)
    {
        Page = page;
        PageSize = pageSize;
        Columns = columns;
        CancellationToken = cancellationToken;
    }

    public int Page { get; }
    public int PageSize { get; }
    public IEnumerable<DataGridColumnInfo> Columns { get; }
    public DataGridReadDataMode ReadDataMode => DataGridReadDataMode.Paging;
    public CancellationToken CancellationToken { get; }
}

/// A column: registers itself with the enclosing DataGrid and renders nothing itself. The grid asks it for
/// its cells through RenderCell (DisplayTemplate when set, else the Field property's value).
public class DataGridColumn<TItem> : ComponentBase, IDisposable
{
    [CascadingParameter] public DataGrid<TItem>? ParentDataGrid { get; set; }
    [Parameter] public string? Field { get; set; }
    [Parameter] public string? Caption { get; set; }
    [Parameter] public bool Sortable { get; set; } = true;
    [Parameter] public SortDirection SortDirection { get; set; }
    [Parameter] public TextAlignment TextAlignment { get; set; }
    [Parameter] public string? Width { get; set; }
    [Parameter] public string? MaxWidth { get; set; }
    [Parameter] public bool Displayable { get; set; } = true;
    [Parameter] public bool Filterable { get; set; }
    [Parameter] public RenderFragment<CellDisplayContext<TItem>>? DisplayTemplate { get; set; }
    [Parameter] public RenderFragment? FilterTemplate { get; set; }

    /// The sort currently applied by the grid (starts from SortDirection).
    public SortDirection CurrentSortDirection { get; set; }

    private SortDirection? lastSortDirectionParameter;
    private DataGrid<TItem>? registeredWith;

    protected override void OnInitialized() => RegisterWithGrid();

    protected override void OnParametersSet()
    {
        if (lastSortDirectionParameter != SortDirection)
        {
            lastSortDirectionParameter = SortDirection;
            CurrentSortDirection = SortDirection;
        }
        RegisterWithGrid();
    }

    /// Adds this column to the enclosing grid (idempotent).
    protected virtual void RegisterWithGrid()
    {
        if (ParentDataGrid == null || registeredWith == ParentDataGrid) return;
        registeredWith = ParentDataGrid;
        registeredWith.AddColumn(this);
    }

    /// The Field property's value for the item (Field may be a dotted path).
    public virtual object? GetValue(TItem item)
    {
        if (string.IsNullOrEmpty(Field)) return null;
        object? value = item;
        foreach (var name in Field.Split('.'))
        {
            if (value == null) return null;
            value = value.GetType().GetProperty(name)?.GetValue(value);
        }
        return value;
    }

    /// The content of this column's cell for the item.
    public virtual RenderFragment RenderCell(TItem item)
    {
        if (DisplayTemplate != null) return DisplayTemplate(new CellDisplayContext<TItem>(item));
        var value = GetValue(item);
        var text = value is IFormattable formattable ? formattable.ToString(null, CultureInfo.CurrentCulture) : value?.ToString();
        return builder => builder.AddContent(0, text);
    }

    internal string CellStyle
    {
        get
        {
            static string Css(string size) => size.All(char.IsDigit) ? size + "px" : size;
            var parts = new List<string>();
            if (!string.IsNullOrEmpty(Width)) parts.Add("width: " + Css(Width) + ";");
            if (!string.IsNullOrEmpty(MaxWidth)) parts.Add("max-width: " + Css(MaxWidth) + ";");
            return string.Join(" ", parts);
        }
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
    }

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    protected virtual void Dispose(bool disposing)
    {
        registeredWith?.RemoveColumn(this);
        registeredWith = null;
    }
}

public class DataGridDateColumn<TItem> : DataGridColumn<TItem>
{
}

/// A Bootstrap table. With ReadData the grid asks for each page (Page 1 after the first render, then on pager,
/// page-size and sort clicks, and on Reload()) and shows Data as that page; without ReadData it pages Data itself.
[CascadingTypeParameter(nameof(TItem))]
public class DataGrid<TItem> : BaseComponent
{
    [Parameter] public IEnumerable<TItem>? Data { get; set; }
    [Parameter] public EventCallback<DataGridReadDataEventArgs<TItem>> ReadData { get; set; }
    [Parameter] public int? TotalItems { get; set; }
    [Parameter] public bool ShowPager { get; set; }
    [Parameter] public bool ShowPageSizes { get; set; }
    [Parameter] public int PageSize { get; set; } = 10;
    [Parameter] public int Page { get; set; } = 1;
    [Parameter] public int? CurrentPage { get; set; }
    [Parameter] public bool Responsive { get; set; }
    [Parameter] public bool Editable { get; set; }
    [Parameter] public DataGridEditMode EditMode { get; set; }
    [Parameter] public RenderFragment? DataGridColumns { get; set; }

    private static readonly int[] PageSizes = [5, 10, 25, 50, 100];
    private readonly List<DataGridColumn<TItem>> columns = new();
    private int page = 1;
    private int pageSize = 10;
    private int? lastPage;
    private int? lastPageSize;
    private CancellationTokenSource? readCancellation;

    public IReadOnlyList<DataGridColumn<TItem>> Columns => columns;

    public void AddColumn(DataGridColumn<TItem> column)
    {
        if (columns.Contains(column)) return;
        columns.Add(column);
        StateHasChanged();
    }

    public void RemoveColumn(DataGridColumn<TItem> column)
    {
        if (columns.Remove(column)) StateHasChanged();
    }

    protected override void OnParametersSet()
    {
        var requestedPage = CurrentPage ?? Page;
        if (requestedPage != lastPage)
        {
            lastPage = requestedPage;
            page = Math.Max(1, requestedPage);
        }
        if (PageSize != lastPageSize)
        {
            lastPageSize = PageSize;
            pageSize = PageSize > 0 ? PageSize : 10;
        }
    }

    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        if (firstRender && ReadData.HasDelegate) await Reload();
    }

    /// Calls ReadData again for the current page.
    public async Task Reload()
    {
        if (ReadData.HasDelegate)
        {
            readCancellation?.Cancel();
            readCancellation = new CancellationTokenSource();
            // SortField is always the column's Field here, while Blazorise columns have a separate
            // SortField parameter that is reported when it is set.
            var info = columns.Select(c => new DataGridColumnInfo(c.Field, c.Field, c.CurrentSortDirection)).ToList();
            await ReadData.InvokeAsync(new DataGridReadDataEventArgs<TItem>(page, pageSize, info, readCancellation.Token));
        }
        StateHasChanged();
    }

    private Task GoToPage(int number)
    {
        page = number;
        return Reload();
    }

    private Task ChangePageSize(ChangeEventArgs e)
    {
        if (!int.TryParse(e.Value?.ToString(), out var size) || size <= 0) return Task.CompletedTask;
        pageSize = size;
        page = 1;
        return Reload();
    }

    private Task Sort(DataGridColumn<TItem> column)
    {
        var next = column.CurrentSortDirection switch
        {
            SortDirection.Default => SortDirection.Ascending,
            SortDirection.Ascending => SortDirection.Descending,
            _ => SortDirection.Default,
        };
        foreach (var other in columns) other.CurrentSortDirection = SortDirection.Default;
        column.CurrentSortDirection = next;
        return Reload();
    }

    private int Total => TotalItems ?? Data?.Count() ?? 0;

    private IEnumerable<TItem> Rows()
    {
        var rows = Data ?? Enumerable.Empty<TItem>();
        if (ReadData.HasDelegate) return rows;
        var sorted = columns.FirstOrDefault(c => c.CurrentSortDirection != SortDirection.Default);
        if (sorted != null)
        {
            rows = sorted.CurrentSortDirection == SortDirection.Ascending
                ? rows.OrderBy(sorted.GetValue)
                : rows.OrderByDescending(sorted.GetValue);
        }
        return ShowPager ? rows.Skip((page - 1) * pageSize).Take(pageSize) : rows;
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<CascadingValue<DataGrid<TItem>>>(0);
        builder.AddComponentParameter(1, "Value", this);
        builder.AddComponentParameter(2, "IsFixed", true);
        builder.AddComponentParameter(3, "ChildContent", (RenderFragment)(b =>
        {
            b.AddContent(0, DataGridColumns);
            b.AddContent(1, ChildContent);
        }));
        builder.CloseComponent();

        var visible = columns.Where(c => c.Displayable).ToList();

        builder.OpenElement(4, "div");
        builder.AddAttribute(5, "class", Responsive ? "table-responsive" : "datagrid");
        builder.OpenElement(6, "table");
        AddCommonAttributes(builder, 7, "table");

        builder.OpenElement(10, "thead");
        builder.OpenElement(11, "tr");
        foreach (var column in visible)
        {
            builder.OpenElement(12, "th");
            var headerClass = Css.Join(new[] { EnumCss.Align(column.TextAlignment), column.Sortable ? "sortable" : null });
            if (headerClass.Length > 0) builder.AddAttribute(13, "class", headerClass);
            var style = column.CellStyle + (column.Sortable ? " cursor: pointer;" : "");
            if (style.Trim().Length > 0) builder.AddAttribute(14, "style", style.Trim());
            if (column.Sortable) builder.AddAttribute(15, "onclick", EventCallback.Factory.Create(this, () => Sort(column)));
            builder.AddContent(16, column.Caption);
            if (column.CurrentSortDirection != SortDirection.Default)
            {
                builder.OpenElement(17, "i");
                builder.AddAttribute(18, "class", column.CurrentSortDirection == SortDirection.Ascending ? "fa-solid fa-sort-up ms-1" : "fa-solid fa-sort-down ms-1");
                builder.CloseElement();
            }
            builder.CloseElement();
        }
        builder.CloseElement();
        if (visible.Any(c => c.Filterable && c.FilterTemplate != null))
        {
            builder.OpenElement(19, "tr");
            foreach (var column in visible)
            {
                builder.OpenElement(20, "th");
                if (column.Filterable) builder.AddContent(21, column.FilterTemplate);
                builder.CloseElement();
            }
            builder.CloseElement();
        }
        builder.CloseElement();

        builder.OpenElement(22, "tbody");
        foreach (var item in Rows())
        {
            builder.OpenElement(23, "tr");
            foreach (var column in visible)
            {
                builder.OpenElement(24, "td");
                var align = EnumCss.Align(column.TextAlignment);
                if (align != null) builder.AddAttribute(25, "class", align);
                if (column.CellStyle.Length > 0) builder.AddAttribute(26, "style", column.CellStyle);
                builder.AddContent(27, column.RenderCell(item));
                builder.CloseElement();
            }
            builder.CloseElement();
        }
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        var pages = (int)Math.Ceiling(Total / (double)pageSize);
        if ((ShowPager && pages > 0) || ShowPageSizes)
        {
            builder.OpenElement(30, "div");
            builder.AddAttribute(31, "class", "d-flex justify-content-between align-items-center");
            if (ShowPager && pages > 0)
            {
                builder.OpenElement(32, "nav");
                builder.OpenElement(33, "ul");
                builder.AddAttribute(34, "class", "pagination mb-0");
                for (var number = 1; number <= pages; number++)
                {
                    var target = number;
                    builder.OpenElement(35, "li");
                    builder.AddAttribute(36, "class", number == page ? "page-item active" : "page-item");
                    builder.OpenElement(37, "a");
                    builder.AddAttribute(38, "class", "page-link");
                    builder.AddAttribute(39, "href", "javascript:void(0)");
                    builder.AddAttribute(40, "onclick", EventCallback.Factory.Create(this, () => GoToPage(target)));
                    builder.AddContent(41, number);
                    builder.CloseElement();
                    builder.CloseElement();
                }
                builder.CloseElement();
                builder.CloseElement();
            }
            if (ShowPageSizes)
            {
                builder.OpenElement(42, "select");
                builder.AddAttribute(43, "class", "form-select form-select-sm w-auto");
                builder.AddAttribute(44, "value", pageSize.ToString(CultureInfo.InvariantCulture));
                builder.AddAttribute(45, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, ChangePageSize));
                foreach (var size in PageSizes.Append(pageSize).Distinct().Order())
                {
                    builder.OpenElement(46, "option");
                    builder.AddAttribute(47, "value", size.ToString(CultureInfo.InvariantCulture));
                    builder.AddContent(49, size);
                    builder.CloseElement();
                }
                builder.CloseElement();
            }
            builder.CloseElement();
        }
    }
}
