/*
 * Lets a user manage which MCP servers a workspace is connected to, and adds embedder API key
 * helpers and vector store provider loading to the workspace page.
 * OpenMcpServerConnectionModalAsync stores the chosen workspace's id and name, loads its
 * connections and shows the connection modal. From there, the select modal lists active servers
 * that are not yet connected. Connect, enable, disable and remove all call the app service with
 * the stored McpServerConnectionWorkspaceId and then reload WorkspaceMcpServers. Because of that
 * shared id, the connection modal has to be opened first. Failures in each handler go to
 * HandleErrorAsync instead of propagating.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Threading.Tasks;
using Blazorise;
using Blazorise.DataGrid;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.JSInterop;
using Ixtetor.AIManagement.Localization;
using Ixtetor.AIManagement.McpServers;
using Ixtetor.AIManagement.Workspaces;
using Ixtetor.AIManagement.Permissions;
using Ixtetor.Vcp;
using Ixtetor.Vcp.Application.Dtos;
using Ixtetor.Vcp.AspNetCore.Components.Web;
using Ixtetor.Vcp.AspNetCore.Components.Web.Theming.PageToolbars;
using Ixtetor.Vcp.AspNetCore.Components.Notifications;
using Ixtetor.Vcp.AspNetCore.Components.Messages;
using Ixtetor.Vcp.BlazoriseUI;
using Ixtetor.Vcp.ObjectMapping;
using Ixtetor.Vcp.PermissionManagement.Blazor.Components;


namespace Ixtetor.AIManagement.Blazor.Pages.AIManagement.Workspaces;

public partial class Workspaces : VcpCrudPageBase<
    IWorkspaceAppService,
    WorkspaceDetailDto,
    WorkspaceDto,
    Guid,
    WorkspaceGetListInput,
    WorkspaceCreateInput,
    WorkspaceUpdateInput>
{
    /// <summary>
    /// Used only to list MCP servers for the select modal; the workspace connection calls
    /// themselves go through AppService.
    /// </summary>
    [Inject]
    private IMcpServerAppService McpServerAppService { get; set; } = null!;
    [Inject]
    private NavigationManager NavigationManager { get; set; } = null!;
    [Inject]
    private IApplicationInfoAccessor ApplicationInfoAccessor { get; set; } = null!;
    [Inject]
    private VcpBlazorMessageLocalizerHelper<AIManagementResource> LH { get; set; } = null!;
    protected PageToolbar Toolbar { get; } = new PageToolbar();
    protected WorkspaceDuplicateInput DuplicatingEntity { get; set; } = new WorkspaceDuplicateInput();
    protected string CreateModalSelectedTab { get; set; } = "Basics";
    protected string EditModalSelectedTab { get; set; } = "Basics";
    protected List<WorkspaceProviderDto> ProvidersData { get; set; } = new List<WorkspaceProviderDto>();
    protected List<EmbedderProviderDto> EmbedderProvidersData { get; set; } = new List<EmbedderProviderDto>();
    protected List<VectorStoreProviderDto> VectorStoreProvidersData { get; set; } = new List<VectorStoreProviderDto>();

    /// <summary>
    /// Connections of the workspace shown in the connection modal. It is replaced on every reload
    /// and also used to filter already connected servers out of AvailableMcpServers.
    /// </summary>
    protected List<WorkspaceMcpServerDto> WorkspaceMcpServers { get; set; } = new List<WorkspaceMcpServerDto>();
    /// <summary>
    /// Active servers minus those already connected, rebuilt each time the select modal opens;
    /// ConnectSelectedMcpServerAsync looks the selected id up here.
    /// </summary>
    protected List<McpServerDto> AvailableMcpServers { get; set; } = new List<McpServerDto>();

    protected virtual async Task GetVectorStoreProvidersAsync()
    {
        try
        {
            var result = await AppService.GetVectorStoreProvidersAsync();
            // On failure this assignment is skipped, so the previous provider list stays in place.
            VectorStoreProvidersData = result.Items.ToList();
        }
        catch (Exception ex)
        {
            await HandleErrorAsync(ex);
        }
    }

    protected virtual void ToggleCreateEmbedderApiKeyPasswordVisibility()
    {
        ShowCreateEmbedderApiKeyPassword = !ShowCreateEmbedderApiKeyPassword;
    }

    protected virtual void ToggleEditEmbedderApiKeyPasswordVisibility()
    {
        ShowEditEmbedderApiKeyPassword = !ShowEditEmbedderApiKeyPassword;
    }

    protected virtual async Task CopyCreateEmbedderApiKeyToClipboardAsync()
    {
        // A null or empty key does nothing: nothing is copied and no notification is shown.
        if (!string.IsNullOrEmpty(NewEntity.EmbedderApiKey))
        {
            // Calls the browser Clipboard API through JS interop.
            await JsRuntime.InvokeVoidAsync("navigator.clipboard.writeText", NewEntity.EmbedderApiKey);
            await Notify.Success(L["Copied"]);
        }
    }

    protected virtual async Task CopyEditEmbedderApiKeyToClipboardAsync()
    {
        if (!string.IsNullOrEmpty(EditingEntity.EmbedderApiKey))
        {
            await JsRuntime.InvokeVoidAsync("navigator.clipboard.writeText", EditingEntity.EmbedderApiKey);
            await Notify.Success(L["Copied"]);
        }
    }

    protected virtual string GetTransportTypeDisplayName(McpServerTransportType transportType)
    {
        // Unrecognised enum values fall back to the raw enum name instead of a localized label.
        return transportType switch
        {
            McpServerTransportType.Stdio => L["TransportType:Stdio"],
            McpServerTransportType.Sse => L["TransportType:Sse"],
            McpServerTransportType.StreamableHttp => L["TransportType:StreamableHttp"],
            _ => transportType.ToString()
        };
    }

    protected virtual async Task OpenMcpServerConnectionModalAsync(WorkspaceDto entity)
    {
        try
        {
            // Set before loading because LoadWorkspaceMcpServersAsync and every later
            // connect/update/remove call read McpServerConnectionWorkspaceId.
            McpServerConnectionWorkspaceId = entity.Id;
            McpServerConnectionWorkspaceName = entity.Name;

            await LoadWorkspaceMcpServersAsync();

            // StateHasChanged runs before Show so the modal renders with the freshly loaded list.
            // If the modal reference is not bound yet, the list is still loaded but nothing is
            // shown.
            await InvokeAsync(async () =>
            {
                StateHasChanged();
                if (McpServerConnectionModal != null)
                {
                    await McpServerConnectionModal.Show();
                }
            });
        }
        catch (Exception ex)
        {
            await HandleErrorAsync(ex);
        }
    }

    protected virtual async Task CloseMcpServerConnectionModalAsync()
    {
        await McpServerConnectionModal?.Hide();
    }

    protected virtual Task ClosingMcpServerConnectionModal(ModalClosingEventArgs eventArgs)
    {
        // Only the Escape key is blocked; any other close reason lets the modal close.
        eventArgs.Cancel = eventArgs.CloseReason == CloseReason.EscapeClosing;

        return Task.CompletedTask;
    }

    protected virtual async Task LoadWorkspaceMcpServersAsync()
    {
        try
        {
            // Errors are handled here and not rethrown, so callers carry on and the list keeps its
            // old contents.
            WorkspaceMcpServers = await AppService.GetMcpServerConnectionsAsync(McpServerConnectionWorkspaceId);
        }
        catch (Exception ex)
        {
            await HandleErrorAsync(ex);
        }
    }

    protected virtual async Task OpenSelectMcpServerModalAsync()
    {
        try
        {
            // Clears any earlier selection and busy flag so each opening starts fresh.
            SelectedMcpServerId = Guid.Empty;
            IsConnectingMcpServer = false;
            // Only the first 1000 active servers are fetched, so servers beyond that never appear
            // as choices.
            var input = new McpServerGetListInput
            {
                MaxResultCount = 1000,
                IsActive = true
            };
            var mcpServers = await McpServerAppService.GetListAsync(input);
            // Example: connected ids {A, B} and active servers {A, C} give AvailableMcpServers =
            // {C}.
            var connectedMcpServerIds = WorkspaceMcpServers.Select(x => x.McpServerId).ToHashSet();
            AvailableMcpServers = mcpServers.Items.Where(x => !connectedMcpServerIds.Contains(x.Id)).ToList();

            await InvokeAsync(async () =>
            {
                StateHasChanged();
                if (SelectMcpServerModal != null)
                {
                    await SelectMcpServerModal.Show();
                }
            });
        }
        catch (Exception ex)
        {
            await HandleErrorAsync(ex);
        }
    }

    protected virtual async Task CloseSelectMcpServerModalAsync()
    {
        await SelectMcpServerModal?.Hide();
    }

    protected virtual Task ClosingSelectMcpServerModal(ModalClosingEventArgs eventArgs)
    {
        eventArgs.Cancel = eventArgs.CloseReason == CloseReason.EscapeClosing;

        return Task.CompletedTask;
    }

    protected virtual void SelectMcpServer(McpServerDto mcpServer)
    {
        SelectedMcpServerId = mcpServer.Id;
    }

    protected virtual Task GoToMcpServersAsync()
    {
        // Client-side navigation (no forced reload) that adds a history entry rather than
        // replacing the current one.
        NavigationManager.NavigateTo("/ai-management/mcp-servers", false, false);

        return Task.CompletedTask;
    }

    protected virtual string GetMcpServerConnectionTitle()
    {
        if (!string.IsNullOrWhiteSpace(McpServerConnectionWorkspaceName))
        {
            // Appends the workspace name only when it is non-blank; otherwise the title is the
            // plain localized label.
            return $"{L["McpServerConnections"]} - {McpServerConnectionWorkspaceName}";
        }

        return L["McpServerConnections"];
    }

    protected static string FormatDateTime(DateTime dateTime)
    {
        // ToLocalTime treats Unspecified values as UTC and leaves Local values unchanged; "g"
        // gives short date plus short time in the current culture.
        return dateTime.ToLocalTime().ToString("g", System.Globalization.CultureInfo.CurrentCulture);
    }

    protected virtual async Task ConnectMcpServerAsync(McpServerDto mcpServer)
    {
        try
        {
            // Busy flag for the select modal; the finally block clears it on both success and
            // failure.
            IsConnectingMcpServer = true;

            // New connections are always created enabled.
            var input = new WorkspaceMcpServerCreateInput
            {
                McpServerId = mcpServer.Id,
                IsEnabled = true
            };

            // Order matters: the select modal closes first, then the list reloads so the
            // connection modal shows the new entry.
            await AppService.AddMcpServerConnectionAsync(McpServerConnectionWorkspaceId, input);
            await Notify.Success(L["McpServerConnected"]);
            await CloseSelectMcpServerModalAsync();
            await LoadWorkspaceMcpServersAsync();
        }
        catch (Exception ex)
        {
            await HandleErrorAsync(ex);
        }
        finally
        {
            IsConnectingMcpServer = false;
        }
    }

    protected virtual async Task ConnectSelectedMcpServerAsync()
    {
        // Guid.Empty means nothing is selected, and OpenSelectMcpServerModalAsync resets to it.
        if (SelectedMcpServerId == Guid.Empty)
        {
            return;
        }

        // If the selected id is no longer in AvailableMcpServers, this returns quietly without
        // connecting.
        var mcpServer = AvailableMcpServers.FirstOrDefault(x => x.Id == SelectedMcpServerId);
        if (mcpServer != null)
        {
            await ConnectMcpServerAsync(mcpServer);
        }
    }

    protected virtual async Task EnableMcpServerConnectionAsync(WorkspaceMcpServerDto mcpServerConnection)
    {
        try
        {
            // The connection is identified by workspace id plus McpServerId; only IsEnabled
            // changes, and the list is reloaded to show the result.
            var input = new WorkspaceMcpServerUpdateInput
            {
                McpServerId = mcpServerConnection.McpServerId,
                IsEnabled = true
            };

            await AppService.UpdateMcpServerConnectionAsync(McpServerConnectionWorkspaceId, input);
            await Notify.Success(L["McpServerUpdated"]);
            await LoadWorkspaceMcpServersAsync();
        }
        catch (Exception ex)
        {
            await HandleErrorAsync(ex);
        }
    }

    protected virtual async Task DisableMcpServerConnectionAsync(WorkspaceMcpServerDto mcpServerConnection)
    {
        try
        {
            // Same shape as enabling but sends IsEnabled = false.
            var input = new WorkspaceMcpServerUpdateInput
            {
                McpServerId = mcpServerConnection.McpServerId,
                IsEnabled = false
            };

            await AppService.UpdateMcpServerConnectionAsync(McpServerConnectionWorkspaceId, input);
            await Notify.Success(L["McpServerUpdated"]);
            await LoadWorkspaceMcpServersAsync();
        }
        catch (Exception ex)
        {
            await HandleErrorAsync(ex);
        }
    }

    protected virtual async Task RemoveMcpServerConnectionAsync(WorkspaceMcpServerDto mcpServerConnection)
    {
        try
        {
            var confirmed = await Message.Confirm(L["AreYouSureYouWantToDisconnectThisMcpServer"]);
            // Declining the prompt returns before any service call or notification.
            if (!confirmed)
            {
                return;
            }

            // Removal is keyed by the server id within the stored workspace, not by a separate
            // connection id.
            await AppService.RemoveMcpServerConnectionAsync(McpServerConnectionWorkspaceId, mcpServerConnection.McpServerId);
            await Notify.Success(L["McpServerDisconnected"]);
            await LoadWorkspaceMcpServersAsync();
        }
        catch (Exception ex)
        {
            await HandleErrorAsync(ex);
        }
    }
}
