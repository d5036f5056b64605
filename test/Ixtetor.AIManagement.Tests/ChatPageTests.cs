/*
 * Renders the chat page with bUnit over the real host services and drives it as a user would, by
 * typing, clicking, double clicking and working in modals. Local storage is an in-memory
 * dictionary served through two JS interop handlers. Because that dictionary lives as long as the
 * test class instance, a second render of the page in the same test sees what the first one
 * stored, and that is how reloads are tested. The helpers find chat items, messages and modal
 * fields by CSS selector and wait for the page to settle. Send blocks until a new answer has
 * appeared and the send button is enabled again. Workspaces are created through
 * IWorkspaceAppService and answered by the OpenAiStandIn process.
 */
using System.Text.Json;
using AngleSharp.Dom;
using Bunit;
using Ixtetor.AIManagement.Client.Blazor.Shared.Model;
using Ixtetor.AIManagement.McpServers;
using Ixtetor.AIManagement.Workspaces;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop.Infrastructure;
using Ixtetor.AIManagement.Blazor.Host.Components.Layout;
using ChatPage = Ixtetor.AIManagement.Blazor.Pages.AIManagement.Chat.Chat;

namespace Ixtetor.AIManagement.Tests;

public class ChatPageTests : PageTestBase
{
    /// <summary>
    /// Used to build the local-storage keys under which the page keeps chats per workspace and
    /// user.
    /// </summary>
    private static readonly string UserId = HostContext.Configuration["SignInStandIn:UserId"]!;
    /// <summary>
    /// Key of the stored chat list of the "playground" workspace; the messages of each chat sit
    /// under "ai-chat-history-playground-{UserId}-{chatId}".
    /// </summary>
    private static readonly string ListKey = $"ai-chat-list-playground-{UserId}";

    /// <summary>The browser's local storage: the page and the chat component read and write it through JS interop.</summary>
    private readonly Dictionary<string, string> _localStorage = new();

    public ChatPageTests()
    {
        // Both handlers are registered before any page renders, because the page reads its chat
        // list from local storage as it loads.
        JSInterop.AddInvocationHandler(new LocalStorageGetItem(_localStorage));
        JSInterop.AddInvocationHandler(new LocalStorageWrite(_localStorage));
    }

    /// <summary>
    /// The caller owns the returned process and must dispose it, which each test does with a using
    /// declaration.
    /// </summary>
    private async Task<(StandInProcess OpenAi, WorkspaceDetailDto Workspace)> CreateWorkspaceAsync()
    {
        var openAi = new StandInProcess("OpenAiStandIn", "--urls", "{url}");
        var workspace = await Service<IWorkspaceAppService>().CreateAsync(new WorkspaceCreateInput
        {
            Name = "playground", Provider = "OpenAI", ModelName = "stand-in-chat", ApiBaseUrl = openAi.Url + "/v1", SystemPrompt = "Be brief."
        });
        return (openAi, workspace);
    }

    private IRenderedComponent<ChatPage> RenderPage(string workspaceName = "playground")
    {
        var cut = Render<ChatPage>(p => p.Add(c => c.WorkspaceName, workspaceName));
        // The chat card only appears once the workspace has loaded; an unknown workspace never
        // shows it, so this wait would time out there.
        cut.WaitForElement(".chat-client-chat");
        return cut;
    }

    /// <summary>
    /// Chat items are matched within the history list only, so buttons and list items inside modals
    /// are not counted.
    /// </summary>
    private static IElement[] ChatItems(IRenderedComponent<ChatPage> cut) => cut.FindAll(".ai-management-chat-history .list-group-item").ToArray();

    private static string[] ChatNames(IRenderedComponent<ChatPage> cut) => ChatItems(cut).Select(i => i.TextContent.Trim()).ToArray();

    /// <summary>
    /// Single throws if no chat or more than one chat carries the name, so names in one test must
    /// be distinct.
    /// </summary>
    private static IElement ChatItem(IRenderedComponent<ChatPage> cut, string name) => ChatItems(cut).Single(i => i.TextContent.Trim() == name);

    /// <summary>
    /// The role is "user" or "assistant" and picks the matching message class.
    /// </summary>
    private static string[] Texts(IRenderedComponent<ChatPage> cut, string role) =>
        cut.FindAll(".chat-message-" + role).Select(e => e.TextContent).ToArray();

