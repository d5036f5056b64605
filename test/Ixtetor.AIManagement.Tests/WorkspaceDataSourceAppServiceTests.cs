/*
 * Tests the workspace data source service against a local PostgreSQL vector table and an
 * OpenAiStandIn embedder started for each test. Creating a data source stores the file and indexes
 * it. WorkspaceVectorStore searches the chunks, and the service lists, downloads, re-indexes and
 * deletes the data sources. When indexing fails, the record stays listed with LastError and
 * LastErrorTime until ReIndexAsync succeeds after the workspace is corrected. Row counts are read
 * straight from WorkspaceVectorStore.TableName by data_source_id, and the tests that write rows
 * delete their data sources at the end.
 */
using System.Text;
using Ixtetor.AIManagement.WorkspaceDataSources;
using Ixtetor.AIManagement.Workspaces;
using Ixtetor.Vcp.Content;
using Microsoft.Extensions.DependencyInjection;
using Npgsql;
using UglyToad.PdfPig.Content;
using UglyToad.PdfPig.Core;
using UglyToad.PdfPig.Fonts.Standard14Fonts;
using UglyToad.PdfPig.Writer;

namespace Ixtetor.AIManagement.Tests;

// Needs the local PostgreSQL of .ci/postgres.
public class WorkspaceDataSourceAppServiceTests
{
    /// <summary>
    /// Public so the page tests can use it as the reachable vector store. ClosedPort keeps the same
    /// settings but points at port 1, where nothing listens, so connecting is refused.
    /// </summary>
    public const string ConnectionString = "Host=127.0.0.1;Port=5432;Database=aimanagement;Username=postgres;Password=postgres";
    private const string ClosedPort = "Host=127.0.0.1;Port=1;Database=aimanagement;Username=postgres;Password=postgres";

    /// <summary>
    /// Each paragraph is over 600 characters, and the tests expect each one to become exactly one
    /// chunk.
    /// </summary>
    private static readonly string Cats = Paragraph("Cats sleep most of the day in a warm spot by the window.");
    private static readonly string Ferry = Paragraph("The harbour ferry leaves pier seven at noon on weekdays.");
    private static readonly string Garden = Paragraph("Water the tomato plants in the garden every evening.");

    [Fact]
    public async Task Uploaded_files_are_indexed_and_their_closest_chunks_are_found()
    {
        using var embedder = new StandInProcess("OpenAiStandIn", "--urls", "{url}");
        await using var provider = BuildProvider();
        var workspace = await CreateWorkspaceAsync(provider, embedder.Url + "/v1");
        var appService = provider.GetRequiredService<IWorkspaceDataSourceAppService>();
        var vectorStore = provider.GetRequiredService<WorkspaceVectorStore>();

        // notes.md holds two paragraphs and manual.pdf holds one, so this workspace ends up with
        // three chunks.
        var notes = await appService.CreateAsync(workspace.Id, Upload("notes.md", Cats + "\n\n" + Ferry, "Team notes"));
        var manual = await appService.CreateAsync(workspace.Id, Upload("manual.pdf", Pdf("Replace the printer toner cartridge when the orange light blinks.")));

        Assert.True(notes.IsProcessed, notes.LastError);
        Assert.True(manual.IsProcessed, manual.LastError);
        // Asking about the ferry with a limit of 1 must return exactly the Ferry paragraph, as a
        // whole chunk.
        Assert.Equal([Ferry], await vectorStore.SearchAsync(workspace, "Which pier does the harbour ferry use?", 1));
        Assert.Contains("toner", (await vectorStore.SearchAsync(workspace, "printer toner cartridge", 1)).Single());
        // Five are requested but only three chunks exist, so the count is 3.
        Assert.Equal(3, (await vectorStore.SearchAsync(workspace, "cats", 5)).Count);
        // A workspace DTO with no embedder settings gives an empty result instead of an exception.
        Assert.Empty(await vectorStore.SearchAsync(new WorkspaceDetailDto { Id = workspace.Id, Name = "no embedder" }, "cats"));

        var all = await appService.GetListByWorkspaceIdAsync(workspace.Id, new WorkspaceDataSourceGetListInput());
        // The upper-case filter still matches notes.md, so matching ignores case.
        var filtered = await appService.GetListByWorkspaceIdAsync(workspace.Id, new WorkspaceDataSourceGetListInput { Filter = "NOTES" });
        // Sorted by file name with one skipped, notes.md is left on the page, while TotalCount
        // still counts both files.
        var byName = await appService.GetListByWorkspaceIdAsync(workspace.Id, new WorkspaceDataSourceGetListInput { Sorting = "FileName", SkipCount = 1 });
        Assert.Equal(["manual.pdf", "notes.md"], all.Items.Select(d => d.FileName));
        Assert.Equal("Team notes", Assert.Single(filtered.Items).Description);
        Assert.Equal(2, byName.TotalCount);
        Assert.Equal("notes.md", Assert.Single(byName.Items).FileName);

        // The download returns the stored bytes unchanged, under the uploaded name and content
        // type.
        using var download = await appService.DownloadAsync(notes.Id);
        using var reader = new StreamReader(download.GetStream());
        Assert.Equal(("notes.md", "text/markdown"), (download.FileName, download.ContentType));
        Assert.Equal(Cats + "\n\n" + Ferry, await reader.ReadToEndAsync());
        // Deleting both data sources also removes their rows from the shared vector table.
        await appService.DeleteAsync(notes.Id);
        await appService.DeleteAsync(manual.Id);
    }

