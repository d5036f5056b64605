/*
 * Sets up the workspace CRUD page. On initialization it sets localization, object mapping and the
 * create, update and delete policy names, checks three more permissions, then runs the base page's
 * initialization. The loaders fill provider lists from the app service, and the MCP server handler
 * saves one connection and reloads the list. Each routes exceptions to the shared error handler
 * rather than rethrowing.
 */
using System;
using System.Threading.Tasks;
using Blazorise;
using Blazorise.DataGrid;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Ixtetor.AIManagement.Localization;
using Ixtetor.AIManagement.McpServers;
using Ixtetor.AIManagement.Workspaces;
using Ixtetor.Vcp.AspNetCore.Components.Notifications;
using Ixtetor.Vcp.BlazoriseUI;

namespace Ixtetor.AIManagement.Blazor.Pages.AIManagement.Workspaces
{
    public partial class Workspaces : VcpCrudPageBase<IWorkspaceAppService, WorkspaceDetailDto, WorkspaceDto, Guid, WorkspaceGetListInput, WorkspaceCreateInput, WorkspaceUpdateInput>
    {
        protected override async Task OnInitializedAsync()
        {
            LocalizationResource = typeof(AIManagementResource);
            ObjectMapperContext = typeof(AIManagementBlazorModule);

            CreatePolicyName = "AIManagement.Workspaces.Create";
            UpdatePolicyName = "AIManagement.Workspaces.Update";
            DeletePolicyName = "AIManagement.Workspaces.Delete";

            // Each check is awaited in turn, so all three flags are set before the base
            // initialization runs.
            HasPlaygroundPermission = await AuthorizationService.IsGrantedAsync("AIManagement.Workspaces.Playground");
            HasManagePermissionsPermission = await AuthorizationService.IsGrantedAsync("AIManagement.Workspaces.ManagePermissions");
            HasDataSourcesPermission = await AuthorizationService.IsGrantedAsync("AIManagement.WorkspaceDataSources");
            SetApplicationName();
            await base.OnInitializedAsync();
        }

        private async Task LoadProvidersAsync(string? filter = null)
        {
            try
            {
                // A null filter is passed through unchanged. If the call throws, the assignment
                // never happens and ProvidersData keeps its previous contents.
                ProvidersData = [.. (await AppService.GetProvidersAsync(new WorkspaceGetProvidersInput { Filter = filter })).Items];
            }
            catch (Exception ex)
            {
                await HandleErrorAsync(ex);
            }
        }

        private async Task LoadVectorStoreProvidersAsync()
        {
            try
            {
                VectorStoreProvidersData = [.. (await AppService.GetVectorStoreProvidersAsync()).Items];
            }
            catch (Exception ex)
            {
                await HandleErrorAsync(ex);
            }
        }

        private async Task LoadEmbedderProvidersAsync()
        {
            try
            {
                EmbedderProvidersData = [.. (await AppService.GetEmbedderProvidersAsync()).Items];
            }
            catch (Exception ex)
            {
                await HandleErrorAsync(ex);
            }
        }

        private async Task UpdateMcpServerConnection(WorkspaceMcpServerDto mcpServerConnection)
        {
            try
            {
                // The workspace id comes from McpServerConnectionWorkspaceId, not from the row.
                // Only the server id and its enabled flag are sent.
                await AppService.UpdateMcpServerConnectionAsync(McpServerConnectionWorkspaceId, new WorkspaceMcpServerUpdateInput { McpServerId = mcpServerConnection.McpServerId, IsEnabled = mcpServerConnection.IsEnabled });
                await Notify.Success(L["McpServerUpdated"]);
                // The list is reloaded only after a successful update and notification, so it
                // shows the saved state. A failure skips the reload.
                await LoadWorkspaceMcpServersAsync();
            }
            catch (Exception ex)
            {
                await HandleErrorAsync(ex);
            }
        }
    }
}
