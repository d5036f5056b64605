/*
 * Renders a workspace's data sources page under bUnit with the host's services. Each test instance
 * starts its own OpenAiStandIn server, which serves both the chat and embedder URLs. Setup goes
 * through the application services; clicks then drive the page's title and navigation, the upload
 * modal and its refusals, the failed status, filtering, paging, refresh, download, re-index and
 * delete behind confirmation, and the settings modal. Results are checked in the rendered markup
 * and through the services or the vector table.
 */
using AngleSharp.Dom;
using Bunit;
using Ixtetor.AIManagement.WorkspaceDataSources;
using Ixtetor.AIManagement.Workspaces;
using Ixtetor.Vcp.Content;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using DataSourcesPage = Ixtetor.AIManagement.Blazor.Pages.AIManagement.WorkspaceDataSources.WorkspaceDataSources;

namespace Ixtetor.AIManagement.Tests;

public class WorkspaceDataSourcesPageTests : PageTestBase, IDisposable
{
    /// <summary>
    /// A field initializer, so the server starts as the test instance is built and is stopped in
    /// Dispose.
    /// </summary>
    private readonly StandInProcess _openAi = new("OpenAiStandIn", "--urls", "{url}");

    private IWorkspaceDataSourceAppService DataSources => Service<IWorkspaceDataSourceAppService>();

    /// <summary>
    /// Eight hex digits of a new Guid give each test's workspace a different name. The default
    /// settings use the reachable PostgreSQL database.
    /// </summary>
    private Task<WorkspaceDetailDto> CreateWorkspaceAsync(string vectorStoreSettings = WorkspaceDataSourceAppServiceTests.ConnectionString) =>
        Service<IWorkspaceAppService>().CreateAsync(new WorkspaceCreateInput
        {
            Name = "docs-" + Guid.NewGuid().ToString("N")[..8], Provider = "OpenAI", ModelName = "chat", ApiBaseUrl = _openAi.Url + "/v1",
            EmbedderProvider = "OpenAI", EmbedderModelName = "embedder", EmbedderApiBaseUrl = _openAi.Url + "/v1",
            VectorStoreProvider = "PostgreSQL", VectorStoreSettings = vectorStoreSettings
        });

    private Task<WorkspaceDataSourceDto> UploadAsync(WorkspaceDetailDto workspace, string fileName, string text = "Harbour cats sleep in the sun.") =>
        DataSources.CreateAsync(workspace.Id, new WorkspaceDataSourceCreateInput { File = new RemoteStreamContent(new MemoryStream(System.Text.Encoding.UTF8.GetBytes(text)), fileName, "text/plain") });

    /// <summary>
    /// The page loads its rows asynchronously, so this waits until the table shows the expected
    /// number of rows before any test acts on it.
    /// </summary>
    private IRenderedComponent<DataSourcesPage> RenderPage(WorkspaceDetailDto workspace, int rows)
    {
        var cut = Render<DataSourcesPage>(p => p.Add(c => c.WorkspaceId, workspace.Id));
        cut.WaitForAssertion(() => Assert.Equal(rows, cut.FindAll("tbody tr").Count));
        return cut;
    }

    /// <summary>
    /// Throws unless exactly one row mentions the file name, so the names used in a test must not
    /// contain one another.
    /// </summary>
    private static IElement Row(IRenderedComponent<DataSourcesPage> cut, string fileName) =>
        cut.FindAll("tbody tr").Single(r => r.TextContent.Contains(fileName));

    /// <summary>
    /// Dropdown entries are excluded so that a menu item with the same text cannot match a toolbar
    /// button.
    /// </summary>
    private static void Button(IRenderedComponent<DataSourcesPage> cut, string text) => ClickWhenShown(cut, "button:not(.dropdown-item)", text);

    /// <summary>
    /// The row's menu is opened first, then its item is clicked once it has rendered.
    /// </summary>
    private static void RowAction(IRenderedComponent<DataSourcesPage> cut, string fileName, string action)
    {
        Row(cut, fileName).QuerySelector(".dropdown-toggle")!.Click();
        ClickWhenShown(cut, ".dropdown-item", action);
    }

    /// <summary>
    /// The InputFile component appears only after the upload modal opens, so the upload waits for
    /// it.
    /// </summary>
    private static void UploadFile(IRenderedComponent<DataSourcesPage> cut, InputFileContent file)
    {
        Button(cut, "Upload file");
        cut.WaitForAssertion(() => cut.FindComponent<InputFile>());
        cut.FindComponent<InputFile>().UploadFiles(file);
    }

    [Fact]
    public async Task Title_and_breadcrumb_name_the_workspace_and_the_buttons_go_back_and_to_the_playground()
    {
        var workspace = await CreateWorkspaceAsync();
        var cut = RenderPage(workspace, 0);
        var navigation = Service<NavigationManager>();

        cut.WaitForAssertion(() => Assert.Contains(workspace.Name, cut.Find("h1").TextContent));
        Assert.Contains(workspace.Name, cut.Find(".breadcrumb").TextContent);
        Button(cut, "Playground");
        Assert.EndsWith($"/ai-management/workspaces/{workspace.Name}", navigation.Uri);
        Button(cut, "Back to workspaces");
        Assert.EndsWith("/ai-management/workspaces", navigation.Uri);
    }