    /// <summary>
    /// The five cases are: the vector store refuses connections; the embedder URL is unreachable;
    /// there is no embedder provider; there is no vector store provider; and the provider Qdrant is
    /// unknown. The last column is a fragment that LastError must contain.
    /// </summary>
    [Theory]
    [InlineData("PostgreSQL", ClosedPort, "OpenAI", "", "127.0.0.1:1")]
    [InlineData("PostgreSQL", ConnectionString, "OpenAI", "http://127.0.0.1:1/v1", "Connection refused")]
    [InlineData("PostgreSQL", ConnectionString, "", "", "has no embedder")]
    [InlineData("", "", "OpenAI", "", "has no vector store")]
    [InlineData("Qdrant", ConnectionString, "OpenAI", "", "Unknown vector store provider")]
    public async Task A_file_that_cannot_be_indexed_stays_listed_with_its_error_until_a_reindex_succeeds(
        string vectorStoreProvider, string vectorStoreSettings, string embedderProvider, string embedderUrl, string error)
    {
        using var embedder = new StandInProcess("OpenAiStandIn", "--urls", "{url}");
        await using var provider = BuildProvider();
        // An empty embedderUrl means the OpenAiStandIn server's URL is used; otherwise the case's
        // own URL is used.
        var workspace = await CreateWorkspaceAsync(provider, embedderUrl == "" ? embedder.Url + "/v1" : embedderUrl, vectorStoreProvider, vectorStoreSettings, embedderProvider);
        var appService = provider.GetRequiredService<IWorkspaceDataSourceAppService>();
        var before = DateTime.UtcNow;

        // Failed indexing does not make CreateAsync throw; the record is kept and listed with its
        // error.
        var created = await appService.CreateAsync(workspace.Id, Upload("notes.txt", Ferry));
        var failed = Assert.Single((await appService.GetListByWorkspaceIdAsync(workspace.Id, new WorkspaceDataSourceGetListInput())).Items);
        // The update sets the OpenAI embedder at the running server and the PostgreSQL store at
        // the reachable database, so every case can index afterwards.
        await UpdateWorkspaceAsync(provider, workspace, embedder.Url + "/v1", ConnectionString);
        await appService.ReIndexAsync(created.Id);
        var indexed = Assert.Single((await appService.GetListByWorkspaceIdAsync(workspace.Id, new WorkspaceDataSourceGetListInput())).Items);

        Assert.Equal(created.Id, failed.Id);
        Assert.False(failed.IsProcessed);
        Assert.Contains(error, failed.LastError);
        // The error time is recorded in UTC and must fall between the start of the test and now.
        Assert.InRange(failed.LastErrorTime!.Value, before, DateTime.UtcNow);
        Assert.True(indexed.IsProcessed, indexed.LastError);
        // A successful re-index clears both the error text and its time.
        Assert.Null(indexed.LastError);
        Assert.Null(indexed.LastErrorTime);
        // Ferry is a single chunk, so the successful re-index writes exactly one row.
        Assert.Equal(1, await CountRowsAsync(created.Id));
        await appService.DeleteAsync(created.Id);
    }

