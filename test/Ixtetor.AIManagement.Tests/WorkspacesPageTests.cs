/*
 * Tests render the workspaces page with bUnit, seed data through the application services, then
 * drive the table, the row dropdown actions and the editor modal by CSS selectors and visible
 * texts. They check both the markup and the state read back through the same services. Every row
 * count includes a "Default" workspace that exists before any test creates one, so one created
 * workspace means two rows. The private helpers locate a row by its first cell, open its dropdown,
 * and find modal fields by label on the visible tab only. The second class passes four permission
 * names to its base class, and its tests expect the matching actions to be hidden or refused.
 */
using AngleSharp.Dom;
using Bunit;
using Ixtetor.AIManagement.McpServers;
using Ixtetor.AIManagement.Workspaces;
using Ixtetor.AIManagement.WorkspaceDataSources;
using Ixtetor.Vcp.Content;
using Microsoft.AspNetCore.Components;
using WorkspacesPage = Ixtetor.AIManagement.Blazor.Pages.AIManagement.Workspaces.Workspaces;

namespace Ixtetor.AIManagement.Tests;

/// <summary>
/// Each test starts from a page with only the Default workspace, seeds what it needs, and renders
/// afterwards so the first load already sees that data.
/// </summary>
public class WorkspacesPageTests : PageTestBase
{
    private IWorkspaceAppService AppService => Service<IWorkspaceAppService>();

    /// <summary>
    /// Fills provider, model, key, temperature and system prompt, so the Duplicate test can check
    /// that "model-a", "key-a" and "Be brief." are copied.
    /// </summary>
    private Task<WorkspaceDetailDto> CreateWorkspaceAsync(string name, bool isActive = true) => AppService.CreateAsync(new WorkspaceCreateInput
    {
        Name = name, IsActive = isActive, Provider = "OpenAI", ModelName = "model-a", ApiKey = "key-a", Temperature = 0.5f, SystemPrompt = "Be brief."
    });

    /// <summary>
    /// The list loads asynchronously, so the helper waits until exactly the given number of body
    /// rows is shown; rows counts Default too, e.g. 2 after creating one workspace.
    /// </summary>
    private IRenderedComponent<WorkspacesPage> RenderPage(int rows)
    {
        var cut = Render<WorkspacesPage>();
        cut.WaitForAssertion(() => Assert.Equal(rows, cut.FindAll("tbody tr").Count));
        return cut;
    }

    /// <summary>
    /// Matches the exact text of the first cell; Single throws when no row or more than one row has
    /// that name.
    /// </summary>
    private static IElement Row(IRenderedComponent<WorkspacesPage> cut, string name) =>
        cut.FindAll("tbody tr").Single(r => r.QuerySelector("td")!.TextContent == name);

    /// <summary>
    /// Opens the row's own dropdown first, because the menu items only appear once the toggle is
    /// clicked.
    /// </summary>
    private static void RowAction(IRenderedComponent<WorkspacesPage> cut, string name, string action)
    {
        Row(cut, name).QuerySelector(".dropdown-toggle")!.Click();
        ClickWhenShown(cut, ".dropdown-item", action);
    }

    private static IElement Modal(IRenderedComponent<WorkspacesPage> cut) => cut.Find(".modal");

    private static void Tab(IRenderedComponent<WorkspacesPage> cut, string text) => ClickWhenShown(cut, ".modal .nav-link", text);

    private static void Save(IRenderedComponent<WorkspacesPage> cut) => ClickWhenShown(cut, ".modal-footer button", "Save");

    /// <summary>
    /// Picks the last form group whose label matches, skipping groups inside inactive tab panes so
    /// a label repeated on another tab is not found; trailing '*' and spaces are stripped, so "Name
    /// *" matches "Name". The input selector can be a child element such as ".fa-eye" to reach an
    /// icon inside the group.
    /// </summary>
    private static IElement Field(IRenderedComponent<WorkspacesPage> cut, string label, string input = "input,select,textarea") =>
        cut.FindAll(".modal .mb-3").Last(f => f.Closest(".tab-pane:not(.active)") == null && f.QuerySelector("label")?.TextContent.Trim().TrimEnd('*', ' ') == label).QuerySelector(input)!;

