/*
 * Keeps MCP server records as detail DTOs in the shared AIManagementStore and serves the CRUD and
 * connection test operations on them. Reads hand out mapper copies, so callers cannot change
 * stored records, while UpdateAsync writes into the stored object in place. GetAsync, UpdateAsync
 * and TestConnectionAsync look records up through Find, which turns a missing id into
 * KeyNotFoundException. TestConnectionAsync opens a live client through McpServerClientFactory and
 * reports the outcome as a result instead of throwing.
 */
using Ixtetor.Vcp.Application.Dtos;

namespace Ixtetor.AIManagement.McpServers;

public class McpServerAppService : IMcpServerAppService
{
    protected AIManagementStore Store { get; }
    protected AIManagementApplicationMapper Mapper { get; }
    protected McpServerClientFactory ClientFactory { get; }

    public McpServerAppService(AIManagementStore store, AIManagementApplicationMapper mapper, McpServerClientFactory clientFactory)
    {
        Store = store;
        Mapper = mapper;
        ClientFactory = clientFactory;
    }

    public virtual Task<McpServerDetailDto> GetAsync(Guid id)
    {
        return Task.FromResult(Mapper.Copy(Find(id)));
    }

    public virtual Task<PagedResultDto<McpServerDto>> GetListAsync(McpServerGetListInput input)
    {
        // Filter matches Name or DisplayName case-insensitively; a blank filter and a null
        // IsActive each match everything. Without a sorting text, the newest records come first.
        var query = Store.McpServers.Values
            .Where(s => string.IsNullOrWhiteSpace(input.Filter)
                        || s.Name.Contains(input.Filter, StringComparison.OrdinalIgnoreCase)
                        || (s.DisplayName?.Contains(input.Filter, StringComparison.OrdinalIgnoreCase) ?? false))
            .Where(s => input.IsActive == null || s.IsActive == input.IsActive)
            .OrderBySorting(string.IsNullOrWhiteSpace(input.Sorting) ? "CreationTime DESC" : input.Sorting)
            .ToList();

        // The whole filtered list is counted before paging, so TotalCount ignores the page. With
        // 25 matches, SkipCount 20 and MaxResultCount 10, the page holds 5 items and TotalCount is
        // 25.
        var items = query.Skip(input.SkipCount).Take(input.MaxResultCount).Select(Mapper.ToDto).ToList();
        return Task.FromResult(new PagedResultDto<McpServerDto>(query.Count, items));
    }

    public virtual Task<McpServerDetailDto> CreateAsync(McpServerCreateInput input)
    {
        // The mapper leaves Id and CreationTime unset, so they are assigned here before the record
        // is stored.
        var server = Mapper.ToDetail(input);
        server.Id = Guid.NewGuid();
        server.CreationTime = DateTime.UtcNow;
        Store.McpServers[server.Id] = server;
        // Returns through GetAsync so the caller gets a copy, not the stored object.
        return GetAsync(server.Id);
    }

    public virtual Task<McpServerDetailDto> UpdateAsync(Guid id, McpServerUpdateInput input)
    {
        // Copies every input field onto the stored record; Id and CreationTime are not in the
        // input and keep their values. An unknown id throws before anything changes.
        Mapper.Update(input, Find(id));
        return GetAsync(id);
    }

    public virtual Task DeleteAsync(Guid id)
    {
        // An unknown id is ignored rather than reported.
        Store.McpServers.TryRemove(id, out _);
        return Task.CompletedTask;
    }

    public virtual async Task<McpServerTestConnectionResultDto> TestConnectionAsync(Guid id)
    {
        // Looked up outside the try, so an unknown id throws instead of becoming a failed result.
        var server = Find(id);
        try
        {
            // One 30-second budget covers both connecting and listing tools; running out raises an
            // exception, which becomes a failed result.
            using var timeout = new CancellationTokenSource(TimeSpan.FromSeconds(30));
            // await using disposes the client when the method leaves, on success and on failure
            // alike.
            await using var client = await ClientFactory.CreateAsync(server, timeout.Token);
            var tools = await client.ListToolsAsync(cancellationToken: timeout.Token);
            // ServerName comes from the server's own reply and DisplayName from the stored record;
            // each tool's input schema is kept as JSON text.
            return new McpServerTestConnectionResultDto
            {
                Success = true,
                ServerName = client.ServerInfo?.Name,
                DisplayName = server.DisplayName,
                Tools = tools.Select(t => new McpServerToolDto
                {
                    Name = t.Name,
                    Description = t.Description,
                    ParametersSchema = t.JsonSchema.ToString()
                }).ToList()
            };
        }
        catch (Exception ex)
        {
            // The inner exceptions name the cause (e.g. a command that cannot be started).
            var message = ex.Message;
            // Appends each inner exception's message, outermost first: "Connection failed."
            // wrapping "File not found." gives "Connection failed. File not found.".
            for (var inner = ex.InnerException; inner != null; inner = inner.InnerException)
            {
                message += " " + inner.Message;
            }

            return new McpServerTestConnectionResultDto { Success = false, ErrorMessage = message };
        }
    }

    protected McpServerDetailDto Find(Guid id)
    {
        return Store.McpServers.TryGetValue(id, out var server)
            ? server
            : throw new KeyNotFoundException($"There is no MCP server with id {id}.");
    }
}