    [Fact]
    public async Task Reindexing_and_deleting_keep_the_vector_store_rows_in_step()
    {
        using var embedder = new StandInProcess("OpenAiStandIn", "--urls", "{url}");
        await using var provider = BuildProvider();
        var workspace = await CreateWorkspaceAsync(provider, embedder.Url + "/v1");
        var appService = provider.GetRequiredService<IWorkspaceDataSourceAppService>();
        // The paragraphs are separated by a CRLF blank line and by a line holding only a space,
        // and both separators must split chunks, giving three rows.
        var threeChunks = await appService.CreateAsync(workspace.Id, Upload("three.txt", $"{Cats}\r\n\r\n{Ferry}\n \n{Garden}"));
        // The heading and its short sentence are expected to make a single chunk.
        var oneChunk = await appService.CreateAsync(workspace.Id, Upload("one.md", "# Garden\n\nWater the tomatoes."));

        var afterCreate = (await CountRowsAsync(threeChunks.Id), await CountRowsAsync(oneChunk.Id));
        // Re-indexing everything and then one.md again must replace the rows, not add to them, so
        // the counts stay (3, 1).
        await appService.ReIndexAllAsync(workspace.Id);
        await appService.ReIndexAsync(oneChunk.Id);
        var afterReIndex = (await CountRowsAsync(threeChunks.Id), await CountRowsAsync(oneChunk.Id));
        await appService.DeleteAsync(threeChunks.Id);
        var afterDelete = (await CountRowsAsync(threeChunks.Id), await CountRowsAsync(oneChunk.Id));
        var listed = await appService.GetListByWorkspaceIdAsync(workspace.Id, new WorkspaceDataSourceGetListInput());

        Assert.Equal((3, 1), afterCreate);
        Assert.Equal((3, 1), afterReIndex);
        Assert.Equal((0, 1), afterDelete);
        Assert.Equal(oneChunk.Id, Assert.Single(listed.Items).Id);

        // The vector store is unreachable: the file goes all the same.
        await UpdateWorkspaceAsync(provider, workspace, embedder.Url + "/v1", ClosedPort);
        // The record is removed even though its rows cannot be deleted from the unreachable store.
        await appService.DeleteAsync(oneChunk.Id);
        Assert.Empty((await appService.GetListByWorkspaceIdAsync(workspace.Id, new WorkspaceDataSourceGetListInput())).Items);
        // A deleted data source can no longer be downloaded; the service throws
        // KeyNotFoundException.
        await Assert.ThrowsAsync<KeyNotFoundException>(() => appService.DownloadAsync(oneChunk.Id));
        // The rows left behind by that delete are removed directly, so they do not show up in
        // later counts.
        await DeleteRowsAsync(oneChunk.Id);
    }

    /// <summary>
    /// With MaxFileSize set to 100 bytes, the cases are: a disallowed extension; 101 bytes, one
    /// over the limit; no file at all; an unknown workspace id; and exactly 100 bytes under an
    /// upper-case .TXT name, which must be accepted.
    /// </summary>
    [Theory]
    [InlineData("setup.exe", 10, true, "This file type is not allowed. Allowed types: .txt, .md, .pdf")]
    [InlineData("big.txt", 101, true, "The file is larger than the allowed size of 100 B.")]
    [InlineData(null, 0, true, "A file is required.")]
    [InlineData("notes.txt", 10, false, "There is no workspace with id")]
    [InlineData("EXACT.TXT", 100, true, null)]
    public async Task Uploads_are_checked_on_the_server(string? fileName, int size, bool workspaceExists, string? error)
    {
        var services = new ServiceCollection();
        HostContext.AddHostServices(services);
        // This overrides the host's configured limit for this container only.
        services.Configure<WorkspaceDataSourceOptions>(options => options.MaxFileSize = 100);
        await using var provider = services.BuildServiceProvider();
        // The workspace has no embedder or vector store, so storing an upload needs no outside
        // server.
        var workspace = await CreateWorkspaceAsync(provider, null, "", "", "");
        var appService = provider.GetRequiredService<IWorkspaceDataSourceAppService>();
        // A null file name gives an input without a File, which is the required-file case.
        var input = fileName == null ? new WorkspaceDataSourceCreateInput() : Upload(fileName, new string('a', size));
        // The store is read directly to confirm that a refused upload leaves neither a data source
        // nor its content behind.
        var store = provider.GetRequiredService<AIManagementStore>();

        var create = () => appService.CreateAsync(workspaceExists ? workspace.Id : Guid.NewGuid(), input);

        if (error == null)
        {
            Assert.Equal(100, (await create()).FileSize);
            Assert.Single(store.WorkspaceDataSourceContents);
            return;
        }

        // StartsWith is used because some messages continue after the checked prefix, such as the
        // id after "There is no workspace with id".
        Assert.StartsWith(error, (await Assert.ThrowsAnyAsync<Exception>(create)).Message);
        Assert.Empty(store.WorkspaceDataSources);
        Assert.Empty(store.WorkspaceDataSourceContents);
    }

    private static ServiceProvider BuildProvider()
    {
        var services = new ServiceCollection();
        HostContext.AddHostServices(services);
        return services.BuildServiceProvider();
    }

