/*
 * Toggles the edited workspace's system-configuration override and disconnects an MCP server after
 * confirmation, reloading the server list on success and routing failures to the error handler.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Authorization;
using Ixtetor.AIManagement.McpServers;
using Ixtetor.AIManagement.Workspaces;
using System;
using System.Threading.Tasks;
using Ixtetor.Vcp.BlazoriseUI;

namespace Ixtetor.AIManagement.Blazor.Pages.AIManagement.Workspaces;

public partial class Workspaces : VcpCrudPageBase<IWorkspaceAppService, WorkspaceDetailDto, WorkspaceDto, Guid, WorkspaceGetListInput, WorkspaceCreateInput, WorkspaceUpdateInput>
{
    protected async Task OnOverrideSystemConfigurationChanged(bool value)
    {
        EditingEntity.OverrideSystemConfiguration = value;
        // InvokeAsync queues the re-render on the renderer's context so the form shows the new
        // flag.
        await InvokeAsync(StateHasChanged);
    }

    protected async Task DisconnectMcpServerAsync(WorkspaceMcpServerDto mcpServerConnection)
    {
        // Cancelling returns before any service call.
        if (!await Message.Confirm(L["AreYouSureYouWantToDisconnectThisMcpServer"]))
        {
            return;
        }

        try
        {
            await AppService.RemoveMcpServerConnectionAsync(
                McpServerConnectionWorkspaceId,
                mcpServerConnection.McpServerId);

            await Notify.Success(L["McpServerDisconnected"]);
            // Runs only after removal succeeds, so the list drops the server.
            await LoadWorkspaceMcpServersAsync();
        }
        catch (Exception ex)
        {
            await HandleErrorAsync(ex);
        }
    }
}
