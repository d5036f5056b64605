/*
 * Manages MCP server records on an admin page built on a generic CRUD page base, which supplies
 * the app service, mapper, modals and error handling. Editing fetches the full detail record and
 * maps it to an update input before the edit modal opens. Testing a connection opens its modal
 * first, then fills in the service's result, and any exception becomes a failed result there
 * instead of going to the general error handler.
 */
using System;
using System.Threading.Tasks;
using Ixtetor.AIManagement.Blazor;
using Ixtetor.AIManagement.McpServers;
using Ixtetor.Galralin.BlazoriseUI;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Blazorise;
using Blazorise.DataGrid;

namespace Ixtetor.AIManagement.Blazor.Pages.AIManagement.McpServers;

[Authorize("AIManagement.McpServers")]
[Route("/ai-management/mcp-servers")]
public partial class McpServers : GalralinCrudPageBase<IMcpServerAppService, McpServerDetailDto, McpServerDto, Guid, McpServerGetListInput, McpServerCreateInput, McpServerUpdateInput>
{
    protected override async Task OpenEditModalAsync(McpServerDto entity)
    {
        try
        {
            // Clears validation messages left from a previous edit, skipped when no validations
            // reference exists yet.
            if (EditValidationsRef != null)
            {
                await EditValidationsRef.ClearAll();
            }
            
            EditingEntityId = entity.Id;
            // The grid row is only a list DTO, so the full detail is fetched and mapped to the
            // update input.
            EditingEntity = ObjectMapper.Map<McpServerDetailDto, McpServerUpdateInput>(
                await AppService.GetAsync(EditingEntityId)
            );
            
            // Each open restarts on the first tab with the API key hidden.
            EditModalSelectedTab = "BasicInformation";
            ShowEditApiKeyPassword = false;
            await InvokeAsync(() => EditModal.Show());
        }
        catch (Exception ex)
        {
            await HandleErrorAsync(ex);
        }
    }

    protected async Task OnTestConnectionClickedAsync(McpServerDto entity)
    {
        try
        {
            TestingMcpServerId = entity.Id;
            // Clearing the old result and setting the flag before showing makes the modal open in
            // a loading state, not with the previous server's result.
            TestConnectionResult = null;
            IsTestingConnection = true;
            await InvokeAsync(() => TestConnectionModal.Show());

            TestConnectionResult = await AppService.TestConnectionAsync(TestingMcpServerId);
            IsTestingConnection = false;
            await InvokeAsync(StateHasChanged);
        }
        catch (Exception ex)
        {
            IsTestingConnection = false;
            // Failures are shown inside the modal as an unsuccessful result carrying the exception
            // message.
            TestConnectionResult = new McpServerTestConnectionResultDto
            {
                Success = false,
                ErrorMessage = ex.Message
            };
            await InvokeAsync(StateHasChanged);
        }
    }
}
