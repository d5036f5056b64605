// Stand-in for Blazorise, written from the project's callers (not from Blazorise's source).
// Icons render as Font Awesome 6 free: <i class="fa-solid fa-...">.
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace Blazorise;

public enum IconName
{
    Add, ArrowLeft, Check, ChevronDown, ChevronUp, Circle, Cog, Copy, Database, Delete, Edit, Eye, EyeSlash,
    FileUpload, Hide, InfoCircle, Key, Link, Minus, Play, Plus, Search, Server, Setting, Settings, Show, Sync,
    Times, Tool, Trash, XCircle,
}

public class Icon : BaseComponent
{
    /// An IconName, or a Font Awesome name as a string ("terminal", "fa-terminal" or full classes "fa fa-terminal").
    [Parameter] public object? Name { get; set; }
    /// <summary>
    /// Read nowhere: every icon gets fa-solid, while Blazorise applies IconStyle through its icon
    /// provider (regular, light and so on).
    /// </summary>
    [Parameter] public IconStyle? IconStyle { get; set; }
    [Parameter] public IconSize? IconSize { get; set; }

    internal static string FaName(IconName name) => name switch
    {
        IconName.Add or IconName.Plus => "plus",
        IconName.ArrowLeft => "arrow-left",
        IconName.Check => "check",
        IconName.ChevronDown => "chevron-down",
        IconName.ChevronUp => "chevron-up",
        IconName.Circle => "circle",
        IconName.Cog or IconName.Setting or IconName.Settings => "gear",
        IconName.Copy => "copy",
        IconName.Database => "database",
        IconName.Delete or IconName.Trash => "trash",
        IconName.Edit => "pen-to-square",
        IconName.Eye or IconName.Show => "eye",
        IconName.EyeSlash or IconName.Hide => "eye-slash",
        IconName.FileUpload => "file-arrow-up",
        IconName.InfoCircle => "circle-info",
        IconName.Key => "key",
        IconName.Link => "link",
        IconName.Minus => "minus",
        IconName.Play => "play",
        IconName.Search => "magnifying-glass",
        IconName.Server => "server",
        IconName.Sync => "rotate",
        IconName.Times => "xmark",
        IconName.Tool => "wrench",
        IconName.XCircle => "circle-xmark",
        _ => "circle",
    };

    private string IconClasses()
    {
        switch (Name)
        {
            case IconName name:
                return "fa-solid fa-" + FaName(name);
            case string text when text.Contains(' '):
                return text;
            case string text when text.Length > 0:
                return "fa-solid " + (text.StartsWith("fa-") ? text : "fa-" + text);
            default:
                return "fa-solid";
        }
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "i");
        // Only Large, x2 and x4 get a size class; Blazorise's Font Awesome provider also maps its
        // other sizes, such as fa-sm or fa-3x.
        AddCommonAttributes(builder, 1, IconClasses(), IconSize switch
        {
            Blazorise.IconSize.Large => "fa-lg",
            Blazorise.IconSize.x2 => "fa-2x",
            Blazorise.IconSize.x4 => "fa-4x",
            _ => null,
        });
        builder.CloseElement();
    }
}