    [Fact]
    public async Task List_shows_name_and_active_state_paged()
    {
        // Eleven workspaces plus Default make twelve rows: page one holds ten (Default and ws-01
        // to ws-09), page two holds ws-10 and ws-11.
        for (var i = 1; i <= 11; i++)
        {
            // Only ws-01 is created inactive, so it must show "Disabled" while ws-02 shows
            // "Enabled".
            await CreateWorkspaceAsync($"ws-{i:00}", isActive: i != 1);
        }

        var cut = RenderPage(10);

        Assert.Equal("Default", cut.Find("tbody td").TextContent);
        Assert.Equal(["ws-01", "Disabled"], Row(cut, "ws-01").QuerySelectorAll("td").Take(2).Select(c => c.TextContent.Trim()));
        Assert.Equal("Enabled", Row(cut, "ws-02").QuerySelectorAll("td")[1].TextContent.Trim());
        cut.FindAll(".page-link").Single(l => l.TextContent == "2").Click();
        cut.WaitForAssertion(() => Assert.Equal(["ws-10", "ws-11"], cut.FindAll("tbody tr").Select(r => r.QuerySelector("td")!.TextContent)));
    }

    [Fact]
    public async Task New_workspace_requires_name_provider_and_model_on_any_tab_and_is_saved()
    {
        var cut = RenderPage(1);
        cut.FindAll("button").First(b => b.TextContent.Trim() == "New workspace").Click();

        Assert.Equal(["Basics", "AI provider", "Embedder", "Vector store"], cut.FindAll(".modal .nav-link").Select(l => l.TextContent.Trim()));
        // Saving with every field empty must show the Name error on the Basics tab.
        Save(cut);
        cut.WaitForAssertion(() => Assert.Contains("The Name field is required.", Modal(cut).TextContent));
        Field(cut, "Name").Change("assistant");
        // Name alone is not enough: provider and model are still missing on another tab, so the
        // count stays 1 (only Default).
        Save(cut);
        Assert.Equal(1, (await AppService.GetListAsync(new WorkspaceGetListInput())).TotalCount);
        Tab(cut, "AI provider");
        Assert.Contains("The Provider field is required.", cut.Find(".modal .tab-pane.active").TextContent);
        // Two messages on the AI provider tab, one for Provider and one for Model name.
        Assert.Equal(2, cut.FindAll(".modal .tab-pane.active .invalid-feedback").Count);
        Assert.Contains("OpenAI", Field(cut, "Provider").TextContent);

        Field(cut, "Provider").Change("OpenAI");
        Field(cut, "Model name").Change("gpt-test");
        Field(cut, "API key", "input").Change("sk-1");
        // The key starts hidden as a password input; the eye button switches it to plain text.
        Assert.Equal("password", Field(cut, "API key", "input").GetAttribute("type"));
        Field(cut, "API key", ".fa-eye").ParentElement!.Click();
        Assert.Equal("text", Field(cut, "API key", "input").GetAttribute("type"));
        Field(cut, "API key", ".fa-copy").ParentElement!.Click();
        // The copy button must pass the current key to the browser clipboard through JS interop.
        Assert.Equal("sk-1", JSInterop.VerifyInvoke("navigator.clipboard.writeText").Arguments[0]);
        Tab(cut, "Embedder");
        Assert.Contains("OpenAI", Field(cut, "Embedder provider").TextContent);
        Tab(cut, "Vector store");
        Field(cut, "Vector store provider").Change("PostgreSQL");
        Save(cut);

        // Two rows: Default and the new "assistant".
        cut.WaitForAssertion(() => Assert.Equal(2, cut.FindAll("tbody tr").Count));
        var saved = await AppService.GetByNameAsync("assistant");
        Assert.Equal(("OpenAI", "gpt-test", "sk-1", "PostgreSQL"), (saved.Provider, saved.ModelName, saved.ApiKey, saved.VectorStoreProvider));
    }

