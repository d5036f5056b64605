/*
 * Renders the chat component with bUnit and checks what it shows, what it reports through
 * OnFirstMessage and what it writes to localStorage through JS interop. The first test starts the
 * OpenAiStandIn server, points a new workspace at it and sends two messages, once answered whole
 * and once streamed, expecting that server's echo answers. The second test serves stored histories
 * through set-up localStorage.getItem calls and switches between conversations. The third sends to
 * a workspace that does not exist and expects the error inside the component.
 */
using System.Text.Json;
using Bunit;
using Ixtetor.AIManagement.ChatMessages;
using Ixtetor.AIManagement.Client.Blazor.Components;
using Ixtetor.AIManagement.Workspaces;
using Microsoft.Extensions.Configuration;

namespace Ixtetor.AIManagement.Tests;

public class ChatClientChatTests : PageTestBase
{
    /// <summary>
    /// Histories are saved under a key holding this user id. It must be the id the component uses
    /// for the signed-in user, or the assertion on the saved key fails.
    /// </summary>
    private static readonly string UserId = HostContext.Configuration["SignInStandIn:UserId"]!;

    private static string HistoryKey(string workspaceName, string conversationId) => $"ai-chat-history-{workspaceName}-{UserId}-{conversationId}";

    private static string[] Texts(IRenderedComponent<ChatClientChat> cut, string role) =>
        cut.FindAll(".chat-message-" + role).Select(e => e.TextContent).ToArray();

