// Stand-in for Blazorise, written from the project's callers (not from Blazorise's source).
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace Blazorise;

public class ModalClosingEventArgs : EventArgs
{
    public ModalClosingEventArgs(CloseReason closeReason) => CloseReason = closeReason;

    public CloseReason CloseReason { get; }
    public bool Cancel { get; set; }
}

/// Renders nothing while hidden; Show()/Hide() toggle it. Hide() and Escape go through Closing, which may cancel.
public class Modal : BaseComponent
{
    [Parameter] public Func<ModalClosingEventArgs, Task>? Closing { get; set; }
    [Parameter] public bool Centered { get; set; }
    [Parameter] public ModalSize Size { get; set; }

    private bool visible;

    public bool IsVisible => visible;

    public Task Show()
    {
        visible = true;
        return InvokeAsync(StateHasChanged);
    }

    public Task Hide() => Close(CloseReason.UserClosing);

    public async Task Close(CloseReason reason)
    {
        if (!visible) return;
        var args = new ModalClosingEventArgs(reason);
        if (Closing != null) await Closing(args);
        if (args.Cancel) return;
        visible = false;
        await InvokeAsync(StateHasChanged);
    }

    private Task OnKeyDown(KeyboardEventArgs e) => e.Key == "Escape" ? Close(CloseReason.EscapeClosing) : Task.CompletedTask;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        if (!visible) return;
        builder.OpenElement(0, "div");
        AddCommonAttributes(builder, 1, "modal", "show", "d-block");
        builder.AddAttribute(4, "tabindex", "-1");
        builder.AddAttribute(5, "role", "dialog");
        builder.AddAttribute(6, "aria-modal", "true");
        builder.AddAttribute(7, "onkeydown", EventCallback.Factory.Create<KeyboardEventArgs>(this, OnKeyDown));
        builder.OpenComponent<CascadingValue<Modal>>(8);
        builder.AddComponentParameter(9, "Value", this);
        builder.AddComponentParameter(10, "IsFixed", true);
        builder.AddComponentParameter(11, "ChildContent", ChildContent);
        builder.CloseComponent();
        builder.CloseElement();
        // The backdrop has no click handler, so FocusLostClosing is never raised here, while
        // Blazorise closes the modal on a click outside it through Closing.
        builder.OpenElement(12, "div");
        builder.AddAttribute(13, "class", "modal-backdrop show");
        builder.CloseElement();
    }
}

public class ModalContent : BaseComponent
{
    [CascadingParameter] public Modal? ParentModal { get; set; }
    [Parameter] public bool Centered { get; set; }
    [Parameter] public ModalSize? Size { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        var size = Size ?? ParentModal?.Size ?? ModalSize.Default;
        builder.OpenElement(0, "div");
        AddCommonAttributes(builder, 1, "modal-dialog",
            Centered || ParentModal?.Centered == true ? "modal-dialog-centered" : null,
            size == ModalSize.Large ? "modal-lg" : null);
        builder.OpenElement(4, "div");
        builder.AddAttribute(5, "class", "modal-content");
        builder.AddContent(6, ChildContent);
        builder.CloseElement();
        builder.CloseElement();
    }
}

public class ModalHeader : BaseComponent
{
    protected override void BuildRenderTree(RenderTreeBuilder builder) => RenderElement(builder, "div", "modal-header");
}

public class ModalTitle : BaseComponent
{
    protected override void BuildRenderTree(RenderTreeBuilder builder) => RenderElement(builder, "h5", "modal-title");
}

public class ModalBody : BaseComponent
{
    protected override void BuildRenderTree(RenderTreeBuilder builder) => RenderElement(builder, "div", "modal-body");
}

public class ModalFooter : BaseComponent
{
    protected override void BuildRenderTree(RenderTreeBuilder builder) => RenderElement(builder, "div", "modal-footer");
}

/// <button class="btn-close">: raises Clicked, or hides the enclosing Modal when Clicked is not set.
public class CloseButton : BaseComponent
{
    [CascadingParameter] public Modal? ParentModal { get; set; }
    [Parameter] public EventCallback<MouseEventArgs> Clicked { get; set; }

    private Task OnClick(MouseEventArgs e) =>
        Clicked.HasDelegate ? Clicked.InvokeAsync(e) : ParentModal?.Hide() ?? Task.CompletedTask;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "button");
        AddCommonAttributes(builder, 1, "btn-close");
        builder.AddAttribute(4, "type", "button");
        builder.AddAttribute(5, "aria-label", "Close");
        builder.AddAttribute(6, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, OnClick));
        builder.CloseElement();
    }
}
