/*
 * Runs one chat conversation of a workspace in the browser. Messages live in the Messages list and
 * are saved to local storage as JSON around each send, while answers come from
 * IChatCompletionAppService, whole or streamed. A new ConversationId parameter is only noted in
 * OnParametersSet and is loaded later in OnAfterRenderAsync through SwitchConversationAsync.
 * SendAsync creates a conversation id when none is shown and reports the first user message
 * through OnFirstMessage.
 */
using System.Text.Json;
using Ixtetor.AIManagement.ChatMessages;
using Ixtetor.AIManagement.Localization;
using Ixtetor.Vcp;
using Ixtetor.Vcp.AspNetCore.Components;
using Ixtetor.Vcp.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Components;

namespace Ixtetor.AIManagement.Client.Blazor.Components;

/// <summary>
/// The chat of a workspace: one conversation at a time, kept in local storage under
/// "ai-chat-history-{WorkspaceName}-{user id or anon}-{conversation id}" as JSON; answers come whole or streamed.
/// </summary>
public partial class ChatClientChat : VcpComponentBase
{
    public class FirstMessageEventArgs
    {
        public string ConversationId { get; set; } = default!;
        public string Message { get; set; } = default!;

        /// <summary>A name for the conversation, made from the message.</summary>
        public string? CurrentConversationName { get; set; }
    }

    [Inject]
    protected IChatCompletionAppService ChatCompletionAppService { get; set; } = default!;

    [Inject]
    protected ILocalStorageService LocalStorage { get; set; } = default!;

    [Parameter]
    public string WorkspaceName { get; set; } = default!;

    /// <summary>The conversation to show; when none, sending starts a new one (a new Guid).</summary>
    [Parameter]
    public string? ConversationId { get; set; }

    [Parameter]
    public bool ShowStreamCheckbox { get; set; }

    /// <summary>Whether answers are streamed (the check box's initial value when it is shown).</summary>
    [Parameter]
    public bool UseStreaming { get; set; }

    [Parameter]
    public string? Title { get; set; }

    /// <summary>Raised when the first user message of a conversation is sent (after it is saved).</summary>
    [Parameter]
    public EventCallback<FirstMessageEventArgs> OnFirstMessage { get; set; }

    protected static readonly JsonSerializerOptions JsonOptions = new(JsonSerializerDefaults.Web);

    protected string? CurrentConversationId { get; set; }
    protected List<ChatMessageDto> Messages { get; set; } = new();
    protected string NewMessage { get; set; } = string.Empty;
    protected bool StreamChecked { get; set; }
    protected bool IsSending { get; set; }
    protected string? ErrorMessage { get; set; }

    /// <summary>
    /// When the check box is shown, its state decides; otherwise the UseStreaming parameter does.
    /// </summary>
    protected bool ShouldStream => ShowStreamCheckbox ? StreamChecked : UseStreaming;

    private string? _conversationIdParameter;
    private bool _loadPending;

    public ChatClientChat()
    {
        LocalizationResource = typeof(AIManagementResource);
    }

    protected override void OnInitialized()
    {
        // Copied once, so later changes to UseStreaming do not move a shown check box.
        StreamChecked = UseStreaming;
    }

