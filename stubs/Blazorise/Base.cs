// Stand-in for Blazorise, written from the project's callers (not from Blazorise's source).
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace Blazorise;

internal static class Css
{
    // Joins class fragments, dropping blanks and duplicates.
    public static string Join(IEnumerable<string?> parts)
    {
        var seen = new List<string>();
        foreach (var part in parts)
        {
            if (string.IsNullOrWhiteSpace(part)) continue;
            foreach (var name in part.Split(' ', StringSplitOptions.RemoveEmptyEntries))
                if (!seen.Contains(name)) seen.Add(name);
        }
        return string.Join(" ", seen);
    }
}

/// Common base: class/style, fluent utilities, text colour, child content and unmatched HTML attributes.
public abstract class BaseComponent : ComponentBase
{
    [Parameter] public string? Class { get; set; }
    [Parameter] public string? Style { get; set; }
    [Parameter] public IFluentSpacing? Margin { get; set; }
    [Parameter] public IFluentSpacing? Padding { get; set; }
    [Parameter] public IFluentDisplay? Display { get; set; }
    [Parameter] public IFluentFlex? Flex { get; set; }
    [Parameter] public IFluentGap? Gap { get; set; }
    [Parameter] public IFluentBorder? Border { get; set; }
    [Parameter] public TextColor TextColor { get; set; }
    [Parameter] public RenderFragment? ChildContent { get; set; }
    [Parameter(CaptureUnmatchedValues = true)] public Dictionary<string, object>? Attributes { get; set; }

    private object? Extra(string name) =>
        Attributes?.FirstOrDefault(a => string.Equals(a.Key, name, StringComparison.OrdinalIgnoreCase)).Value;

    /// The component's own classes followed by fluent classes, text colour and the Class parameter.
    protected string ClassNames(params string?[] own) => Css.Join(own.Concat(new[]
    {
        Margin?.Class, Padding?.Class, Display?.Class, Flex?.Class, Gap?.Class, Border?.Class,
        EnumCss.Text(TextColor), Class, Extra("class")?.ToString(),
    }));

    // seq is a constant chosen by each caller, so offsets from it are stable sequence numbers.
#pragma warning disable ASP0006
    /// Adds unmatched attributes, then class and style. Uses sequence numbers seq..seq+2.
    protected void AddCommonAttributes(RenderTreeBuilder builder, int seq, params string?[] ownClasses)
    {
        if (Attributes != null)
        {
            builder.AddMultipleAttributes(seq, Attributes.Where(a =>
                !string.Equals(a.Key, "class", StringComparison.OrdinalIgnoreCase) &&
                !string.Equals(a.Key, "style", StringComparison.OrdinalIgnoreCase)));
        }
        var css = ClassNames(ownClasses);
        if (css.Length > 0) builder.AddAttribute(seq + 1, "class", css);
        var style = string.Join(" ", new[] { Extra("style")?.ToString(), Style }.Where(s => !string.IsNullOrWhiteSpace(s)));
        if (style.Length > 0) builder.AddAttribute(seq + 2, "style", style);
    }
#pragma warning restore ASP0006

    /// Renders <tag class="..."> ChildContent </tag>.
    protected void RenderElement(RenderTreeBuilder builder, string tag, params string?[] ownClasses)
    {
        builder.OpenElement(0, tag);
        AddCommonAttributes(builder, 1, ownClasses);
        builder.AddContent(4, ChildContent);
        builder.CloseElement();
    }
}
