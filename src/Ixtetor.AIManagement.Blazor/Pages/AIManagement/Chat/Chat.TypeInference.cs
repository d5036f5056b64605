// The helpers that the Razor compiler generates for the page's generic components (SelectItem<TValue>).
namespace __Blazor.Ixtetor.AIManagement.Blazor.Pages.AIManagement.Chat.Chat;

/// <summary>
/// Static helpers that open a Blazorise SelectItem&lt;TValue&gt; for a caller, so that TValue is
/// inferred from the type of the value argument instead of being written out.
/// </summary>
internal static class TypeInference
{
    /// <summary>
    /// Adds Disabled, Value and ChildContent in that order. Every sequence number comes from the
    /// caller, so the render tree keeps the caller's numbering.
    /// </summary>
    public static void CreateSelectItem_0<TValue>(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder, int seq, int __seq0, bool __arg0, int __seq1, TValue __arg1, int __seq2, global::Microsoft.AspNetCore.Components.RenderFragment __arg2)
    {
        // The CloseComponent at the end must follow, or the frames added afterwards would nest
        // inside this item.
        __builder.OpenComponent<global::Blazorise.SelectItem<TValue>>(seq);
        __builder.AddComponentParameter(__seq0, "Disabled", __arg0);
        __builder.AddComponentParameter(__seq1, "Value", __arg1);
        __builder.AddAttribute(__seq2, "ChildContent", __arg2);
        __builder.CloseComponent();
    }

    /// <summary>
    /// Same as the helper above without Disabled: only Value and ChildContent are set.
    /// </summary>
    public static void CreateSelectItem_1<TValue>(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder, int seq, int __seq0, TValue __arg0, int __seq1, global::Microsoft.AspNetCore.Components.RenderFragment __arg1)
    {
        __builder.OpenComponent<global::Blazorise.SelectItem<TValue>>(seq);
        __builder.AddComponentParameter(__seq0, "Value", __arg0);
        __builder.AddAttribute(__seq1, "ChildContent", __arg1);
        __builder.CloseComponent();
    }

    public static void CreateSelectItem_2<TValue>(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder, int seq, int __seq0, TValue __arg0, int __seq1, global::Microsoft.AspNetCore.Components.RenderFragment __arg1)
    {
        // Forwards the arguments unchanged to CreateSelectItem_1. The helpers numbered 3 to 5 do
        // the same, so each call site gets its own entry point with one shared body.
        CreateSelectItem_1(__builder, seq, __seq0, __arg0, __seq1, __arg1);
    }

    public static void CreateSelectItem_3<TValue>(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder, int seq, int __seq0, TValue __arg0, int __seq1, global::Microsoft.AspNetCore.Components.RenderFragment __arg1)
    {
        CreateSelectItem_1(__builder, seq, __seq0, __arg0, __seq1, __arg1);
    }

    public static void CreateSelectItem_4<TValue>(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder, int seq, int __seq0, TValue __arg0, int __seq1, global::Microsoft.AspNetCore.Components.RenderFragment __arg1)
    {
        CreateSelectItem_1(__builder, seq, __seq0, __arg0, __seq1, __arg1);
    }

    public static void CreateSelectItem_5<TValue>(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder, int seq, int __seq0, TValue __arg0, int __seq1, global::Microsoft.AspNetCore.Components.RenderFragment __arg1)
    {
        CreateSelectItem_1(__builder, seq, __seq0, __arg0, __seq1, __arg1);
    }
}
