/*
 * Renders a page that lists the uploaded files ("data sources") of the workspace whose GUID is in
 * the route, with server-side paging and search, and lets users with the matching permissions
 * upload, download, re-index and delete them and edit the workspace's settings in a modal.
 * OnInitializedAsync sets the permission flags, loads the workspace and breadcrumbs, then loads
 * the first page. Grid paging, search, refresh and every successful action go back through
 * LoadDataSourcesAsync, which reads CurrentPage, PageSize and FilterText. BuildRenderTree reads
 * the same properties and captures the modal and validation references, so Show, Hide and
 * ValidateAll only reach components once a render has captured them. Downloads depend on a browser
 * function that OnAfterRenderAsync registers after the first render.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Blazorise;
using Blazorise.DataGrid;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Options;
using Microsoft.JSInterop;
using Ixtetor.Vcp.AspNetCore.Components.Web.Theming.Layout;
using Ixtetor.Vcp.BlazoriseUI;
using Ixtetor.Vcp.BlazoriseUI.Components;
using Ixtetor.AIManagement.Localization;
using Ixtetor.AIManagement.Workspaces;
using Ixtetor.AIManagement.WorkspaceDataSources;
using Ixtetor.Vcp.Content;
using BreadcrumbItem = Ixtetor.Vcp.BlazoriseUI.BreadcrumbItem;

namespace Ixtetor.AIManagement.Blazor.Pages.AIManagement.WorkspaceDataSources;

/// <summary>
/// The policy name guards the whole page. The route's ":guid" constraint means only paths whose
/// segment parses as a GUID reach this component, so WorkspaceId never holds an unparsed string.
/// </summary>
[Authorize("AIManagement.WorkspaceDataSources")]
[Route("/ai-management/workspaces/{WorkspaceId:guid}/data-sources")]
public class WorkspaceDataSources : AIManagementComponentBase
{
    /// <summary>
    /// Bound from the route segment. It is the key for loading the workspace, listing its data
    /// sources, uploading into it and re-indexing all of it.
    /// </summary>
    [Parameter]
    public Guid WorkspaceId { get; set; }

    /// <summary>
    /// Loads and updates the workspace and supplies the three provider lists shown in the settings
    /// modal.
    /// </summary>
    [Inject] private IWorkspaceAppService WorkspaceAppService { get; set; } = default!;

    /// <summary>
    /// Lists, creates, downloads, re-indexes and deletes data sources. Every call here goes through
    /// a try/catch that hands failures to HandleErrorAsync.
    /// </summary>
    [Inject] private IWorkspaceDataSourceAppService DataSourceAppService { get; set; } = default!;

    /// <summary>
    /// Holds the upload rules. UploadFileAsync checks the allowed extensions and the maximum size,
    /// the upload modal shows their display strings, and the file input's accept attribute also
    /// comes from here. Each use reads .Value again rather than caching it.
    /// </summary>
    [Inject] private IOptions<WorkspaceDataSourceOptions> DataSourceOptions { get; set; } = default!;

    /// <summary>
    /// Used for three browser calls: the one-time eval that defines the download helper, the call
    /// to that helper, and the clipboard writes in the settings modal.
    /// </summary>
    [Inject] private IJSRuntime JsRuntime { get; set; } = default!;

    [Inject] private NavigationManager NavigationManager { get; set; } = default!;

    /// <summary>
    /// Stays null until GetAsync succeeds, and stays null for good if it throws. While it is null
    /// the Settings and Playground buttons and the whole settings modal are left out of the render
    /// tree.
    /// </summary>
    protected WorkspaceDetailDto? Workspace { get; set; }
    /// <summary>
    /// The rows of the current page only. LoadDataSourcesAsync replaces the whole list on success.
    /// A failed load leaves the previous rows in place.
    /// </summary>
    protected List<WorkspaceDataSourceDto> DataSources { get; set; } = [];
    /// <summary>
    /// One-based page index as reported by the grid. LoadDataSourcesAsync turns it into a skip
    /// count, so page 1 skips nothing.
    /// </summary>
    protected int CurrentPage { get; set; } = 1;
    protected int PageSize { get; set; } = 10;
    /// <summary>
    /// Total number of matching rows on the server, not the length of DataSources. The grid
    /// receives it as TotalItems to work out how many pages to offer.
    /// </summary>
    protected int TotalCount { get; set; }
    /// <summary>
    /// Two-way bound to the search box. Typing only changes this value; it reaches the server on
    /// the next load, which is normally the one started by a search.
    /// </summary>
    protected string FilterText { get; set; } = string.Empty;
    /// <summary>
    /// Built once in OnInitializedAsync from the localized label and the workspace name. It stays
    /// empty if the workspace could not be loaded.
    /// </summary>
    protected string PageTitle { get; set; } = string.Empty;
    /// <summary>
    /// Filled in OnInitializedAsync. Nothing here clears the list, so the four items are added once
    /// per component instance.
    /// </summary>
    protected List<BreadcrumbItem> BreadcrumbItems { get; set; } = [];
    /// <summary>
    /// Captured from the render tree and passed to every row's EntityActions. On the first render
    /// it is still null, because a reference capture only runs after its component exists.
    /// </summary>
    protected DataGridEntityActionsColumn<WorkspaceDataSourceDto>? EntityActionsColumn { get; set; }

    // Upload modal
    protected Modal? UploadModal { get; set; }
    /// <summary>
    /// Set from the file input's change event and cleared by ResetUploadForm. UploadFileAsync
    /// refuses to run while it is null.
    /// </summary>
    protected IBrowserFile? SelectedFile { get; set; }
    protected string? UploadDescription { get; set; }
    /// <summary>
    /// True only for the duration of an upload. It disables the Upload button and shows a spinner,
    /// which keeps a second click from starting a parallel upload.
    /// </summary>
    protected bool IsUploading { get; set; }
    /// <summary>
    /// Used as the render key of the file input. Each ResetUploadForm increments it, so Blazor
    /// drops the old input element and builds a new one. That clears the file the browser still
    /// shows as chosen, which setting SelectedFile to null alone would not do.
    /// </summary>
    protected int UploadFileInputVersion { get; set; }

    // Settings modal
    protected Modal? SettingsModal { get; set; }
    /// <summary>
    /// Captured only when the settings modal is rendered, that is when the workspace is loaded and
    /// the user may update it. It is null otherwise, and the code that uses it checks for that.
    /// </summary>
    protected Validations? SettingsValidationsRef { get; set; }
    /// <summary>
    /// The mutable copy edited by the settings form. OpenSettingsAsync replaces it with a mapped
    /// copy of the workspace, and CloseSettingsModalAsync replaces it with an empty instance, which
    /// discards unsaved edits.
    /// </summary>
    protected WorkspaceUpdateInput EditingEntity { get; set; } = new();
    /// <summary>
    /// The workspace the open form was built from. Its IsSystem flag decides whether the override
    /// checkbox is shown and whether provider and vector store fields are locked. It is null while
    /// the modal is closed.
    /// </summary>
    protected WorkspaceDetailDto? EditingEntityDto { get; set; }
    /// <summary>
    /// Must equal one of the Tab and TabPanel names used in BuildRenderTree ("Basics",
    /// "AIProvider", "Embedder", "VectorStore"). A name with no matching panel would leave the
    /// modal with no panel shown.
    /// </summary>
    protected string SettingsModalSelectedTab { get; set; } = "Basics";
    /// <summary>
    /// Show the AI provider and embedder keys as plain text when true and masked when false. Both
    /// are set back to false each time the modal opens, so a key never starts out visible.
    /// </summary>
    protected bool ShowSettingsApiKeyPassword { get; set; }
    protected bool ShowSettingsEmbedderApiKeyPassword { get; set; }
    /// <summary>
    /// Option lists for the three provider selects. They are refilled on every opening of the
    /// settings modal. If a fetch fails, the list keeps whatever the last successful fetch
    /// returned.
    /// </summary>
    protected List<WorkspaceProviderDto> ProvidersData { get; set; } = [];
    protected List<EmbedderProviderDto> EmbedderProvidersData { get; set; } = [];
    protected List<VectorStoreProviderDto> VectorStoreProvidersData { get; set; } = [];

    /// <summary>
    /// Locks the AI provider fields only for a system workspace whose override box is unchecked.
    /// For example, IsSystem true with override false gives true; IsSystem true with override true
    /// gives false; a non-system workspace or a null EditingEntityDto gives false. It is
    /// re-evaluated on each render, so toggling the checkbox unlocks the fields and swaps their
    /// validators at the next render.
    /// </summary>
    protected bool IsProviderFieldDisabled => EditingEntityDto?.IsSystem == true && !EditingEntity.OverrideSystemConfiguration;

    // Permissions
    protected bool HasCreatePermission { get; set; }
    /// <summary>
    /// These flags, together with HasCreatePermission above, are filled once by SetPermissionsAsync
    /// and only read during rendering. They decide which toolbar buttons, row actions and modals
    /// exist. They start false, so anything gated by them is hidden until the checks finish.
    /// </summary>
    protected bool HasDeletePermission { get; set; }
    protected bool HasDownloadPermission { get; set; }
    protected bool HasReIndexPermission { get; set; }
    protected bool HasUpdateWorkspacePermission { get; set; }
    protected bool HasPlaygroundPermission { get; set; }

    /// <summary>
    /// Per-instance guard for the browser helper registration in OnAfterRenderAsync.
    /// </summary>
    private bool downloadHelperRegistered;

    /// <summary>
    /// Runs the setup steps in order: localization and mapper context, base initialization,
    /// permissions, workspace and breadcrumbs, then the first page of data. Blazor can render while
    /// this method awaits, so early renders may show an empty title and hidden buttons. Another
    /// render follows once the method completes.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        // Assigned before base.OnInitializedAsync and before any L[...] lookup or ObjectMapper.Map
        // call on this page, so both use this module's resource and mapping setup.
        LocalizationResource = typeof(AIManagementResource);
        ObjectMapperContext = typeof(AIManagementBlazorModule);

        await base.OnInitializedAsync();
        // Awaited before the workspace load so the flags are settled by the time the completed
        // initialization triggers its render.
        await SetPermissionsAsync();

        // A failed workspace load is handled here and does not stop initialization. The data
        // source list below is still loaded, but the title and breadcrumbs stay empty.
        try
        {
            Workspace = await WorkspaceAppService.GetAsync(WorkspaceId);
            // With the label "Data Sources" and a workspace named "Docs", the title becomes "Data
            // Sources - Docs".
            PageTitle = $"{L["DataSources"]} - {Workspace.Name}";

            // The first and last breadcrumbs have no link. The middle two link to the workspace
            // list and to a path built from the workspace's name, not its id.
            BreadcrumbItems.Add(new BreadcrumbItem(L["Menu:AIManagement"]));
            BreadcrumbItems.Add(new BreadcrumbItem(L["Menu:Workspaces"], "/ai-management/workspaces"));
            BreadcrumbItems.Add(new BreadcrumbItem(Workspace.Name, $"/ai-management/workspaces/{Workspace.Name}"));
            BreadcrumbItems.Add(new BreadcrumbItem(L["DataSources"]));
        }
        catch (Exception ex)
        {
            await HandleErrorAsync(ex);
        }

        // Outside the try block, so the grid is filled even when the workspace itself could not be
        // loaded. LoadDataSourcesAsync catches its own errors.
        await LoadDataSourcesAsync();
    }

    /// <summary>
    /// Defines a global browser function the first time this instance renders. JS interop calls
    /// belong here rather than in initialization because the component has to be rendered before
    /// they can be made.
    /// </summary>
    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        await base.OnAfterRenderAsync(firstRender);

        // firstRender is true only once per instance. The flag adds a guard in the same instance,
        // so the eval is attempted at most once.
        if (firstRender && !downloadHelperRegistered)
        {
            // The "||" keeps an existing window.__vcpDownloadBase64, so later instances do not
            // redefine it. The function decodes the base64 text with atob, copies each character
            // code into a byte array, wraps it in a Blob and creates an object URL. It then clicks
            // a temporary anchor whose download attribute carries the file name, removes the
            // anchor and revokes the URL.
            await JsRuntime.InvokeVoidAsync("eval", @"
            window.__vcpDownloadBase64 = window.__vcpDownloadBase64 || function(base64, fileName) {
                var binary = atob(base64);
                var array = new Uint8Array(binary.length);
                for (var i = 0; i < binary.length; i++) array[i] = binary.charCodeAt(i);
                var blob = new Blob([array]);
                var url = URL.createObjectURL(blob);
                var a = document.createElement('a');
                a.href = url; a.download = fileName;
                document.body.appendChild(a); a.click();
                document.body.removeChild(a);
                URL.revokeObjectURL(url);
            };
        ");
            // Set only after the eval call has returned. If the call throws, the flag stays false.
            downloadHelperRegistered = true;
        }
    }

    /// <summary>
    /// Makes six permission checks one after another. Four are data source permissions. Settings
    /// editing and the playground link are gated by two workspace permissions.
    /// </summary>
    private async Task SetPermissionsAsync()
    {
        HasCreatePermission = await AuthorizationService.IsGrantedAsync(
            "AIManagement.WorkspaceDataSources.Create");
        HasDeletePermission = await AuthorizationService.IsGrantedAsync(
            "AIManagement.WorkspaceDataSources.Delete");
        HasDownloadPermission = await AuthorizationService.IsGrantedAsync(
            "AIManagement.WorkspaceDataSources.Download");
        HasReIndexPermission = await AuthorizationService.IsGrantedAsync(
            "AIManagement.WorkspaceDataSources.ReIndex");
        HasUpdateWorkspacePermission = await AuthorizationService.IsGrantedAsync(
            "AIManagement.Workspaces.Update");
        HasPlaygroundPermission = await AuthorizationService.IsGrantedAsync(
            "AIManagement.Workspaces.Playground");
    }

    /// <summary>
    /// The grid raises ReadData when the user changes page or page size. Both values are copied
    /// before reloading. For example, page 3 with size 25 makes LoadDataSourcesAsync skip 50 rows.
    /// </summary>
    protected async Task OnDataGridReadAsync(DataGridReadDataEventArgs<WorkspaceDataSourceDto> args)
    {
        CurrentPage = args.Page;
        PageSize = args.PageSize;
        await LoadDataSourcesAsync();
    }

    /// <summary>
    /// Going back to page 1 keeps a narrower filter from pointing past the end of its results. For
    /// example, on page 5 with size 10 a filter matching 3 rows would skip 40 and show nothing.
    /// </summary>
    protected async Task SearchDataSourcesAsync()
    {
        CurrentPage = 1;
        await LoadDataSourcesAsync();
    }

    /// <summary>
    /// Reloads with the current page, size and filter unchanged, so status changes made in the
    /// background become visible.
    /// </summary>
    protected async Task RefreshDataSourcesAsync()
    {
        await LoadDataSourcesAsync();
    }

    /// <summary>
    /// The single path that fills the grid. It sends the filter, skip and take to the server and
    /// replaces DataSources and TotalCount with the result. Skip is (CurrentPage - 1) * PageSize,
    /// so page 2 of size 10 asks for rows 11 to 20. On failure both values keep their previous
    /// contents.
    /// </summary>
    private async Task LoadDataSourcesAsync()
    {
        try
        {
            var result = await DataSourceAppService.GetListByWorkspaceIdAsync(
                WorkspaceId,
                new WorkspaceDataSourceGetListInput
                {
                    Filter = FilterText,
                    SkipCount = (CurrentPage - 1) * PageSize,
                    MaxResultCount = PageSize
                });
            // Copies the returned items into a new list, so the grid receives a new collection
            // instance for each load.
            DataSources = result.Items.ToList();
            // The server's long total is narrowed to int because the grid's TotalItems is an int?.
            TotalCount = (int)result.TotalCount;
        }
        catch (Exception ex)
        {
            await HandleErrorAsync(ex);
        }
    }

    #region Navigation

    /// <summary>
    /// Wrapped as a Task-returning method so it fits
    /// EventCallback.Factory.Create&lt;MouseEventArgs&gt; like the other button handlers.
    /// </summary>
    protected Task NavigateBackAsync()
    {
        NavigationManager.NavigateTo("/ai-management/workspaces");
        return Task.CompletedTask;
    }

    /// <summary>
    /// Does nothing while Workspace is null. The button that calls it is only rendered once
    /// Workspace is set. The target path is built from the workspace name.
    /// </summary>
    protected Task GoToPlaygroundAsync()
    {
        if (Workspace != null)
        {
            NavigationManager.NavigateTo($"/ai-management/workspaces/{Workspace.Name}");
        }

        return Task.CompletedTask;
    }

    #endregion

    #region Upload Modal

    /// <summary>
    /// Resets the form before showing the modal. The reset bumps the file input's key, and
    /// StateHasChanged inside InvokeAsync re-renders on the component's dispatcher so the new input
    /// exists before Show runs. If no render has captured UploadModal yet, nothing is shown.
    /// </summary>
    protected async Task OpenUploadModalAsync()
    {
        ResetUploadForm();
        await InvokeAsync(async () =>
        {
            StateHasChanged();
            if (UploadModal != null)
            {
                await UploadModal.Show();
            }
        });
    }

    /// <summary>
    /// Shared by the header close button, the Cancel button and a successful upload. Each of these
    /// leaves the form cleared for the next opening.
    /// </summary>
    protected async Task CloseUploadModalAsync()
    {
        ResetUploadForm();
        if (UploadModal != null)
        {
            await UploadModal.Hide();
        }
    }

    /// <summary>
    /// The input is rendered without a multiple attribute, so args.File is the one chosen file.
    /// Selecting does not upload; it only stores the reference for UploadFileAsync.
    /// </summary>
    protected virtual void OnSelectedFileChanged(InputFileChangeEventArgs args)
    {
        SelectedFile = args.File;
    }

    /// <summary>
    /// Cancels closing only when the reason is the Escape key. Every other close reason lets the
    /// modal close. The settings modal uses the same rule.
    /// </summary>
    protected virtual Task ClosingUploadModal(ModalClosingEventArgs eventArgs)
    {
        eventArgs.Cancel = eventArgs.CloseReason == CloseReason.EscapeClosing;
        return Task.CompletedTask;
    }

    /// <summary>
    /// Validates, then uploads. It checks that a file is chosen, then the extension, then the size,
    /// and stops at the first failure with a notification. Only after all three pass does it set
    /// IsUploading, read the file, call CreateAsync, close the modal and reload the grid.
    /// </summary>
    protected async Task UploadFileAsync()
    {
        if (SelectedFile == null)
        {
            // The localized format string gets the localized word for "File" as its argument.
            await Notify.Warn(L["The {0} field is required.", L["File"]]);
            return;
        }

        // Path.GetExtension keeps the leading dot, and the result is lower-cased, so "Report.PDF"
        // is looked up as ".pdf".
        var ext = Path.GetExtension(SelectedFile.Name).ToLowerInvariant();
        if (!DataSourceOptions.Value.AllowedFileExtensions.Contains(ext))
        {
            // The placeholder is filled by literal text replacement of "{AllowedTypes}" rather
            // than by format arguments, so the resource string must contain that exact token.
            await Notify.Error(L["AIManagement:InvalidFileType"].Value.Replace(
                "{AllowedTypes}", DataSourceOptions.Value.GetAllowedExtensionsDisplay()));
            return;
        }

        // Compared in bytes before any data is read. A file larger than the limit is rejected
        // without opening a stream.
        if (SelectedFile.Size > DataSourceOptions.Value.MaxFileSize)
        {
            await Notify.Error(L["AIManagement:FileSizeExceeded"].Value.Replace(
                "{MaxSize}", DataSourceOptions.Value.GetMaxFileSizeDisplay()));
            return;
        }

        // Set after validation, so early returns never leave the button disabled. The finally
        // block clears it on both success and failure.
        IsUploading = true;
        try
        {
            // The file is copied fully into memory first, because the browser stream has to be
            // read through before it can be handed on as RemoteStreamContent. Both streams are
            // disposed when the method ends, after CreateAsync has finished with them.
            using var memStream = new MemoryStream();
            // OpenReadStream enforces its own byte limit, which is small by default. Passing
            // MaxFileSize lets any file that passed the size check above be read completely.
            using var stream = SelectedFile.OpenReadStream(DataSourceOptions.Value.MaxFileSize);
            await stream.CopyToAsync(memStream);
            // CopyToAsync leaves the position at the end. Without the rewind, the content handed
            // to CreateAsync would start at the end of the stream and carry no bytes.
            memStream.Position = 0;

            // The remote content carries the browser-reported file name, content type and size
            // with the buffered stream. The optional description travels in the same input.
            var input = new WorkspaceDataSourceCreateInput
            {
                File = new RemoteStreamContent(
                    memStream,
                    SelectedFile.Name,
                    SelectedFile.ContentType,
                    SelectedFile.Size),
                Description = UploadDescription
            };

            await DataSourceAppService.CreateAsync(WorkspaceId, input);

            // The order matters: notify first, then close, which also resets the form, then
            // reload, so the new row appears in the grid.
            await Notify.Success(L["UploadedSuccessfully"]);
            await CloseUploadModalAsync();
            await LoadDataSourcesAsync();
        }
        catch (Exception ex)
        {
            await HandleErrorAsync(ex);
        }
        finally
        {
            IsUploading = false;
        }
    }

    /// <summary>
    /// Clears the chosen file and description and bumps the input's key so the browser-side file
    /// selection is cleared on the next render. It is virtual so a derived page can reset extra
    /// fields.
    /// </summary>
    protected virtual void ResetUploadForm()
    {
        SelectedFile = null;
        UploadDescription = null;
        UploadFileInputVersion++;
    }

    #endregion

    #region Entity Actions

    /// <summary>
    /// Fetches the file through the app service, buffers it fully, encodes it as base64 and passes
    /// the text to the browser helper registered in OnAfterRenderAsync, which turns it back into
    /// bytes and saves it under item.FileName. The whole file is held in memory here and again as
    /// text.
    /// </summary>
    protected async Task DownloadDataSourceAsync(WorkspaceDataSourceDto item)
    {
        try
        {
            var content = await DataSourceAppService.DownloadAsync(item.Id);
            using var ms = new MemoryStream();
            // The remote stream is disposed as soon as its bytes are copied, before encoding
            // starts.
            await using (var downloadStream = content.GetStream())
            {
                await downloadStream.CopyToAsync(ms);
            }

            // Base64 turns every 3 bytes into 4 characters, so a 3 MB file becomes a 4 MB string
            // passed over interop.
            var base64 = Convert.ToBase64String(ms.ToArray());
            await JsRuntime.InvokeVoidAsync("__vcpDownloadBase64", base64, item.FileName);
        }
        catch (Exception ex)
        {
            await HandleErrorAsync(ex);
        }
    }

    /// <summary>
    /// Starts re-indexing one item and reloads so its status badge can change. The success text
    /// gets "{Count}" replaced with "1". The same resource string could serve a multi-item count.
    /// </summary>
    protected async Task ReIndexDataSourceAsync(WorkspaceDataSourceDto item)
    {
        try
        {
            await DataSourceAppService.ReIndexAsync(item.Id);
            await Notify.Success(L["ReIndexingStarted"].Value.Replace("{Count}", "1"));
            // Reloading right after the request starts shows whatever status the server reports at
            // that moment.
            await LoadDataSourcesAsync();
        }
        catch (Exception ex)
        {
            await HandleErrorAsync(ex);
        }
    }

    /// <summary>
    /// Asks for confirmation first. Declining returns before any server call. Confirming starts a
    /// workspace-wide re-index and reloads the current page.
    /// </summary>
    protected async Task ReIndexAllAsync()
    {
        if (!await Message.Confirm(L["AreYouSureYouWantToReIndexAllDocuments"], L["ReIndex"]))
        {
            return;
        }

        try
        {
            await DataSourceAppService.ReIndexAllAsync(WorkspaceId);
            await Notify.Success(L["ReIndexingAllStarted"]);
            await LoadDataSourcesAsync();
        }
        catch (Exception ex)
        {
            await HandleErrorAsync(ex);
        }
    }

    /// <summary>
    /// Deletes without asking here. The confirmation prompt comes from the row action's
    /// ConfirmationMessage in the grid. After deleting, the current page reloads.
    /// </summary>
    protected async Task DeleteDataSourceAsync(WorkspaceDataSourceDto item)
    {
        try
        {
            await DataSourceAppService.DeleteAsync(item.Id);
            await Notify.Success(L["DeletedSuccessfully"]);
            await LoadDataSourcesAsync();
        }
        catch (Exception ex)
        {
            await HandleErrorAsync(ex);
        }
    }

    #endregion

    #region Settings Modal

    /// <summary>
    /// Opens the settings modal for the loaded workspace. It clears old validation messages, maps
    /// the workspace into an editable input, resets the tab and key visibility, fetches the three
    /// provider lists and only then shows the modal. It returns at once while the workspace is not
    /// loaded.
    /// </summary>
    protected async Task OpenSettingsAsync()
    {
        if (Workspace == null)
        {
            return;
        }

        try
        {
            if (SettingsValidationsRef != null)
            {
                // Removes error states left from an earlier opening, so the form does not start
                // out marked invalid.
                await SettingsValidationsRef.ClearAll();
            }

            // EditingEntityDto points at the loaded workspace. Edits go into the mapped
            // EditingEntity, and Workspace is replaced only after a successful save.
            EditingEntityDto = Workspace;
            EditingEntity = ObjectMapper.Map<WorkspaceDetailDto, WorkspaceUpdateInput>(EditingEntityDto);
            // Null providers become empty strings, so the selects match their empty-valued
            // placeholder option instead of showing no selection.
            EditingEntity.EmbedderProvider ??= string.Empty;
            EditingEntity.VectorStoreProvider ??= string.Empty;

            // Each opening starts on the Basics tab with both keys masked, whatever state the
            // previous opening ended in.
            SettingsModalSelectedTab = "Basics";
            ShowSettingsApiKeyPassword = false;
            ShowSettingsEmbedderApiKeyPassword = false;

            // Fetched one after another. Each method catches its own failure, so one failed list
            // keeps its old contents and the modal still opens.
            await GetProvidersAsync();
            await GetEmbedderProvidersAsync();
            await GetVectorStoreProvidersAsync();

            // Re-renders first so the form shows the new EditingEntity values, then shows the
            // modal. SettingsModal is null when the modal was not rendered, and then nothing is
            // shown.
            await InvokeAsync(async () =>
            {
                StateHasChanged();
                if (SettingsModal != null)
                {
                    await SettingsModal.Show();
                }
            });
        }
        catch (Exception ex)
        {
            await HandleErrorAsync(ex);
        }
    }

    /// <summary>
    /// Replaces the edit model with an empty instance and clears EditingEntityDto, so a later
    /// opening never sees stale edits. Unsaved changes are lost.
    /// </summary>
    protected async Task CloseSettingsModalAsync()
    {
        EditingEntity = new WorkspaceUpdateInput();
        EditingEntityDto = null;
        if (SettingsModal != null)
        {
            await SettingsModal.Hide();
        }
    }

    /// <summary>
    /// Same rule as the upload modal: the Escape key is ignored and every other close reason goes
    /// through.
    /// </summary>
    protected virtual Task ClosingSettingsModal(ModalClosingEventArgs eventArgs)
    {
        eventArgs.Cancel = eventArgs.CloseReason == CloseReason.EscapeClosing;
        return Task.CompletedTask;
    }

    /// <summary>
    /// Validates all fields and, only when they pass and a workspace is loaded, saves, reloads the
    /// workspace, closes the modal and notifies. A failed validation does nothing visible beyond
    /// the field errors, and the modal stays open. When no Validations reference exists, the form
    /// counts as valid.
    /// </summary>
    protected async Task SaveSettingsAsync()
    {
        try
        {
            var valid = true;
            if (SettingsValidationsRef != null)
            {
                valid = await SettingsValidationsRef.ValidateAll();
            }

            if (valid && Workspace != null)
            {
                // The update is keyed by the loaded workspace's Id, while the reload below uses
                // the route's WorkspaceId.
                await WorkspaceAppService.UpdateAsync(Workspace.Id, EditingEntity);
                // Reloaded so the next opening of the settings modal maps from what the server
                // stored, not from the pre-save copy.
                Workspace = await WorkspaceAppService.GetAsync(WorkspaceId);
                await CloseSettingsModalAsync();
                await Notify.Success(L["SavedSuccessfully"]);
            }
        }
        catch (Exception ex)
        {
            await HandleErrorAsync(ex);
        }
    }

    /// <summary>
    /// Bound to the override checkbox. Re-rendering after the change re-evaluates
    /// IsProviderFieldDisabled, which enables or locks the AI provider fields and switches their
    /// validators between none and not-empty.
    /// </summary>
    protected async Task OnOverrideSystemConfigurationChanged(bool value)
    {
        EditingEntity.OverrideSystemConfiguration = value;
        await InvokeAsync(StateHasChanged);
    }

    /// <summary>
    /// Fills the AI provider options from a request with default filter values. On error the list
    /// keeps its previous contents.
    /// </summary>
    private async Task GetProvidersAsync()
    {
        try
        {
            var result = await WorkspaceAppService.GetProvidersAsync(new WorkspaceGetProvidersInput());
            ProvidersData = result.Items.ToList();
        }
        catch (Exception ex)
        {
            await HandleErrorAsync(ex);
        }
    }

    /// <summary>
    /// Fills the embedder provider select. Errors are handled the same way as for the AI providers.
    /// </summary>
    private async Task GetEmbedderProvidersAsync()
    {
        try
        {
            var result = await WorkspaceAppService.GetEmbedderProvidersAsync();
            EmbedderProvidersData = result.Items.ToList();
        }
        catch (Exception ex)
        {
            await HandleErrorAsync(ex);
        }
    }

    /// <summary>
    /// Fills the vector store provider select. Errors are handled the same way.
    /// </summary>
    private async Task GetVectorStoreProvidersAsync()
    {
        try
        {
            var result = await WorkspaceAppService.GetVectorStoreProvidersAsync();
            VectorStoreProvidersData = result.Items.ToList();
        }
        catch (Exception ex)
        {
            await HandleErrorAsync(ex);
        }
    }

    /// <summary>
    /// Only flips the flag. The next render switches the key input between password and text role
    /// and swaps the eye icon.
    /// </summary>
    protected void ToggleSettingsApiKeyPasswordVisibility()
    {
        ShowSettingsApiKeyPassword = !ShowSettingsApiKeyPassword;
    }

    /// <summary>
    /// Writes the AI provider key to the browser clipboard through the Clipboard API and confirms
    /// with a notification. An empty or null key does nothing, which matches the copy button being
    /// rendered only when a key is present.
    /// </summary>
    protected async Task CopySettingsApiKeyToClipboardAsync()
    {
        if (!string.IsNullOrEmpty(EditingEntity.ApiKey))
        {
            await JsRuntime.InvokeVoidAsync("navigator.clipboard.writeText", EditingEntity.ApiKey);
            await Notify.Success(L["Copied"]);
        }
    }

    /// <summary>
    /// Embedder counterpart of the key visibility toggle.
    /// </summary>
    protected void ToggleSettingsEmbedderApiKeyPasswordVisibility()
    {
        ShowSettingsEmbedderApiKeyPassword = !ShowSettingsEmbedderApiKeyPassword;
    }

    /// <summary>
    /// Embedder counterpart of the clipboard copy, with the same empty-key check.
    /// </summary>
    protected async Task CopySettingsEmbedderApiKeyToClipboardAsync()
    {
        if (!string.IsNullOrEmpty(EditingEntity.EmbedderApiKey))
        {
            await JsRuntime.InvokeVoidAsync("navigator.clipboard.writeText", EditingEntity.EmbedderApiKey);
            await Notify.Success(L["Copied"]);
        }
    }

    #endregion

    #region Helpers

    /// <summary>
    /// Picks the largest unit from Bytes to GB that keeps the value at least 1, rounds to two
    /// decimals and drops trailing zeros. For example, 1536 gives "1.5 KB" and 500 gives "500
    /// Bytes". Zero is returned directly because the logarithm of 0 is not finite.
    /// </summary>
    protected static string FormatFileSize(long bytes)
    {
        if (bytes == 0)
        {
            return "0 Bytes";
        }

        var sizes = new[] { "Bytes", "KB", "MB", "GB" };
        // The unit index is floor(log base 1024 of bytes). For 1536, log(1536)/log(1024) is about
        // 1.06, so i is 1 (KB). For 1048576 it is exactly 2 (MB).
        var i = (int)Math.Floor(Math.Log(bytes) / Math.Log(1024));
        // Divides by 1024^i and rounds to hundredths. For 1536: 1536/1024 = 1.5, then
        // round(150)/100 = 1.5. For 1100: 1.0742..., then round(107.42)/100 = 1.07.
        var value = Math.Round(bytes / Math.Pow(1024, i) * 100) / 100;
        // "0.##" shows at most two decimals and drops trailing zeros, and the invariant culture
        // always uses a dot. So 1.50 prints as "1.5" and 2.00 as "2".
        return string.Format(CultureInfo.InvariantCulture, "{0:0.##} {1}", value, sizes[i]);
    }

    /// <summary>
    /// Converts to the local time zone of the process running the component, then formats with the
    /// current culture's short date and short time pattern ("g"). A value whose Kind is Unspecified
    /// is treated as UTC by ToLocalTime.
    /// </summary>
    protected static string FormatDateTime(DateTime dateTime)
    {
        return dateTime.ToLocalTime().ToString("g", CultureInfo.CurrentCulture);
    }

    /// <summary>
    /// A null value renders as an empty string instead of a placeholder date.
    /// </summary>
    protected static string FormatDateTime(DateTime? dateTime)
    {
        return dateTime.HasValue ? FormatDateTime(dateTime.Value) : string.Empty;
    }

    #endregion

    #region Layout

    /// <summary>
    /// Builds the whole page by hand: header, toolbar, data source card with search and grid,
    /// upload modal and settings modal. Each literal number is a sequence number that Blazor's diff
    /// uses to match frames between renders. Keep each number a fixed literal, unique within its
    /// builder and increasing in code order, and never compute one at run time, or elements may be
    /// rebuilt or mismatched.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // The page header shows the title and breadcrumbs built in OnInitializedAsync. Both are
        // empty until the workspace loads.
        builder.OpenComponent<PageHeader>(0);
        builder.AddComponentParameter(1, "Title", PageTitle);
        builder.AddComponentParameter(2, "BreadcrumbItems", BreadcrumbItems);
        builder.CloseComponent();

        // Toolbar
        builder.OpenComponent<Row>(4);
        // The toolbar row. The back button is always present; the Settings and Playground buttons
        // depend on permissions and a loaded workspace.
        builder.AddAttribute(5, "ChildContent", (RenderFragment)(b2 =>
        {
            b2.OpenComponent<Column>(6);
            b2.AddAttribute(7, "ChildContent", (RenderFragment)(b3 =>
            {
                b3.OpenElement(8, "div");
                b3.AddAttribute(9, "class", "d-flex gap-2 align-items-start");

                // The back button goes to the workspace list through NavigateBackAsync.
                b3.OpenComponent<Button>(10);
                b3.AddComponentParameter(11, "Class", "btn-outline-secondary");
                b3.AddComponentParameter(12, "Size", (Size?)Size.Small);
                b3.AddComponentParameter(13, "Clicked", EventCallback.Factory.Create<MouseEventArgs>(this, NavigateBackAsync));
                b3.AddAttribute(14, "ChildContent", (RenderFragment)(b4 =>
                {
                    b4.OpenComponent<Icon>(15);
                    b4.AddComponentParameter(16, "Name", IconName.ArrowLeft);
                    b4.CloseComponent();
                    b4.AddContent(17, " ");
                    b4.AddContent(18, L["BackToWorkspaces"].Value);
                }));
                b3.CloseComponent();

                // Both conditions are needed. The permission alone is not enough, because
                // OpenSettingsAsync has nothing to edit while Workspace is null.
                if (HasUpdateWorkspacePermission && Workspace != null)
                {
                    b3.OpenComponent<Button>(19);
                    b3.AddComponentParameter(20, "Class", "btn-outline-secondary");
                    b3.AddComponentParameter(21, "Size", (Size?)Size.Small);
                    b3.AddComponentParameter(22, "Clicked", EventCallback.Factory.Create<MouseEventArgs>(this, OpenSettingsAsync));
                    b3.AddAttribute(23, "ChildContent", (RenderFragment)(b4 =>
                    {
                        b4.OpenComponent<Icon>(24);
                        b4.AddComponentParameter(25, "Name", IconName.Settings);
                        b4.CloseComponent();
                        b4.AddContent(26, " ");
                        b4.AddContent(27, L["Settings"].Value);
                    }));
                    b3.CloseComponent();
                }

                // Shown only with the playground permission and a loaded workspace, because
                // GoToPlaygroundAsync builds its path from the workspace name.
                if (HasPlaygroundPermission && Workspace != null)
                {
                    b3.OpenComponent<Button>(28);
                    b3.AddComponentParameter(29, "Class", "btn-outline-secondary");
                    b3.AddComponentParameter(30, "Size", (Size?)Size.Small);
                    b3.AddComponentParameter(31, "Clicked", EventCallback.Factory.Create<MouseEventArgs>(this, GoToPlaygroundAsync));
                    b3.AddAttribute(32, "ChildContent", (RenderFragment)(b4 =>
                    {
                        b4.OpenComponent<Icon>(33);
                        b4.AddComponentParameter(34, "Name", IconName.Play);
                        b4.CloseComponent();
                        b4.AddContent(35, " ");
                        b4.AddContent(36, L["Playground"].Value);
                    }));
                    b3.CloseComponent();
                }

                b3.CloseElement();
            }));
            b2.CloseComponent();
        }));
        builder.CloseComponent();

        // Data source list
        builder.OpenComponent<Card>(38);
        builder.AddComponentParameter(39, "Margin", Margin.Is4.FromTop);
        // The card header puts the section title in the left half and the action buttons in the
        // right half, aligned to the end.
        builder.AddAttribute(40, "ChildContent", (RenderFragment)(b2 =>
        {
            b2.OpenComponent<CardHeader>(41);
            b2.AddAttribute(42, "ChildContent", (RenderFragment)(b3 =>
            {
                b3.OpenComponent<Row>(43);
                b3.AddAttribute(44, "ChildContent", (RenderFragment)(b4 =>
                {
                    b4.OpenComponent<Column>(45);
                    b4.AddComponentParameter(46, "ColumnSize", ColumnSize.Is6);
                    b4.AddAttribute(47, "ChildContent", (RenderFragment)(b5 =>
                    {
                        b5.OpenElement(48, "h5");
                        b5.AddContent(49, L["DataSources"].Value);
                        b5.CloseElement();
                    }));
                    b4.CloseComponent();

                    b4.OpenComponent<Column>(51);
                    b4.AddComponentParameter(52, "ColumnSize", ColumnSize.Is6);
                    b4.AddAttribute(53, "ChildContent", (RenderFragment)(b5 =>
                    {
                        b5.OpenComponent<Div>(54);
                        b5.AddComponentParameter(55, "Display", Display.Flex);
                        b5.AddComponentParameter(56, "Flex", Flex.JustifyContent.End.AlignItems.Center);
                        b5.AddComponentParameter(57, "Gap", Gap.Is2);
                        b5.AddAttribute(58, "ChildContent", (RenderFragment)(b6 =>
                        {
                            // Refresh is shown to every user who can open the page. It reloads the
                            // current page with the current filter.
                            b6.OpenComponent<Button>(59);
                            b6.AddComponentParameter(60, "Color", Color.Primary);
                            b6.AddComponentParameter(61, "Outline", true);
                            b6.AddComponentParameter(62, "Size", (Size?)Size.Small);
                            b6.AddComponentParameter(63, "Clicked", EventCallback.Factory.Create<MouseEventArgs>(this, RefreshDataSourcesAsync));
                            b6.AddAttribute(64, "ChildContent", (RenderFragment)(b7 =>
                            {
                                b7.OpenComponent<Icon>(65);
                                b7.AddComponentParameter(66, "Name", IconName.Sync);
                                b7.CloseComponent();
                                b7.AddContent(67, " ");
                                b7.AddContent(68, L["Refresh"].Value);
                            }));
                            b6.CloseComponent();

                            // The upload button appears only with the create permission. The
                            // upload modal itself is always in the render tree.
                            if (HasCreatePermission)
                            {
                                b6.OpenComponent<Button>(69);
                                b6.AddComponentParameter(70, "Color", Color.Primary);
                                b6.AddComponentParameter(71, "Size", (Size?)Size.Small);
                                b6.AddComponentParameter(72, "Clicked", EventCallback.Factory.Create<MouseEventArgs>(this, OpenUploadModalAsync));
                                b6.AddAttribute(73, "ChildContent", (RenderFragment)(b7 =>
                                {
                                    b7.OpenComponent<Icon>(74);
                                    b7.AddComponentParameter(75, "Name", IconName.FileUpload);
                                    b7.CloseComponent();
                                    b7.AddContent(76, " ");
                                    b7.AddContent(77, L["UploadFile"].Value);
                                }));
                                b6.CloseComponent();
                            }

                            // The overflow dropdown holds one entry, "re-index all", so it is left
                            // out entirely without the re-index permission.
                            if (HasReIndexPermission)
                            {
                                b6.OpenComponent<Dropdown>(78);
                                b6.AddComponentParameter(79, "EndAligned", true);
                                b6.AddComponentParameter(80, "Class", "flex-shrink-0");
                                b6.AddAttribute(81, "ChildContent", (RenderFragment)(b7 =>
                                {
                                    b7.OpenComponent<DropdownToggle>(82);
                                    b7.AddComponentParameter(83, "Color", Color.Secondary);
                                    b7.AddComponentParameter(84, "Size", (Size?)Size.Small);
                                    b7.AddAttribute(85, "ChildContent", (RenderFragment)(b8 =>
                                    {
                                        b8.AddMarkupContent(86, "<i class=\"fa fa-ellipsis-v\"></i>");
                                    }));
                                    b7.CloseComponent();

                                    b7.OpenComponent<DropdownMenu>(88);
                                    b7.AddAttribute(89, "ChildContent", (RenderFragment)(b8 =>
                                    {
                                        b8.OpenComponent<DropdownItem>(90);
                                        // DropdownItem's Clicked takes an object-typed callback,
                                        // so the factory is called with object even though
                                        // ReIndexAllAsync has no parameter.
                                        b8.AddComponentParameter(91, "Clicked", EventCallback.Factory.Create<object>(this, ReIndexAllAsync));
                                        b8.AddAttribute(92, "ChildContent", (RenderFragment)(b9 =>
                                        {
                                            b9.OpenComponent<Icon>(93);
                                            b9.AddComponentParameter(94, "Name", IconName.Sync);
                                            b9.AddComponentParameter(95, "Margin", Margin.Is2.FromEnd);
                                            b9.CloseComponent();
                                            b9.AddContent(96, " ");
                                            b9.AddContent(97, L["ReIndexAll"].Value);
                                        }));
                                        b8.CloseComponent();
                                    }));
                                    b7.CloseComponent();
                                }));
                                b6.CloseComponent();
                            }
                        }));
                        b5.CloseComponent();
                    }));
                    b4.CloseComponent();
                }));
                b3.CloseComponent();
            }));
            b2.CloseComponent();

            b2.OpenComponent<CardBody>(99);
            b2.AddAttribute(100, "ChildContent", (RenderFragment)(b3 =>
            {
                // The EditForm uses the component itself as its model, so it only serves to turn
                // Enter in the search box into a valid submit that runs SearchDataSourcesAsync.
                b3.OpenComponent<EditForm>(101);
                b3.AddComponentParameter(102, "Model", this);
                b3.AddComponentParameter(103, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, SearchDataSourcesAsync));
                b3.AddAttribute(104, "ChildContent", (RenderFragment<EditContext>)(context => b4 =>
                {
                    b4.OpenComponent<Fields>(105);
                    b4.AddComponentParameter(106, "Horizontal", "true");
                    b4.AddComponentParameter(107, "Margin", Margin.Is3.FromBottom);
                    b4.AddAttribute(108, "ChildContent", (RenderFragment)(b5 =>
                    {
                        b5.OpenComponent<Addons>(109);
                        b5.AddAttribute(110, "ChildContent", (RenderFragment)(b6 =>
                        {
                            b6.OpenComponent<Addon>(111);
                            b6.AddComponentParameter(112, "AddonType", AddonType.Body);
                            b6.AddAttribute(113, "ChildContent", (RenderFragment)(b7 =>
                            {
                                b7.OpenComponent<TextInput>(114);
                                b7.AddComponentParameter(115, "Placeholder", L["Search"].Value);
                                b7.AddComponentParameter(116, "Autofocus", true);
                                b7.AddComponentParameter(117, "Value", FilterText);
                                // Updates FilterText on each value change without searching. The
                                // server is only queried when the form is submitted or the search
                                // button is clicked.
                                b7.AddComponentParameter(118, "ValueChanged", EventCallback.Factory.Create<string>(this, value => FilterText = value));
                                b7.AddComponentParameter(119, "ValueExpression", (Expression<Func<string>>)(() => FilterText));
                                b7.CloseComponent();
                            }));
                            b6.CloseComponent();

                            b6.OpenComponent<Addon>(121);
                            b6.AddComponentParameter(122, "AddonType", AddonType.End);
                            b6.AddAttribute(123, "ChildContent", (RenderFragment)(b7 =>
                            {
                                b7.OpenComponent<SubmitButton>(124);
                                b7.AddComponentParameter(125, "Type", ButtonType.Button);
                                // Rendered with button type "Button", so a click runs the search
                                // through Clicked rather than as a form submit. That avoids
                                // running the search twice.
                                b7.AddComponentParameter(126, "Clicked", EventCallback.Factory.Create(this, SearchDataSourcesAsync));
                                b7.AddAttribute(127, "ChildContent", (RenderFragment)(b8 =>
                                {
                                    b8.OpenComponent<Icon>(128);
                                    b8.AddComponentParameter(129, "Name", IconName.Search);
                                    b8.CloseComponent();
                                }));
                                b7.CloseComponent();
                            }));
                            b6.CloseComponent();
                        }));
                        b5.CloseComponent();
                    }));
                    b4.CloseComponent();
                }));
                b3.CloseComponent();

                // Gets only the current page of rows plus TotalItems, so the grid pages through
                // ReadData on the server instead of paging the rows in memory. Page and PageSize
                // are passed back so the pager shows the state this component holds.
                b3.OpenComponent<DataGrid<WorkspaceDataSourceDto>>(131);
                b3.AddComponentParameter(132, "Data", (IEnumerable<WorkspaceDataSourceDto>)DataSources);
                b3.AddComponentParameter(133, "ReadData", EventCallback.Factory.Create<DataGridReadDataEventArgs<WorkspaceDataSourceDto>>(this, OnDataGridReadAsync));
                b3.AddComponentParameter(134, "TotalItems", (int?)TotalCount);
                b3.AddComponentParameter(135, "ShowPager", true);
                b3.AddComponentParameter(136, "PageSize", PageSize);
                b3.AddComponentParameter(137, "Page", CurrentPage);
                b3.AddComponentParameter(138, "Responsive", true);
                b3.AddAttribute(139, "DataGridColumns", (RenderFragment)(b4 =>
                {
                    // The first column holds the row actions. Each action hides itself when its
                    // permission flag is false.
                    b4.OpenComponent<DataGridEntityActionsColumn<WorkspaceDataSourceDto>>(140);
                    b4.AddAttribute(141, "DisplayTemplate", (RenderFragment<CellDisplayContext<WorkspaceDataSourceDto>>)(context => b5 =>
                    {
                        b5.OpenComponent<EntityActions<WorkspaceDataSourceDto>>(142);
                        b5.AddComponentParameter(143, "EntityActionsColumn", EntityActionsColumn);
                        b5.AddAttribute(144, "ChildContent", (RenderFragment)(b6 =>
                        {
                            b6.OpenComponent<EntityAction<WorkspaceDataSourceDto>>(145);
                            b6.AddComponentParameter(146, "Text", L["Download"].Value);
                            b6.AddComponentParameter(147, "Visible", HasDownloadPermission);
                            // Each lambda captures its own row's context.Item, so an action always
                            // targets the row it was clicked on.
                            b6.AddComponentParameter(148, "Clicked", EventCallback.Factory.Create(this, () => DownloadDataSourceAsync(context.Item)));
                            b6.CloseComponent();

                            b6.OpenComponent<EntityAction<WorkspaceDataSourceDto>>(150);
                            b6.AddComponentParameter(151, "Text", L["ReIndex"].Value);
                            b6.AddComponentParameter(152, "Visible", HasReIndexPermission);
                            b6.AddComponentParameter(153, "Clicked", EventCallback.Factory.Create(this, () => ReIndexDataSourceAsync(context.Item)));
                            // Supplies the localized confirmation text as a function, so it is
                            // read when needed rather than when the row renders.
                            b6.AddComponentParameter(154, "ConfirmationMessage", (Func<string>)(() => L["AreYouSureYouWantToReIndexThisDocument"].Value));
                            b6.CloseComponent();

                            b6.OpenComponent<EntityAction<WorkspaceDataSourceDto>>(156);
                            b6.AddComponentParameter(157, "Text", L["Delete"].Value);
                            b6.AddComponentParameter(158, "Visible", HasDeletePermission);
                            b6.AddComponentParameter(159, "Clicked", EventCallback.Factory.Create(this, () => DeleteDataSourceAsync(context.Item)));
                            b6.AddComponentParameter(160, "ConfirmationMessage", (Func<string>)(() => L["AreYouSureYouWantToDeleteThisDataSource"].Value));
                            b6.CloseComponent();
                        }));
                        b5.CloseComponent();
                    }));
                    // Captures the column instance after it is created. Rows rendered before the
                    // capture receive a null EntityActionsColumn.
                    b4.AddComponentReferenceCapture(161, value => EntityActionsColumn = (DataGridEntityActionsColumn<WorkspaceDataSourceDto>)value);
                    b4.CloseComponent();

                    b4.OpenComponent<DataGridColumn<WorkspaceDataSourceDto>>(163);
                    // The Field strings must match property names on WorkspaceDataSourceDto, since
                    // the grid finds the value by that name.
                    b4.AddComponentParameter(164, "Field", "FileName");
                    b4.AddComponentParameter(165, "Caption", L["FileName"].Value);
                    b4.CloseComponent();

                    b4.OpenComponent<DataGridColumn<WorkspaceDataSourceDto>>(167);
                    // The raw byte count is the bound field, and the cell shows it through
                    // FormatFileSize, so 2048 appears as "2 KB".
                    b4.AddComponentParameter(168, "Field", "FileSize");
                    b4.AddComponentParameter(169, "Caption", L["FileSize"].Value);
                    b4.AddAttribute(170, "DisplayTemplate", (RenderFragment<CellDisplayContext<WorkspaceDataSourceDto>>)(context => b5 =>
                    {
                        b5.AddContent(171, FormatFileSize(context.Item.FileSize));
                    }));
                    b4.CloseComponent();

                    b4.OpenComponent<DataGridColumn<WorkspaceDataSourceDto>>(173);
                    b4.AddComponentParameter(174, "Field", "ContentType");
                    b4.AddComponentParameter(175, "Caption", L["ContentType"].Value);
                    b4.CloseComponent();

                    b4.OpenComponent<DataGridColumn<WorkspaceDataSourceDto>>(177);
                    // The status column has no Field, so nothing can sort on it, and sorting is
                    // switched off explicitly.
                    b4.AddComponentParameter(178, "Caption", L["Status"].Value);
                    b4.AddComponentParameter(179, "Sortable", false);
                    b4.AddAttribute(180, "DisplayTemplate", (RenderFragment<CellDisplayContext<WorkspaceDataSourceDto>>)(context => b5 =>
                    {
                        // The badges follow a fixed order of precedence. Processed wins over
                        // everything. A non-empty LastError shows Failed. Anything else shows
                        // Processing. For example, an item with IsProcessed true and a leftover
                        // LastError still shows Processed.
                        if (context.Item.IsProcessed)
                        {
                            b5.OpenComponent<Badge>(181);
                            b5.AddComponentParameter(182, "Color", Color.Success);
                            b5.AddAttribute(183, "ChildContent", (RenderFragment)(b6 => b6.AddContent(184, L["Processed"].Value)));
                            b5.CloseComponent();
                            return;
                        }

                        if (!string.IsNullOrEmpty(context.Item.LastError))
                        {
                            b5.OpenElement(185, "div");
                            b5.OpenComponent<Badge>(186);
                            b5.AddComponentParameter(187, "Color", Color.Danger);
                            // The full error text goes into the badge's title attribute, so it
                            // appears on hover while the cell shows only the short label.
                            b5.AddComponentParameter(188, "Title", context.Item.LastError);
                            b5.AddAttribute(189, "ChildContent", (RenderFragment)(b6 => b6.AddContent(190, L["Failed"].Value)));
                            b5.CloseComponent();
                            // The error time line is added only when a time is recorded. Failed
                            // items without one show just the badge.
                            if (context.Item.LastErrorTime.HasValue)
                            {
                                b5.OpenElement(191, "div");
                                b5.OpenElement(192, "small");
                                b5.AddAttribute(193, "class", "text-muted");
                                b5.AddContent(194, FormatDateTime(context.Item.LastErrorTime.Value));
                                b5.CloseElement();
                                b5.CloseElement();
                            }
                            b5.CloseElement();
                            return;
                        }

                        b5.OpenComponent<Badge>(195);
                        b5.AddComponentParameter(196, "Color", Color.Warning);
                        b5.AddAttribute(197, "ChildContent", (RenderFragment)(b6 => b6.AddContent(198, L["Processing"].Value)));
                        b5.CloseComponent();
                    }));
                    b4.CloseComponent();

                    b4.OpenComponent<DataGridColumn<WorkspaceDataSourceDto>>(200);
                    b4.AddComponentParameter(201, "Field", "CreationTime");
                    b4.AddComponentParameter(202, "Caption", L["CreationTime"].Value);
                    b4.AddAttribute(203, "DisplayTemplate", (RenderFragment<CellDisplayContext<WorkspaceDataSourceDto>>)(context => b5 =>
                    {
                        // Creation time is shown in local time with the short general pattern
                        // through the non-nullable FormatDateTime overload.
                        b5.AddContent(204, FormatDateTime(context.Item.CreationTime));
                    }));
                    b4.CloseComponent();
                }));
                b3.CloseComponent();
            }));
            b2.CloseComponent();
        }));
        builder.CloseComponent();

        // Upload modal
        builder.OpenComponent<Modal>(206);
        // Always rendered, so UploadModal is captured on the first render and OpenUploadModalAsync
        // can show it. Escape-key closes are cancelled by ClosingUploadModal.
        builder.AddComponentParameter(207, "Closing", (Func<ModalClosingEventArgs, Task>)ClosingUploadModal);
        builder.AddComponentParameter(208, "Centered", true);
        builder.AddComponentParameter(209, "Size", ModalSize.Default);
        builder.AddAttribute(210, "ChildContent", (RenderFragment)(b2 =>
        {
            b2.OpenComponent<ModalContent>(211);
            b2.AddAttribute(212, "ChildContent", (RenderFragment)(b3 =>
            {
                b3.OpenComponent<Form>(213);
                b3.AddAttribute(214, "ChildContent", (RenderFragment)(b4 =>
                {
                    b4.OpenComponent<ModalHeader>(215);
                    b4.AddAttribute(216, "ChildContent", (RenderFragment)(b5 =>
                    {
                        b5.OpenComponent<ModalTitle>(217);
                        b5.AddAttribute(218, "ChildContent", (RenderFragment)(b6 => b6.AddContent(219, L["UploadFile"].Value)));
                        b5.CloseComponent();
                        // The header close button runs the same close path as Cancel, so the form
                        // is always reset.
                        b5.OpenComponent<CloseButton>(221);
                        b5.AddComponentParameter(222, "Clicked", EventCallback.Factory.Create<MouseEventArgs>(this, CloseUploadModalAsync));
                        b5.CloseComponent();
                    }));
                    b4.CloseComponent();

                    b4.OpenComponent<ModalBody>(224);
                    b4.AddAttribute(225, "ChildContent", (RenderFragment)(b5 =>
                    {
                        b5.OpenComponent<Field>(226);
                        b5.AddAttribute(227, "ChildContent", (RenderFragment)(b6 =>
                        {
                            b6.OpenComponent<FieldLabel>(228);
                            b6.AddAttribute(229, "ChildContent", (RenderFragment)(b7 =>
                            {
                                b7.AddContent(230, L["File"].Value);
                                b7.AddContent(231, " *");
                            }));
                            b6.CloseComponent();

                            // The accept attribute only narrows the browser's file picker.
                            // UploadFileAsync checks the extension and size again.
                            b6.OpenComponent<InputFile>(233);
                            b6.AddComponentParameter(234, "OnChange", EventCallback.Factory.Create<InputFileChangeEventArgs>(this, OnSelectedFileChanged));
                            b6.AddComponentParameter(235, "Accept", DataSourceOptions.Value.GetAcceptAttribute());
                            // Keying the input by UploadFileInputVersion makes every reset produce
                            // a new input element, which clears the file the browser shows as
                            // selected.
                            b6.SetKey(UploadFileInputVersion);
                            b6.CloseComponent();

                            // Once a file is chosen, its name and formatted size appear under the
                            // input. For example, a 1536-byte file shows as "notes.txt (1.5 KB)".
                            if (SelectedFile != null)
                            {
                                b6.OpenComponent<Div>(236);
                                b6.AddComponentParameter(237, "Margin", Margin.Is1.FromTop);
                                b6.AddAttribute(238, "ChildContent", (RenderFragment)(b7 =>
                                {
                                    b7.OpenComponent<Small>(239);
                                    b7.AddAttribute(240, "ChildContent", (RenderFragment)(b8 =>
                                    {
                                        b8.AddContent(241, SelectedFile.Name);
                                        b8.AddContent(242, " (");
                                        b8.AddContent(243, FormatFileSize(SelectedFile.Size));
                                        b8.AddContent(244, ")");
                                    }));
                                    b7.CloseComponent();
                                }));
                                b6.CloseComponent();
                            }

                            b6.OpenComponent<Small>(245);
                            b6.AddComponentParameter(246, "Class", "form-text text-muted d-block mt-1");
                            b6.AddAttribute(247, "ChildContent", (RenderFragment)(b7 =>
                                b7.AddContent(248, L["AllowedFileTypes", DataSourceOptions.Value.GetAllowedExtensionsDisplay()].Value)));
                            b6.CloseComponent();

                            b6.OpenComponent<Small>(250);
                            b6.AddComponentParameter(251, "Class", "form-text text-muted d-block mt-1");
                            b6.AddAttribute(252, "ChildContent", (RenderFragment)(b7 =>
                                b7.AddContent(253, L["MaxFileSize", DataSourceOptions.Value.GetMaxFileSizeDisplay()].Value)));
                            b6.CloseComponent();
                        }));
                        b5.CloseComponent();

                        b5.OpenComponent<Field>(255);
                        b5.AddAttribute(256, "ChildContent", (RenderFragment)(b6 =>
                        {
                            b6.OpenComponent<FieldLabel>(257);
                            b6.AddAttribute(258, "ChildContent", (RenderFragment)(b7 => b7.AddContent(259, L["Description"].Value)));
                            b6.CloseComponent();

                            // The description is optional. Its value is copied into the create
                            // input and cleared by ResetUploadForm.
                            b6.OpenComponent<MemoInput>(261);
                            b6.AddComponentParameter(262, "Rows", (int?)3);
                            b6.AddComponentParameter(263, "Value", UploadDescription);
                            b6.AddComponentParameter(264, "ValueChanged", EventCallback.Factory.Create<string>(this, value => UploadDescription = value));
                            b6.AddComponentParameter(265, "ValueExpression", (Expression<Func<string?>>)(() => UploadDescription));
                            b6.CloseComponent();
                        }));
                        b5.CloseComponent();
                    }));
                    b4.CloseComponent();

                    b4.OpenComponent<ModalFooter>(267);
                    b4.AddAttribute(268, "ChildContent", (RenderFragment)(b5 =>
                    {
                        b5.OpenComponent<Button>(269);
                        b5.AddComponentParameter(270, "Color", Color.Secondary);
                        b5.AddComponentParameter(271, "Clicked", EventCallback.Factory.Create<MouseEventArgs>(this, CloseUploadModalAsync));
                        b5.AddAttribute(272, "ChildContent", (RenderFragment)(b6 => b6.AddContent(273, L["Cancel"].Value)));
                        b5.CloseComponent();

                        // Rendered with button type "Button", so clicking does not submit the
                        // surrounding Form. The upload runs only through Clicked, and the button
                        // stays disabled while an upload is in flight.
                        b5.OpenComponent<Button>(275);
                        b5.AddComponentParameter(276, "Color", Color.Primary);
                        b5.AddComponentParameter(277, "Type", ButtonType.Button);
                        b5.AddComponentParameter(278, "Clicked", EventCallback.Factory.Create<MouseEventArgs>(this, UploadFileAsync));
                        b5.AddComponentParameter(279, "Disabled", IsUploading);
                        b5.AddAttribute(280, "ChildContent", (RenderFragment)(b6 =>
                        {
                            // The spinner is drawn before the label only while IsUploading is
                            // true. It goes away on the render after the finally block clears the
                            // flag.
                            if (IsUploading)
                            {
                                b6.OpenElement(281, "span");
                                b6.AddAttribute(282, "class", "spinner-border spinner-border-sm me-1");
                                b6.CloseElement();
                            }
                            b6.AddContent(283, L["Upload"].Value);
                        }));
                        b5.CloseComponent();
                    }));
                    b4.CloseComponent();
                }));
                b3.CloseComponent();
            }));
            b2.CloseComponent();
        }));
        // The capture assigns UploadModal once the modal component exists, after the first render.
        builder.AddComponentReferenceCapture(284, value => UploadModal = (Modal)value);
        builder.CloseComponent();

        // Settings modal
        if (Workspace != null && HasUpdateWorkspacePermission)
        {
            // The modal is left out of the render tree without a loaded workspace or update
            // permission. In that case SettingsModal and SettingsValidationsRef stay null and the
            // open and save methods skip their calls on them.
            builder.OpenComponent<Modal>(285);
            builder.AddComponentParameter(286, "Closing", (Func<ModalClosingEventArgs, Task>)ClosingSettingsModal);
            builder.AddComponentParameter(287, "Centered", true);
            builder.AddComponentParameter(288, "Size", ModalSize.Default);
            builder.AddAttribute(289, "ChildContent", (RenderFragment)(b2 =>
            {
                b2.OpenComponent<ModalContent>(290);
                b2.AddAttribute(291, "ChildContent", (RenderFragment)(b3 =>
                {
                    b3.OpenComponent<Form>(292);
                    b3.AddAttribute(293, "ChildContent", (RenderFragment)(b4 =>
                    {
                        b4.OpenComponent<ModalHeader>(294);
                        b4.AddAttribute(295, "ChildContent", (RenderFragment)(b5 =>
                        {
                            b5.OpenComponent<ModalTitle>(296);
                            b5.AddAttribute(297, "ChildContent", (RenderFragment)(b6 => b6.AddContent(298, L["EditWorkspace"].Value)));
                            b5.CloseComponent();
                            b5.OpenComponent<CloseButton>(300);
                            b5.AddComponentParameter(301, "Clicked", EventCallback.Factory.Create<MouseEventArgs>(this, CloseSettingsModalAsync));
                            b5.CloseComponent();
                        }));
                        b4.CloseComponent();

                        b4.OpenComponent<ModalBody>(303);
                        b4.AddAttribute(304, "ChildContent", (RenderFragment)(b5 =>
                        {
                            // The validation container works on EditingEntity. With ValidateOnLoad
                            // off, the fields start without errors until SaveSettingsAsync calls
                            // ValidateAll.
                            b5.OpenComponent<Validations>(305);
                            b5.AddComponentParameter(306, "Model", EditingEntity);
                            b5.AddComponentParameter(307, "ValidateOnLoad", false);
                            b5.AddAttribute(308, "ChildContent", (RenderFragment)(b6 =>
                            {
                                b6.OpenComponent<Tabs>(309);
                                // Two-way bound, so switching tabs updates
                                // SettingsModalSelectedTab and OpenSettingsAsync can reset it to
                                // Basics.
                                b6.AddComponentParameter(310, "SelectedTab", SettingsModalSelectedTab);
                                b6.AddComponentParameter(311, "SelectedTabChanged", EventCallback.Factory.Create<string>(this, value => SettingsModalSelectedTab = value));
                                b6.AddAttribute(312, "Items", (RenderFragment)(b7 =>
                                {
                                    // Each Tab name must equal the Name of its TabPanel below, or
                                    // selecting the tab shows no content.
                                    b7.OpenComponent<Tab>(313);
                                    b7.AddComponentParameter(314, "Name", "Basics");
                                    b7.AddAttribute(315, "ChildContent", (RenderFragment)(b8 => b8.AddContent(316, L["Basics"].Value)));
                                    b7.CloseComponent();

                                    b7.OpenComponent<Tab>(318);
                                    b7.AddComponentParameter(319, "Name", "AIProvider");
                                    b7.AddAttribute(320, "ChildContent", (RenderFragment)(b8 => b8.AddContent(321, L["AIProvider"].Value)));
                                    b7.CloseComponent();

                                    b7.OpenComponent<Tab>(323);
                                    b7.AddComponentParameter(324, "Name", "Embedder");
                                    b7.AddAttribute(325, "ChildContent", (RenderFragment)(b8 => b8.AddContent(326, L["Embedder"].Value)));
                                    b7.CloseComponent();

                                    b7.OpenComponent<Tab>(328);
                                    b7.AddComponentParameter(329, "Name", "VectorStore");
                                    b7.AddAttribute(330, "ChildContent", (RenderFragment)(b8 => b8.AddContent(331, L["VectorStore"].Value)));
                                    b7.CloseComponent();
                                }));
                                b6.AddAttribute(332, "Content", (RenderFragment)(b7 =>
                                {
                                    // Basics
                                    b7.OpenComponent<TabPanel>(333);
                                    b7.AddComponentParameter(334, "Name", "Basics");
                                    b7.AddAttribute(335, "ChildContent", (RenderFragment)(b8 =>
                                    {
                                        b8.OpenComponent<Validation>(336);
                                        b8.AddAttribute(337, "ChildContent", (RenderFragment)(b9 =>
                                        {
                                            b9.OpenComponent<Field>(338);
                                            b9.AddAttribute(339, "ChildContent", (RenderFragment)(b10 =>
                                            {
                                                b10.OpenComponent<FieldLabel>(340);
                                                b10.AddAttribute(341, "ChildContent", (RenderFragment)(b11 =>
                                                {
                                                    b11.AddContent(342, L["Name"].Value);
                                                    b11.AddContent(343, " *");
                                                }));
                                                b10.CloseComponent();

                                                b10.OpenComponent<TextInput>(345);
                                                b10.AddComponentParameter(346, "Value", EditingEntity.Name);
                                                b10.AddComponentParameter(347, "ValueChanged", EventCallback.Factory.Create<string>(this, value => EditingEntity.Name = value));
                                                b10.AddComponentParameter(348, "ValueExpression", (Expression<Func<string>>)(() => EditingEntity.Name));
                                                b10.AddAttribute(349, "Feedback", (RenderFragment)(b11 =>
                                                {
                                                    b11.OpenComponent<ValidationError>(350);
                                                    b11.CloseComponent();
                                                }));
                                                b10.CloseComponent();
                                            }));
                                            b9.CloseComponent();
                                        }));
                                        b8.CloseComponent();

                                        b8.OpenComponent<Validation>(352);
                                        b8.AddAttribute(353, "ChildContent", (RenderFragment)(b9 =>
                                        {
                                            b9.OpenComponent<Field>(354);
                                            b9.AddAttribute(355, "ChildContent", (RenderFragment)(b10 =>
                                            {
                                                b10.OpenComponent<FieldLabel>(356);
                                                b10.AddAttribute(357, "ChildContent", (RenderFragment)(b11 => b11.AddContent(358, L["Description"].Value)));
                                                b10.CloseComponent();

                                                b10.OpenComponent<TextInput>(360);
                                                b10.AddComponentParameter(361, "Value", EditingEntity.Description);
                                                b10.AddComponentParameter(362, "ValueChanged", EventCallback.Factory.Create<string>(this, value => EditingEntity.Description = value));
                                                b10.AddComponentParameter(363, "ValueExpression", (Expression<Func<string>>)(() => EditingEntity.Description));
                                                b10.AddAttribute(364, "Feedback", (RenderFragment)(b11 =>
                                                {
                                                    b11.OpenComponent<ValidationError>(365);
                                                    b11.CloseComponent();
                                                }));
                                                b10.CloseComponent();
                                            }));
                                            b9.CloseComponent();
                                        }));
                                        b8.CloseComponent();

                                        b8.OpenComponent<Field>(367);
                                        b8.AddAttribute(368, "ChildContent", (RenderFragment)(b9 =>
                                        {
                                            b9.OpenComponent<Check<bool>>(369);
                                            b9.AddComponentParameter(370, "Value", EditingEntity.IsActive);
                                            b9.AddComponentParameter(371, "ValueChanged", EventCallback.Factory.Create<bool>(this, value => EditingEntity.IsActive = value));
                                            b9.AddComponentParameter(372, "ValueExpression", (Expression<Func<bool>>)(() => EditingEntity.IsActive));
                                            b9.AddAttribute(373, "ChildContent", (RenderFragment)(b10 => b10.AddContent(374, L["IsActive"].Value)));
                                            b9.CloseComponent();
                                        }));
                                        b8.CloseComponent();
                                    }));
                                    b7.CloseComponent();

                                    // AI provider
                                    b7.OpenComponent<TabPanel>(376);
                                    b7.AddComponentParameter(377, "Name", "AIProvider");
                                    b7.AddAttribute(378, "ChildContent", (RenderFragment)(b8 =>
                                    {
                                        // The override checkbox exists only for system workspaces.
                                        // For other workspaces the provider fields are never
                                        // locked, so the checkbox would have no effect.
                                        if (EditingEntityDto?.IsSystem ?? false)
                                        {
                                            b8.OpenComponent<Field>(379);
                                            b8.AddAttribute(380, "ChildContent", (RenderFragment)(b9 =>
                                            {
                                                b9.OpenComponent<Check<bool>>(381);
                                                b9.AddComponentParameter(382, "Value", EditingEntity.OverrideSystemConfiguration);
                                                // Routed through
                                                // OnOverrideSystemConfigurationChanged instead of a
                                                // plain assignment so the form re-renders and the
                                                // provider fields unlock or lock at once.
                                                b9.AddComponentParameter(383, "ValueChanged", EventCallback.Factory.Create<bool>(this, OnOverrideSystemConfigurationChanged));
                                                b9.AddAttribute(384, "ChildContent", (RenderFragment)(b10 => b10.AddContent(385, L["OverrideSystemConfiguration"].Value)));
                                                b9.CloseComponent();
                                            }));
                                            b8.CloseComponent();
                                        }

                                        b8.OpenComponent<Alert>(386);
                                        b8.AddComponentParameter(387, "Color", Color.Info);
                                        b8.AddComponentParameter(388, "Visible", true);
                                        b8.AddAttribute(389, "ChildContent", (RenderFragment)(b9 =>
                                        {
                                            b9.OpenComponent<AlertMessage>(390);
                                            b9.AddAttribute(391, "ChildContent", (RenderFragment)(b10 => b10.AddContent(392, L["ProviderTooltip"].Value)));
                                            b9.CloseComponent();
                                        }));
                                        b8.CloseComponent();

                                        b8.OpenComponent<Validation>(394);
                                        // The rule is chosen at render time. A locked field gets
                                        // no rule, so it cannot block saving. An editable field
                                        // must not be empty. After the override is toggled, the
                                        // next render switches the rule.
                                        b8.AddComponentParameter(395, "Validator", IsProviderFieldDisabled ? (Action<ValidatorEventArgs>)ValidationRule.None : ValidationRule.IsNotEmpty);
                                        b8.AddAttribute(396, "ChildContent", (RenderFragment)(b9 =>
                                        {
                                            b9.OpenComponent<Field>(397);
                                            b9.AddAttribute(398, "ChildContent", (RenderFragment)(b10 =>
                                            {
                                                b10.OpenComponent<FieldLabel>(399);
                                                b10.AddAttribute(400, "ChildContent", (RenderFragment)(b11 => b11.AddContent(401, L["Provider"].Value)));
                                                b10.CloseComponent();

                                                b10.OpenComponent<Select<string>>(403);
                                                b10.AddComponentParameter(404, "Disabled", IsProviderFieldDisabled);
                                                b10.AddComponentParameter(405, "Value", EditingEntity.Provider);
                                                b10.AddComponentParameter(406, "ValueChanged", EventCallback.Factory.Create<string>(this, value => EditingEntity.Provider = value));
                                                b10.AddComponentParameter(407, "ValueExpression", (Expression<Func<string>>)(() => EditingEntity.Provider));
                                                b10.AddAttribute(408, "ChildContent", (RenderFragment)(b11 =>
                                                {
                                                    // The disabled empty option acts as the prompt. An
                                                    // empty value fails IsNotEmpty whenever the field is
                                                    // editable.
                                                    b11.OpenComponent<SelectItem<string>>(409);
                                                    b11.AddComponentParameter(410, "Disabled", true);
                                                    b11.AddComponentParameter(411, "Value", string.Empty);
                                                    b11.AddAttribute(412, "ChildContent", (RenderFragment)(b12 => b12.AddContent(413, L["Provider"].Value)));
                                                    b11.CloseComponent();

                                                    // One option per provider: the stored value is its
                                                    // Provider key and the label is its DisplayName.
                                                    foreach (var provider in ProvidersData)
                                                    {
                                                        b11.OpenComponent<SelectItem<string>>(414);
                                                        b11.AddComponentParameter(415, "Value", provider.Provider);
                                                        b11.AddAttribute(416, "ChildContent", (RenderFragment)(b12 => b12.AddContent(417, provider.DisplayName)));
                                                        b11.CloseComponent();
                                                    }
                                                }));
                                                b10.AddAttribute(418, "Feedback", (RenderFragment)(b11 =>
                                                {
                                                    b11.OpenComponent<ValidationError>(419);
                                                    b11.AddAttribute(420, "ChildContent", (RenderFragment)(b12 =>
                                                        b12.AddContent(421, L["The {0} field is required.", L["Provider"]].Value)));
                                                    b11.CloseComponent();
                                                }));
                                                b10.CloseComponent();
                                            }));
                                            b9.CloseComponent();
                                        }));
                                        b8.CloseComponent();

                                        b8.OpenComponent<Validation>(423);
                                        b8.AddAttribute(424, "ChildContent", (RenderFragment)(b9 =>
                                        {
                                            b9.OpenComponent<Field>(425);
                                            b9.AddAttribute(426, "ChildContent", (RenderFragment)(b10 =>
                                            {
                                                b10.OpenComponent<FieldLabel>(427);
                                                b10.AddAttribute(428, "ChildContent", (RenderFragment)(b11 => b11.AddContent(429, L["ApiBaseUrl"].Value)));
                                                b10.CloseComponent();

                                                b10.OpenComponent<TextInput>(431);
                                                b10.AddComponentParameter(432, "Disabled", IsProviderFieldDisabled);
                                                b10.AddComponentParameter(433, "Value", EditingEntity.ApiBaseUrl);
                                                b10.AddComponentParameter(434, "ValueChanged", EventCallback.Factory.Create<string>(this, value => EditingEntity.ApiBaseUrl = value));
                                                b10.AddComponentParameter(435, "ValueExpression", (Expression<Func<string>>)(() => EditingEntity.ApiBaseUrl));
                                                b10.AddAttribute(436, "Feedback", (RenderFragment)(b11 =>
                                                {
                                                    b11.OpenComponent<ValidationError>(437);
                                                    b11.CloseComponent();
                                                }));
                                                b10.CloseComponent();
                                            }));
                                            b9.CloseComponent();
                                        }));
                                        b8.CloseComponent();

                                        b8.OpenComponent<Validation>(439);
                                        // Model name follows the same lock-and-require rule as the
                                        // provider select.
                                        b8.AddComponentParameter(440, "Validator", IsProviderFieldDisabled ? (Action<ValidatorEventArgs>)ValidationRule.None : ValidationRule.IsNotEmpty);
                                        b8.AddAttribute(441, "ChildContent", (RenderFragment)(b9 =>
                                        {
                                            b9.OpenComponent<Field>(442);
                                            b9.AddAttribute(443, "ChildContent", (RenderFragment)(b10 =>
                                            {
                                                b10.OpenComponent<FieldLabel>(444);
                                                b10.AddAttribute(445, "ChildContent", (RenderFragment)(b11 => b11.AddContent(446, L["ModelName"].Value)));
                                                b10.CloseComponent();

                                                b10.OpenComponent<TextInput>(448);
                                                b10.AddComponentParameter(449, "Disabled", IsProviderFieldDisabled);
                                                b10.AddComponentParameter(450, "Value", EditingEntity.ModelName);
                                                b10.AddComponentParameter(451, "ValueChanged", EventCallback.Factory.Create<string>(this, value => EditingEntity.ModelName = value));
                                                b10.AddComponentParameter(452, "ValueExpression", (Expression<Func<string>>)(() => EditingEntity.ModelName));
                                                b10.AddAttribute(453, "Feedback", (RenderFragment)(b11 =>
                                                {
                                                    b11.OpenComponent<ValidationError>(454);
                                                    b11.AddAttribute(455, "ChildContent", (RenderFragment)(b12 =>
                                                        b12.AddContent(456, L["The {0} field is required.", L["ModelName"]].Value)));
                                                    b11.CloseComponent();
                                                }));
                                                b10.CloseComponent();
                                            }));
                                            b9.CloseComponent();
                                        }));
                                        b8.CloseComponent();

                                        b8.OpenComponent<Validation>(458);
                                        b8.AddAttribute(459, "ChildContent", (RenderFragment)(b9 =>
                                        {
                                            b9.OpenComponent<Field>(460);
                                            b9.AddAttribute(461, "ChildContent", (RenderFragment)(b10 =>
                                            {
                                                b10.OpenComponent<FieldLabel>(462);
                                                b10.AddAttribute(463, "ChildContent", (RenderFragment)(b11 => b11.AddContent(464, L["ApiKey"].Value)));
                                                b10.CloseComponent();

                                                b10.OpenComponent<Addons>(466);
                                                b10.AddAttribute(467, "ChildContent", (RenderFragment)(b11 =>
                                                {
                                                    b11.OpenComponent<Addon>(468);
                                                    b11.AddComponentParameter(469, "AddonType", AddonType.Body);
                                                    b11.AddAttribute(470, "ChildContent", (RenderFragment)(b12 =>
                                                    {
                                                        b12.OpenComponent<TextInput>(471);
                                                        // The key input switches between password and plain
                                                        // text according to ShowSettingsApiKeyPassword. It
                                                        // is also locked together with the other provider
                                                        // fields.
                                                        b12.AddComponentParameter(472, "Role", ShowSettingsApiKeyPassword ? TextRole.Text : TextRole.Password);
                                                        b12.AddComponentParameter(473, "Disabled", IsProviderFieldDisabled);
                                                        b12.AddComponentParameter(474, "Value", EditingEntity.ApiKey);
                                                        b12.AddComponentParameter(475, "ValueChanged", EventCallback.Factory.Create<string>(this, value => EditingEntity.ApiKey = value));
                                                        b12.AddComponentParameter(476, "ValueExpression", (Expression<Func<string>>)(() => EditingEntity.ApiKey));
                                                        b12.AddAttribute(477, "Feedback", (RenderFragment)(b13 =>
                                                        {
                                                            b13.OpenComponent<ValidationError>(478);
                                                            b13.CloseComponent();
                                                        }));
                                                        b12.CloseComponent();
                                                    }));
                                                    b11.CloseComponent();

                                                    // The copy button is rendered only when a key is
                                                    // present, matching the guard in
                                                    // CopySettingsApiKeyToClipboardAsync.
                                                    if (!string.IsNullOrEmpty(EditingEntity.ApiKey))
                                                    {
                                                        b11.OpenComponent<Addon>(479);
                                                        b11.AddComponentParameter(480, "AddonType", AddonType.End);
                                                        b11.AddAttribute(481, "ChildContent", (RenderFragment)(b12 =>
                                                        {
                                                            b12.OpenComponent<Button>(482);
                                                            b12.AddComponentParameter(483, "Color", Color.Primary);
                                                            b12.AddComponentParameter(484, "Clicked", EventCallback.Factory.Create<MouseEventArgs>(this, CopySettingsApiKeyToClipboardAsync));
                                                            b12.AddComponentParameter(485, "Type", ButtonType.Button);
                                                            b12.AddComponentParameter(486, "Disabled", IsProviderFieldDisabled);
                                                            b12.AddAttribute(487, "ChildContent", (RenderFragment)(b13 =>
                                                            {
                                                                b13.OpenComponent<Icon>(488);
                                                                b13.AddComponentParameter(489, "Name", IconName.Copy);
                                                                b13.CloseComponent();
                                                            }));
                                                            b12.CloseComponent();
                                                        }));
                                                        b11.CloseComponent();
                                                    }

                                                    b11.OpenComponent<Addon>(490);
                                                    b11.AddComponentParameter(491, "AddonType", AddonType.End);
                                                    b11.AddAttribute(492, "ChildContent", (RenderFragment)(b12 =>
                                                    {
                                                        b12.OpenComponent<Button>(493);
                                                        b12.AddComponentParameter(494, "Color", Color.Secondary);
                                                        b12.AddComponentParameter(495, "Clicked", EventCallback.Factory.Create<MouseEventArgs>(this, ToggleSettingsApiKeyPasswordVisibility));
                                                        b12.AddComponentParameter(496, "Type", ButtonType.Button);
                                                        // The visibility toggle is locked along with the key
                                                        // field, so a locked system key cannot be revealed
                                                        // from here.
                                                        b12.AddComponentParameter(497, "Disabled", IsProviderFieldDisabled);
                                                        b12.AddAttribute(498, "ChildContent", (RenderFragment)(b13 =>
                                                        {
                                                            b13.OpenComponent<Icon>(499);
                                                            b13.AddComponentParameter(500, "Name", ShowSettingsApiKeyPassword ? IconName.EyeSlash : IconName.Eye);
                                                            b13.CloseComponent();
                                                        }));
                                                        b12.CloseComponent();
                                                    }));
                                                    b11.CloseComponent();
                                                }));
                                                b10.CloseComponent();
                                            }));
                                            b9.CloseComponent();
                                        }));
                                        b8.CloseComponent();

                                        b8.OpenComponent<Divider>(502);
                                        b8.CloseComponent();

                                        b8.OpenComponent<Validation>(504);
                                        b8.AddAttribute(505, "ChildContent", (RenderFragment)(b9 =>
                                        {
                                            b9.OpenComponent<Field>(506);
                                            b9.AddAttribute(507, "ChildContent", (RenderFragment)(b10 =>
                                            {
                                                b10.OpenComponent<FieldLabel>(508);
                                                b10.AddAttribute(509, "ChildContent", (RenderFragment)(b11 => b11.AddContent(510, L["Temperature"].Value)));
                                                b10.CloseComponent();

                                                // Nullable float with two decimals, stepping by 0.1.
                                                // Leaving the field empty stores null.
                                                b10.OpenComponent<NumericInput<float?>>(512);
                                                b10.AddComponentParameter(513, "Decimals", 2);
                                                b10.AddComponentParameter(514, "Step", (decimal?)0.1m);
                                                b10.AddComponentParameter(515, "Value", EditingEntity.Temperature);
                                                b10.AddComponentParameter(516, "ValueChanged", EventCallback.Factory.Create<float?>(this, value => EditingEntity.Temperature = value));
                                                b10.AddComponentParameter(517, "ValueExpression", (Expression<Func<float?>>)(() => EditingEntity.Temperature));
                                                b10.AddAttribute(518, "Feedback", (RenderFragment)(b11 =>
                                                {
                                                    b11.OpenComponent<ValidationError>(519);
                                                    b11.CloseComponent();
                                                }));
                                                b10.CloseComponent();
                                            }));
                                            b9.CloseComponent();
                                        }));
                                        b8.CloseComponent();

                                        b8.OpenComponent<Validation>(521);
                                        b8.AddAttribute(522, "ChildContent", (RenderFragment)(b9 =>
                                        {
                                            b9.OpenComponent<Field>(523);
                                            b9.AddAttribute(524, "ChildContent", (RenderFragment)(b10 =>
                                            {
                                                b10.OpenComponent<FieldLabel>(525);
                                                b10.AddAttribute(526, "ChildContent", (RenderFragment)(b11 => b11.AddContent(527, L["SystemPrompt"].Value)));
                                                b10.CloseComponent();

                                                // The system prompt has no lock and no required
                                                // rule. It stays editable even for a system
                                                // workspace without override.
                                                b10.OpenComponent<MemoInput>(529);
                                                b10.AddComponentParameter(530, "Rows", (int?)5);
                                                b10.AddComponentParameter(531, "Value", EditingEntity.SystemPrompt);
                                                b10.AddComponentParameter(532, "ValueChanged", EventCallback.Factory.Create<string>(this, value => EditingEntity.SystemPrompt = value));
                                                b10.AddComponentParameter(533, "ValueExpression", (Expression<Func<string>>)(() => EditingEntity.SystemPrompt));
                                                b10.AddAttribute(534, "Feedback", (RenderFragment)(b11 =>
                                                {
                                                    b11.OpenComponent<ValidationError>(535);
                                                    b11.CloseComponent();
                                                }));
                                                b10.CloseComponent();
                                            }));
                                            b9.CloseComponent();
                                        }));
                                        b8.CloseComponent();
                                    }));
                                    b7.CloseComponent();

                                    // Embedder
                                    b7.OpenComponent<TabPanel>(537);
                                    b7.AddComponentParameter(538, "Name", "Embedder");
                                    b7.AddAttribute(539, "ChildContent", (RenderFragment)(b8 =>
                                    {
                                        // Embedder fields have no lock and no required rules, so
                                        // they stay editable for system workspaces, unlike the AI
                                        // provider fields.
                                        b8.OpenComponent<Alert>(540);
                                        b8.AddComponentParameter(541, "Color", Color.Info);
                                        b8.AddComponentParameter(542, "Visible", true);
                                        b8.AddAttribute(543, "ChildContent", (RenderFragment)(b9 =>
                                        {
                                            b9.OpenComponent<AlertMessage>(544);
                                            b9.AddAttribute(545, "ChildContent", (RenderFragment)(b10 => b10.AddContent(546, L["EmbedderTooltip"].Value)));
                                            b9.CloseComponent();
                                        }));
                                        b8.CloseComponent();

                                        b8.OpenComponent<Validation>(548);
                                        b8.AddAttribute(549, "ChildContent", (RenderFragment)(b9 =>
                                        {
                                            b9.OpenComponent<Field>(550);
                                            b9.AddAttribute(551, "ChildContent", (RenderFragment)(b10 =>
                                            {
                                                b10.OpenComponent<FieldLabel>(552);
                                                b10.AddAttribute(553, "ChildContent", (RenderFragment)(b11 => b11.AddContent(554, L["EmbedderProvider"].Value)));
                                                b10.CloseComponent();

                                                b10.OpenComponent<Select<string>>(556);
                                                b10.AddComponentParameter(557, "Value", EditingEntity.EmbedderProvider);
                                                b10.AddComponentParameter(558, "ValueChanged", EventCallback.Factory.Create<string>(this, value => EditingEntity.EmbedderProvider = value));
                                                b10.AddComponentParameter(559, "ValueExpression", (Expression<Func<string>>)(() => EditingEntity.EmbedderProvider));
                                                b10.AddAttribute(560, "ChildContent", (RenderFragment)(b11 =>
                                                {
                                                    // This empty option is selectable, unlike the AI
                                                    // provider prompt, so choosing it sets the embedder
                                                    // provider back to an empty string.
                                                    b11.OpenComponent<SelectItem<string>>(561);
                                                    b11.AddComponentParameter(562, "Value", string.Empty);
                                                    b11.AddAttribute(563, "ChildContent", (RenderFragment)(b12 =>
                                                    {
                                                        b12.AddContent(564, "-- ");
                                                        b12.AddContent(565, L["Select"].Value);
                                                        b12.AddContent(566, " --");
                                                    }));
                                                    b11.CloseComponent();

                                                    foreach (var provider in EmbedderProvidersData)
                                                    {
                                                        b11.OpenComponent<SelectItem<string>>(567);
                                                        b11.AddComponentParameter(568, "Value", provider.Provider);
                                                        b11.AddAttribute(569, "ChildContent", (RenderFragment)(b12 => b12.AddContent(570, provider.DisplayName)));
                                                        b11.CloseComponent();
                                                    }
                                                }));
                                                b10.CloseComponent();
                                            }));
                                            b9.CloseComponent();
                                        }));
                                        b8.CloseComponent();

                                        b8.OpenComponent<Validation>(572);
                                        b8.AddAttribute(573, "ChildContent", (RenderFragment)(b9 =>
                                        {
                                            b9.OpenComponent<Field>(574);
                                            b9.AddAttribute(575, "ChildContent", (RenderFragment)(b10 =>
                                            {
                                                b10.OpenComponent<FieldLabel>(576);
                                                b10.AddAttribute(577, "ChildContent", (RenderFragment)(b11 => b11.AddContent(578, L["EmbedderModelName"].Value)));
                                                b10.CloseComponent();

                                                b10.OpenComponent<TextInput>(580);
                                                b10.AddComponentParameter(581, "Value", EditingEntity.EmbedderModelName);
                                                b10.AddComponentParameter(582, "ValueChanged", EventCallback.Factory.Create<string>(this, value => EditingEntity.EmbedderModelName = value));
                                                b10.AddComponentParameter(583, "ValueExpression", (Expression<Func<string>>)(() => EditingEntity.EmbedderModelName));
                                                b10.AddAttribute(584, "Feedback", (RenderFragment)(b11 =>
                                                {
                                                    b11.OpenComponent<ValidationError>(585);
                                                    b11.CloseComponent();
                                                }));
                                                b10.CloseComponent();
                                            }));
                                            b9.CloseComponent();
                                        }));
                                        b8.CloseComponent();

                                        b8.OpenComponent<Validation>(587);
                                        b8.AddAttribute(588, "ChildContent", (RenderFragment)(b9 =>
                                        {
                                            b9.OpenComponent<Field>(589);
                                            b9.AddAttribute(590, "ChildContent", (RenderFragment)(b10 =>
                                            {
                                                b10.OpenComponent<FieldLabel>(591);
                                                b10.AddAttribute(592, "ChildContent", (RenderFragment)(b11 => b11.AddContent(593, L["EmbedderApiBaseUrl"].Value)));
                                                b10.CloseComponent();

                                                b10.OpenComponent<TextInput>(595);
                                                b10.AddComponentParameter(596, "Value", EditingEntity.EmbedderApiBaseUrl);
                                                b10.AddComponentParameter(597, "ValueChanged", EventCallback.Factory.Create<string>(this, value => EditingEntity.EmbedderApiBaseUrl = value));
                                                b10.AddComponentParameter(598, "ValueExpression", (Expression<Func<string>>)(() => EditingEntity.EmbedderApiBaseUrl));
                                                b10.AddAttribute(599, "Feedback", (RenderFragment)(b11 =>
                                                {
                                                    b11.OpenComponent<ValidationError>(600);
                                                    b11.CloseComponent();
                                                }));
                                                b10.CloseComponent();
                                            }));
                                            b9.CloseComponent();
                                        }));
                                        b8.CloseComponent();

                                        b8.OpenComponent<Validation>(602);
                                        b8.AddAttribute(603, "ChildContent", (RenderFragment)(b9 =>
                                        {
                                            b9.OpenComponent<Field>(604);
                                            b9.AddAttribute(605, "ChildContent", (RenderFragment)(b10 =>
                                            {
                                                b10.OpenComponent<FieldLabel>(606);
                                                b10.AddAttribute(607, "ChildContent", (RenderFragment)(b11 => b11.AddContent(608, L["EmbedderApiKey"].Value)));
                                                b10.CloseComponent();

                                                b10.OpenComponent<Addons>(610);
                                                b10.AddAttribute(611, "ChildContent", (RenderFragment)(b11 =>
                                                {
                                                    b11.OpenComponent<Addon>(612);
                                                    b11.AddComponentParameter(613, "AddonType", AddonType.Body);
                                                    b11.AddAttribute(614, "ChildContent", (RenderFragment)(b12 =>
                                                    {
                                                        b12.OpenComponent<TextInput>(615);
                                                        b12.AddComponentParameter(616, "Role", ShowSettingsEmbedderApiKeyPassword ? TextRole.Text : TextRole.Password);
                                                        // The embedder key is masked according to
                                                        // ShowSettingsEmbedderApiKeyPassword. It is never
                                                        // locked, since the embedder tab has no system
                                                        // restriction.
                                                        b12.AddComponentParameter(617, "Value", EditingEntity.EmbedderApiKey);
                                                        b12.AddComponentParameter(618, "ValueChanged", EventCallback.Factory.Create<string>(this, value => EditingEntity.EmbedderApiKey = value));
                                                        b12.AddComponentParameter(619, "ValueExpression", (Expression<Func<string>>)(() => EditingEntity.EmbedderApiKey));
                                                        b12.AddAttribute(620, "Feedback", (RenderFragment)(b13 =>
                                                        {
                                                            b13.OpenComponent<ValidationError>(621);
                                                            b13.CloseComponent();
                                                        }));
                                                        b12.CloseComponent();
                                                    }));
                                                    b11.CloseComponent();

                                                    // The embedder copy button appears only while a key
                                                    // is entered, matching the method's own empty check.
                                                    if (!string.IsNullOrEmpty(EditingEntity.EmbedderApiKey))
                                                    {
                                                        b11.OpenComponent<Addon>(622);
                                                        b11.AddComponentParameter(623, "AddonType", AddonType.End);
                                                        b11.AddAttribute(624, "ChildContent", (RenderFragment)(b12 =>
                                                        {
                                                            b12.OpenComponent<Button>(625);
                                                            b12.AddComponentParameter(626, "Color", Color.Primary);
                                                            b12.AddComponentParameter(627, "Clicked", EventCallback.Factory.Create<MouseEventArgs>(this, CopySettingsEmbedderApiKeyToClipboardAsync));
                                                            b12.AddComponentParameter(628, "Type", ButtonType.Button);
                                                            b12.AddAttribute(629, "ChildContent", (RenderFragment)(b13 =>
                                                            {
                                                                b13.OpenComponent<Icon>(630);
                                                                b13.AddComponentParameter(631, "Name", IconName.Copy);
                                                                b13.CloseComponent();
                                                            }));
                                                            b12.CloseComponent();
                                                        }));
                                                        b11.CloseComponent();
                                                    }

                                                    b11.OpenComponent<Addon>(632);
                                                    b11.AddComponentParameter(633, "AddonType", AddonType.End);
                                                    b11.AddAttribute(634, "ChildContent", (RenderFragment)(b12 =>
                                                    {
                                                        b12.OpenComponent<Button>(635);
                                                        b12.AddComponentParameter(636, "Color", Color.Secondary);
                                                        b12.AddComponentParameter(637, "Clicked", EventCallback.Factory.Create<MouseEventArgs>(this, ToggleSettingsEmbedderApiKeyPasswordVisibility));
                                                        b12.AddComponentParameter(638, "Type", ButtonType.Button);
                                                        b12.AddAttribute(639, "ChildContent", (RenderFragment)(b13 =>
                                                        {
                                                            b13.OpenComponent<Icon>(640);
                                                            b13.AddComponentParameter(641, "Name", ShowSettingsEmbedderApiKeyPassword ? IconName.EyeSlash : IconName.Eye);
                                                            b13.CloseComponent();
                                                        }));
                                                        b12.CloseComponent();
                                                    }));
                                                    b11.CloseComponent();
                                                }));
                                                b10.CloseComponent();
                                            }));
                                            b9.CloseComponent();
                                        }));
                                        b8.CloseComponent();
                                    }));
                                    b7.CloseComponent();

                                    // Vector store
                                    b7.OpenComponent<TabPanel>(643);
                                    b7.AddComponentParameter(644, "Name", "VectorStore");
                                    b7.AddAttribute(645, "ChildContent", (RenderFragment)(b8 =>
                                    {
                                        b8.OpenComponent<Alert>(646);
                                        b8.AddComponentParameter(647, "Color", Color.Info);
                                        b8.AddComponentParameter(648, "Visible", true);
                                        b8.AddAttribute(649, "ChildContent", (RenderFragment)(b9 =>
                                        {
                                            b9.OpenComponent<AlertMessage>(650);
                                            b9.AddAttribute(651, "ChildContent", (RenderFragment)(b10 => b10.AddContent(652, L["VectorStoreTooltip"].Value)));
                                            b9.CloseComponent();
                                        }));
                                        b8.CloseComponent();

                                        b8.OpenComponent<Validation>(654);
                                        b8.AddAttribute(655, "ChildContent", (RenderFragment)(b9 =>
                                        {
                                            b9.OpenComponent<Field>(656);
                                            b9.AddAttribute(657, "ChildContent", (RenderFragment)(b10 =>
                                            {
                                                b10.OpenComponent<FieldLabel>(658);
                                                b10.AddAttribute(659, "ChildContent", (RenderFragment)(b11 => b11.AddContent(660, L["VectorStoreProvider"].Value)));
                                                b10.CloseComponent();

                                                // The vector store provider is locked for every
                                                // system workspace, whether or not the override box
                                                // is checked, unlike the AI provider fields.
                                                b10.OpenComponent<Select<string>>(662);
                                                b10.AddComponentParameter(663, "Disabled", EditingEntityDto?.IsSystem ?? false);
                                                b10.AddComponentParameter(664, "Value", EditingEntity.VectorStoreProvider);
                                                b10.AddComponentParameter(665, "ValueChanged", EventCallback.Factory.Create<string>(this, value => EditingEntity.VectorStoreProvider = value));
                                                b10.AddComponentParameter(666, "ValueExpression", (Expression<Func<string>>)(() => EditingEntity.VectorStoreProvider));
                                                b10.AddAttribute(667, "ChildContent", (RenderFragment)(b11 =>
                                                {
                                                    b11.OpenComponent<SelectItem<string>>(668);
                                                    b11.AddComponentParameter(669, "Value", string.Empty);
                                                    b11.AddAttribute(670, "ChildContent", (RenderFragment)(b12 =>
                                                    {
                                                        b12.AddContent(671, "-- ");
                                                        b12.AddContent(672, L["Select"].Value);
                                                        b12.AddContent(673, " --");
                                                    }));
                                                    b11.CloseComponent();

                                                    foreach (var provider in VectorStoreProvidersData)
                                                    {
                                                        b11.OpenComponent<SelectItem<string>>(674);
                                                        b11.AddComponentParameter(675, "Value", provider.Provider);
                                                        b11.AddAttribute(676, "ChildContent", (RenderFragment)(b12 => b12.AddContent(677, provider.DisplayName)));
                                                        b11.CloseComponent();
                                                    }
                                                }));
                                                b10.CloseComponent();
                                            }));
                                            b9.CloseComponent();
                                        }));
                                        b8.CloseComponent();

                                        b8.OpenComponent<Validation>(679);
                                        // The settings are required only once a provider is
                                        // chosen. With a blank provider the field has no rule.
                                        // With, say, a provider selected and the settings empty,
                                        // IsNotEmpty fails and saving stops. The rule is
                                        // recomputed on each render after the selection changes.
                                        b8.AddComponentParameter(680, "Validator", string.IsNullOrWhiteSpace(EditingEntity.VectorStoreProvider) ? (Action<ValidatorEventArgs>)ValidationRule.None : ValidationRule.IsNotEmpty);
                                        b8.AddAttribute(681, "ChildContent", (RenderFragment)(b9 =>
                                        {
                                            b9.OpenComponent<Field>(682);
                                            b9.AddAttribute(683, "ChildContent", (RenderFragment)(b10 =>
                                            {
                                                b10.OpenComponent<FieldLabel>(684);
                                                b10.AddAttribute(685, "ChildContent", (RenderFragment)(b11 => b11.AddContent(686, L["VectorStoreSettings"].Value)));
                                                b10.CloseComponent();

                                                b10.OpenComponent<MemoInput>(688);
                                                b10.AddComponentParameter(689, "Rows", (int?)4);
                                                // The placeholder shows a sample of
                                                // semicolon-separated key=value pairs. It is only
                                                // hint text and is never saved.
                                                b10.AddComponentParameter(690, "Placeholder", "Host=localhost;Database=postgres;Username=postgres;Password=...");
                                                b10.AddComponentParameter(691, "Value", EditingEntity.VectorStoreSettings);
                                                b10.AddComponentParameter(692, "ValueChanged", EventCallback.Factory.Create<string>(this, value => EditingEntity.VectorStoreSettings = value));
                                                b10.AddComponentParameter(693, "ValueExpression", (Expression<Func<string>>)(() => EditingEntity.VectorStoreSettings));
                                                b10.AddAttribute(694, "Feedback", (RenderFragment)(b11 =>
                                                {
                                                    b11.OpenComponent<ValidationError>(695);
                                                    b11.AddAttribute(696, "ChildContent", (RenderFragment)(b12 =>
                                                        b12.AddContent(697, L["The {0} field is required.", L["VectorStoreSettings"]].Value)));
                                                    b11.CloseComponent();
                                                }));
                                                b10.CloseComponent();

                                                b10.OpenComponent<Small>(699);
                                                b10.AddComponentParameter(700, "Class", "form-text text-muted");
                                                b10.AddAttribute(701, "ChildContent", (RenderFragment)(b11 => b11.AddContent(702, L["VectorStoreSettingsHint"].Value)));
                                                b10.CloseComponent();
                                            }));
                                            b9.CloseComponent();
                                        }));
                                        b8.CloseComponent();
                                    }));
                                    b7.CloseComponent();
                                }));
                                b6.CloseComponent();
                            }));
                            // Captures the Validations container so OpenSettingsAsync can clear it
                            // and SaveSettingsAsync can validate it.
                            b5.AddComponentReferenceCapture(703, value => SettingsValidationsRef = (Validations)value);
                            b5.CloseComponent();
                        }));
                        b4.CloseComponent();

                        b4.OpenComponent<ModalFooter>(705);
                        b4.AddAttribute(706, "ChildContent", (RenderFragment)(b5 =>
                        {
                            b5.OpenComponent<Button>(707);
                            b5.AddComponentParameter(708, "Color", Color.Secondary);
                            b5.AddComponentParameter(709, "Clicked", EventCallback.Factory.Create<MouseEventArgs>(this, CloseSettingsModalAsync));
                            b5.AddAttribute(710, "ChildContent", (RenderFragment)(b6 => b6.AddContent(711, L["Cancel"].Value)));
                            b5.CloseComponent();

                            // A submit-type button with PreventDefaultOnSubmit, so the browser
                            // does not post the form. Saving runs through Clicked, which calls
                            // SaveSettingsAsync.
                            b5.OpenComponent<Button>(713);
                            b5.AddComponentParameter(714, "Color", Color.Primary);
                            b5.AddComponentParameter(715, "Type", ButtonType.Submit);
                            b5.AddComponentParameter(716, "PreventDefaultOnSubmit", true);
                            b5.AddComponentParameter(717, "Clicked", EventCallback.Factory.Create<MouseEventArgs>(this, SaveSettingsAsync));
                            b5.AddAttribute(718, "ChildContent", (RenderFragment)(b6 => b6.AddContent(719, L["Save"].Value)));
                            b5.CloseComponent();
                        }));
                        b4.CloseComponent();
                    }));
                    b3.CloseComponent();
                }));
                b2.CloseComponent();
            }));
            // Captures the settings modal only when it is rendered. Without the permission or a
            // loaded workspace, SettingsModal stays null.
            builder.AddComponentReferenceCapture(720, value => SettingsModal = (Modal)value);
            builder.CloseComponent();
        }
    }

    #endregion
}
