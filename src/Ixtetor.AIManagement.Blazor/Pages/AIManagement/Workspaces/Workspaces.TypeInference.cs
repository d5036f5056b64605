// The helpers that the Razor compiler generates for the page's generic components (SelectItem<TValue>).
namespace __Blazor.Ixtetor.AIManagement.Blazor.Pages.AIManagement.Workspaces.Workspaces;

internal static class TypeInference
{
    /// <summary>
    /// Opens a Blazorise SelectItem with TValue inferred from __arg0, then sets its Value and
    /// ChildContent parameters; the caller passes seq, __seq0 and __seq1 so the frames keep stable
    /// sequence numbers across renders.
    /// </summary>
    public static void CreateSelectItem_8<TValue>(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder, int seq, int __seq0, TValue __arg0, int __seq1, global::Microsoft.AspNetCore.Components.RenderFragment __arg1)
    {
        __builder.OpenComponent<global::Blazorise.SelectItem<TValue>>(seq);
        __builder.AddComponentParameter(__seq0, "Value", __arg0);
        __builder.AddAttribute(__seq1, "ChildContent", __arg1);
        __builder.CloseComponent();
    }

    public static void CreateSelectItem_9<TValue>(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder, int seq, int __seq0, TValue __arg0, int __seq1, global::Microsoft.AspNetCore.Components.RenderFragment __arg1)
    {
        // Emits exactly the frames of CreateSelectItem_8, because every argument is forwarded
        // unchanged.
        CreateSelectItem_8(__builder, seq, __seq0, __arg0, __seq1, __arg1);
    }
}