    [Fact]
    public async Task Edit_saves_every_tab_and_locks_a_system_workspaces_provider_until_overridden()
    {
        await CreateWorkspaceAsync("notes");
        var cut = RenderPage(2);

        // Edits one field per tab before a single Save, to prove that values from every tab are
        // kept.
        RowAction(cut, "notes", "Edit");
        Assert.Equal("notes", Field(cut, "Name").GetAttribute("value"));
        Field(cut, "Description").Change("My notes");
        Tab(cut, "AI provider");
        Field(cut, "Model name").Change("model-b");
        Tab(cut, "Embedder");
        Field(cut, "Embedder model name").Change("embedder-b");
        Tab(cut, "Vector store");
        Field(cut, "Vector store settings").Change("Host=127.0.0.1");
        Save(cut);
        // The modal closing is the sign that the save succeeded.
        cut.WaitForAssertion(() => Assert.Empty(cut.FindAll(".modal")));
        var saved = await AppService.GetByNameAsync("notes");
        Assert.Equal(("My notes", "model-b", "embedder-b", "Host=127.0.0.1"), (saved.Description, saved.ModelName, saved.EmbedderModelName, saved.VectorStoreSettings));

        // The Default workspace opens with provider and model locked; turning on the only switch
        // in the active tab unlocks them.
        RowAction(cut, "Default", "Edit");
        Tab(cut, "AI provider");
        Assert.True(Field(cut, "Provider").HasAttribute("disabled"));
        Assert.True(Field(cut, "Model name").HasAttribute("disabled"));
        cut.FindAll(".modal .tab-pane.active .form-check-input").Single().Change(true);
        Assert.False(Field(cut, "Model name").HasAttribute("disabled"));
    }

    [Fact]
    public async Task Isolation_rules_are_edited_with_data_source_tags_and_kept_after_save()
    {
        var workspace = await CreateWorkspaceAsync("rules");
        foreach (var file in new[] { "a.txt", "b.txt" })
        {
            // Two data sources give the rule editor the tags a.txt and b.txt to choose from.
            await Service<IWorkspaceDataSourceAppService>().CreateAsync(workspace.Id, new WorkspaceDataSourceCreateInput { File = new RemoteStreamContent(new MemoryStream("text"u8.ToArray()), file, "text/plain") });
        }

        var cut = RenderPage(2);
        RowAction(cut, "rules", "Edit");
        Tab(cut, "Isolation rule set");
        Assert.Contains("No rules yet", Modal(cut).TextContent);
        // Two rules are added so that one can be deleted and only the other saved.
        cut.FindAll(".modal button").Single(b => b.TextContent.Trim() == "Add rule").Click();
        cut.FindAll(".modal button").Single(b => b.TextContent.Trim() == "Add rule").Click();
        cut.FindAll(".modal .badge").First(b => b.TextContent.Trim() == "a.txt").Click();
        cut.FindAll(".modal .badge").First(b => b.TextContent.Trim() == "b.txt").Click();
        // Removes the first listed tag, leaving b.txt as the only tag kept, as the assertion after
        // saving shows.
        cut.FindAll(".modal li button").First(b => b.TextContent.Trim() == "Remove").Click();
        // The fourth JSON editor is the one whose value is saved as the remaining rule's Purpose;
        // the value keeps its JSON quotes.
        cut.FindAll(".modal .json-field-editor")[3].Change("\"answer from the rules only\"");
        // Deletes the second rule card, so exactly one rule must be saved.
        cut.FindAll(".modal .card.border .text-end .btn-danger")[1].Click();
        Save(cut);
        cut.WaitForAssertion(() => Assert.Empty(cut.FindAll(".modal")));

        var rule = Assert.Single((await AppService.GetAsync(workspace.Id)).Rules);
        Assert.Equal(["b.txt"], rule.DataSourceName);
        Assert.Equal("\"answer from the rules only\"", rule.Purpose);
        // Reopens the editor to check that the saved tag and purpose are loaded back into the
        // form.
        RowAction(cut, "rules", "Edit");
        Tab(cut, "Isolation rule set");
        Assert.Contains("b.txt", cut.Find(".modal ul.mb-0").TextContent);
        Assert.Equal("\"answer from the rules only\"", cut.FindAll(".modal .json-field-editor")[3].GetAttribute("value"));
    }

