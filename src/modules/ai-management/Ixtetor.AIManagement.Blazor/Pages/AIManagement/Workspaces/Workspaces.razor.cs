/*
 * Manages a workspace's MCP server connections and workspace duplication on the workspaces CRUD
 * page. The workspace ID is kept in McpServerConnectionWorkspaceId:
 * OpenEditMcpServerConnectionModalAsync sets it, and the update and add methods read it. Each
 * change calls the app service, shows a notification, and then reloads the connection list or the
 * entities. Any exception goes to HandleErrorAsync, which skips the remaining steps.
 */
using System;
using System.Threading.Tasks;
using Blazorise;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Authorization;
using Microsoft.Extensions.Localization;
using Ixtetor.Vcp.AspNetCore.Components.Notifications;
using Ixtetor.Vcp.BlazoriseUI;
using Ixtetor.Vcp.AspNetCore.Components.Messages;
using Ixtetor.AIManagement;
using Ixtetor.AIManagement.Workspaces;
using Ixtetor.AIManagement.McpServers;

namespace Ixtetor.AIManagement.Blazor.Pages.AIManagement.Workspaces;

[Authorize("AIManagement.Workspaces")]
[Route("/ai-management/workspaces")]
public partial class Workspaces : VcpCrudPageBase<
    IWorkspaceAppService, 
    WorkspaceDetailDto, 
    WorkspaceDto, 
    Guid, 
    WorkspaceGetListInput, 
    WorkspaceCreateInput,
    WorkspaceUpdateInput>
{
    protected virtual async Task OpenEditMcpServerConnectionModalAsync(WorkspaceMcpServerDto mcpServerConnection)
    {
        // The workspace ID is stored here because the later update call reads it from this field,
        // not from its own argument.
        McpServerConnectionWorkspaceId = mcpServerConnection.WorkspaceId;

        McpServerConnection = await AppService.GetMcpServerConnectionAsync(mcpServerConnection.WorkspaceId, new WorkspaceMcpServerConnectionInput
        {
            McpServerId = mcpServerConnection.McpServerId
        });

        // Validation messages left over from a previously edited connection are cleared before the
        // modal is shown.
        await EditMcpServerConnectionValidations.ClearAll();
        await EditMcpServerConnectionModal.Show();
    }

    /// <summary>
    /// Updates the MCP server connection by calling the application service and reloads all MCP server connections.
    /// </summary>
    protected virtual async Task UpdateMcpServerConnectionAsync(WorkspaceMcpServerDto mcpServerConnection)
    {
        try
        {
            // Only the server ID and the enabled flag are sent; the workspace comes from the field
            // set when the modal opened.
            await AppService.UpdateMcpServerConnectionAsync(McpServerConnectionWorkspaceId, new WorkspaceMcpServerUpdateInput
            {
                McpServerId = mcpServerConnection.McpServerId,
                IsEnabled = mcpServerConnection.IsEnabled
            });

            await Notify.Success(L["McpServerUpdated"]);

            // The list is reloaded so the UI shows the stored state instead of the locally edited
            // row.
            await LoadWorkspaceMcpServersAsync();
        }
        catch (Exception ex)
        {
            await HandleErrorAsync(ex);
        }

    }

    /// <summary>
    /// Adds MCP server to workspace and create workspace MCP server connection by calling the application service and reloads all MCP server connections.
    /// Also manages the UI loading state.
    /// </summary>
    protected virtual async Task AddMcpServerConnectionAsync(McpServerDto mcpServer)
    {
        try
        {
            // The loading flag is raised and the page re-rendered before the awaited call, so the
            // UI can show progress during the request.
            IsConnectingMcpServer = true;
            await InvokeAsync(StateHasChanged);

            await AppService.AddMcpServerConnectionAsync(McpServerConnectionWorkspaceId, new WorkspaceMcpServerConnectionInput
            {
                McpServerId = mcpServer.Id,
            });

            await Notify.Success(L["McpServerConnected"]);

            await LoadWorkspaceMcpServersAsync();
            // The selection modal closes only after a successful connection; if an error occurs,
            // it stays open.
            await CloseSelectMcpServerModalAsync();
        }
        catch (Exception ex)
        {
            await HandleErrorAsync(ex);
        }
        finally
        {
            // Running in finally clears the loading state even when the call throws.
            IsConnectingMcpServer = false;
            await InvokeAsync(StateHasChanged);
        }

    }

    public async Task DuplicateEntityAsync()
    {

        try
        {

            // The service is called only when every duplicate validation passes; otherwise nothing
            // happens and the modal stays open.
            if (await DuplicateValidationsRef?.ValidateAll())
            {
                await AppService.DuplicateAsync(DuplicatingEntityId, DuplicatingEntity);
                await Message.Success(L["SuccessfullyDuplicated"]);
                // The entity list is refreshed so the new copy appears before the modal closes.
                await GetEntitiesAsync();
                await CloseDuplicateModalAsync();
            }
        }
        catch (Exception ex)
        {
            await HandleErrorAsync(ex);
        }
    }

}
