using System;
using Blazorise;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using Ixtetor.Vcp;
using Ixtetor.Vcp.Application.Dtos;
using Ixtetor.Vcp.BlazoriseUI;
using Ixtetor.Vcp.PermissionManagement.Blazor.Components;
using System.Linq;
using System.Threading.Tasks;
using Ixtetor.AIManagement.Workspaces;

namespace Ixtetor.AIManagement.Blazor.Pages.AIManagement.Workspaces;

/// <summary>
/// Page component for managing AI workspaces.
/// Provides CRUD and dynamic provider configuration.
/// </summary>
[Authorize("AIManagement.Workspaces")]
public partial class Workspaces : VcpCrudPageBase<IWorkspaceAppService, WorkspaceDetailDto, WorkspaceDto, Guid, WorkspaceGetListInput, WorkspaceCreateInput, WorkspaceUpdateInput>
{
    /// <summary>
    /// JS runtime for browser clipboard access.
    /// </summary>
    [Inject]
    protected IJSRuntime JsRuntime { get; set; } = default!;

    /// <summary>
    /// Validation reference for duplicate modal.
    /// </summary>
    protected Validations DuplicateValidationsRef = new();

    /// <summary>
    /// Modal reference for duplicating a workspace.
    /// </summary>
    protected Modal DuplicateModal { get; set; } = default!;

    /// <summary>
    /// Modal reference for managing permissions.
    /// </summary>
    protected ResourcePermissionManagementModal PermissionManagementModal { get; set; } = default!;

    /// <summary>
    /// The detail DTO for the workspace currently being edited.
    /// </summary>
    protected WorkspaceDetailDto EditingEntityDto { get; set; } = default!;

    /// <summary>
    /// The ID of the workspace being duplicated.
    /// </summary>
    protected Guid DuplicatingEntityId { get; set; }

    /// <summary>
    /// Whether the create modal API key is currently visible in plain text.
    /// </summary>
    protected bool ShowCreateApiKeyPassword { get; set; }

    /// <summary>
    /// Whether the edit modal API key is currently visible in plain text.
    /// </summary>
    protected bool ShowEditApiKeyPassword { get; set; }

    /// <summary>
    /// Whether the create modal embedder API key is currently visible in plain text.
    /// </summary>
    protected bool ShowCreateEmbedderApiKeyPassword { get; set; }

    /// <summary>
    /// Whether the edit modal embedder API key is currently visible in plain text.
    /// </summary>
    protected bool ShowEditEmbedderApiKeyPassword { get; set; }

    /// <summary>
    /// Application name retrieved from ApplicationInfoAccessor; of the system workspaces, only those of this application offer the Playground.
    /// </summary>
    protected string ApplicationName { get; set; } = default!;

    /// <summary>
    /// Whether the current user has permission to access the Playground.
    /// </summary>
    protected bool HasPlaygroundPermission { get; set; }

    /// <summary>
    /// Whether the current user has permission to manage permissions.
    /// </summary>
    protected bool HasManagePermissionsPermission { get; set; }

    /// <summary>
    /// Whether the current user has permission to manage data sources.
    /// </summary>
    protected bool HasDataSourcesPermission { get; set; }

    /// <summary>
    /// Whether the Provider field should be disabled on the edit modal.
    /// When a system workspace is being edited without the OverrideSystemConfiguration
    /// flag enabled, the Provider cannot be changed.
    /// </summary>
    protected bool IsProviderFieldDisabled =>
        EditingEntityDto?.IsSystem == true && !EditingEntity.OverrideSystemConfiguration;

    /// <summary>
    /// Gets or sets the modal reference for the MCP Server connection modal.
    /// </summary>
    protected Modal McpServerConnectionModal { get; set; } = default!;

    /// <summary>
    /// Gets or sets the modal reference for the select MCP Server modal.
    /// </summary>
    protected Modal SelectMcpServerModal { get; set; } = default!;

    /// <summary>
    /// Gets or sets the ID of the selected MCP Server.
    /// </summary>
    protected Guid SelectedMcpServerId { get; set; }

    /// <summary>
    /// Gets or sets whether the MCP Server connection is in progress.
    /// </summary>
    protected bool IsConnectingMcpServer { get; set; }

    /// <summary>
    /// Gets or sets the ID of the workspace being connected to an MCP Server.
    /// </summary>
    protected Guid McpServerConnectionWorkspaceId { get; set; }

    /// <summary>
    /// Gets or sets the name of the workspace being connected to an MCP Server.
    /// </summary>
    protected string McpServerConnectionWorkspaceName { get; set; } = string.Empty;

    /// <summary>
    /// Sets the application name from the ApplicationInfoAccessor.
    /// </summary>
    private void SetApplicationName()
    {
        // Null is turned into an empty string so later comparisons never see null.
        ApplicationName = ApplicationInfoAccessor.ApplicationName ?? string.Empty;
    }

