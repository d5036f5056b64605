/*
 * Builds two pieces of the workspace CRUD page in code rather than markup: the per-row action menu
 * of the workspace grid, and a card for one MCP server attached to a workspace. Both methods
 * return RenderFragment delegates that write to a RenderTreeBuilder, so nothing is emitted until
 * Blazor invokes the fragment while rendering. The row actions read the page's permission flags
 * and the row's item, and each click routes to a page method that opens a modal, navigates or
 * deletes. The card takes its icon, title, badge colour and menu items from the caller and only
 * lays them out.
 */
using System;
using Blazorise;
using Blazorise.DataGrid;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Ixtetor.AIManagement.McpServers;
using Ixtetor.AIManagement.Permissions;
using Ixtetor.AIManagement.Workspaces;
using Ixtetor.Vcp.BlazoriseUI;
using Ixtetor.Vcp.BlazoriseUI.Components;

namespace Ixtetor.AIManagement.Blazor.Pages.AIManagement.Workspaces;

public partial class Workspaces : VcpCrudPageBase<IWorkspaceAppService, WorkspaceDetailDto, WorkspaceDto, Guid, WorkspaceGetListInput, WorkspaceCreateInput, WorkspaceUpdateInput>
{
    #region Table
    /// <summary>
    /// Each action takes a block of four sequence numbers, and one more for Delete. The numbers are
    /// literals so Blazor's diff can match frames across renders, so they must stay unique and
    /// increasing here. Adding an action in the middle means renumbering the ones after it. Visible
    /// is read each time the fragment runs, so permission flags take effect on the next render.
    /// </summary>
    protected virtual RenderFragment RenderEntityActions(CellDisplayContext<WorkspaceDto> context) => builder =>
    {
        builder.OpenComponent<EntityAction<WorkspaceDto>>(0);
        builder.AddComponentParameter(1, "Text", (string)L["Edit"]);
        builder.AddComponentParameter(2, "Visible", HasUpdatePermission);
        // The lambda captures context.Item, so the modal opens for the row this action was
        // rendered in. Creating the callback with this as receiver makes the page re-render after
        // the handler finishes.
        builder.AddComponentParameter(3, "Clicked", EventCallback.Factory.Create(this, async () => await OpenEditModalAsync(context.Item)));
        builder.CloseComponent();

        builder.OpenComponent<EntityAction<WorkspaceDto>>(4);
        builder.AddComponentParameter(5, "Text", (string)L["McpServers"]);
        builder.AddComponentParameter(6, "Visible", HasUpdatePermission);
        builder.AddComponentParameter(7, "Clicked", EventCallback.Factory.Create(this, async () => await OpenMcpServerConnectionModalAsync(context.Item)));
        builder.CloseComponent();

        builder.OpenComponent<EntityAction<WorkspaceDto>>(8);
        builder.AddComponentParameter(9, "Text", (string)L["Duplicate"]);
        // Duplicate is hidden for system workspaces even when the user has create permission.
        builder.AddComponentParameter(10, "Visible", HasCreatePermission && !context.Item.IsSystem);
        builder.AddComponentParameter(11, "Clicked", EventCallback.Factory.Create(this, async () => await OpenDuplicateModalAsync(context.Item)));
        builder.CloseComponent();

        builder.OpenComponent<EntityAction<WorkspaceDto>>(12);
        builder.AddComponentParameter(13, "Text", (string)L["GoToChatPlayground"]);
        // A system workspace shows the playground link only when its ApplicationName equals the
        // page's ApplicationName. A non-system workspace shows it for any application. Both cases
        // still need HasPlaygroundPermission.
        builder.AddComponentParameter(14, "Visible", HasPlaygroundPermission && (context.Item.ApplicationName == ApplicationName || !context.Item.IsSystem));
        builder.AddComponentParameter(15, "Clicked", EventCallback.Factory.Create(this, async () => await GoToChatPlaygroundAsync(context.Item)));
        builder.CloseComponent();

        builder.OpenComponent<EntityAction<WorkspaceDto>>(16);
        builder.AddComponentParameter(17, "Text", (string)L["ManageDataSources"]);
        builder.AddComponentParameter(18, "Visible", HasDataSourcesPermission);
        // The method's task is passed straight to the callback instead of through an async lambda,
        // and the callback awaits it the same way.
        builder.AddComponentParameter(19, "Clicked", EventCallback.Factory.Create(this, () => ManageDataSourcesAsync(context.Item)));
        builder.CloseComponent();

        builder.OpenComponent<EntityAction<WorkspaceDto>>(20);
        builder.AddComponentParameter(21, "Text", (string)L["ManagePermissions"]);
        builder.AddComponentParameter(22, "Visible", HasManagePermissionsPermission);
        builder.AddComponentParameter(23, "Clicked", EventCallback.Factory.Create(this, async () => await OpenManagePermissionsModalAsync(context.Item)));
        builder.CloseComponent();

        builder.OpenComponent<EntityAction<WorkspaceDto>>(24);
        builder.AddComponentParameter(25, "Text", (string)L["Delete"]);
        builder.AddComponentParameter(26, "Visible", HasDeletePermission);
        builder.AddComponentParameter(27, "Clicked", EventCallback.Factory.Create(this, async () => await DeleteEntityAsync(context.Item)));
        // The confirmation text is passed as a function, so it is built each time the function is
        // invoked, for this row's item, rather than once when the grid renders.
        builder.AddComponentParameter(28, "ConfirmationMessage", new Func<string>(() => GetDeleteConfirmationMessage(context.Item)));
        builder.CloseComponent();
    };
    #endregion Table

