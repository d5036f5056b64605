// Stand-in for Blazorise, written from the project's callers (not from Blazorise's source).
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace Blazorise;

/// Tab strip (Items) and panels (Content). SelectedTab/SelectedTabChanged bind the selection; without a binding
/// a click still switches tabs locally. With no SelectedTab the first tab is selected.
public class Tabs : BaseComponent
{
    [Parameter] public string? SelectedTab { get; set; }
    [Parameter] public EventCallback<string> SelectedTabChanged { get; set; }
    [Parameter] public RenderFragment? Items { get; set; }
    [Parameter] public RenderFragment? Content { get; set; }

    private string? selected;
    private string? lastSelectedTabParameter;

    internal string? SelectedName => selected;

    protected override void OnParametersSet()
    {
        if (SelectedTab != lastSelectedTabParameter)
        {
            lastSelectedTabParameter = SelectedTab;
            if (SelectedTab != null) selected = SelectedTab;
        }
    }

    internal void TabInitialized(string? name)
    {
        if (selected == null && name != null)
        {
            selected = name;
            StateHasChanged();
        }
    }

    public async Task SelectTab(string name)
    {
        selected = name;
        await SelectedTabChanged.InvokeAsync(name);
        StateHasChanged();
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<CascadingValue<Tabs>>(0);
        builder.AddComponentParameter(1, "Value", this);
        builder.AddComponentParameter(2, "ChildContent", (RenderFragment)(content =>
        {
            content.OpenElement(3, "div");
            AddCommonAttributes(content, 4, "tabs");
            content.OpenElement(7, "ul");
            content.AddAttribute(8, "class", "nav nav-tabs");
            content.AddAttribute(9, "role", "tablist");
            content.AddContent(10, Items);
            content.CloseElement();
            content.OpenElement(11, "div");
            content.AddAttribute(12, "class", "tab-content pt-3");
            content.AddContent(13, Content);
            content.CloseElement();
            content.CloseElement();
        }));
        builder.CloseComponent();
    }
}

public class Tab : BaseComponent
{
    [CascadingParameter] public Tabs? ParentTabs { get; set; }
    [Parameter] public string? Name { get; set; }

    protected override void OnInitialized() => ParentTabs?.TabInitialized(Name);

    private Task OnClick() => Name != null && ParentTabs != null ? ParentTabs.SelectTab(Name) : Task.CompletedTask;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        var active = ParentTabs != null && ParentTabs.SelectedName == Name;
        builder.OpenElement(0, "li");
        builder.AddAttribute(1, "class", "nav-item");
        builder.AddAttribute(2, "role", "presentation");
        builder.OpenElement(3, "a");
        AddCommonAttributes(builder, 4, "nav-link", active ? "active" : null);
        builder.AddAttribute(7, "href", "javascript:void(0)");
        builder.AddAttribute(8, "role", "tab");
        builder.AddAttribute(9, "onclick", EventCallback.Factory.Create(this, OnClick));
        builder.AddContent(10, ChildContent);
        builder.CloseElement();
        builder.CloseElement();
    }
}

/// Always renders its content, so its fields and validators stay; shown only while it is the selected tab
/// (always, when not inside Tabs), otherwise a hidden Bootstrap tab-pane.
public class TabPanel : BaseComponent
{
    [CascadingParameter] public Tabs? ParentTabs { get; set; }
    [Parameter] public string? Name { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        var selected = ParentTabs == null || ParentTabs.SelectedName == Name;
        RenderElement(builder, "div", "tab-pane", selected ? "show active" : null);
    }
}
