// Stand-in for the Ixtetor.Vcp entity actions of a data grid row, written from the project's callers:
// an "Actions" dropdown whose visible items run their action, after a confirmation when they have one;
// and the submit button of a form.
using Blazorise;
using Blazorise.DataGrid;
using Ixtetor.Vcp.AspNetCore.Components.Messages;
using Localization.Resources.VcpUi;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;

namespace Ixtetor.Vcp.BlazoriseUI.Components;

public class DataGridEntityActionsColumn<TItem> : DataGridColumn<TItem>
{
    [Inject]
    protected IStringLocalizer<VcpUiResource> UiLocalizer { get; set; } = default!;

    protected override void OnInitialized()
    {
        Caption ??= UiLocalizer["Actions"];
        Sortable = false;
        base.OnInitialized();
    }
}

public class EntityActions<TItem> : ComponentBase
{
    [Inject]
    protected IStringLocalizer<VcpUiResource> UiLocalizer { get; set; } = default!;

    [Parameter]
    public DataGridEntityActionsColumn<TItem>? EntityActionsColumn { get; set; }

    [Parameter]
    public RenderFragment? ChildContent { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<Dropdown>(0);
        builder.AddAttribute(1, "ChildContent", (RenderFragment)(dropdown =>
        {
            dropdown.OpenComponent<DropdownToggle>(2);
            dropdown.AddComponentParameter(3, "Color", Color.Primary);
            dropdown.AddComponentParameter(4, "Size", Size.Small);
            dropdown.AddAttribute(5, "ChildContent", (RenderFragment)(toggle => toggle.AddContent(6, UiLocalizer["Actions"].Value)));
            dropdown.CloseComponent();
            dropdown.OpenComponent<DropdownMenu>(7);
            dropdown.AddAttribute(8, "ChildContent", ChildContent);
            dropdown.CloseComponent();
        }));
        builder.CloseComponent();
    }
}

public class EntityAction<TItem> : ComponentBase
{
    [Inject]
    protected IUiMessageService Message { get; set; } = default!;

    [Parameter]
    public string? Text { get; set; }

    [Parameter]
    public bool Visible { get; set; } = true;

    [Parameter]
    public EventCallback Clicked { get; set; }

    [Parameter]
    public Func<string>? ConfirmationMessage { get; set; }

    protected virtual async Task ActionClickedAsync()
    {
        if (ConfirmationMessage == null || await Message.Confirm(ConfirmationMessage()))
        {
            await Clicked.InvokeAsync();
        }
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        if (!Visible)
        {
            return;
        }

        builder.OpenComponent<DropdownItem>(0);
        builder.AddComponentParameter(1, "Clicked", EventCallback.Factory.Create<object>(this, ActionClickedAsync));
        builder.AddAttribute(2, "ChildContent", (RenderFragment)(item => item.AddContent(3, Text)));
        builder.CloseComponent();
    }
}

public class SubmitButton : ComponentBase
{
    [Parameter]
    public ButtonType Type { get; set; } = ButtonType.Submit;

    [Parameter]
    public EventCallback Clicked { get; set; }

    [Parameter]
    public RenderFragment? ChildContent { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<Button>(0);
        builder.AddComponentParameter(1, "Color", Color.Primary);
        builder.AddComponentParameter(2, "Type", Type);
        builder.AddComponentParameter(3, "Clicked", EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, () => Clicked.InvokeAsync()));
        builder.AddAttribute(4, "ChildContent", ChildContent);
        builder.CloseComponent();
    }
}
