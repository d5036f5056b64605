// Stand-in for Blazorise, written from the project's callers (not from Blazorise's source).
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace Blazorise;

public class Button : BaseComponent
{
    [Parameter] public Color Color { get; set; }
    [Parameter] public Size? Size { get; set; }
    [Parameter] public bool Outline { get; set; }
    [Parameter] public bool Disabled { get; set; }
    [Parameter] public bool Loading { get; set; }
    [Parameter] public ButtonType Type { get; set; }
    [Parameter] public bool PreventDefaultOnSubmit { get; set; }
    [Parameter] public EventCallback<MouseEventArgs> Clicked { get; set; }

    private async Task OnClick(MouseEventArgs e)
    {
        if (Disabled || Loading) return;
        await Clicked.InvokeAsync(e);
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        var color = EnumCss.Name(Color);
        builder.OpenElement(0, "button");
        AddCommonAttributes(builder, 1, "btn",
            color == null ? null : (Outline ? "btn-outline-" : "btn-") + color,
            Size == null ? null : "btn-sm");
        // ButtonType.Link still gives a plain button here, while Blazorise renders a link element
        // for it.
        builder.AddAttribute(4, "type", Type == ButtonType.Submit ? "submit" : "button");
        if (Disabled || Loading) builder.AddAttribute(5, "disabled", true);
        builder.AddAttribute(6, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, OnClick));
        if (Type == ButtonType.Submit && PreventDefaultOnSubmit) builder.AddEventPreventDefaultAttribute(7, "onclick", true);
        if (Loading)
        {
            builder.OpenElement(8, "span");
            builder.AddAttribute(9, "class", "spinner-border spinner-border-sm me-1");
            builder.AddAttribute(10, "role", "status");
            builder.CloseElement();
        }
        builder.AddContent(11, ChildContent);
        builder.CloseElement();
    }
}

public class Badge : BaseComponent
{
    [Parameter] public Color Color { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder) =>
        RenderElement(builder, "span", "badge", "bg-" + (EnumCss.Name(Color) ?? "secondary"), Color == Color.Light ? "text-dark" : null);
}

public class Alert : BaseComponent
{
    [Parameter] public Color Color { get; set; }
    [Parameter] public bool Visible { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        if (!Visible) return;
        builder.OpenElement(0, "div");
        AddCommonAttributes(builder, 1, "alert", "alert-" + (EnumCss.Name(Color) ?? "primary"));
        builder.AddAttribute(4, "role", "alert");
        builder.AddContent(5, ChildContent);
        builder.CloseElement();
    }
}

public class AlertMessage : BaseComponent
{
    protected override void BuildRenderTree(RenderTreeBuilder builder) => RenderElement(builder, "span", "alert-message");
}

public class AlertDescription : BaseComponent
{
    protected override void BuildRenderTree(RenderTreeBuilder builder) => RenderElement(builder, "span", "alert-description");
}

public class Tooltip : BaseComponent
{
    [Parameter] public string? Text { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        AddCommonAttributes(builder, 1);
        // The text shows only as the browser's native title tooltip, while Blazorise renders its
        // own tooltip popup.
        builder.AddAttribute(4, "title", Text);
        builder.AddContent(5, ChildContent);
        builder.CloseElement();
    }
}

public class ListGroup : BaseComponent
{
    protected override void BuildRenderTree(RenderTreeBuilder builder) => RenderElement(builder, "ul", "list-group");
}

public class ListGroupItem : BaseComponent
{
    [Parameter] public bool Active { get; set; }
    [Parameter] public EventCallback Clicked { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "li");
        AddCommonAttributes(builder, 1, "list-group-item", Active ? "active" : null,
            Clicked.HasDelegate ? "list-group-item-action" : null);
        if (Clicked.HasDelegate) builder.AddAttribute(4, "onclick", EventCallback.Factory.Create(this, () => Clicked.InvokeAsync()));
        builder.AddContent(5, ChildContent);
        builder.CloseElement();
    }
}
