/*
 * Manages the chat list on the Chat page. It deletes, names, renames and selects chats, and loads
 * them once after the first render. Each handler changes the shared chatList, currentChatId or
 * editing fields, saves through SaveChatsAsync where needed, and then asks for a re-render with
 * InvokeAsync(StateHasChanged). Inline rename starts in StartEditingChatAsync, which sets
 * editingChatId. It ends in CommitEditingNameAsync, or in HandleRenameKeyDown when Escape is
 * pressed; both clear that field.
 */
using Blazorise;
using static Ixtetor.AIManagement.Client.Blazor.Components.ChatClientChat;
using Ixtetor.AIManagement.Client.Blazor.Shared.Model;
using Ixtetor.Vcp;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.JSInterop;
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Text.Json;
using System.Threading.Tasks;
using Ixtetor.Vcp.AspNetCore.Components.Messages;
using Ixtetor.Vcp.ObjectMapping;
using Ixtetor.Vcp.Localization;
using Ixtetor.Vcp.UI;

namespace Ixtetor.AIManagement.Blazor.Pages.AIManagement.Chat;

/// <summary>
/// Chat page code-behind class.
/// </summary>
public partial class Chat : AIManagementComponentBase
{
    private async Task DeleteChatAsync(string id)
    {
        // Nothing changes if the user declines the confirmation.
        if (!await Message.Confirm(L["AreYouSureYouWantToDeleteThisChat"])) return;

        chatList = chatList.Where(c => c.Id != id).ToList();
        await SaveChatsAsync();

        // Each chat's history and model choice are kept in local storage under keys built from
        // workspace, user and chat id, so both are removed after the shortened list is saved.
        var storageKey = $"ai-chat-history-{WorkspaceName}-{currentUserId}-{id}";
        var modelKey = $"ai-chat-model-{WorkspaceName}-{currentUserId}-{id}";
        await RemoveFromLocalStorageAsync(storageKey);
        await RemoveFromLocalStorageAsync(modelKey);

        // If the open chat was deleted, the first entry of GetChatsReversed is selected. With no
        // chats left, the chat component is switched to no conversation.
        if (currentChatId == id)
        {
            if (chatList.Any())
            {
                var fallback = GetChatsReversed();
                await SelectChatAsync(fallback[0].Id);
            }
            else
            {
                currentChatId = null;
                if (chatComponentRef != null)
                {
                    await chatComponentRef.SwitchConversationAsync(null);
                }
            }
        }

        await InvokeAsync(StateHasChanged);
    }

    private async Task HandleFirstMessageSent(FirstMessageEventArgs args)
    {
        // The event is ignored unless both the conversation id and the message text are present.
        if (!string.IsNullOrEmpty(args.ConversationId) && !string.IsNullOrEmpty(args.Message))
        {
            // The name is the first message trimmed, cut to 30 characters by TruncateWithPostfix,
            // with newlines turned into spaces. For example, "  Hello\nworld " becomes
            // "Hello\nworld" and then "Hello world".
            string name = args.Message.Trim();
            name = name.TruncateWithPostfix(30);
            name = name.Replace("\n", " ");
            var chat = chatList.FirstOrDefault(c => c.Id == args.ConversationId);
            if (chat != null)
            {
                chat.Name = name;
                // Marking the chat persisted here lets later renames in CommitEditingNameAsync be
                // saved.
                chat.IsPersisted = true;
                await SaveChatsAsync();
                await InvokeAsync(StateHasChanged);
            }
            else
            {
                // A conversation not yet in chatList is passed to HandleFirstMessageAsync instead.
                await HandleFirstMessageAsync(args);
            }
        }
    }

    private async Task StartEditingChatAsync(string chatId, string currentName)
    {
        // Selecting first makes the chat being renamed the current chat.
        await SelectChatAsync(chatId);

        editingChatId = chatId;
        editingChatName = currentName;
        await InvokeAsync(StateHasChanged);

        // Focus the input after render:
        if (editingTextInputRef is not null)
        {
            await editingTextInputRef.Focus();
        }
    }

    private async Task CommitEditingNameAsync()
    {
        if (!string.IsNullOrEmpty(editingChatId))
        {
            var chat = chatList.FirstOrDefault(c => c.Id == editingChatId);
            if (chat != null)
            {
                // A blank name leaves chat.Name unchanged. A chat that is not yet persisted is
                // renamed in memory only, without SaveChatsAsync.
                if (string.IsNullOrWhiteSpace(editingChatName))
                {
                    // don't allow empty names; revert to original name if blank
                    editingChatName = chat.Name;
                }
                else
                {
                    chat.Name = editingChatName.Trim();
                    if (chat.IsPersisted)
                    {
                        await SaveChatsAsync();
                    }
                }
            }
            // Edit mode ends here even when the chat is no longer in chatList.
            editingChatId = null;
            editingTextInputRef = default;
            await InvokeAsync(StateHasChanged);
        }
    }

    private async Task HandleRenameKeyDown(KeyboardEventArgs e)
    {
        // Escape discards the typed name without touching chat.Name.
        if (e.Key == "Escape")
        {
            editingChatId = null;
            editingTextInputRef = null;
            editingChatName = string.Empty;
            await InvokeAsync(StateHasChanged);
        }
    }

    private async Task StartNewChatAsync()
    {
        // A new chat is created only when the list is empty; otherwise the first entry of
        // GetChatsReversed is selected.
        if (!chatList.Any())
        {
            await CreateNewChatAsync();
        }
        else
        {
            var sortedChats = GetChatsReversed();
            await SelectChatAsync(sortedChats[0].Id);
        }

        await InvokeAsync(StateHasChanged);
    }

    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        await base.OnAfterRenderAsync(firstRender);

        if (firstRender)
        {
            // Chats are loaded before InitialLoadAsync runs. The finally block clears
            // isInitializingChat and re-renders even if either call throws.
            try
            {
                await LoadChatsAsync();
                await InitialLoadAsync();
            }
            finally
            {
                isInitializingChat = false;
                await InvokeAsync(StateHasChanged);
            }
        }
    }
}