    /// <summary>
    /// Sets breadcrumb items for navigation.
    /// </summary>
    protected override ValueTask SetBreadcrumbItemsAsync()
    {
        BreadcrumbItems.Add(new BreadcrumbItem(L["Menu:AIManagement"]));
        BreadcrumbItems.Add(new BreadcrumbItem(L["Menu:Workspaces"]));
        return base.SetBreadcrumbItemsAsync();
    }

    /// <summary>
    /// Opens the create modal with cleared validations, default values, and dynamic provider loading.
    /// </summary>
    protected override async Task OpenCreateModalAsync()
    {
        try
        {
            if (CreateValidationsRef != null)
            {
                await CreateValidationsRef.ClearAll();
            }

            await CheckCreatePolicyAsync();
            // A fresh input is built on every open so nothing from an earlier create remains;
            // empty provider strings follow the same rule as the edit modal.
            NewEntity = new WorkspaceCreateInput
            {
                IsActive = true,
                EmbedderProvider = string.Empty,
                VectorStoreProvider = string.Empty,
            };

            // The tab and both key-visibility flags are reset on every open, so keys always start
            // masked.
            CreateModalSelectedTab = "Basics";
            ShowCreateApiKeyPassword = false;
            ShowCreateEmbedderApiKeyPassword = false;
            // An empty filter loads the whole provider list for the autocomplete.
            await GetProvidersAsync(string.Empty);
            await GetEmbedderProvidersAsync();
            await GetVectorStoreProvidersAsync();

            // The state change is rendered on the renderer's context before the modal is shown, so
            // the modal opens with the freshly loaded entity and provider lists rather than the
            // previous ones.
            await InvokeAsync(async () =>
            {
                StateHasChanged();
                // The modal reference is assigned by the markup only after a render, so it can be
                // null on an early call; the data is then loaded but no modal appears.
                if (CreateModal != null)
                {
                    await CreateModal.Show();
                }
            });
        }
        catch (Exception ex)
        {
            await HandleErrorAsync(ex);
        }
    }

    /// <summary>
    /// Opens the edit modal populated with the selected workspace's latest data.
    /// </summary>
    protected override async Task OpenEditModalAsync(WorkspaceDto entity)
    {
        try
        {
            if (EditValidationsRef != null)
            {
                await EditValidationsRef.ClearAll();
            }

            EditingEntityId = entity.Id;
            // The detail is fetched again rather than taken from the list row, and this detail DTO
            // keeps IsSystem, which IsProviderFieldDisabled reads together with the mapped update
            // input.
            EditingEntityDto = await AppService.GetAsync(EditingEntityId);
            EditingEntity = ObjectMapper.Map<WorkspaceDetailDto, WorkspaceUpdateInput>(EditingEntityDto);

            // Ensure providers are string.Empty so Blazorise sees a real (empty) value rather than null.
            EditingEntity.EmbedderProvider ??= string.Empty;
            EditingEntity.VectorStoreProvider ??= string.Empty;

            EditModalSelectedTab = "Basics";
            ShowEditApiKeyPassword = false;
            ShowEditEmbedderApiKeyPassword = false;
            await GetProvidersAsync(string.Empty);
            await GetEmbedderProvidersAsync();
            await GetVectorStoreProvidersAsync();
            // Data source tags are loaded only for edit; the create modal does not request them.
            await GetDataSourceTagsAsync();

            await InvokeAsync(async () =>
            {
                StateHasChanged();
                if (EditModal != null)
                {
                    await EditModal.Show();
                }
            });
        }
        catch (Exception ex)
        {
            await HandleErrorAsync(ex);
        }
    }

    /// <summary>
    /// Retrieves the display message for delete confirmation.
    /// </summary>
    protected override string GetDeleteConfirmationMessage(WorkspaceDto entity)
    {
        return L["AreYouSureYouWantToDeleteThisWorkspace"];
    }

    /// <summary>
    /// Fetches the list of available AI providers from the server.
    /// Populates ProvidersData for Provider Autocomplete components.
    /// </summary>
    protected virtual async Task GetProvidersAsync(string? filter = null)
    {
        // Failures are reported here and not rethrown, so the calling open method still shows its
        // modal and the list keeps whatever it held before.
        try
        {
            var providers = await AppService.GetProvidersAsync(new WorkspaceGetProvidersInput { Filter = filter });

            ProvidersData = providers.Items.ToList();
        }
        catch (Exception ex)
        {
            await HandleErrorAsync(ex);
        }
    }

    /// <summary>
    /// Opens the duplicate modal with the specified workspace.
    /// </summary>
    protected virtual async Task OpenDuplicateModalAsync(WorkspaceDto entity)
    {
        try
        {
            if (DuplicateValidationsRef != null)
            {
                await DuplicateValidationsRef.ClearAll();
            }

            DuplicatingEntityId = entity.Id;
            // Only the name is pre-filled, by appending a suffix to the source name, e.g.
            // "Support" becomes "Support_Copy"; the source is identified by DuplicatingEntityId.
            DuplicatingEntity = new WorkspaceDuplicateInput
            {
                Name = entity.Name + "_Copy"
            };

            await InvokeAsync(async () =>
            {
                StateHasChanged();
                if (DuplicateModal != null)
                {
                    await DuplicateModal.Show();
                }
            });
        }
        catch (Exception ex)
        {
            await HandleErrorAsync(ex);
        }
    }