    /// <summary>
    /// A new Guid in the name keeps workspaces apart across tests and runs. The defaults point at
    /// the PostgreSQL store and the OpenAI embedder.
    /// </summary>
    private static Task<WorkspaceDetailDto> CreateWorkspaceAsync(IServiceProvider provider, string? embedderUrl,
        string vectorStoreProvider = "PostgreSQL", string vectorStoreSettings = ConnectionString, string embedderProvider = "OpenAI")
    {
        return provider.GetRequiredService<IWorkspaceAppService>().CreateAsync(new WorkspaceCreateInput
        {
            Name = "docs-" + Guid.NewGuid().ToString("N"), Provider = "OpenAI", ModelName = "stand-in-chat",
            EmbedderProvider = embedderProvider, EmbedderModelName = "stand-in-embedder", EmbedderApiKey = "key", EmbedderApiBaseUrl = embedderUrl,
            VectorStoreProvider = vectorStoreProvider, VectorStoreSettings = vectorStoreSettings
        });
    }

    /// <summary>
    /// Always sets the OpenAI embedder and the PostgreSQL store. This makes a workspace that was
    /// created with missing or unknown providers indexable once it is given a reachable URL and
    /// settings.
    /// </summary>
    private static Task<WorkspaceDetailDto> UpdateWorkspaceAsync(IServiceProvider provider, WorkspaceDetailDto workspace, string embedderUrl, string vectorStoreSettings)
    {
        return provider.GetRequiredService<IWorkspaceAppService>().UpdateAsync(workspace.Id, new WorkspaceUpdateInput
        {
            Name = workspace.Name, Provider = "OpenAI", ModelName = "stand-in-chat", EmbedderProvider = "OpenAI", EmbedderModelName = "stand-in-embedder",
            EmbedderApiBaseUrl = embedderUrl, VectorStoreProvider = "PostgreSQL", VectorStoreSettings = vectorStoreSettings
        });
    }

    private static WorkspaceDataSourceCreateInput Upload(string fileName, string text, string? description = null)
    {
        return Upload(fileName, Encoding.UTF8.GetBytes(text), description);
    }

    private static WorkspaceDataSourceCreateInput Upload(string fileName, byte[] content, string? description = null)
    {
        // The content type follows the lower-cased extension: ".MD" gives text/markdown, and
        // anything else, such as setup.exe, gives text/plain. Refusing setup.exe therefore cannot
        // rest on its content type.
        var contentType = Path.GetExtension(fileName).ToLowerInvariant() switch { ".md" => "text/markdown", ".pdf" => "application/pdf", _ => "text/plain" };
        return new WorkspaceDataSourceCreateInput
        {
            File = new RemoteStreamContent(new MemoryStream(content), fileName, contentType, content.Length),
            Description = description
        };
    }

    /// <summary>
    /// Repeats the sentence until it passes 600 characters. For the 56-character Cats sentence, 600
    /// / 56 + 1 = 11 copies joined by 10 spaces, which is 626 characters.
    /// </summary>
    private static string Paragraph(string sentence) => string.Join(" ", Enumerable.Repeat(sentence, 600 / sentence.Length + 1));

    /// <summary>
    /// Builds a one-page A4 PDF with the text in 12-point Helvetica, so the manual.pdf upload goes
    /// through PDF text extraction.
    /// </summary>
    private static byte[] Pdf(string text)
    {
        var builder = new PdfDocumentBuilder();
        var font = builder.AddStandard14Font(Standard14Font.Helvetica);
        builder.AddPage(PageSize.A4).AddText(text, 12, new PdfPoint(40, 700), font);
        return builder.Build();
    }

    /// <summary>
    /// Internal so the page tests can reuse it. The table name comes from a constant, while the id
    /// is passed as a parameter.
    /// </summary>
    internal static async Task<long> CountRowsAsync(Guid dataSourceId)
    {
        await using var connection = new NpgsqlConnection(ConnectionString);
        await connection.OpenAsync();
        await using var command = new NpgsqlCommand($"SELECT count(*) FROM {WorkspaceVectorStore.TableName} WHERE data_source_id = @id", connection);
        command.Parameters.AddWithValue("id", dataSourceId);
        return (long)(await command.ExecuteScalarAsync())!;
    }

    private static async Task DeleteRowsAsync(Guid dataSourceId)
    {
        await using var connection = new NpgsqlConnection(ConnectionString);
        await connection.OpenAsync();
        await using var command = new NpgsqlCommand($"DELETE FROM {WorkspaceVectorStore.TableName} WHERE data_source_id = @id", connection);
        command.Parameters.AddWithValue("id", dataSourceId);
        await command.ExecuteNonQueryAsync();
    }
}
