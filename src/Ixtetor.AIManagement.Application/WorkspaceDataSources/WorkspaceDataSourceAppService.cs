/*
 * Stores files uploaded to a workspace and indexes their text into the workspace's vector store.
 * CreateAsync checks the extension and size, keeps the raw bytes and the record in
 * AIManagementStore, then calls IndexAsync. IndexAsync extracts text from PDF pages or as UTF-8,
 * splits it into chunks and writes them to WorkspaceVectorStore under the data source's id.
 * ReIndexAsync and ReIndexAllAsync rerun IndexAsync, and DeleteAsync removes the bytes, the record
 * and the vector rows.
 */
using System.Text;
using System.Text.RegularExpressions;
using Ixtetor.AIManagement.Workspaces;
using Ixtetor.Vcp.Application.Dtos;
using Ixtetor.Vcp.Content;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using UglyToad.PdfPig;

namespace Ixtetor.AIManagement.WorkspaceDataSources;

public class WorkspaceDataSourceAppService : IWorkspaceDataSourceAppService
{
    /// <summary>
    /// Upper bound for one chunk; Split emits no longer chunk.
    /// </summary>
    public const int MaxChunkLength = 1000;

    protected AIManagementStore Store { get; }
    protected AIManagementApplicationMapper Mapper { get; }
    protected WorkspaceVectorStore VectorStore { get; }
    protected WorkspaceDataSourceOptions Options { get; }
    protected ILogger<WorkspaceDataSourceAppService> Logger { get; }

    public WorkspaceDataSourceAppService(AIManagementStore store, AIManagementApplicationMapper mapper, WorkspaceVectorStore vectorStore,
        IOptions<WorkspaceDataSourceOptions> options, ILogger<WorkspaceDataSourceAppService> logger)
    {
        Store = store;
        Mapper = mapper;
        VectorStore = vectorStore;
        Options = options.Value;
        Logger = logger;
    }

    public virtual Task<PagedResultDto<WorkspaceDataSourceDto>> GetListByWorkspaceIdAsync(Guid workspaceId, WorkspaceDataSourceGetListInput input)
    {
        // Only records of the given workspace, filtered by FileName case-insensitively, newest
        // first unless a sorting text is given.
        var query = Store.WorkspaceDataSources.Values
            .Where(d => d.WorkspaceId == workspaceId)
            .Where(d => string.IsNullOrWhiteSpace(input.Filter) || d.FileName.Contains(input.Filter, StringComparison.OrdinalIgnoreCase))
            .OrderBySorting(string.IsNullOrWhiteSpace(input.Sorting) ? "CreationTime DESC" : input.Sorting)
            .ToList();
        // Copies are returned, so callers cannot change stored records; TotalCount counts all
        // matches before paging.
        var items = query.Skip(input.SkipCount).Take(input.MaxResultCount).Select(Mapper.Copy).ToList();
        return Task.FromResult(new PagedResultDto<WorkspaceDataSourceDto>(query.Count, items));
    }

    public virtual async Task<WorkspaceDataSourceDto> CreateAsync(Guid workspaceId, WorkspaceDataSourceCreateInput input)
    {
        // Checked first, so an unknown workspace throws KeyNotFoundException before the upload is
        // read.
        FindWorkspace(workspaceId);
        var file = input.File ?? throw new InvalidOperationException("A file is required.");
        // Only the last path segment of the name sent with the file is kept, so "docs/readme.MD"
        // is stored as "readme.MD".
        var fileName = Path.GetFileName(file.FileName ?? string.Empty);
        // The extension is lowercased before the lookup, so "readme.MD" passes as ".md".
        if (!Options.AllowedFileExtensions.Contains(Path.GetExtension(fileName).ToLowerInvariant()))
        {
            throw new InvalidOperationException($"This file type is not allowed. Allowed types: {Options.GetAllowedExtensionsDisplay()}");
        }

        // A file over MaxFileSize is refused without holding more than MaxFileSize bytes in
        // memory; a file of exactly that size is accepted.
        var content = await ReadAtMostAsync(file.GetStream(), Options.MaxFileSize)
                      ?? throw new InvalidOperationException($"The file is larger than the allowed size of {Options.GetMaxFileSizeDisplay()}.");
        // FileSize is the number of bytes actually read, not a size stated with the upload.
        var dataSource = new WorkspaceDataSourceDto
        {
            Id = Guid.NewGuid(),
            CreationTime = DateTime.UtcNow,
            WorkspaceId = workspaceId,
            FileName = fileName,
            FileSize = content.Length,
            ContentType = file.ContentType,
            Description = input.Description
        };
        // The bytes are stored before IndexAsync runs, because it reads them back from the store
        // by id.
        Store.WorkspaceDataSourceContents[dataSource.Id] = content;
        Store.WorkspaceDataSources[dataSource.Id] = dataSource;
        // IndexAsync records indexing errors instead of throwing, so the upload is kept and the
        // error shows in LastError.
        await IndexAsync(dataSource);
        return Mapper.Copy(dataSource);
    }

    public virtual Task<IRemoteStreamContent> DownloadAsync(Guid id)
    {
        var dataSource = Find(id);
        // The stream is read-only over the stored array, so a download cannot change the stored
        // bytes.
        var content = Store.WorkspaceDataSourceContents[id];
        return Task.FromResult<IRemoteStreamContent>(new RemoteStreamContent(new MemoryStream(content, false), dataSource.FileName, dataSource.ContentType, content.Length));
    }

    public virtual Task ReIndexAsync(Guid id)
    {
        return IndexAsync(Find(id));
    }

