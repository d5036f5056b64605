// Stand-in for Blazorise, written from the project's callers (not from Blazorise's source).
// Fluent utility values: each family is one class holding a list of Bootstrap 5 class names.
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace Blazorise;

public interface IFluentSpacing { string Class { get; } }

public interface IFluentSpacingFromSide : IFluentSpacing
{
    FluentSpacing FromTop { get; }
    FluentSpacing FromBottom { get; }
    FluentSpacing FromStart { get; }
    FluentSpacing FromEnd { get; }
    FluentSpacing OnX { get; }
    FluentSpacing OnY { get; }
}

public interface IFluentColumn { string Class { get; } }

public interface IFluentColumnOnBreakpoint : IFluentColumn
{
    FluentColumn OnTablet { get; }
    FluentColumn OnDesktop { get; }
}

public interface IFluentDisplay { string Class { get; } }

public interface IFluentFlex { string Class { get; } }

public interface IFluentFlexJustifyContent : IFluentFlex { FluentFlex JustifyContent { get; } }

public interface IFluentFlexAlignItems : IFluentFlex { FluentFlex AlignItems { get; } }

public interface IFluentGap { string Class { get; } }

public interface IFluentBorder { string Class { get; } }

/// Margin ("m") or padding ("p"): Margin.Is4.FromTop -> "mt-4", Padding.Is3.OnY.Is4.OnX -> "py-3 px-4".
public sealed class FluentSpacing : IFluentSpacingFromSide
{
    private readonly string prefix;
    private readonly List<(string Side, string Size)> rules = new();

    internal FluentSpacing(string prefix) => this.prefix = prefix;

    private FluentSpacing Size(string size) { rules.Add(("", size)); return this; }

    private FluentSpacing Side(string side)
    {
        if (rules.Count > 0) rules[^1] = (side, rules[^1].Size);
        return this;
    }

    public FluentSpacing Is0 => Size("0");
    public FluentSpacing Is1 => Size("1");
    public FluentSpacing Is2 => Size("2");
    public FluentSpacing Is3 => Size("3");
    public FluentSpacing Is4 => Size("4");
    public FluentSpacing FromTop => Side("t");
    public FluentSpacing FromBottom => Side("b");
    public FluentSpacing FromStart => Side("s");
    public FluentSpacing FromEnd => Side("e");
    public FluentSpacing OnX => Side("x");
    public FluentSpacing OnY => Side("y");

    public string Class => string.Join(" ", rules.Select(r => $"{prefix}{r.Side}-{r.Size}"));
    public override string ToString() => Class;
}

public static class Margin
{
    /// <summary>
    /// Margin here offers only Is0 to Is4. Blazorise's Margin also has Is5 and IsAuto, so markup
    /// that uses them does not compile against this stub.
    /// </summary>
    public static FluentSpacing Is0 => new FluentSpacing("m").Is0;
    public static FluentSpacing Is1 => new FluentSpacing("m").Is1;
    public static FluentSpacing Is2 => new FluentSpacing("m").Is2;
    public static FluentSpacing Is3 => new FluentSpacing("m").Is3;
    public static FluentSpacing Is4 => new FluentSpacing("m").Is4;
}

public static class Padding
{
    /// <summary>
    /// Padding here offers only Is1 and Is3. Blazorise's Padding has the full range of sizes.
    /// </summary>
    public static FluentSpacing Is1 => new FluentSpacing("p").Is1;
    public static FluentSpacing Is3 => new FluentSpacing("p").Is3;
}

/// Column sizes: ColumnSize.Is4.OnDesktop.Is12.OnTablet -> "col-lg-4 col-md-12".
public sealed class FluentColumn : IFluentColumnOnBreakpoint
{
    private readonly List<(string Breakpoint, string Size)> rules = new();

    private FluentColumn Size(string size) { rules.Add(("", size)); return this; }

    private FluentColumn On(string breakpoint)
    {
        if (rules.Count > 0) rules[^1] = (breakpoint, rules[^1].Size);
        return this;
    }

    public FluentColumn Is4 => Size("4");
    public FluentColumn Is6 => Size("6");
    public FluentColumn Is8 => Size("8");
    public FluentColumn Is12 => Size("12");
    public FluentColumn IsFull => Size("12");
    public FluentColumn OnTablet => On("md");
    public FluentColumn OnDesktop => On("lg");

    public string Class => string.Join(" ", rules.Select(r => r.Breakpoint.Length == 0 ? $"col-{r.Size}" : $"col-{r.Breakpoint}-{r.Size}"));
    public override string ToString() => Class;
}

public static class ColumnSize
{
    public static FluentColumn Is4 => new FluentColumn().Is4;
    public static FluentColumn Is6 => new FluentColumn().Is6;
    public static FluentColumn Is8 => new FluentColumn().Is8;
    /// <summary>
    /// ColumnSize here has only Is4, Is6, Is8 and IsFull. Blazorise provides every column size from
    /// Is1 to Is12.
    /// </summary>
    public static FluentColumn IsFull => new FluentColumn().IsFull;
}

public sealed class FluentDisplay : IFluentDisplay
{
    internal FluentDisplay(string css) => Class = css;
    public string Class { get; }
    public override string ToString() => Class;
}

public static class Display
{
    public static FluentDisplay Flex => new("d-flex");
}

/// Flex utilities: Flex.JustifyContent.Between.AlignItems.Center -> "justify-content-between align-items-center".
public sealed class FluentFlex : IFluentFlexJustifyContent, IFluentFlexAlignItems
{
    private readonly List<string> classes = new();
    private string mode = "justify-content";

    private FluentFlex Mode(string value) { mode = value; return this; }
    private FluentFlex Add(string value) { classes.Add($"{mode}-{value}"); return this; }

    public FluentFlex JustifyContent => Mode("justify-content");
    public FluentFlex AlignItems => Mode("align-items");
    public FluentFlex Grow => Mode("flex-grow");
    public FluentFlex Start => Add("start");
    public FluentFlex End => Add("end");
    public FluentFlex Center => Add("center");
    public FluentFlex Between => Add("between");
    public FluentFlex Is1 => Add("1");

    public string Class => string.Join(" ", classes);
    public override string ToString() => Class;
}

public static class Flex
{
    public static FluentFlex JustifyContent => new FluentFlex().JustifyContent;
    public static FluentFlex AlignItems => new FluentFlex().AlignItems;
    public static FluentFlex Grow => new FluentFlex().Grow;
}

public sealed class FluentGap : IFluentGap
{
    internal FluentGap(string css) => Class = css;
    public string Class { get; }
    public override string ToString() => Class;
}

/// Gap is both the fluent entry point (Gap.Is1 -> "gap-1") and, as used in markup (<Gap />), a small vertical spacer.
public class Gap : ComponentBase
{
    public static FluentGap Is1 => new("gap-1");
    public static FluentGap Is2 => new("gap-2");

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "my-3");
        builder.CloseElement();
    }
}

public sealed class FluentBorder : IFluentBorder
{
    internal FluentBorder(string css) => Class = css;
    public string Class { get; }
    public override string ToString() => Class;
}

public static class Border
{
    public static FluentBorder Is0 => new("border-0");
}
