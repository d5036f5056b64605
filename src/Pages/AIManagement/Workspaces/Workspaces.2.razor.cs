using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Authorization;
using Ixtetor.AIManagement.McpServers;
using Ixtetor.AIManagement.Workspaces;
using System;
using System.Threading.Tasks;
using Ixtetor.Vcp.BlazoriseUI;

namespace Ixtetor.AIManagement.Blazor.Pages.AIManagement.Workspaces;

[Authorize("AIManagement.Workspaces")]
[Route("/ai-management/workspaces")]
public partial class Workspaces : VcpCrudPageBase<IWorkspaceAppService, WorkspaceDetailDto, WorkspaceDto, Guid, WorkspaceGetListInput, WorkspaceCreateInput, WorkspaceUpdateInput>
{
    protected async Task OnEditUseSystemConfigChanged(bool value)
    {
        EditingEntity.OverrideSystemConfiguration = value;
        await InvokeAsync(StateHasChanged);
    }

    protected override async Task OpenEditModalAsync(WorkspaceDto entity)
    {
        try
        {
            if (EditValidationsRef != null)
                await EditValidationsRef.ClearAll();
            EditingEntityId = entity.Id;
            EditingEntityDto = await AppService.GetAsync(EditingEntityId);
            EditingEntity = ObjectMapper.Map<WorkspaceDetailDto, WorkspaceUpdateInput>(EditingEntityDto);
            EditingEntity.EmbedderProvider ??= string.Empty;
            EditingEntity.VectorStoreProvider ??= string.Empty;
            EditModalSelectedTab = "Basics";
            ShowEditApiKeyPassword = false;
            ShowEditEmbedderApiKeyPassword = false;
            await GetProvidersAsync(string.Empty);
            await GetEmbedderProvidersAsync();
            await GetVectorStoreProvidersAsync();
            await InvokeAsync(ShowEditModalAsync);
        }
        catch (Exception ex)
        {
            await HandleErrorAsync(ex);
        }
    }

    protected async Task DisconnectMcpServerAsync(WorkspaceMcpServerDto mcpServerConnection)
    {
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
            await LoadWorkspaceMcpServersAsync();
        }
        catch (Exception ex)
        {
            await HandleErrorAsync(ex);
        }
    }
}