    public virtual async Task ReIndexAllAsync(Guid workspaceId)
    {
        FindWorkspace(workspaceId);
        // ToList takes a snapshot first, then the records are indexed one after another, each
        // awaited before the next.
        foreach (var dataSource in Store.WorkspaceDataSources.Values.Where(d => d.WorkspaceId == workspaceId).ToList())
        {
            await IndexAsync(dataSource);
        }
    }

    public virtual async Task DeleteAsync(Guid id)
    {
        // Deleting an unknown id does nothing.
        if (!Store.WorkspaceDataSources.TryRemove(id, out var dataSource))
        {
            return;
        }

        Store.WorkspaceDataSourceContents.TryRemove(id, out _);
        // Vector rows are removed only when the workspace still exists and names a vector store
        // provider. A failure there is logged and does not undo the removal from the store, which
        // has already happened.
        if (Store.Workspaces.TryGetValue(dataSource.WorkspaceId, out var workspace) && !string.IsNullOrWhiteSpace(workspace.VectorStoreProvider))
        {
            try
            {
                await VectorStore.DeleteAsync(workspace, id);
            }
            catch (Exception ex)
            {
                Logger.LogWarning(ex, "The rows of the data source {FileName} ({Id}) could not be removed from the vector store.", dataSource.FileName, id);
            }
        }
    }

    // Indexes the data source again; a failure is recorded on it, not thrown.
    protected virtual async Task IndexAsync(WorkspaceDataSourceDto dataSource)
    {
        try
        {
            var workspace = FindWorkspace(dataSource.WorkspaceId);
            // The workspace and content lookups sit inside the try, so a missing workspace or
            // missing bytes also end up in LastError.
            var chunks = Split(ExtractText(dataSource.FileName, Store.WorkspaceDataSourceContents[dataSource.Id]));
            // Chunks are written under the data source's id, the same key DeleteAsync uses to
            // remove them.
            await VectorStore.WriteAsync(workspace, dataSource.Id, chunks);
            dataSource.IsProcessed = true;
            dataSource.LastError = null;
            dataSource.LastErrorTime = null;
        }
        catch (Exception ex)
        {
            // The message and UTC time replace any earlier error; a later successful run clears
            // both.
            dataSource.IsProcessed = false;
            dataSource.LastError = ex.Message;
            dataSource.LastErrorTime = DateTime.UtcNow;
        }
    }

    protected virtual string ExtractText(string fileName, byte[] content)
    {
        // Every extension other than .pdf, matched in any case, is read as UTF-8 text.
        if (!Path.GetExtension(fileName).Equals(".pdf", StringComparison.OrdinalIgnoreCase))
        {
            return Encoding.UTF8.GetString(content);
        }

        using var document = PdfDocument.Open(content);
        // Pages are joined with a blank line, so Split treats each page end as a paragraph break.
        return string.Join("\n\n", document.GetPages().Select(p => p.Text));
    }

    // Paragraphs joined up to MaxChunkLength characters; a longer paragraph is cut into pieces of that length.
    protected virtual List<string> Split(string text)
    {
        var chunks = new List<string>();
        var current = new StringBuilder();
        // CRLF becomes LF, and the text is split at blank lines, which may contain spaces.
        // Paragraphs are trimmed and empty ones dropped.
        foreach (var paragraph in Regex.Split(text.Replace("\r\n", "\n"), @"\n\s*\n").Select(p => p.Trim()).Where(p => p.Length > 0))
        {
            // The +2 counts the "\n\n" joiner. Paragraphs of 600 and 300 characters join into a
            // 902-character chunk; a following 200-character paragraph would make 1104, so the 902
            // chunk is emitted first.
            if (current.Length > 0 && current.Length + 2 + paragraph.Length > MaxChunkLength)
            {
                chunks.Add(current.ToString());
                current.Clear();
            }

            // The pending chunk was already flushed above, so the cut pieces keep the text order.
            // A 2500-character paragraph becomes pieces of 1000, 1000 and 500, and the 500 piece
            // is not joined with the next paragraph.
            if (paragraph.Length > MaxChunkLength)
            {
                chunks.AddRange(paragraph.Chunk(MaxChunkLength).Select(c => new string(c)));
                continue;
            }

            current.Append(current.Length > 0 ? "\n\n" : string.Empty).Append(paragraph);
        }

        // Emits the last partly filled chunk; text with no non-blank paragraph yields an empty
        // list.
        if (current.Length > 0)
        {
            chunks.Add(current.ToString());
        }

        return chunks;
    }

    protected WorkspaceDataSourceDto Find(Guid id)
    {
        return Store.WorkspaceDataSources.TryGetValue(id, out var dataSource)
            ? dataSource
            : throw new KeyNotFoundException($"There is no data source with id {id}.");
    }

    protected WorkspaceDetailDto FindWorkspace(Guid id)
    {
        return Store.Workspaces.TryGetValue(id, out var workspace)
            ? workspace
            : throw new KeyNotFoundException($"There is no workspace with id {id}.");
    }

    // The stream's bytes, or null when there are more than maxLength.
    private static async Task<byte[]?> ReadAtMostAsync(Stream stream, long maxLength)
    {
        using var content = new MemoryStream();
        // Reads in blocks of 81920 bytes.
        var buffer = new byte[81920];
        int read;
        while ((read = await stream.ReadAsync(buffer)) > 0)
        {
            // The check runs before the write, so the buffer never grows past maxLength. With 10
            // MB allowed, a 10 MB file is read in full, while one of 10 MB plus one byte gives
            // null.
            if (content.Length + read > maxLength)
            {
                return null;
            }

            content.Write(buffer, 0, read);
        }

        return content.ToArray();
    }
}