    private static void Send(IRenderedComponent<ChatPage> cut, string message)
    {
        // The earlier count of assistant messages lets the wait tell the new answer apart from
        // answers already shown.
        var answers = cut.FindAll(".chat-message-assistant").Count;
        cut.Find("textarea.chat-input").Change(message);
        cut.Find("button.chat-send").Click();
        // A streamed answer can show up before it is complete, so a second wait also requires the
        // send button to be enabled again before the next step; each wait allows 30 seconds.
        cut.WaitForAssertion(() => Assert.Equal(answers + 1, cut.FindAll(".chat-message-assistant").Count), TimeSpan.FromSeconds(30));
        cut.WaitForAssertion(() => Assert.False(cut.Find("button.chat-send").HasAttribute("disabled")), TimeSpan.FromSeconds(30));
    }

    /// <summary>
    /// Clicks the first button anywhere in the markup, modals included, whose trimmed text matches
    /// exactly; it throws if none does.
    /// </summary>
    private static void Button(IRenderedComponent<ChatPage> cut, string text) =>
        cut.FindAll("button").First(b => b.TextContent.Trim() == text).Click();

    /// <summary>The chat's name box (opened by double click or the edit button) shows the current name; types the new one key by key and presses Enter.</summary>
    private static void TypeNameAndEnter(IRenderedComponent<ChatPage> cut, string currentName, string newName)
    {
        // The name box must first show the current name, which proves it opened for the right
        // chat.
        Assert.Equal(currentName, cut.WaitForElement(".ai-management-chat-history .list-group-item input").GetAttribute("value"));
        // Each prefix is sent as its own input event, as typing would be: "Holidays" gives eight
        // events, from "H" to "Holidays".
        for (var length = 1; length <= newName.Length; length++)
        {
            cut.Find(".ai-management-chat-history .list-group-item input").Input(newName[..length]);
        }

        cut.Find(".ai-management-chat-history .list-group-item input").KeyDown(new KeyboardEventArgs { Key = "Enter" });
        // Expects exactly one chat in the list, so it suits only tests that have a single chat.
        cut.WaitForAssertion(() => Assert.Equal([newName], ChatNames(cut)));
    }

    /// <summary>
    /// Throws if the page has not yet written the chat list.
    /// </summary>
    private List<ChatListItem> StoredChats() => JsonSerializer.Deserialize<List<ChatListItem>>(_localStorage[ListKey])!;

    private static void Tab(IRenderedComponent<ChatPage> cut, string text)
    {
        cut.FindAll(".modal .nav-link").Single(l => l.TextContent.Trim() == text).Click();
        // Waits until the clicked tab is marked active, so the following steps act on that tab.
        cut.WaitForAssertion(() => Assert.Equal(text, cut.Find(".modal .nav-link.active").TextContent.Trim()));
    }

    private static IElement Field(IRenderedComponent<ChatPage> cut, string label) =>
        cut.FindAll(".modal .mb-3").Last(f => f.QuerySelector("label")?.TextContent.Trim().TrimEnd('*', ' ') == label).QuerySelector("input,select,textarea")!;

    [Fact]
    public async Task Opening_names_the_workspace_in_title_and_breadcrumb_and_back_goes_to_the_workspaces()
    {
        await Service<IWorkspaceAppService>().CreateAsync(new WorkspaceCreateInput { Name = "playground", Provider = "OpenAI", ModelName = "m" });
        var cut = RenderPage();

        Assert.Equal("Chat playground - playground", cut.Find(".page-header h1").TextContent);
        Assert.Equal(["AI Management", "Workspaces", "Chat playground - playground"], cut.FindAll(".breadcrumb-item").Select(i => i.TextContent));
        // The breadcrumb's only link leads back to the workspaces list.
        Assert.Equal("/ai-management/workspaces", cut.Find(".breadcrumb-item a").GetAttribute("href"));
        Assert.Equal("AI chat - playground", cut.Find(".chat-client-chat .card-title").TextContent);
        Button(cut, "Back to workspaces");
        Assert.EndsWith("/ai-management/workspaces", Service<NavigationManager>().Uri);
    }

