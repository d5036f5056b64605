// Stand-in for Blazorise, written from the project's callers (not from Blazorise's source).
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace Blazorise;

/// The toggle opens/closes the menu; the menu renders nothing while closed; an item click raises Clicked and closes it.
public class Dropdown : BaseComponent
{
    [Parameter] public bool EndAligned { get; set; }

    /// <summary>
    /// Only the toggle and an item click change this here, while Blazorise also closes an open
    /// dropdown when the user clicks outside it.
    /// </summary>
    internal bool IsOpen { get; private set; }

    internal Task Toggle()
    {
        IsOpen = !IsOpen;
        StateHasChanged();
        return Task.CompletedTask;
    }

    internal Task Close()
    {
        IsOpen = false;
        StateHasChanged();
        return Task.CompletedTask;
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        AddCommonAttributes(builder, 1, "dropdown", IsOpen ? "show" : null);
        builder.OpenComponent<CascadingValue<Dropdown>>(4);
        builder.AddComponentParameter(5, "Value", this);
        builder.AddComponentParameter(6, "ChildContent", ChildContent);
        builder.CloseComponent();
        builder.CloseElement();
    }
}

public class DropdownToggle : BaseComponent
{
    [CascadingParameter] public Dropdown? ParentDropdown { get; set; }
    [Parameter] public Color Color { get; set; }
    [Parameter] public Size? Size { get; set; }

    private Task OnClick() => ParentDropdown?.Toggle() ?? Task.CompletedTask;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "button");
        AddCommonAttributes(builder, 1, "btn", "btn-" + (EnumCss.Name(Color) ?? "secondary"), Size == null ? null : "btn-sm", "dropdown-toggle");
        builder.AddAttribute(4, "type", "button");
        builder.AddAttribute(5, "aria-expanded", ParentDropdown?.IsOpen == true ? "true" : "false");
        builder.AddAttribute(6, "onclick", EventCallback.Factory.Create(this, OnClick));
        builder.AddContent(7, ChildContent);
        builder.CloseElement();
    }
}

public class DropdownMenu : BaseComponent
{
    [CascadingParameter] public Dropdown? ParentDropdown { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        if (ParentDropdown?.IsOpen != true) return;
        RenderElement(builder, "div", "dropdown-menu", "show", ParentDropdown.EndAligned ? "dropdown-menu-end" : null);
    }
}

public class DropdownItem : BaseComponent
{
    [CascadingParameter] public Dropdown? ParentDropdown { get; set; }
    [Parameter] public EventCallback<object> Clicked { get; set; }

    private async Task OnClick()
    {
        // Always passes null here, while Blazorise passes the item's Value to Clicked.
        await Clicked.InvokeAsync(null);
        if (ParentDropdown != null) await ParentDropdown.Close();
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "button");
        AddCommonAttributes(builder, 1, "dropdown-item");
        builder.AddAttribute(4, "type", "button");
        builder.AddAttribute(5, "onclick", EventCallback.Factory.Create(this, OnClick));
        builder.AddContent(6, ChildContent);
        builder.CloseElement();
    }
}