    #region McpServers
    /// <summary>
    /// Sequence numbers restart at 0 inside each nested ChildContent lambda, because each lambda
    /// builds its own fragment with its own numbering.
    /// </summary>
    protected virtual RenderFragment RenderMcpServerCard(WorkspaceMcpServerDto mcpServer, string transportIcon, string displayName, Color transportBadgeColor, RenderFragment mcpServerActions) => builder =>
    {
        builder.OpenComponent<CardBody>(0);
        builder.AddComponentParameter(1, "Padding", (IFluentSpacing)Padding.Is3.OnY.Is4.OnX);
        builder.AddAttribute(2, "ChildContent", (RenderFragment)(card =>
        {
            // This outer flex row holds three siblings: the round icon, the text column and the
            // dropdown. Every OpenElement and OpenComponent must be matched by its close, and the
            // last CloseElement in this lambda closes this div.
            card.OpenElement(0, "div");
            card.AddAttribute(1, "class", "d-flex align-items-center");

            card.OpenElement(2, "div");
            card.AddAttribute(3, "class", "bg-primary rounded-circle d-flex align-items-center justify-content-center flex-shrink-0 me-3");
            card.AddAttribute(4, "style", "width: 48px; height: 48px;");
            card.OpenComponent<Icon>(5);
            card.AddComponentParameter(6, "Name", (object)transportIcon);
            card.AddComponentParameter(7, "IconStyle", (IconStyle?)IconStyle.Solid);
            card.AddComponentParameter(8, "TextColor", TextColor.White);
            card.AddComponentParameter(9, "IconSize", (IconSize?)IconSize.Large);
            card.CloseComponent();
            card.CloseElement();

            card.OpenElement(10, "div");
            card.AddAttribute(11, "class", "flex-grow-1 overflow-hidden me-3");

            card.OpenElement(12, "div");
            card.AddAttribute(13, "class", "d-flex align-items-center flex-wrap gap-2 mb-1");
            card.OpenComponent<Heading>(14);
            card.AddComponentParameter(15, "Size", HeadingSize.Is5);
            card.AddComponentParameter(16, "Margin", (IFluentSpacing)Margin.Is0);
            card.AddComponentParameter(17, "Class", "text-truncate");
            card.AddAttribute(18, "ChildContent", (RenderFragment)(heading => heading.AddContent(0, displayName)));
            card.CloseComponent();
            // The two branches use different sequence ranges, so switching between enabled and
            // disabled replaces one badge with the other. The badge text is looked up in the
            // localizer using permission-name constants as keys.
            if (mcpServer.IsEnabled)
            {
                card.OpenComponent<Badge>(19);
                card.AddComponentParameter(20, "Color", Color.Success);
                card.AddAttribute(21, "ChildContent", (RenderFragment)(badge => badge.AddContent(0, L[AIManagementPermissions.McpServers.Enabled])));
                card.CloseComponent();
            }
            else
            {
                card.OpenComponent<Badge>(22);
                card.AddComponentParameter(23, "Color", Color.Secondary);
                card.AddAttribute(24, "ChildContent", (RenderFragment)(badge => badge.AddContent(0, L[AIManagementPermissions.McpServers.Disabled])));
                card.CloseComponent();
            }
            card.CloseElement();

            card.OpenElement(25, "div");
            card.AddAttribute(26, "class", "d-flex align-items-center flex-wrap gap-2");
            card.OpenElement(27, "small");
            card.AddAttribute(28, "class", "text-muted font-monospace");
            // The server's own name is shown in monospace under the display name.
            // mcpServer.McpServer must not be null, or this line throws a NullReferenceException.
            card.AddContent(29, mcpServer.McpServer.Name);
            card.CloseElement();
            card.OpenComponent<Badge>(30);
            card.AddComponentParameter(31, "Color", transportBadgeColor);
            card.AddAttribute(32, "ChildContent", (RenderFragment)(badge =>
            {
                badge.OpenComponent<Icon>(0);
                badge.AddComponentParameter(1, "Name", (object)transportIcon);
                badge.AddComponentParameter(2, "IconStyle", (IconStyle?)IconStyle.Solid);
                badge.AddComponentParameter(3, "Margin", (IFluentSpacing)Margin.Is1.FromEnd);
                badge.CloseComponent();
                // The transport badge repeats the caller's icon beside the text from
                // GetTransportTypeDisplayName, coloured with transportBadgeColor.
                badge.AddContent(4, GetTransportTypeDisplayName(mcpServer.McpServer.TransportType));
            }));
            card.CloseComponent();
            card.CloseElement();

            // This closes the text column, so the dropdown that follows sits in the outer row,
            // after the column.
            card.CloseElement();

            card.OpenComponent<Dropdown>(33);
            card.AddComponentParameter(34, "Class", "flex-shrink-0");
            card.AddAttribute(35, "ChildContent", (RenderFragment)(dropdown =>
            {
                dropdown.OpenComponent<DropdownToggle>(0);
                dropdown.AddComponentParameter(1, "Color", Color.Primary);
                dropdown.AddComponentParameter(2, "Size", (Size?)Size.Small);
                dropdown.AddAttribute(3, "ChildContent", (RenderFragment)(toggle => toggle.AddContent(0, L["McpServers"])));
                dropdown.CloseComponent();
                dropdown.OpenComponent<DropdownMenu>(4);
                // The menu items come entirely from the caller's fragment; this card supplies only
                // the small primary toggle labelled McpServers.
                dropdown.AddAttribute(5, "ChildContent", mcpServerActions);
                dropdown.CloseComponent();
            }));
            card.CloseComponent();

            card.CloseElement();
        }));
        builder.CloseComponent();
    };
    #endregion McpServers
}