    /// <summary>
    /// Handles duplicate modal closing events.
    /// </summary>
    protected virtual Task ClosingDuplicateModal(ModalClosingEventArgs eventArgs)
    {
        // Only focus-lost closing is cancelled, so clicking outside the duplicate modal keeps it
        // open and the typed name survives, while the close button and other close reasons still
        // close it.
        eventArgs.Cancel = eventArgs.CloseReason == CloseReason.FocusLostClosing;
        return Task.CompletedTask;
    }

    /// <summary>
    /// Handles duplicate form submission.
    /// </summary>
    protected virtual async Task DuplicateWorkspaceAsync()
    {
        try
        {
            // A failed validation does nothing further, leaving the modal open for correction.
            if (DuplicateValidationsRef != null && await DuplicateValidationsRef.ValidateAll())
            {
                // The steps run in order, so a failing duplicate skips the message, refresh and
                // close and leaves the modal open; the list is refreshed before closing so the
                // copy is already visible.
                await AppService.DuplicateAsync(DuplicatingEntityId, DuplicatingEntity);
                await Message.Success(L["SuccessfullyDuplicated"]);
                await GetEntitiesAsync();
                await CloseDuplicateModalAsync();
            }
        }
        catch (Exception ex)
        {
            await HandleErrorAsync(ex);
        }
    }

    /// <summary>
    /// Navigates to the chat playground page with the workspace name as a route parameter.
    /// </summary>
    protected virtual Task GoToChatPlaygroundAsync(WorkspaceDto entity)
    {
        // This route carries the workspace name, whereas the data source route carries the Id.
        NavigationManager.NavigateTo($"/ai-management/workspaces/{entity.Name}");
        return Task.CompletedTask;
    }

    /// <summary>
    /// Toggles visibility of the API key field in the create modal.
    /// </summary>
    protected virtual void ToggleCreateApiKeyPasswordVisibility()
    {
        ShowCreateApiKeyPassword = !ShowCreateApiKeyPassword;
    }

    /// <summary>
    /// Toggles visibility of the API key field in the edit modal.
    /// </summary>
    protected virtual void ToggleEditApiKeyPasswordVisibility()
    {
        ShowEditApiKeyPassword = !ShowEditApiKeyPassword;
    }

    /// <summary>
    /// Copies the entered create-modal API key to the clipboard.
    /// </summary>
    protected virtual async Task CopyCreateApiKeyToClipboardAsync()
    {
        // An empty or null key copies nothing and shows no notification.
        if (!string.IsNullOrEmpty(NewEntity.ApiKey))
        {
            await JsRuntime.InvokeVoidAsync("navigator.clipboard.writeText", NewEntity.ApiKey);
            await Notify.Success(L["Copied"]);
        }
    }

    /// <summary>
    /// Copies the entered edit-modal API key to the clipboard.
    /// </summary>
    protected virtual async Task CopyEditApiKeyToClipboardAsync()
    {
        if (!string.IsNullOrEmpty(EditingEntity.ApiKey))
        {
            await JsRuntime.InvokeVoidAsync("navigator.clipboard.writeText", EditingEntity.ApiKey);
            await Notify.Success(L["Copied"]);
        }
    }

    /// <summary>
    /// Opens the permission management modal for the specified workspace.
    /// </summary>
    /// <param name="entity">Workspace entity.</param>
    protected virtual async Task OpenManagePermissionsModalAsync(WorkspaceDto entity)
    {
        // The resource name string together with the workspace Id identify which resource the
        // permission modal edits; the name is passed only for display.
        await PermissionManagementModal.OpenAsync(
            "Ixtetor.AIManagement.Workspaces.Workspace",
            entity.Id.ToString(),
            entity.Name
        );
    }

    /// <summary>
    /// Navigates to the data source view filtered by the specified workspace.
    /// </summary>
    protected virtual Task ManageDataSourcesAsync(WorkspaceDto entity)
    {
        NavigationManager.NavigateTo($"/ai-management/workspaces/{entity.Id}/data-sources");
        return Task.CompletedTask;
    }

    /// <summary>
    /// Fetches the list of available Embedder providers from the server.
    /// Populates EmbedderProvidersData for Autocomplete components.
    /// </summary>
    protected virtual async Task GetEmbedderProvidersAsync()
    {
        try
        {
            // Unlike the AI provider list, this request takes no filter.
            var providers = await AppService.GetEmbedderProvidersAsync();

            EmbedderProvidersData = providers.Items.ToList();
        }
        catch (Exception ex)
        {
            await HandleErrorAsync(ex);
        }
    }
}
