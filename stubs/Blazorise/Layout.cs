// Stand-in for Blazorise, written from the project's callers (not from Blazorise's source).
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace Blazorise;

public class Div : BaseComponent
{
    protected override void BuildRenderTree(RenderTreeBuilder builder) => RenderElement(builder, "div");
}

public class Span : BaseComponent
{
    protected override void BuildRenderTree(RenderTreeBuilder builder) => RenderElement(builder, "span");
}

public class Strong : BaseComponent
{
    protected override void BuildRenderTree(RenderTreeBuilder builder) => RenderElement(builder, "strong");
}

public class Small : BaseComponent
{
    protected override void BuildRenderTree(RenderTreeBuilder builder) => RenderElement(builder, "small");
}

public class Label : BaseComponent
{
    protected override void BuildRenderTree(RenderTreeBuilder builder) => RenderElement(builder, "label");
}

public class Heading : BaseComponent
{
    [Parameter] public HeadingSize Size { get; set; } = HeadingSize.Is1;

    protected override void BuildRenderTree(RenderTreeBuilder builder) => RenderElement(builder, "h" + (int)Size);
}

public class Divider : BaseComponent
{
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "hr");
        AddCommonAttributes(builder, 1);
        builder.CloseElement();
    }
}

public class Row : BaseComponent
{
    protected override void BuildRenderTree(RenderTreeBuilder builder) => RenderElement(builder, "div", "row");
}

public class Column : BaseComponent
{
    [Parameter] public IFluentColumn? ColumnSize { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder) =>
        RenderElement(builder, "div", ColumnSize is { Class.Length: > 0 } size ? size.Class : "col");
}

public class Col : Column
{
}

public class Card : BaseComponent
{
    [Parameter] public Shadow Shadow { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder) => RenderElement(builder, "div", "card", Shadow switch
    {
        Shadow.Small => "shadow-sm",
        Shadow.Default => "shadow",
        _ => null,
    });
}

public class CardHeader : BaseComponent
{
    protected override void BuildRenderTree(RenderTreeBuilder builder) => RenderElement(builder, "div", "card-header");
}

public class CardBody : BaseComponent
{
    protected override void BuildRenderTree(RenderTreeBuilder builder) => RenderElement(builder, "div", "card-body");
}

public class CardTitle : BaseComponent
{
    [Parameter] public int? Size { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder) => RenderElement(builder, "h" + (Size ?? 5), "card-title");
}
