/*
 * Drives the MCP servers page with bUnit over the real host services. It covers paging with a name
 * filter, the create and edit modals with their tabs that depend on the transport and their
 * validation, the API key field, deletion after confirmation, and the connection test. Servers are
 * set up through IMcpServerAppService, and outcomes are read back through it as well as from the
 * markup. Row actions are reached by opening a row's dropdown and clicking the named item once it
 * is shown.
 */
using Bunit;
using McpServersPage = Ixtetor.AIManagement.Blazor.Pages.AIManagement.McpServers.McpServers;
using Ixtetor.AIManagement.McpServers;

namespace Ixtetor.AIManagement.Tests;

public class McpServersPageTests : PageTestBase
{
    /// <summary>
    /// Resolved again on each use from the base class's services.
    /// </summary>
    private IMcpServerAppService AppService => Service<IMcpServerAppService>();

    /// <summary>
    /// Creates an active stdio server, with "dotnet" as the default command.
    /// </summary>
    private Task<McpServerDetailDto> CreateServerAsync(string name, string command = "dotnet", string? arguments = null) =>
        AppService.CreateAsync(new McpServerCreateInput { Name = name, IsActive = true, Command = command, Arguments = arguments });

    /// <summary>
    /// Reads each row's name from its second cell.
    /// </summary>
    private static string[] RowNames(IRenderedComponent<McpServersPage> cut) =>
        cut.FindAll("tbody tr").Select(r => r.QuerySelectorAll("td")[1].TextContent).ToArray();

    private static void OpenRowAction(IRenderedComponent<McpServersPage> cut, string serverName, string action)
    {
        // Single throws if the name occurs in no row or in several, so names in one test must not
        // be parts of each other.
        cut.FindAll("tbody tr").Single(r => r.TextContent.Contains(serverName)).QuerySelector(".dropdown-toggle")!.Click();
        ClickWhenShown(cut, ".dropdown-item", action);
    }

    [Fact]
    public async Task List_is_paged_newest_first_and_the_filter_narrows_it_by_name()
    {
        // Twelve servers are created in order, server-01 to server-12, so server-12 is the newest.
        for (var i = 1; i <= 12; i++)
        {
            await CreateServerAsync($"server-{i:00}");
        }

        var cut = Render<McpServersPage>();

        // The first page shows ten rows, which leaves two for page 2.
        cut.WaitForAssertion(() => Assert.Equal(10, cut.FindAll("tbody tr").Count));
        Assert.Equal("server-12", RowNames(cut)[0]);
        cut.FindAll(".page-link").Single(l => l.TextContent == "2").Click();
        cut.WaitForAssertion(() => Assert.Equal(["server-02", "server-01"], RowNames(cut)));

        // "server-1" matches server-10, server-11 and server-12 but not server-01, whose name does
        // not contain it.
        cut.Find("input.get-list-input-filter").Change("server-1");
        cut.Find("button[type=submit]").Click();
        cut.WaitForAssertion(() => Assert.Equal(["server-12", "server-11", "server-10"], RowNames(cut)));
    }

    [Fact]
    public async Task New_server_follows_the_transport_requires_name_and_endpoint_on_any_tab_and_is_saved()
    {
        var cut = Render<McpServersPage>();
        // The toolbar's only button opens the new-server modal.
        cut.FindAll(".page-toolbar button").Single().Click();

        Assert.Equal("Basic information", cut.Find(".modal .nav-link.active").TextContent.Trim());
        // Before a transport is chosen, the stdio tab is shown.
        Assert.Equal(["Basic information", "Stdio configuration"], cut.FindAll(".modal .nav-link").Select(l => l.TextContent.Trim()));
        cut.Find(".modal select").Change(nameof(McpServerTransportType.StreamableHttp));
        Assert.Equal(["Basic information", "HTTP configuration", "Authentication"], cut.FindAll(".modal .nav-link").Select(l => l.TextContent.Trim()));

        // Saving from the second tab puts the empty-name error in the Basic information pane,
        // which is not the active one at that point.
        cut.FindAll(".modal .nav-link")[1].Click();
        ClickWhenShown(cut, ".modal-footer button", "Save");
        cut.WaitForAssertion(() => Assert.Contains("The Name field is required.", cut.Find(".modal .tab-pane:not(.active)").TextContent));
        cut.FindAll(".modal .nav-link")[0].Click();
        cut.Find(".modal .tab-pane.active input[type=text]").Change("weather");
        ClickWhenShown(cut, ".modal-footer button", "Save");
        // No server is stored while the endpoint is missing.
        cut.WaitForAssertion(() => Assert.Contains("Endpoint is required for the HTTP transports.", cut.Find(".modal").TextContent));
        Assert.Equal(0, (await AppService.GetListAsync(new McpServerGetListInput())).TotalCount);

        cut.FindAll(".modal .nav-link")[1].Click();
        cut.Find(".modal .tab-pane.active input[type=text]").Change("http://127.0.0.1:5090/");
        ClickWhenShown(cut, ".modal-footer button", "Save");

        cut.WaitForAssertion(() => Assert.Equal(["weather"], RowNames(cut)));
        Assert.Empty(cut.FindAll(".modal"));
        var saved = await AppService.GetAsync((await AppService.GetListAsync(new McpServerGetListInput())).Items[0].Id);
        Assert.Equal((McpServerTransportType.StreamableHttp, "http://127.0.0.1:5090/"), (saved.TransportType, saved.Endpoint));
    }