    [Fact]
    public void An_unknown_workspace_shows_the_error_and_no_chat()
    {
        // The page is rendered inside MainLayout so that the message modal which reports the error
        // is part of the markup.
        var cut = Render<MainLayout>(p => p.Add(l => l.Body, body =>
        {
            body.OpenComponent<ChatPage>(0);
            body.AddComponentParameter(1, nameof(ChatPage.WorkspaceName), "nowhere");
            body.CloseComponent();
        }));

        cut.WaitForAssertion(() => Assert.Equal("There is no workspace named nowhere.", cut.Find(".ui-message .modal-body").TextContent));
        Assert.Empty(cut.FindAll(".chat-client-chat"));
        // The Settings and MCP servers buttons are absent too, since no workspace was loaded.
        Assert.DoesNotContain(cut.FindAll("button"), b => b.TextContent.Trim() is "Settings" or "MCP servers");
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public async Task A_first_visit_starts_a_chat_whose_answer_comes_streamed_or_whole_and_which_is_named_after_the_first_message(bool stream)
    {
        var (openAi, _) = await CreateWorkspaceAsync();
        // The deconstructed process is disposed when the test ends.
        using var _openAi = openAi;
        var cut = RenderPage();
        Assert.Equal(["New chat"], ChatNames(cut));
        Assert.Contains("active", ChatItems(cut)[0].ClassList);
        // The theory runs once with streaming on and once with it off.
        cut.Find(".chat-stream-toggle input").Change(stream);

        var shownAnswers = new List<string>();
        // Every render appends all assistant texts shown at that moment, so partial answers shown
        // during streaming are kept.
        cut.OnMarkupUpdated += (_, _) => shownAnswers.AddRange(Texts(cut, "assistant"));
        Send(cut, "Hello there, this is a rather long first message");

        Assert.Equal(["Hello there, this is a rather long first message"], Texts(cut, "user"));
        Assert.Equal(["You said: Hello there, this is a rather long first message\nContext: Be brief."], Texts(cut, "assistant"));
        // Only streaming shows an answer that has begun but has not yet reached the closing "Be
        // brief.".
        Assert.Equal(stream, shownAnswers.Any(a => a.StartsWith("You said: Hello") && !a.EndsWith("Be brief.")));
        // The chat name keeps the first 27 characters of the message and adds "...", 30 characters
        // in all.
        Assert.Equal(["Hello there, this is a rath..."], ChatNames(cut));
        Assert.Equal("Hello there, this is a rath...", Assert.Single(StoredChats()).Name);
    }

    [Fact]
    public async Task New_chat_starts_another_and_selecting_a_chat_shows_its_messages_also_after_a_reload_where_a_first_message_starts_a_listed_chat()
    {
        var (openAi, _) = await CreateWorkspaceAsync();
        using var _openAi = openAi;
        var cut = RenderPage();
        Send(cut, "First question");
        Button(cut, "New chat");
        // Waits until the message area is empty, which shows that the new chat is open.
        cut.WaitForAssertion(() => Assert.Empty(cut.FindAll(".chat-message")));
        // The new chat is listed first, above the chat that was named after its first message.
        Assert.Equal(["New chat", "First question"], ChatNames(cut));
        Send(cut, "Second question");
        Assert.Equal(["Second question", "First question"], ChatNames(cut));

        ChatItem(cut, "First question").Click();
        cut.WaitForAssertion(() => Assert.Contains("active", ChatItem(cut, "First question").ClassList));
        cut.WaitForAssertion(() => Assert.Equal(["First question"], Texts(cut, "user")));

        // A second render shares the same local-storage dictionary, so it behaves as a reload of
        // the page.
        var reloaded = RenderPage();
        // After the reload only the two stored chats are listed; the new one is added on top once
        // its first message is sent.
        reloaded.WaitForAssertion(() => Assert.Equal(["Second question", "First question"], ChatNames(reloaded)));
        Send(reloaded, "Third question");
        reloaded.WaitForAssertion(() => Assert.Equal(["Third question", "Second question", "First question"], ChatNames(reloaded)));
        Assert.Contains("active", ChatItem(reloaded, "Third question").ClassList);
        // All three chats are written to the stored list.
        Assert.Equal(3, StoredChats().Count);
        ChatItem(reloaded, "Second question").Click();
        reloaded.WaitForAssertion(() => Assert.Contains("active", ChatItem(reloaded, "Second question").ClassList));
        reloaded.WaitForAssertion(() => Assert.Equal(["Second question"], Texts(reloaded, "user")));
        // Selecting the chat also restores its stored answer, not only the user's message.
        Assert.Equal(["You said: Second question\nContext: Be brief."], Texts(reloaded, "assistant"));
    }

    [Fact]
    public async Task A_chat_is_renamed_by_double_click_or_the_edit_button_and_enter_saves()
    {
        var (openAi, _) = await CreateWorkspaceAsync();
        using var _openAi = openAi;
        var cut = RenderPage();
        Send(cut, "First question");

        // First way to rename: double clicking the name.
        cut.Find(".ai-management-chat-history span[title='Double-click to rename']").DoubleClick();
        TypeNameAndEnter(cut, "First question", "Trip planning");
        Assert.Equal("Trip planning", Assert.Single(StoredChats()).Name);

        // Second way: the Rename button, where the box must show the name saved by the first
        // rename.
        cut.Find(".ai-management-chat-history button[title='Rename']").Click();
        TypeNameAndEnter(cut, "Trip planning", "Holidays");
        Assert.Equal("Holidays", Assert.Single(StoredChats()).Name);
    }

    [Fact]
    public async Task Deleting_a_chat_after_the_confirmation_removes_it_and_its_stored_messages()
    {
        var (openAi, _) = await CreateWorkspaceAsync();
        using var _openAi = openAi;
        var cut = RenderPage();
        Send(cut, "Keep me");
        Button(cut, "New chat");
        cut.WaitForAssertion(() => Assert.Empty(cut.FindAll(".chat-message")));
        Send(cut, "Delete me");
        var deleted = StoredChats().Single(c => c.Name == "Delete me");
        // The messages of each chat are stored under their own key, built from the workspace, the
        // user and the chat id.
        var historyKey = $"ai-chat-history-playground-{UserId}-{deleted.Id}";
        Assert.True(_localStorage.ContainsKey(historyKey));

        ChatItem(cut, "Delete me").QuerySelector("button[title='Delete']")!.Click();
        // Nothing is removed before the confirmation.
        Assert.Equal(["Delete me", "Keep me"], ChatNames(cut));
        Confirm();

        // With the deleted chat gone, the remaining chat is shown with its messages.
        cut.WaitForAssertion(() => Assert.Equal(["Keep me"], Texts(cut, "user")));
        Assert.Equal(["Keep me"], ChatNames(cut));
        Assert.Equal(["Keep me"], StoredChats().Select(c => c.Name));
        // The stored message history is removed along with the list entry.
        Assert.False(_localStorage.ContainsKey(historyKey));
    }

    [Fact]
    public async Task Settings_save_the_workspace_and_the_next_answer_uses_them()
    {
        var (openAi, workspace) = await CreateWorkspaceAsync();
        using var _openAi = openAi;
        var cut = RenderPage();
        Send(cut, "Hello");

        Button(cut, "Settings");
        // The settings modal opens with four tabs, and the Name field is read from the first one.
        cut.WaitForAssertion(() => Assert.Equal(["Basics", "AI provider", "Embedder", "Vector store"], cut.FindAll(".modal .nav-link").Select(l => l.TextContent.Trim())));
        Assert.Equal("playground", Field(cut, "Name").GetAttribute("value"));
        Tab(cut, "AI provider");
        Assert.Equal("OpenAI", Field(cut, "Provider").GetAttribute("value"));
        Field(cut, "System prompt").Change("Answer in French.");
        Tab(cut, "Embedder");
        Field(cut, "Embedder model name").Change("stand-in-embedder");
        // The Save button is looked up in the modal footer only, so it cannot match another button
        // on the page.
        cut.FindAll(".modal-footer button").Single(b => b.TextContent.Trim() == "Save").Click();

        cut.WaitForAssertion(() => Assert.Empty(cut.FindAll(".modal")));
        // The settings are read back through the service, not from the page, to show they were
        // persisted.
        var saved = await Service<IWorkspaceAppService>().GetAsync(workspace.Id);
        Assert.Equal(("Answer in French.", "stand-in-embedder"), (saved.SystemPrompt, saved.EmbedderModelName));
        Send(cut, "Bonjour");
        // The last answer carries the new system prompt as its context.
        Assert.Equal("You said: Bonjour\nContext: Answer in French.", Texts(cut, "assistant")[^1]);
    }

    [Fact]
    public async Task The_mcp_servers_modal_lists_adds_and_disconnects_the_workspaces_servers()
    {
        var workspace = await Service<IWorkspaceAppService>().CreateAsync(new WorkspaceCreateInput { Name = "playground", Provider = "OpenAI", ModelName = "m" });
        var mcpServers = Service<IMcpServerAppService>();
        // An inactive server is created as well, to show that only the active one is offered for
        // adding.
        await mcpServers.CreateAsync(new McpServerCreateInput { Name = "calculator", IsActive = true, Command = "dotnet" });
        await mcpServers.CreateAsync(new McpServerCreateInput { Name = "inactive", IsActive = false, Command = "dotnet" });
        var cut = RenderPage();

        Button(cut, "MCP servers");
        cut.WaitForAssertion(() => Assert.Contains("No MCP servers connected", cut.Find(".modal").TextContent));
        Assert.Contains("MCP server connections - playground", cut.Find(".modal .modal-title").TextContent);
        cut.FindAll(".modal button").Single(b => b.TextContent.Trim() == "Add MCP server").Click();
        // The list of servers to add holds only "calculator".
        cut.WaitForAssertion(() => Assert.Single(cut.FindAll(".modal .list-group-item")));
        Assert.Contains("calculator", cut.Find(".modal .list-group-item").TextContent);
        cut.Find(".modal .list-group-item").Click();
        // Clicking the list item selects its radio button, which enables the connection to be
        // made.
        cut.WaitForAssertion(() => Assert.True(cut.Find(".modal .list-group-item input[type=radio]").HasAttribute("checked")));
        cut.FindAll(".modal-footer button").Single(b => b.TextContent.Trim() == "Connect").Click();

        // After connecting, one modal remains, and its card names the connected server.
        cut.WaitForAssertion(() => Assert.Single(cut.FindAll(".modal")));
        Assert.Contains("calculator", cut.Find(".modal .card").TextContent);
        Assert.Equal("calculator", Assert.Single(await Service<IWorkspaceAppService>().GetMcpServerConnectionsAsync(workspace.Id)).McpServer.Name);
        // The button text is matched without trimming.
        cut.FindAll(".modal .card button").Single(b => b.TextContent == "Disconnect").Click();
        Confirm();
        cut.WaitForAssertion(() => Assert.Contains("No MCP servers connected", cut.Find(".modal").TextContent));
        Assert.Empty(await Service<IWorkspaceAppService>().GetMcpServerConnectionsAsync(workspace.Id));
    }

    [Fact]
    public async Task Manage_data_sources_goes_to_the_workspaces_data_sources()
    {
        var workspace = await Service<IWorkspaceAppService>().CreateAsync(new WorkspaceCreateInput { Name = "playground", Provider = "OpenAI", ModelName = "m" });
        var cut = RenderPage();

        Button(cut, "Manage data sources");

        // The target path carries the workspace id, not its name.
        Assert.EndsWith($"/ai-management/workspaces/{workspace.Id}/data-sources", Service<NavigationManager>().Uri);
    }

    /// <summary>Answers localStorage.getItem from the dictionary.</summary>
    private sealed class LocalStorageGetItem(Dictionary<string, string> store)
        : JSRuntimeInvocationHandler<string?>(invocation => invocation.Identifier == "localStorage.getItem", isCatchAllHandler: false)
    {
        /// <summary>
        /// The base call is kept and its task discarded, and the value comes straight from the
        /// dictionary; a missing key gives null, as the browser does.
        /// </summary>
        protected override Task<string?> HandleAsync(JSRuntimeInvocation invocation)
        {
            _ = base.HandleAsync(invocation);
            return Task.FromResult(store.GetValueOrDefault((string)invocation.Arguments[0]!));
        }
    }

    /// <summary>Writes localStorage.setItem and removeItem into the dictionary.</summary>
    private sealed class LocalStorageWrite(Dictionary<string, string> store)
        : JSRuntimeInvocationHandler(invocation => invocation.Identifier is "localStorage.setItem" or "localStorage.removeItem", isCatchAllHandler: false)
    {
        /// <summary>
        /// Follows the same pattern as the getItem handler, and the first argument is always the
        /// key.
        /// </summary>
        protected override Task<IJSVoidResult> HandleAsync(JSRuntimeInvocation invocation)
        {
            _ = base.HandleAsync(invocation);
            var key = (string)invocation.Arguments[0]!;
            if (invocation.Identifier == "localStorage.setItem")
            {
                // setItem overwrites any value already stored under the key.
                store[key] = (string)invocation.Arguments[1]!;
            }
            else
            {
                // Removing a key that is not stored does nothing.
                store.Remove(key);
            }

            // A void call needs no value, so a default result completes it at once.
            return Task.FromResult<IJSVoidResult>(default!);
        }
    }
}