    /// <summary>
    /// Change comes first, so the component already holds the text when the send button's click is
    /// handled.
    /// </summary>
    private static void Send(IRenderedComponent<ChatClientChat> cut, string message)
    {
        cut.Find("textarea.chat-input").Change(message);
        cut.Find("button.chat-send").Click();
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public async Task Sending_shows_the_answer_whole_or_streamed_names_the_new_conversation_once_and_saves_it(bool stream)
    {
        // The workspace gets the server's address with /v1 appended, because the server maps its
        // routes under /v1/.
        using var openAi = new StandInProcess("OpenAiStandIn", "--urls", "{url}");
        await Service<IWorkspaceAppService>().CreateAsync(new WorkspaceCreateInput
        {
            Name = "playground", Provider = "OpenAI", ModelName = "stand-in-chat", ApiBaseUrl = openAi.Url + "/v1", SystemPrompt = "Be brief."
        });
        var firstMessages = new List<ChatClientChat.FirstMessageEventArgs>();
        // UseStreaming starts as the opposite of the wanted mode. The mode under test is therefore
        // the one set by changing the checkbox, not the one set by the parameter.
        var cut = Render<ChatClientChat>(p => p
            .Add(c => c.WorkspaceName, "playground")
            .Add(c => c.Title, "AI chat - playground")
            .Add(c => c.ShowStreamCheckbox, true)
            .Add(c => c.UseStreaming, !stream)
            .Add(c => c.OnFirstMessage, args => firstMessages.Add(args)));
        Assert.Equal(!stream, cut.Find(".chat-stream-toggle input").HasAttribute("checked"));
        cut.Find(".chat-stream-toggle input").Change(stream);

        var shownAnswers = new List<string>();
        // After every render this adds all assistant texts then on screen, so partial streamed
        // answers are caught even though only the final texts are asserted.
        cut.OnMarkupUpdated += (_, _) => shownAnswers.AddRange(Texts(cut, "assistant"));
        Send(cut, "Hello there, this is a rather long first message");
        cut.WaitForAssertion(() => Assert.StartsWith("You said: Hello there", Assert.Single(Texts(cut, "assistant"))), TimeSpan.FromSeconds(30));
        cut.WaitForAssertion(() => Assert.False(cut.Find("button.chat-send").HasAttribute("disabled")));
        Send(cut, "And again");
        cut.WaitForAssertion(() => Assert.False(cut.Find("button.chat-send").HasAttribute("disabled")), TimeSpan.FromSeconds(30));

        Assert.Equal("AI chat - playground", cut.Find(".chat-client-chat .card .card-title").TextContent);
        Assert.Equal(["Hello there, this is a rather long first message", "And again"], Texts(cut, "user"));
        // The workspace's system prompt reaches the server as a system message, so each echo
        // carries a context line: "And again" comes back as "You said: And again\nContext: Be
        // brief.".
        Assert.Equal(["You said: Hello there, this is a rather long first message\nContext: Be brief.", "You said: And again\nContext: Be brief."], Texts(cut, "assistant"));
        var partialAnswers = shownAnswers.Where(a => a is not ("…" or "You said: Hello there, this is a rather long first message\nContext: Be brief."));
        // The server streams text in pieces split after whitespace, so a partial such as "You
        // said: Hello " gets shown. Whole answers show only "…", the finished first answer and the
        // second answer, and none of these both passes the filter and starts with "You said:
        // Hello".
        Assert.Equal(stream, partialAnswers.Any(a => a.StartsWith("You said: Hello")));
        var first = Assert.Single(firstMessages);
        Assert.True(Guid.TryParse(first.ConversationId, out _));
        // Only the first of the two sends raises the event. The name is the message cut to 30
        // characters: the first 27, "Hello there, this is a rath", plus "...".
        Assert.Equal(("Hello there, this is a rather long first message", "Hello there, this is a rath..."), (first.Message, first.CurrentConversationName));
        var saved = JSInterop.Invocations["localStorage.setItem"][^1].Arguments;
        Assert.Equal(HistoryKey("playground", first.ConversationId), saved[0]);
        var history = JsonSerializer.Deserialize<List<ChatMessageDto>>((string)saved[1]!, JsonSerializerOptions.Web)!;
        Assert.Equal(["user", "assistant", "user", "assistant"], history.Select(m => m.Role));
        Assert.Equal("You said: And again\nContext: Be brief.", history[3].Content);
    }

    [Fact]
    public async Task Switching_conversations_shows_each_ones_stored_messages()
    {
        var stored = JsonSerializer.Serialize(new List<ChatMessageDto>
        {
            new() { Role = "user", Content = "Earlier question" },
            new() { Role = "assistant", Content = "Earlier answer" }
        }, JsonSerializerOptions.Web);
        // bUnit matches each getItem call by its key argument, so chat-1 gets the stored pair and
        // chat-2 gets null, which means no saved history.
        JSInterop.Setup<string?>("localStorage.getItem", HistoryKey("playground", "chat-1")).SetResult(stored);
        JSInterop.Setup<string?>("localStorage.getItem", HistoryKey("playground", "chat-2")).SetResult(null);
        var cut = Render<ChatClientChat>(p => p.Add(c => c.WorkspaceName, "playground").Add(c => c.ConversationId, "chat-1"));
        cut.WaitForAssertion(() => Assert.Equal(["Earlier answer"], Texts(cut, "assistant")));

        // The switch runs on the renderer's dispatcher because the component re-renders from it.
        await cut.InvokeAsync(() => cut.Instance.SwitchConversationAsync("chat-2"));
        Assert.Empty(cut.FindAll(".chat-message"));
        await cut.InvokeAsync(() => cut.Instance.SwitchConversationAsync("chat-1"));
        Assert.Equal(["Earlier question"], Texts(cut, "user"));
        Assert.Equal(["Earlier answer"], Texts(cut, "assistant"));
        await cut.InvokeAsync(() => cut.Instance.SwitchConversationAsync(null));
        Assert.Empty(cut.FindAll(".chat-message"));
    }

    [Fact]
    public void A_failing_answer_is_shown_in_the_component_and_the_message_stays()
    {
        var cut = Render<ChatClientChat>(p => p.Add(c => c.WorkspaceName, "missing"));

        Send(cut, "Anyone there?");

        cut.WaitForAssertion(() => Assert.Equal("There is no workspace named missing.", cut.Find(".chat-error").TextContent));
        Assert.Equal(["Anyone there?"], Texts(cut, "user"));
        Assert.Empty(Texts(cut, "assistant"));
    }
}
