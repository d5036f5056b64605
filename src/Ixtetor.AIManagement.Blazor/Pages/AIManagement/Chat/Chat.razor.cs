/*
 * Runs a per-workspace chat playground page that loads the workspace named in the route, keeps
 * each user's conversation list in browser local storage, and offers modals for editing workspace
 * settings and managing MCP server connections. A conversation starts as one unsaved placeholder
 * entry, and it becomes a stored entry when the embedded chat component reports its first message.
 * Saving settings reloads the workspace and reopens the current conversation in the chat
 * component. MCP actions call the workspace service and then reload the connection list, so the
 * list on screen follows the server state.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Blazorise;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using System.Collections.Generic;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using Ixtetor.AIManagement.ChatMessages;
using Ixtetor.AIManagement.Client.Blazor.Components;
using Ixtetor.AIManagement.Client.Blazor.Shared.Model;
using Ixtetor.AIManagement.McpServers;
using Ixtetor.AIManagement.Workspaces;
using Ixtetor.Vcp.BlazoriseUI;
using Ixtetor.Vcp.AspNetCore.Components.Web;
using System.Text.Json;

namespace Ixtetor.AIManagement.Blazor.Pages.AIManagement.Chat;

[Authorize("AIManagement.Workspaces.Playground")]
[Route("/ai-management/workspaces/{WorkspaceName}")]
public partial class Chat : AIManagementComponentBase
{
    /// <summary>
    /// Rota da URL: workspace selecionado pelo nome (ex: default).
    /// </summary>
    [Parameter]
    public string WorkspaceName { get; set; } = "";

    /// <summary>
    /// Embedded chat component; each use checks it for null, so list and selection changes still go
    /// through when the component has not been captured yet.
    /// </summary>
    private ChatClientChat chatComponentRef = default!;
    /// <summary>
    /// Id of the conversation on screen; set by SelectChatAsync and by UpdateEntityAsync after
    /// settings are saved.
    /// </summary>
    private string? currentChatId;
    /// <summary>
    /// Set once in OnInitializedAsync and used as part of the storage key, so each user gets a
    /// separate chat list.
    /// </summary>
    private string currentUserId = null!;
    private Modal EditModal = default!;
    private Validations EditValidationsRef = default!;
    [Inject]
    protected IJSRuntime JsRuntime { get; set; } = default!;
    [Inject]
    protected ILocalStorageService LocalStorageService { get; set; } = default!;

    /// <summary>
    /// Non-null while a chat is being renamed; SaveChatNameAsync clears it together with
    /// editingTextInputRef when the rename succeeds.
    /// </summary>
    private string? editingChatId;
    private TextInput? editingTextInputRef;

    protected WorkspaceDetailDto? Workspace { get; set; }
    protected WorkspaceDetailDto? EditingEntityDto { get; set; }

    protected bool HasUpdatePermission { get; set; }
    private bool HasDataSourcesPermission { get; set; }

    protected bool ShowEditApiKeyPassword { get; set; }
    protected bool ShowEditEmbedderApiKeyPassword { get; set; }

    protected Modal McpServerConnectionModal { get; set; } = default!;
    protected Modal SelectMcpServerModal { get; set; } = default!;
    protected Guid SelectedMcpServerId { get; set; }
    protected bool IsConnectingMcpServer { get; set; }

    /// <summary>
    /// Locks the provider fields only for a system workspace whose override is off. For example,
    /// IsSystem true and override false gives true, and turning the override on gives false; with
    /// no DTO loaded it is false.
    /// </summary>
    protected bool IsProviderFieldDisabled => EditingEntityDto?.IsSystem == true && !EditingEntity.OverrideSystemConfiguration;

    protected override async Task OnInitializedAsync()
    {
        await base.OnInitializedAsync();

        // Users without an id all fall back to "anon" and therefore share one stored chat list per
        // workspace.
        currentUserId = CurrentUser?.Id?.ToString() ?? "anon";

        // If loading fails, the error goes to HandleErrorAsync and Workspace stays null, so the
        // settings, data-source and MCP handlers return early.
        try
        {
            // Carrega o workspace selecionado na rota (source of truth).
            Workspace = await WorkspaceAppService.GetByNameAsync(WorkspaceName);

            await SetPermissionsAsync();
            await SetBreadcrumbItemsAsync();
        }
        catch (Exception ex)
        {
            await HandleErrorAsync(ex);
        }
    }

    private async Task SetPermissionsAsync()
    {
        HasUpdatePermission = await AuthorizationService.IsGrantedAsync("AIManagement.Workspaces.Update");
        HasDataSourcesPermission = await AuthorizationService.IsGrantedAsync("AIManagement.WorkspaceDataSources");
    }

    private Task SetBreadcrumbItemsAsync()
    {
        BreadcrumbItems.Add(new BreadcrumbItem(L["Menu:AIManagement"]));
        BreadcrumbItems.Add(new BreadcrumbItem(L["Menu:Workspaces"], "/ai-management/workspaces"));
        BreadcrumbItems.Add(new BreadcrumbItem(GetPageTitle()));

        return Task.CompletedTask;
    }

    private string GetPageTitle()
    {
        // With WorkspaceName "default" the title is the localized playground label followed by " -
        // default".
        return $"{L["ChatPlayground"]} - {WorkspaceName}";
    }

    private Task NavigateBackAsync()
    {
        NavigationManager.NavigateTo("/ai-management/workspaces");
        return Task.CompletedTask;
    }

    /// <summary>
    /// Rebuilds chatList from storage. Entries with a blank id are dropped and blank names get the
    /// default name, and the cleaned list is written back only if something changed. Unreadable
    /// JSON resets the stored list to empty, and a missing key gives an empty list without writing
    /// anything.
    /// </summary>
    private async Task LoadChatsAsync()
    {
        var key = GetChatListKey();

        var chatListJson = await GetFromLocalStorageAsync(key);
        if (!string.IsNullOrEmpty(chatListJson))
        {
            try
            {
                // A stored JSON "null" deserializes to null and is treated as an empty list.
                var items = JsonSerializer.Deserialize<List<ChatListItem>>(chatListJson) ?? new List<ChatListItem>();
                chatList = new List<ChatListItem>(items.Count);
                var needsSave = false;

                foreach (var item in items)
                {
                    if (string.IsNullOrWhiteSpace(item.Id))
                    {
                        needsSave = true;
                        continue;
                    }

                    if (string.IsNullOrWhiteSpace(item.Name))
                    {
                        item.Name = GetDefaultChatName();
                        needsSave = true;
                    }

                    // Every entry read back counts as stored, so only a chat created in this
                    // session can be a placeholder.
                    item.IsPersisted = true;
                    chatList.Add(item);
                }

                if (needsSave)
                {
                    await SaveChatsAsync();
                }
                return;
            }
            catch
            {
                // Any deserialization failure overwrites the stored value with an empty JSON
                // array, so the bad data is not read again.
                chatList = new List<ChatListItem>();
                await SaveChatsAsync();
                return;
            }
        }

        chatList = new List<ChatListItem>();
    }

    private async Task SaveChatsAsync()
    {
        var key = GetChatListKey();

        // Placeholders are left out, so a new chat without a message is never stored. For example,
        // a list holding stored A and a placeholder is saved as [A].
        var persistedItems = chatList.Where(c => c.IsPersisted && !string.IsNullOrWhiteSpace(c.Id)).ToList();
        var chatListJson = JsonSerializer.Serialize(persistedItems);

        await SaveToLocalStorageAsync(key, chatListJson);
    }

    private List<ChatListItem> GetChatsReversed()
    {
        // chatList only grows at the end, so the reversed copy lists the most recently added chat
        // first.
        return chatList.AsEnumerable().Reverse().ToList();
    }

    /// <summary>
    /// Keeps at most one placeholder: if one exists it is just reselected instead of adding
    /// another.
    /// </summary>
    private async Task CreateNewChatAsync()
    {
        var placeholder = chatList.FirstOrDefault(c => !c.IsPersisted);
        if (placeholder is not null)
        {
            await SelectChatAsync(placeholder.Id);
            return;
        }

        // The id comes from the current Unix time in milliseconds, for example
        // "chat-1700000000000".
        var newChatId = $"chat-{DateTimeOffset.UtcNow.ToUnixTimeMilliseconds()}";
        var newChat = new ChatListItem
        {
            Id = newChatId,
            Name = GetDefaultChatName()
        };
        chatList.Add(newChat);

        if (chatComponentRef is not null)
        {
            await chatComponentRef.CreateConversationAsync(newChatId);
        }

        await SelectChatAsync(newChatId);
    }

    /// <summary>
    /// Opens the conversation in the component before recording it as current. The re-render goes
    /// through InvokeAsync so it also works when this is called from component callbacks.
    /// </summary>
    private async Task SelectChatAsync(string id)
    {
        if (chatComponentRef is not null)
        {
            await chatComponentRef.CreateConversationAsync(id);
        }

        currentChatId = id;
        await InvokeAsync(StateHasChanged);
    }

    private async Task StartEditingChatNameAsync(string chatId, string currentName)
    {
        editingChatId = chatId;
        editingChatName = currentName;
        // The previous input is disposed before a fresh one replaces it, and the new one limits
        // names to 50 characters.
        editingTextInputRef?.Dispose();
        editingTextInputRef = new TextInput { Text = currentName, MaxLength = 50 };
        await InvokeAsync(StateHasChanged);
    }

    /// <summary>
    /// The name is trimmed, so "  Plan  " becomes "Plan". A blank result returns early and leaves
    /// the rename open; an id that is not in the list still ends the rename.
    /// </summary>
    private async Task SaveChatNameAsync()
    {
        if (editingChatId is null || editingTextInputRef is null)
            return;

        var newName = editingTextInputRef.Text?.Trim();
        if (string.IsNullOrWhiteSpace(newName))
            return;

        var chat = chatList.FirstOrDefault(c => c.Id == editingChatId);
        if (chat is not null)
        {
            chat.Name = newName;

            // Saving writes only stored entries, so renaming a placeholder changes it in memory
            // only.
            await SaveChatsAsync();
        }

        editingChatId = null;
        editingTextInputRef = null;
        await InvokeAsync(StateHasChanged);
    }

    private async Task HandleChatNameKeyPress(KeyboardEventArgs e, string chatId)
    {
        if (e.Key == "Enter")
        {
            await SaveChatNameAsync();
        }
    }

    private async Task HandleChatNameKeyDown(KeyboardEventArgs e, string chatId)
    {
        // Unlike the key-press handler, this saves only for the row that is currently being
        // renamed.
        if (e.Key == "Enter" && editingChatId == chatId)
        {
            await SaveChatNameAsync();
        }
    }

    /// <summary>
    /// Needs to run after the chat component is available so conversations can open in it. An empty
    /// stored list leads to a new placeholder; otherwise only an already set currentChatId is
    /// reopened.
    /// </summary>
    private async Task InitialLoadAsync()
    {
        await LoadChatsAsync();

        // workspace é selecionado pela rota.

        if (chatList.Count == 0)
        {
            await CreateNewChatAsync();
        }
        else
        {
            if (chatComponentRef is not null)
            {
                // Não precisa "restaurar" nada: o componente monta o histórico ao selecionar a conversa.

                // Garante que a conversa atualmente selecionada exista/abra (mesmo quando não há mensagens persistidas).
                if (!string.IsNullOrWhiteSpace(currentChatId))
                {
                    await chatComponentRef.CreateConversationAsync(currentChatId!);
                }
            }
        }
    }

    private async Task OpenSettingsAsync()
    {
        if (Workspace is null)
        {
            return;
        }

        try
        {

            // Clears old validation messages before the edit input is replaced, so errors from an
            // earlier edit do not show on the new values.
            if (EditValidationsRef is not null)
            {
                await EditValidationsRef.ClearAll();
            }

            EditingEntityDto = Workspace;
            // The edit input is a mapped copy of the loaded workspace, so unsaved changes do not
            // touch Workspace.
            EditingEntity = ObjectMapper.Map<WorkspaceDetailDto, WorkspaceUpdateInput>(EditingEntityDto);
            EditingEntity.EmbedderProvider ??= string.Empty;
            EditingEntity.VectorStoreProvider ??= string.Empty;
            EditModalSelectedTab = "Basics";
            ShowEditApiKeyPassword = false;
            ShowEditEmbedderApiKeyPassword = false;

            // Provider lists are reloaded on each open; each loader handles its own errors, so a
            // failed list still lets the modal open.
            await GetProvidersAsync();
            await GetEmbedderProvidersAsync();
            await GetVectorStoreProvidersAsync();

            await InvokeAsync(async () =>
            {
                // Renders the new edit values before the modal is shown, so it does not briefly
                // show stale data.
                StateHasChanged();
                if (EditModal is not null)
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

    private async Task CloseEditModalAsync()
    {
        EditingEntity = new WorkspaceUpdateInput();
        EditingEntityDto = null;
        if (EditModal is not null)
        {
            await EditModal.Hide();
        }
    }

    protected virtual Task ClosingEditModal( ModalClosingEventArgs eventArgs )
    {
        // Only Escape is blocked; closing by button or other reasons goes through.
        eventArgs.Cancel = eventArgs.CloseReason == CloseReason.EscapeClosing;

        return Task.CompletedTask;
    }

    /// <summary>
    /// Validates, saves, closes the modal (which resets the edit state), fetches the workspace
    /// again by name, and then reopens a conversation so the chat picks up the new settings.
    /// </summary>
    private async Task UpdateEntityAsync()
    {

        try
        {
            if (!await EditValidationsRef.ValidateAll())
            {
                return;
            }

            await WorkspaceAppService.UpdateAsync(Workspace!.Id, EditingEntity);

            await Notify.Success(L["SavedSuccessfully"]);
            await CloseEditModalAsync();

            Workspace = await WorkspaceAppService.GetByNameAsync(WorkspaceName);

            // Atualiza o chat para refletir alterações imediatamente (MCPs/model/etc.)
            if (chatComponentRef is not null)
            {
                // Falls back to the last chat in the list; for example, with no current id and
                // chats [A, B], B is reopened.
                var conversationId = !string.IsNullOrWhiteSpace(currentChatId)
                    ? currentChatId
                    : chatList.LastOrDefault()?.Id;

                if (!string.IsNullOrWhiteSpace(conversationId))
                {
                    await chatComponentRef.CreateConversationAsync(conversationId);
                    currentChatId = conversationId;
                }
            }

            await InvokeAsync(StateHasChanged);
            
        }
        catch (Exception ex)
        {
            await HandleErrorAsync(ex);
        }
    }

    private async Task GetProvidersAsync()
    {
        try
        {
            var providers = await WorkspaceAppService.GetProvidersAsync(new WorkspaceGetProvidersInput());
            ProvidersData = providers.Items.ToList();
        }
        catch (Exception ex)
        {
            await HandleErrorAsync(ex);
        }
    }

    /// <summary>
    /// Only switching the override on for a system workspace clears every provider, embedder and
    /// vector store field and reloads the lists; switching it off keeps the values as they are.
    /// </summary>
    private async Task OnOverrideSystemConfigurationChanged( bool value )
    {
        EditingEntity.OverrideSystemConfiguration = value;

        if ( value && EditingEntityDto?.IsSystem == true )
        {
            EditingEntity.Provider = null;
            EditingEntity.ApiKey = null;
            EditingEntity.ApiBaseUrl = null;
            EditingEntity.ModelName = null;
            EditingEntity.EmbedderProvider = null;
            EditingEntity.EmbedderApiKey = null;
            EditingEntity.EmbedderApiBaseUrl = null;
            EditingEntity.EmbedderModelName = null;
            EditingEntity.VectorStoreProvider = null;
            EditingEntity.VectorStoreSettings = null;

            await GetProvidersAsync();
            await GetEmbedderProvidersAsync();
            await GetVectorStoreProvidersAsync();
        }
    }

    #region Storage Helpers

    private string GetChatListKey()
    {
        // For workspace "default" and user "anon" the key is "ai-chat-list-default-anon", one list
        // per workspace and user pair.
        return $"ai-chat-list-{WorkspaceName}-{currentUserId}";
    }

    private async Task<string?> GetFromLocalStorageAsync(string key)
    {
        return await LocalStorageService.GetItemAsync(key);
    }

    private async Task SaveToLocalStorageAsync(string key, string value)
    {
        await LocalStorageService.SetItemAsync(key, value);
    }

    private async Task RemoveFromLocalStorageAsync(string key)
    {
        await LocalStorageService.RemoveItemAsync(key);
    }

    #endregion

    /// <summary>
    /// Handles the first message of a conversation. A stored chat is left as is, and a placeholder
    /// with that id is just reselected. Otherwise a new stored entry replaces the placeholder, is
    /// selected and is written to storage.
    /// </summary>
    private async Task HandleFirstMessageAsync(ChatClientChat.FirstMessageEventArgs args)
    {
        // Cria o chat na shell/lista assim que houver a primeira mensagem do usuário.
        // Após o loop, o ChatClientChat atualiza a lista e o nome automaticamente.
        // Workaround: o componente emite a conversa existente como primeiro item.
        // Não duplicar o chat quando a conversa já existe na lista.
        var existingChat = chatList.FirstOrDefault(c => c.Id == args.ConversationId);
        if (existingChat != null)
        {
            if (!existingChat.IsPersisted)
            {
                await SelectChatAsync(args.ConversationId);
            }
            return;
        }

        var defaultName = GetDefaultChatName();
        // The name reported by the component wins; the localized default is used only when it is
        // null.
        var projectedName = args.CurrentConversationName ?? defaultName;

        var newChat = new ChatListItem
        {
            Id = args.ConversationId,
            Name = projectedName,
            IsPersisted = true
        };

        // Cria o chat na lista apenas quando for removido o placeholder temporário
        var placeholder = chatList.FirstOrDefault(c => !c.IsPersisted);
        if (placeholder is not null)
        {
            // Only one placeholder can exist because CreateNewChatAsync reuses it, so removing the
            // first one is enough.
            chatList.Remove(placeholder);
        }

        chatList.Add(newChat);

        await SelectChatAsync(args.ConversationId);

        // Saved after selection; the new entry is marked stored, so it is included in the write.
        await SaveChatsAsync();
    }

    private string GetDefaultChatName()
    {
        return L["ChatPlayground:NewChat"];
    }

    #region Edit Entity Modal Methods (Password Visibility, Copy, etc.)

    protected virtual void ToggleEditApiKeyPasswordVisibility()
    {
        ShowEditApiKeyPassword = !ShowEditApiKeyPassword;
    }

    protected virtual async Task CopyEditApiKeyToClipboardAsync()
    {
        if (!string.IsNullOrEmpty(EditingEntity.ApiKey))
        {
            // Uses the browser clipboard API; an empty key does nothing and shows no notice.
            await JsRuntime.InvokeVoidAsync("navigator.clipboard.writeText", EditingEntity.ApiKey);
            await Notify.Success(L["Copied"]);
        }
    }

    private Task ManageDataSourcesAsync()
    {
        if (Workspace is not null)
        {
            // This route uses the workspace id, while this page's own route uses the name.
            NavigationManager.NavigateTo($"/ai-management/workspaces/{Workspace.Id}/data-sources");
        }

        return Task.CompletedTask;
    }

    private async Task GetEmbedderProvidersAsync()
    {
        try
        {
            var embedderProviders = await WorkspaceAppService.GetEmbedderProvidersAsync();
            EmbedderProvidersData = embedderProviders.Items.ToList();
        }
        catch (Exception ex)
        {
            await HandleErrorAsync(ex);
        }
    }

    private async Task GetVectorStoreProvidersAsync()
    {
        try
        {
            var vectorStoreProviders = await WorkspaceAppService.GetVectorStoreProvidersAsync();
            VectorStoreProvidersData = vectorStoreProviders.Items.ToList();
        }
        catch (Exception ex)
        {
            await HandleErrorAsync(ex);
        }
    }

    protected virtual void ToggleEditEmbedderApiKeyPasswordVisibility()
    {
        ShowEditEmbedderApiKeyPassword = !ShowEditEmbedderApiKeyPassword;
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
        // Enum values without a localized label fall back to their name.
        return transportType switch
        {
            McpServerTransportType.Stdio => L["TransportType:Stdio"],
            McpServerTransportType.Sse => L["TransportType:Sse"],
            McpServerTransportType.StreamableHttp => L["TransportType:StreamableHttp"],
            _ => transportType.ToString()
        };
    }

    protected virtual async Task OpenMcpServerConnectionModalAsync()
    {
        if (Workspace is null)
        {
            return;
        }

        try
        {
            // Load errors are handled inside, so the modal still opens and keeps the last loaded
            // list.
            await LoadWorkspaceMcpServersAsync();

            await InvokeAsync(async () =>
            {
                StateHasChanged();
                if (McpServerConnectionModal is not null)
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
        // Clears the list so the next open starts with freshly loaded data.
        WorkspaceMcpServers = new List<WorkspaceMcpServerDto>();
        if (McpServerConnectionModal is not null)
        {
            await McpServerConnectionModal.Hide();
        }
    }

    protected virtual Task ClosingMcpServerConnectionModal(ModalClosingEventArgs eventArgs)
    {
        eventArgs.Cancel = eventArgs.CloseReason == CloseReason.EscapeClosing;

        return Task.CompletedTask;
    }

    protected virtual async Task LoadWorkspaceMcpServersAsync()
    {
        if (Workspace is null)
        {
            return;
        }

        try
        {
            // On failure WorkspaceMcpServers keeps its previous value.
            WorkspaceMcpServers = await WorkspaceAppService.GetMcpServerConnectionsAsync(Workspace.Id);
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
            SelectedMcpServerId = Guid.Empty;
            IsConnectingMcpServer = false;

            // Takes one page of up to 1000 active servers; servers beyond that page are not
            // offered.
            var mcpServersResult = await McpServerAppService.GetListAsync(new McpServerGetListInput
            {
                MaxResultCount = 1000,
                IsActive = true
            });

            // Hides servers that are already connected, based on the list loaded by the connection
            // modal. For example, with S1 connected and S1 and S2 active, only S2 is offered.
            var connectedMcpServerIds = WorkspaceMcpServers.Select(x => x.McpServerId).ToHashSet();
            AvailableMcpServers = mcpServersResult.Items
                .Where(x => !connectedMcpServerIds.Contains(x.Id))
                .ToList();

            await InvokeAsync(async () =>
            {
                StateHasChanged();
                if (SelectMcpServerModal is not null)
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
        SelectedMcpServerId = Guid.Empty;
        AvailableMcpServers = new List<McpServerDto>();
        if (SelectMcpServerModal is not null)
        {
            await SelectMcpServerModal.Hide();
        }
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
        NavigationManager.NavigateTo("/ai-management/mcp-servers");
        return Task.CompletedTask;
    }

    protected virtual string GetMcpServerConnectionTitle()
    {
        return Workspace is not null
            ? $"{L["McpServerConnections"]} - {Workspace.Name}"
            : L["McpServerConnections"];
    }

    protected virtual async Task ConnectMcpServerAsync(McpServerDto mcpServer)
    {
        // IsConnectingMcpServer blocks a second connect while a request is pending; the finally
        // block always clears it.
        if (Workspace is null || IsConnectingMcpServer)
        {
            return;
        }

        try
        {
            IsConnectingMcpServer = true;
            await WorkspaceAppService.AddMcpServerConnectionAsync(Workspace.Id, new WorkspaceMcpServerCreateInput
            {
                McpServerId = mcpServer.Id,
                IsEnabled = true,
                ToolNames = new List<string>()
            });

            await Notify.Success(L["McpServerConnected"]);
            // The selection modal closes first, and then the connection list is reloaded so the
            // new server appears.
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
        // Guid.Empty means nothing is selected; a selected server missing from AvailableMcpServers
        // also ends without action.
        if (SelectedMcpServerId == Guid.Empty)
        {
            return;
        }

        var selectedMcpServer = AvailableMcpServers.FirstOrDefault(x => x.Id == SelectedMcpServerId);
        if (selectedMcpServer is null)
        {
            return;
        }

        await ConnectMcpServerAsync(selectedMcpServer);
    }

    protected virtual async Task EnableMcpServerConnectionAsync(WorkspaceMcpServerDto mcpServerConnection)
    {
        if (Workspace is null)
        {
            return;
        }

        try
        {
            // Enabling and disabling send the same update and differ only in IsEnabled; both
            // reload the list afterward.
            await WorkspaceAppService.UpdateMcpServerConnectionAsync(
                Workspace.Id,
                new WorkspaceMcpServerUpdateInput
                {
                    McpServerId = mcpServerConnection.McpServerId,
                    IsEnabled = true
                });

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
        if (Workspace is null)
        {
            return;
        }

        try
        {
            await WorkspaceAppService.UpdateMcpServerConnectionAsync(
                Workspace.Id,
                new WorkspaceMcpServerUpdateInput
                {
                    McpServerId = mcpServerConnection.McpServerId,
                    IsEnabled = false
                });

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
        if (Workspace is null)
        {
            return;
        }

        try
        {
            // Asks for confirmation first; cancelling leaves the connection and the list as they
            // are.
            var isConfirmed = await Message.Confirm(L["AreYouSureYouWantToDisconnectThisMcpServer"]);
            if (!isConfirmed)
            {
                return;
            }

            await WorkspaceAppService.RemoveMcpServerConnectionAsync(Workspace.Id, mcpServerConnection.McpServerId);
            await Notify.Success(L["McpServerDisconnected"]);
            await LoadWorkspaceMcpServersAsync();
        }
        catch (Exception ex)
        {
            await HandleErrorAsync(ex);
        }
    }


    #endregion
}