    [Fact]
    public async Task Upload_lists_indexed_text_and_markdown_files_and_refuses_other_files()
    {
        var workspace = await CreateWorkspaceAsync();
        var cut = RenderPage(workspace, 0);

        foreach (var (name, text) in new[] { ("notes.txt", "Harbour cats sleep."), ("guide.md", "# Guide\nFeed the cats.") })
        {
            UploadFile(cut, InputFileContent.CreateFromText(text, name, contentType: "text/plain"));
            cut.Find(".modal textarea").Change("about cats");
            ClickWhenShown(cut, ".modal-footer button", "Upload");
            // The ten-second wait covers the upload, which includes embedding and writing to the
            // vector table.
            cut.WaitForAssertion(() => Assert.Contains(name, cut.Find("tbody").TextContent), TimeSpan.FromSeconds(10));
        }

        Assert.Equal(["Processed", "Processed"], cut.FindAll("tbody .badge").Select(b => b.TextContent));
        // "Harbour cats sleep." is 19 UTF-8 bytes, which the row shows as the file size.
        Assert.Contains("19", Row(cut, "notes.txt").TextContent);
        // big.txt is 10 * 1024 * 1024 + 1 = 10,485,761 bytes, one byte over the 10 MB limit. After
        // a refusal the modal stays open and is closed with Cancel.
        foreach (var (name, size, message) in new[] { ("tool.exe", 10, "This file type is not allowed"), ("big.txt", 10 * 1024 * 1024 + 1, "larger than the allowed size of 10 MB") })
        {
            UploadFile(cut, InputFileContent.CreateFromBinary(new byte[size], name));
            ClickWhenShown(cut, ".modal-footer button", "Upload");
            Notifications.WaitForAssertion(() => Assert.Contains(message, Notifications.Markup));
            ClickWhenShown(cut, ".modal-footer button", "Cancel");
        }

        // Submitting the modal without a file must raise the required-field notification.
        Button(cut, "Upload file");
        ClickWhenShown(cut, ".modal-footer button", "Upload");
        Notifications.WaitForAssertion(() => Assert.Contains("The File field is required.", Notifications.Markup));
        // Only the two accepted files exist on the server.
        Assert.Equal(2, (await DataSources.GetListByWorkspaceIdAsync(workspace.Id, new WorkspaceDataSourceGetListInput())).TotalCount);
    }

    [Fact]
    public async Task A_file_that_could_not_be_indexed_is_listed_as_failed_with_its_error_and_time()
    {
        // Nothing listens on port 1 and Timeout=2 caps the connect wait at two seconds, so the
        // upload's indexing fails quickly.
        var workspace = await CreateWorkspaceAsync("Host=127.0.0.1;Port=1;Database=x;Username=x;Password=x;Timeout=2");
        await UploadAsync(workspace, "notes.txt");

        var cut = RenderPage(workspace, 1);

        var badge = cut.Find("tbody .badge");
        Assert.Equal("Failed", badge.TextContent);
        // The badge's tooltip carries the recorded LastError text.
        Assert.Equal("Failed to connect to 127.0.0.1:1", badge.GetAttribute("title"));
        // The muted small text under the row is expected to hold the error time.
        Assert.NotEmpty(cut.Find("tbody small.text-muted").TextContent);
    }

    [Fact]
    public async Task Filter_pages_and_refresh()
    {
        var workspace = await CreateWorkspaceAsync();
        // Eleven files fill one page of ten plus a second page holding one file.
        for (var i = 1; i <= 11; i++)
        {
            await UploadAsync(workspace, $"file-{i:00}.txt");
        }

        var cut = RenderPage(workspace, 10);
        cut.FindAll(".page-link").Single(l => l.TextContent == "2").Click();
        cut.WaitForAssertion(() => Assert.Single(cut.FindAll("tbody tr")));

        // "file-1" matches file-10 and file-11 but not file-01, so two rows remain. After file-12
        // is uploaded and the page refreshed, there are three.
        cut.Find("input[type=text]").Change("file-1");
        cut.Find(".input-group button").Click();
        cut.WaitForAssertion(() => Assert.Equal(2, cut.FindAll("tbody tr").Count));
        await UploadAsync(workspace, "file-12.txt");
        Button(cut, "Refresh");
        cut.WaitForAssertion(() => Assert.Equal(3, cut.FindAll("tbody tr").Count));
    }

    [Fact]
    public async Task Download_hands_the_stored_bytes_to_the_browser_under_the_file_name()
    {
        var workspace = await CreateWorkspaceAsync();
        await UploadAsync(workspace, "notes.txt", "stored bytes");
        var cut = RenderPage(workspace, 1);

        RowAction(cut, "notes.txt", "Download");

        // The page sends the stored bytes base64-encoded, with the file name, to the
        // __vcpDownloadBase64 JavaScript function.
        var call = JSInterop.VerifyInvoke("__vcpDownloadBase64");
        Assert.Equal(("stored bytes", "notes.txt"), (System.Text.Encoding.UTF8.GetString(Convert.FromBase64String((string)call.Arguments[0]!)), call.Arguments[1]));
    }