    [Fact]
    public async Task Delete_asks_for_a_confirmation()
    {
        await CreateWorkspaceAsync("old");
        var cut = RenderPage(2);

        RowAction(cut, "old", "Delete");
        // The row disappears only after the confirmation is answered.
        Confirm();

        cut.WaitForAssertion(() => Assert.Single(cut.FindAll("tbody tr")));
        Assert.DoesNotContain("old", cut.Find("tbody").TextContent);
    }

    [Fact]
    public async Task Duplicate_proposes_a_copy_name_requires_one_and_copies_the_settings()
    {
        await CreateWorkspaceAsync("base");
        var cut = RenderPage(2);

        RowAction(cut, "base", "Duplicate");
        // The proposed name is the source name with "_Copy" appended.
        Assert.Equal("base_Copy", Field(cut, "Name").GetAttribute("value"));
        // Clearing the proposed name must block saving with the same required-field message as a
        // new workspace.
        Field(cut, "Name").Change("");
        Save(cut);
        cut.WaitForAssertion(() => Assert.Contains("The Name field is required.", Modal(cut).TextContent));
        Field(cut, "Name").Change("base_Copy");
        Save(cut);

        // Three rows: Default, base and the copy.
        cut.WaitForAssertion(() => Assert.Equal(3, cut.FindAll("tbody tr").Count));
        var copy = await AppService.GetByNameAsync("base_Copy");
        Assert.Equal(("model-a", "key-a", "Be brief."), (copy.ModelName, copy.ApiKey, copy.SystemPrompt));
    }

    [Fact]
    public async Task Permissions_granted_on_a_workspace_are_shown_again()
    {
        await CreateWorkspaceAsync("shared");
        var cut = RenderPage(2);

        RowAction(cut, "shared", "Manage permissions");
        cut.WaitForAssertion(() => Assert.Contains("shared", Modal(cut).TextContent));
        // Permission checkboxes are found by ids equal to the permission names.
        cut.Find("input[id='AIManagement.Workspaces.Playground']").Change(true);
        Save(cut);
        cut.WaitForAssertion(() => Assert.Empty(cut.FindAll(".modal")));

        RowAction(cut, "shared", "Manage permissions");
        cut.WaitForAssertion(() => Assert.True(cut.Find("input[id='AIManagement.Workspaces.Playground']").HasAttribute("checked")));
        // Only the granted permission comes back checked; Update was never granted and stays
        // unchecked.
        Assert.False(cut.Find("input[id='AIManagement.Workspaces.Update']").HasAttribute("checked"));
    }

    [Fact]
    public async Task Mcp_servers_of_a_workspace_are_connected_disabled_enabled_and_removed()
    {
        await CreateWorkspaceAsync("tools");
        var cut = RenderPage(2);
        RowAction(cut, "tools", "MCP servers");
        cut.WaitForAssertion(() => Assert.Contains("No MCP servers connected", Modal(cut).TextContent));
        cut.FindAll(".modal button").Single(b => b.TextContent.Trim() == "Add MCP server").Click();
        // The add dialog opens as a second modal over the first, so the last modal and its last
        // Cancel button belong to it.
        cut.WaitForAssertion(() => Assert.Contains("No MCP servers available", cut.FindAll(".modal").Last().TextContent));
        cut.FindAll(".modal-footer button").Last(b => b.TextContent == "Cancel").Click();

        var mcpServers = Service<IMcpServerAppService>();
        await mcpServers.CreateAsync(new McpServerCreateInput { Name = "calculator", IsActive = true, Command = "dotnet" });
        await mcpServers.CreateAsync(new McpServerCreateInput { Name = "inactive", IsActive = false, Command = "dotnet" });
        cut.FindAll(".modal button").Single(b => b.TextContent.Trim() == "Add MCP server").Click();
        // One active and one inactive server exist, but only one item is listed, so the inactive
        // one must not be offered.
        cut.WaitForAssertion(() => Assert.Single(cut.FindAll(".modal .list-group-item")));
        cut.Find(".modal .list-group-item").Click();
        cut.FindAll(".modal-footer button").Single(b => b.TextContent.Trim() == "Connect").Click();

        cut.WaitForAssertion(() => Assert.Contains("calculator", Modal(cut).TextContent));
        // The connected server starts enabled; each Disable or Enable switches the badge between
        // bg-danger and bg-success.
        Assert.Equal("Enabled", cut.Find(".modal .badge.bg-success").TextContent);
        cut.Find(".modal .dropdown-toggle").Click();
        cut.FindAll(".modal .dropdown-item").Single(i => i.TextContent.Trim() == "Disable").Click();
        cut.WaitForAssertion(() => Assert.Equal("Disabled", cut.Find(".modal .badge.bg-danger").TextContent));
        cut.Find(".modal .dropdown-toggle").Click();
        cut.FindAll(".modal .dropdown-item").Single(i => i.TextContent.Trim() == "Enable").Click();
        cut.WaitForAssertion(() => Assert.Equal("Enabled", cut.Find(".modal .badge.bg-success").TextContent));
        cut.Find(".modal .dropdown-toggle").Click();
        cut.FindAll(".modal .dropdown-item").Single(i => i.TextContent.Trim() == "Remove").Click();
        // Removing a server needs a confirmation before the list is empty again.
        Confirm();
        cut.WaitForAssertion(() => Assert.Contains("No MCP servers connected", Modal(cut).TextContent));
    }

