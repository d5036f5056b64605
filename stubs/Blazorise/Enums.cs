// Stand-in for Blazorise, written from the project's callers (not from Blazorise's source).
namespace Blazorise;

public enum Color { Default, Primary, Secondary, Success, Danger, Warning, Info, Light, Dark, Error }

public enum TextColor { Default, Primary, Secondary, Success, Danger, Warning, Info, Light, Dark, Muted, White }

/// <summary>
/// Only two members here, while Blazorise's Size also has Default, Medium, Large and ExtraLarge.
/// </summary>
public enum Size { ExtraSmall, Small }

public enum HeadingSize { Is1 = 1, Is2, Is3, Is4, Is5, Is6 }

public enum IconSize { Large, x2, x4 }

public enum IconStyle { Solid }

public enum ButtonType { Button, Submit, Link }

public enum TextRole { Text, Password }

public enum AddonType { Body, Start, End }

public enum ModalSize { Default, Large }

public enum Shadow { None, Small, Default }

public enum TextAlignment { Default, Start, Center }

public enum SortDirection { Default, Ascending, Descending }

public enum CloseReason { None, UserClosing, EscapeClosing, FocusLostClosing }

public enum ValidationStatus { None, Success, Error }

internal static class EnumCss
{
    // Bootstrap colour suffix ("primary", "danger", ...); null for Default.
    public static string? Name(Color color) => color switch
    {
        Color.Default => null,
        Color.Error => "danger",
        _ => color.ToString().ToLowerInvariant(),
    };

    public static string? Text(TextColor color) =>
        color == TextColor.Default ? null : "text-" + color.ToString().ToLowerInvariant();

    public static string? Align(TextAlignment alignment) => alignment switch
    {
        TextAlignment.Start => "text-start",
        TextAlignment.Center => "text-center",
        _ => null,
    };
}