    [Fact]
    public async Task Reindex_one_and_all_after_the_confirmation_and_the_status_follows()
    {
        // Both uploads fail against the closed port. The workspace is then pointed at the
        // reachable database so that only re-indexing can turn them to Processed.
        var workspace = await CreateWorkspaceAsync("Host=127.0.0.1;Port=1;Database=x;Username=x;Password=x;Timeout=2");
        await UploadAsync(workspace, "a.txt");
        await UploadAsync(workspace, "b.txt");
        // The stored workspace is mapped to an update input so that only VectorStoreSettings
        // changes.
        var update = Service<Ixtetor.Vcp.ObjectMapping.IObjectMapper<Blazor.AIManagementBlazorModule>>()
            .Map<WorkspaceDetailDto, WorkspaceUpdateInput>(await Service<IWorkspaceAppService>().GetAsync(workspace.Id));
        update.VectorStoreSettings = WorkspaceDataSourceAppServiceTests.ConnectionString;
        await Service<IWorkspaceAppService>().UpdateAsync(workspace.Id, update);
        var cut = RenderPage(workspace, 2);

        RowAction(cut, "a.txt", "Re-index");
        Confirm();
        cut.WaitForAssertion(() => Assert.Equal("Processed", Row(cut, "a.txt").QuerySelector(".badge")!.TextContent), TimeSpan.FromSeconds(10));
        // Re-indexing a.txt alone leaves b.txt Failed.
        Assert.Equal("Failed", Row(cut, "b.txt").QuerySelector(".badge")!.TextContent);
        // The ellipsis icon's parent is the page-level menu toggle that holds "Re-index all".
        cut.Find(".fa-ellipsis-v").ParentElement!.Click();
        ClickWhenShown(cut, ".dropdown-item", "Re-index all");
        Confirm();
        cut.WaitForAssertion(() => Assert.Equal("Processed", Row(cut, "b.txt").QuerySelector(".badge")!.TextContent), TimeSpan.FromSeconds(10));
    }

    [Fact]
    public async Task Delete_after_the_confirmation_removes_the_file_and_its_rows()
    {
        var workspace = await CreateWorkspaceAsync();
        var dataSource = await UploadAsync(workspace, "notes.txt");
        var cut = RenderPage(workspace, 1);

        RowAction(cut, "notes.txt", "Delete");
        Confirm();

        cut.WaitForAssertion(() => Assert.Empty(cut.FindAll("tbody tr")));
        // The delete must also remove the file's rows from the vector table.
        Assert.Equal(0, await WorkspaceDataSourceAppServiceTests.CountRowsAsync(dataSource.Id));
    }

    [Fact]
    public async Task Settings_modal_requires_the_model_name_on_any_tab_and_saves_the_workspace()
    {
        var workspace = await CreateWorkspaceAsync();
        var cut = RenderPage(workspace, 0);

        Button(cut, "Settings");
        // The settings modal has four tabs, in the order Basics, AI provider, Embedder, Vector
        // store.
        cut.WaitForAssertion(() => Assert.Equal(["Basics", "AI provider", "Embedder", "Vector store"], cut.FindAll(".modal .nav-link").Select(l => l.TextContent.Trim())));
        cut.FindAll(".modal .nav-link").Single(l => l.TextContent.Trim() == "AI provider").Click();
        Assert.Contains("OpenAI", cut.Find(".modal .tab-pane.active select").TextContent);
        // The second text input on the AI provider tab holds the model name, and here it is
        // cleared.
        cut.FindAll(".modal .tab-pane.active input[type=text]")[1].Change("");
        // Saving from Basics checks that the model name's error shows on the inactive AI provider
        // tab.
        cut.FindAll(".modal .nav-link").Single(l => l.TextContent.Trim() == "Basics").Click();
        cut.FindAll(".modal-footer button").Single(b => b.TextContent.Trim() == "Save").Click();
        cut.WaitForAssertion(() => Assert.Contains("The Model name field is required.", cut.Find(".modal .tab-pane:not(.active)").TextContent));
        // A failed validation saves nothing; the stored model name is still "chat".
        Assert.Equal("chat", (await Service<IWorkspaceAppService>().GetAsync(workspace.Id)).ModelName);

        cut.FindAll(".modal .nav-link").Single(l => l.TextContent.Trim() == "AI provider").Click();
        cut.FindAll(".modal .tab-pane.active input[type=text]")[1].Change("other-model");
        cut.FindAll(".modal-footer button").Single(b => b.TextContent.Trim() == "Save").Click();

        // A successful save closes the modal.
        cut.WaitForAssertion(() => Assert.Empty(cut.FindAll(".modal")));
        Assert.Equal("other-model", (await Service<IWorkspaceAppService>().GetAsync(workspace.Id)).ModelName);
    }

    /// <summary>
    /// Stops the test's server first, then calls BunitContext's own Dispose.
    /// </summary>
    void IDisposable.Dispose()
    {
        _openAi.Dispose();
        Dispose();
    }
}