    [Fact]
    public async Task Row_actions_go_to_the_playground_and_the_data_sources()
    {
        var workspace = await CreateWorkspaceAsync("docs");
        var cut = RenderPage(2);
        var navigation = Service<NavigationManager>();

        RowAction(cut, "docs", "Go to chat playground");
        // The playground address uses the workspace name, while the data sources address uses its
        // Id.
        Assert.EndsWith("/ai-management/workspaces/docs", navigation.Uri);
        RowAction(cut, "docs", "Manage data sources");
        Assert.EndsWith($"/ai-management/workspaces/{workspace.Id}/data-sources", navigation.Uri);
        // The Default workspace's menu must not offer Duplicate.
        Row(cut, "Default").QuerySelector(".dropdown-toggle")!.Click();
        Assert.DoesNotContain(cut.FindAll(".dropdown-item"), i => i.TextContent == "Duplicate");
    }
}

/// <summary>
/// The four permission names are passed to the base class; the tests below expect the actions tied
/// to them to be hidden or refused.
/// </summary>
public class WorkspacesPageWithoutPermissionsTests()
    : PageTestBase("AIManagement.Workspaces.Playground", "AIManagement.WorkspaceDataSources", "AIManagement.Workspaces.Delete", "AIManagement.Workspaces.Create")
{
    [Fact]
    public async Task Row_actions_are_hidden_without_their_permission()
    {
        // IsActive is left unset here; provider and model are the fields the editor test showed to
        // be required.
        await Service<IWorkspaceAppService>().CreateAsync(new WorkspaceCreateInput { Name = "docs", Provider = "OpenAI", ModelName = "m" });
        var cut = Render<WorkspacesPage>();
        cut.WaitForAssertion(() => Assert.Equal(2, cut.FindAll("tbody tr").Count));

        cut.FindAll("tbody tr").Single(r => r.TextContent.Contains("docs")).QuerySelector(".dropdown-toggle")!.Click();

        // Only these three items remain, in this order; Playground, data sources, Delete and
        // Duplicate are gone.
        Assert.Equal(["Edit", "MCP servers", "Manage permissions"], cut.FindAll(".dropdown-item").Select(i => i.TextContent));
    }

    [Fact]
    public async Task New_workspace_is_refused_without_the_create_permission()
    {
        var cut = Render<WorkspacesPage>();
        cut.WaitForAssertion(() => Assert.Single(cut.FindAll("tbody tr")));

        cut.FindAll("button").First(b => b.TextContent.Trim() == "New workspace").Click();

        // The refusal appears as a message that names the missing permission, not as an editor
        // modal.
        Messages.WaitForAssertion(() => Assert.Contains("AIManagement.Workspaces.Create", Messages.Find(".ui-message .modal-body").TextContent));
        Assert.Empty(cut.FindAll(".modal"));
        // The count stays 1, so nothing beyond the Default workspace was created.
        Assert.Equal(1, (await Service<IWorkspaceAppService>().GetListAsync(new WorkspaceGetListInput())).TotalCount);
    }
}
