/*
 * Backs the admin page for MCP server records. The generic CRUD base class runs the list, create,
 * update and delete flows, and this class adds the page-specific pieces: permission policy names,
 * a default sort, values to prefill the edit form and defaults for the create form. A separate
 * test-connection modal sends the chosen row's URL to the app service and shows the result, or the
 * message of any exception the call throws. In both modals, changing the transport type clears
 * validation messages and moves away from a configuration tab that no longer applies.
 */
using Blazorise;
using System;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Localization;
using Ixtetor.AIManagement.McpServers;
using Ixtetor.AIManagement.Localization;
using Ixtetor.Vcp.Authorization.Permissions;
using Ixtetor.Vcp.BlazoriseUI;
using Ixtetor.Vcp.BlazoriseUI.Components;
using Ixtetor.Vcp.Localization;
using Ixtetor.Vcp.BlazoriseUI.Forms;
using Blazorise.DataGrid;


namespace Ixtetor.AIManagement.Blazor.Pages.AIManagement.McpServers;

/// <summary>
/// MCP Servers management page.
/// </summary>
[Authorize("AIManagement.McpServers")]
[Route("/ai-management/mcp-servers")]
public partial class McpServers : VcpCrudPageBase<
    IMcpServerAppService,
    McpServerDetailDto,
    McpServerDto,
    Guid,
    McpServerGetListInput,
    McpServerCreateInput,
    McpServerUpdateInput,
    McpServerDto,
    McpServerCreateInput,
    McpServerUpdateInput>
{
    /// <inheritdoc />
    protected override async Task SetPermissionsAsync()
    {
        LocalizationResource = typeof(AIManagementResource);
        ObjectMapperContext = typeof(AIManagementBlazorModule);

        // The list opens sorted newest first, giving a sort string of "CreationTime DESC".
        GetListInput.Sorting = nameof(McpServerDetailDto.CreationTime) + " DESC";

        // The policy names are assigned before the base call at the end of this method, so they
        // are already set when it runs.
        CreatePolicyName = "AIManagement.McpServers.Create";
        UpdatePolicyName = "AIManagement.McpServers.Update";
        DeletePolicyName = "AIManagement.McpServers.Delete";

        await base.SetPermissionsAsync();
    }

    #region Test Connection Modal

    protected bool TestConnectionModalVisible { get; set; }
    protected McpServerTestResultDto? TestConnectionResult { get; set; }
    protected bool TestConnectionIsLoading { get; set; }

    protected virtual async Task OpenTestConnectionModalAsync(McpServerDto entity)
    {
        // Opens the modal in its loading state with any earlier result cleared. It re-renders
        // before awaiting the service, so the loading state shows while the test runs.
        TestConnectionModalVisible = true;
        TestConnectionResult = null;
        TestConnectionIsLoading = true;
        await InvokeAsync(StateHasChanged);
        
        try
        {
            // Only the row's Url goes into the test input, so none of the stdio fields such as
            // Command take part in the test.
            TestConnectionResult = await AppService.TestConnectionAsync(new McpServerTestConnectionInput
            {
                Url = entity.Url
            });
        }
        catch (Exception ex)
        {
            // Any exception becomes a failed result that carries ex.Message. The modal then always
            // has a result to show, and the exception does not leave the handler.
            TestConnectionResult = new McpServerTestResultDto { Success = false, ErrorMessage = ex.Message };
        }
        finally
        {
            // Runs on both success and failure, so the loading flag is always cleared and the
            // result is rendered.
            TestConnectionIsLoading = false;
            await InvokeAsync(StateHasChanged);
        }
    }

    protected virtual Task CloseTestConnectionModal()
    {
        TestConnectionModalVisible = false;
        TestConnectionResult = null;
        return Task.CompletedTask;
    }

    /// <summary>
    /// This is async void, so callers cannot await it. Only a change to hidden closes the modal and
    /// resets the result.
    /// </summary>
    protected virtual async void HandleTestConnectionModalVisibleChanged(bool visible)
    {
        if (!visible) await CloseTestConnectionModal();
    }

    protected virtual void HandleTestConnectionModalClosing(ModalClosingEventArgs e)
    {
        // Only visibility is turned off here; TestConnectionResult keeps its value until the modal
        // is opened again or CloseTestConnectionModal runs.
        TestConnectionModalVisible = false;
    }

    #endregion

    /// <inheritdoc />
    protected override ValueTask SetEditModalValuesAsync(McpServerDto entity)
    {
        // Copies each editable field from the list row into the edit form, including the auth
        // header value and environment variables, so editing starts from the values the list
        // returned.
        EditingEntity.Name = entity.Name;
        EditingEntity.Description = entity.Description;
        EditingEntity.TransportType = entity.TransportType;
        EditingEntity.Arguments = entity.Arguments;
        EditingEntity.Command = entity.Command;
        EditingEntity.Url = entity.Url;
        EditingEntity.AuthHeaderName = entity.AuthHeaderName;
        EditingEntity.AuthHeaderValue = entity.AuthHeaderValue;
        EditingEntity.EnvironmentVariables = entity.EnvironmentVariables;
        EditingEntity.Timeout = entity.Timeout;
        EditingEntity.MaxRetryAttempts = entity.MaxRetryAttempts;
        EditingEntity.RetryDelay = entity.RetryDelay;
        EditingEntity.IsActive = entity.IsActive;

        return ValueTask.CompletedTask;
    }

    /// <inheritdoc />
    protected override ValueTask SetCreateModalValuesAsync()
    {
        // A fresh input for each create: HTTP transport, Timeout 30000, RetryDelay 1000, 3 retry
        // attempts, and active.
        NewEntity = new McpServerCreateInput
        {
            TransportType = McpServerTransportType.Http,
            Timeout = 30000,
            MaxRetryAttempts = 3,
            RetryDelay = 1000,
            IsActive = true
        };

        return ValueTask.CompletedTask;
    }

    #region Transport Type Change Handlers

    /// <summary>
    /// Handles transport type change in Create modal.
    /// </summary>
    protected virtual async Task OnCreateTransportTypeChanged(McpServerTransportType newTransportType)
    {
        // The old type is saved before it is overwritten so the tab logic below can compare the
        // old and new types.
        var previousTransportType = NewEntity.TransportType;
        NewEntity.TransportType = newTransportType;

        // Clear validation messages of the previous transport type
        if (CreateValidationsRef != null)
        {
            // Clears every validation message on the form, so errors for fields of the old
            // transport do not stay visible.
            await CreateValidationsRef.ClearAll();
        }

        // Move to the configuration tab that matches the new transport type
        if (previousTransportType == McpServerTransportType.Stdio && newTransportType != McpServerTransportType.Stdio)
        {
            // Switching from Stdio to Http - if on StdioConfiguration tab, switch to HttpConfiguration
            if (CreateModalSelectedTab == "StdioConfiguration")
            {
                // For example, going from Stdio to Http while on StdioConfiguration lands on
                // HttpConfiguration, and other tabs stay as they are. A change between two
                // non-Stdio types matches neither branch, so the tab does not move.
                CreateModalSelectedTab = "HttpConfiguration";
            }
        }
        else if (previousTransportType != McpServerTransportType.Stdio && newTransportType == McpServerTransportType.Stdio)
        {
            // Switching from Http to Stdio - if on HttpConfiguration or Authentication tab, switch to StdioConfiguration
            if (CreateModalSelectedTab == "HttpConfiguration" || CreateModalSelectedTab == "Authentication")
            {
                // Authentication is left as well, because it counts as a non-Stdio tab here.
                CreateModalSelectedTab = "StdioConfiguration";
            }
        }

        // Re-renders so the form shows the new transport's fields and the new tab.
        await InvokeAsync(StateHasChanged);
    }

    /// <summary>
    /// Handles transport type change in Edit modal.
    /// </summary>
    protected virtual async Task OnEditTransportTypeChanged(McpServerTransportType newTransportType)
    {
        // Same logic as the create handler, applied to EditingEntity, EditValidationsRef and
        // EditModalSelectedTab; keep the two handlers in step.
        var previousTransportType = EditingEntity.TransportType;
        EditingEntity.TransportType = newTransportType;

        // Clear validation messages of the previous transport type
        if (EditValidationsRef != null)
        {
            await EditValidationsRef.ClearAll();
        }

        // Move to the configuration tab that matches the new transport type
        if (previousTransportType == McpServerTransportType.Stdio && newTransportType != McpServerTransportType.Stdio)
        {
            // Switching from Stdio to Http - if on StdioConfiguration tab, switch to HttpConfiguration
            if (EditModalSelectedTab == "StdioConfiguration")
            {
                EditModalSelectedTab = "HttpConfiguration";
            }
        }
        else if (previousTransportType != McpServerTransportType.Stdio && newTransportType == McpServerTransportType.Stdio)
        {
            // Switching from Http to Stdio - if on HttpConfiguration or Authentication tab, switch to StdioConfiguration
            if (EditModalSelectedTab == "HttpConfiguration" || EditModalSelectedTab == "Authentication")
            {
                EditModalSelectedTab = "StdioConfiguration";
            }
        }

        // Re-renders the edit modal after the type and tab changes.
        await InvokeAsync(StateHasChanged);
    }

    #endregion
}