    [Fact]
    public async Task Edit_opens_filled_from_the_server_and_saves_the_change()
    {
        // Arguments are given so that the edit has a value to replace.
        var server = await CreateServerAsync("files", arguments: "files.dll");
        var cut = Render<McpServersPage>();
        cut.WaitForAssertion(() => Assert.Single(cut.FindAll("tbody tr")));

        OpenRowAction(cut, "files", "Edit");
        Assert.Equal("files", cut.Find(".modal input[type=text]").GetAttribute("value"));
        ClickWhenShown(cut, ".modal .nav-link", "Stdio configuration");
        Assert.Equal("dotnet", cut.Find(".modal .tab-pane.active input[type=text]").GetAttribute("value"));
        // The second text input on the stdio tab holds the arguments.
        cut.FindAll(".modal .tab-pane.active input[type=text]")[1].Change("other.dll");
        ClickWhenShown(cut, ".modal-footer button", "Save");

        cut.WaitForAssertion(() => Assert.Empty(cut.FindAll(".modal")));
        Assert.Equal("other.dll", (await AppService.GetAsync(server.Id)).Arguments);
    }

    [Fact]
    public async Task Api_key_shows_and_hides_and_copies_to_the_clipboard()
    {
        var server = await AppService.CreateAsync(new McpServerCreateInput
        {
            Name = "remote", TransportType = McpServerTransportType.Sse, Endpoint = "http://127.0.0.1:1/sse", AuthType = McpServerAuthType.Bearer, ApiKey = "secret"
        });
        var cut = Render<McpServersPage>();
        cut.WaitForAssertion(() => Assert.Single(cut.FindAll("tbody tr")));
        OpenRowAction(cut, "remote", "Edit");
        ClickWhenShown(cut, ".modal .nav-link", "Authentication");

        // The key starts hidden in a password input.
        Assert.Equal("password", cut.Find(".modal .input-group input").GetAttribute("type"));
        // The eye icon sits inside the button, so its parent element is clicked.
        cut.Find(".modal .input-group .fa-eye").ParentElement!.Click();
        Assert.Equal("text", cut.Find(".modal .input-group input").GetAttribute("type"));
        cut.Find(".modal .input-group .fa-copy").ParentElement!.Click();

        // The copy button writes the stored key through navigator.clipboard.writeText, and a
        // notification confirms it.
        Assert.Equal("secret", JSInterop.VerifyInvoke("navigator.clipboard.writeText").Arguments[0]);
        Notifications.WaitForAssertion(() => Assert.Contains("Copied to clipboard", Notifications.Markup));
    }

    [Fact]
    public async Task Delete_asks_for_a_confirmation_that_names_the_server()
    {
        await CreateServerAsync("obsolete");
        var cut = Render<McpServersPage>();
        cut.WaitForAssertion(() => Assert.Single(cut.FindAll("tbody tr")));

        OpenRowAction(cut, "obsolete", "Delete");
        // The confirmation quotes the server's name.
        Messages.WaitForAssertion(() => Assert.Contains("\"obsolete\"", Messages.Find(".modal-body").TextContent));
        Confirm();

        cut.WaitForAssertion(() => Assert.Empty(cut.FindAll("tbody tr")));
        Assert.Equal(0, (await AppService.GetListAsync(new McpServerGetListInput())).TotalCount);
    }

    [Fact]
    public async Task Test_connection_lists_the_stand_in_tools_with_their_schema_or_shows_the_failure()
    {
        // The path is quoted so it stays one argument; the "broken" server uses a command that
        // cannot be started.
        await CreateServerAsync("stand-in", arguments: $"\"{StandInPath("McpStandIn")}\"");
        await CreateServerAsync("broken", command: "no-such-command-here");
        var cut = Render<McpServersPage>();
        cut.WaitForAssertion(() => Assert.Equal(2, cut.FindAll("tbody tr").Count));

        OpenRowAction(cut, "stand-in", "Test connection");
        // Up to 30 seconds are allowed for the server process to start and answer.
        cut.WaitForAssertion(() => Assert.Contains("Connection successful", cut.Find(".modal").TextContent), TimeSpan.FromSeconds(30));
        Assert.Contains("McpStandIn", cut.Find(".modal").TextContent);
        Assert.Equal("2", cut.Find(".modal h5 .badge").TextContent);
        // The names are sorted, so the order in which the server lists its tools does not matter.
        Assert.Equal(["add", "count_words"], cut.FindAll(".modal .list-group-item .font-monospace").Select(e => e.TextContent).Order());
        cut.FindAll(".modal .list-group-item").Single(i => i.TextContent.Contains("count_words")).QuerySelector("button")!.Click();
        // Expanding count_words shows its input schema, which has a "text" property.
        cut.WaitForAssertion(() => Assert.Contains("\"text\": {", cut.Find(".modal pre").TextContent));
        cut.FindAll(".modal-footer button").Single(b => b.TextContent == "Close").Click();

        OpenRowAction(cut, "broken", "Test connection");
        cut.WaitForAssertion(() => Assert.Contains("Connection failed", cut.Find(".modal").TextContent), TimeSpan.FromSeconds(30));
        // The failure message names the command that could not be run.
        Assert.Contains("'no-such-command-here'", cut.Find(".modal p.text-muted").TextContent);
    }
}