    protected override void OnParametersSet()
    {
        // Comparing with the last parameter value keeps re-renders that pass an unchanged
        // parameter from reloading. A parameter equal to the shown conversation loads nothing:
        // after SendAsync creates id G and the parent passes G back, the in-progress messages
        // stay.
        if (ConversationId != _conversationIdParameter)
        {
            _conversationIdParameter = ConversationId;
            _loadPending = ConversationId != CurrentConversationId;
        }
    }

    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        // Local storage is read once interactive (never while prerendering).
        if (_loadPending)
        {
            _loadPending = false;
            await SwitchConversationAsync(_conversationIdParameter);
        }
    }

    /// <summary>Shows the stored messages of the conversation, or an empty new one for null.</summary>
    public virtual async Task SwitchConversationAsync(string? conversationId)
    {
        // The same non-null id changes nothing, while null always resets to an empty new
        // conversation.
        if (conversationId != null && conversationId == CurrentConversationId)
        {
            return;
        }

        CurrentConversationId = conversationId;
        Messages = new List<ChatMessageDto>();
        ErrorMessage = null;
        try
        {
            if (conversationId != null)
            {
                Messages = await LoadMessagesAsync(conversationId);
            }
        }
        catch (Exception exception)
        {
            // A storage failure leaves the list empty and shows the error instead of throwing to
            // the caller.
            ErrorMessage = exception.Message;
        }

        await InvokeAsync(StateHasChanged);
    }

    public virtual Task CreateConversationAsync(string conversationId) => SwitchConversationAsync(conversationId);

    /// <summary>Removes the conversation's stored messages (and leaves it when it is shown).</summary>
    public virtual async Task<bool> DeleteConversationAsync(string conversationId)
    {
        await LocalStorage.RemoveItemAsync(GetHistoryKey(conversationId));
        if (conversationId == CurrentConversationId)
        {
            await SwitchConversationAsync(null);
        }

        return true;
    }

    protected virtual async Task SendAsync()
    {
        var text = NewMessage.Trim();
        // IsSending is set before the first await, so a second send cannot start while one is
        // running.
        if (text.Length == 0 || IsSending)
        {
            return;
        }

        // The id and the list are held in locals, so if the shown conversation switches mid-send,
        // this answer is still added to and saved under the conversation it was sent in.
        var conversationId = CurrentConversationId ??= Guid.NewGuid().ToString();
        var messages = Messages;
        // The message counts as first when no user message exists yet, even if assistant messages
        // do.
        var isFirst = messages.All(m => m.Role != ChatMessageDto.UserRole);
        messages.Add(new ChatMessageDto { Role = ChatMessageDto.UserRole, Content = text });
        var answer = new ChatMessageDto { Role = ChatMessageDto.AssistantRole };
        NewMessage = string.Empty;
        ErrorMessage = null;
        IsSending = true;
        try
        {
            // The user message is saved before the request, so it stays in history even when no
            // answer arrives.
            await SaveMessagesAsync(conversationId, messages);
            if (isFirst)
            {
                await OnFirstMessage.InvokeAsync(new FirstMessageEventArgs
                {
                    ConversationId = conversationId,
                    Message = text,
                    CurrentConversationName = text.Replace('\n', ' ').TruncateWithPostfix(30)
                });
            }

            // The input takes a copy made before the empty answer is appended, so the service sees
            // the conversation up to the new user message.
            var input = new ChatCompletionInput { WorkspaceName = WorkspaceName, Messages = messages.ToList() };
            messages.Add(answer);
            if (ShouldStream)
            {
                await foreach (var piece in ChatCompletionAppService.StreamAsync(input))
                {
                    answer.Content += piece;
                    await InvokeAsync(StateHasChanged);
                }
            }
            else
            {
                answer.Content = (await ChatCompletionAppService.CompleteAsync(input)).Content;
            }

            await SaveMessagesAsync(conversationId, messages);
        }
        catch (Exception exception)
        {
            // An answer with no text is dropped; a partly streamed one stays on screen but is not
            // saved, since the second save is skipped.
            if (answer.Content.Length == 0)
            {
                messages.Remove(answer);
            }

            ErrorMessage = exception.Message;
        }
        finally
        {
            IsSending = false;
        }
    }

    protected virtual string GetHistoryKey(string conversationId)
    {
        // The key includes the user id, or "anon" when there is none, so users of one browser keep
        // separate histories; changing this format strands histories stored under the old keys.
        return $"ai-chat-history-{WorkspaceName}-{CurrentUser.Id?.ToString() ?? "anon"}-{conversationId}";
    }

    protected virtual async Task<List<ChatMessageDto>> LoadMessagesAsync(string conversationId)
    {
        var json = await LocalStorage.GetItemAsync(GetHistoryKey(conversationId));
        try
        {
            // A missing, empty or malformed entry gives an empty list; other errors reach the
            // caller.
            return string.IsNullOrEmpty(json) ? new() : JsonSerializer.Deserialize<List<ChatMessageDto>>(json, JsonOptions) ?? new();
        }
        catch (JsonException)
        {
            return new();
        }
    }

    protected virtual Task SaveMessagesAsync(string conversationId, List<ChatMessageDto> messages)
    {
        return LocalStorage.SetItemAsync(GetHistoryKey(conversationId), JsonSerializer.Serialize(messages, JsonOptions));
    }
}
