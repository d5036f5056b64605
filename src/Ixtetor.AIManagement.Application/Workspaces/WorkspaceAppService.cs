/*
 * Manages the workspaces held in the shared in-memory store: listing, creating, renaming,
 * duplicating and deleting them, and linking them to MCP servers. Constructing the service seeds
 * the configured system workspaces into the store under a lock on the store, and records each
 * one's configured name by id. That recorded name ties a system workspace to its configuration
 * entry even after a rename. Updates use it to restore the provider fields from configuration
 * unless the workspace overrides them. Name uniqueness is checked on create, update and duplicate,
 * which lets lookups by name take the first match.
 */
using Ixtetor.AIManagement.McpServers;
using Ixtetor.Vcp;
using Ixtetor.Vcp.Application.Dtos;
using Microsoft.Extensions.Options;

namespace Ixtetor.AIManagement.Workspaces;

public class WorkspaceAppService : IWorkspaceAppService
{
    /// <summary>The providers that the application implements: any OpenAI-compatible endpoint, PostgreSQL as vector store.</summary>
    public const string OpenAIProvider = "OpenAI";
    public const string PostgreSqlVectorStore = "PostgreSQL";

    protected AIManagementStore Store { get; }
    protected AIManagementApplicationMapper Mapper { get; }
    protected SystemWorkspaceOptions SystemWorkspaceOptions { get; }

    public WorkspaceAppService(AIManagementStore store, AIManagementApplicationMapper mapper, IOptions<SystemWorkspaceOptions> systemWorkspaceOptions, IApplicationInfoAccessor applicationInfoAccessor)
    {
        Store = store;
        Mapper = mapper;
        SystemWorkspaceOptions = systemWorkspaceOptions.Value;
        // Runs on every construction; the filter in SeedSystemWorkspaces keeps repeated runs from
        // adding a workspace twice.
        SeedSystemWorkspaces(applicationInfoAccessor.ApplicationName);
    }

    private void SeedSystemWorkspaces(string? applicationName)
    {
        // The lock makes services constructed at the same moment seed each configured entry only
        // once.
        lock (Store)
        {
            // An entry is skipped when a seeded workspace already carries its configured name,
            // even after a rename, or when any workspace has that name now. The filter is checked
            // per entry as the loop adds, so a name repeated in the configuration is seeded once.
            // A deleted system workspace loses its recorded name, so a later construction seeds it
            // again.
            foreach (var settings in SystemWorkspaceOptions.SystemWorkspaces.Where(s => !Store.SystemWorkspaceNames.Values.Contains(s.Name) && Store.Workspaces.Values.All(w => w.Name != s.Name)))
            {
                var workspace = Mapper.ToDetail(settings);
                workspace.Id = Guid.NewGuid();
                workspace.CreationTime = DateTime.UtcNow;
                workspace.IsSystem = true;
                workspace.ApplicationName = applicationName;
                Store.Workspaces[workspace.Id] = workspace;
                // The configured name is stored under the new id; UpdateAsync uses it to find the
                // configuration entry.
                Store.SystemWorkspaceNames[workspace.Id] = settings.Name;
            }
        }
    }

    public virtual Task<WorkspaceDetailDto> GetAsync(Guid id)
    {
        return Task.FromResult(Mapper.Copy(Find(id)));
    }

    public virtual Task<WorkspaceDetailDto> GetByNameAsync(string name)
    {
        var workspace = Store.Workspaces.Values.FirstOrDefault(w => w.Name == name)
                        ?? throw new KeyNotFoundException($"There is no workspace named {name}.");
        return Task.FromResult(Mapper.Copy(workspace));
    }

    public virtual Task<PagedResultDto<WorkspaceDto>> GetListAsync(WorkspaceGetListInput input)
    {
        // Filter matches a case-insensitive substring of the name; sorting defaults to Name.
        var query = Store.Workspaces.Values
            .Where(w => string.IsNullOrWhiteSpace(input.Filter) || w.Name.Contains(input.Filter, StringComparison.OrdinalIgnoreCase))
            .OrderBySorting(string.IsNullOrWhiteSpace(input.Sorting) ? "Name" : input.Sorting)
            .ToList();
        // Example: 25 matches with SkipCount 20 and MaxResultCount 10 give 5 items and a total of
        // 25.
        var items = query.Skip(input.SkipCount).Take(input.MaxResultCount).Select(Mapper.ToDto).ToList();
        return Task.FromResult(new PagedResultDto<WorkspaceDto>(query.Count, items));
    }

    public virtual Task<WorkspaceDetailDto> CreateAsync(WorkspaceCreateInput input)
    {
        CheckNameIsFree(input.Name, null);
        var workspace = Mapper.ToDetail(input);
        workspace.Id = Guid.NewGuid();
        workspace.CreationTime = DateTime.UtcNow;
        Store.Workspaces[workspace.Id] = workspace;
        return GetAsync(workspace.Id);
    }

    public virtual Task<WorkspaceDetailDto> UpdateAsync(Guid id, WorkspaceUpdateInput input)
    {
        var workspace = Find(id);
        // Passing the id lets a workspace keep its own name.
        CheckNameIsFree(input.Name, id);
        // Looked up by the name recorded at seeding, not the current one, so a renamed system
        // workspace still finds its entry; a workspace with no recorded name gets null here.
        var systemSettings = SystemWorkspaceOptions.SystemWorkspaces.FirstOrDefault(s => s.Name == Store.SystemWorkspaceNames.GetValueOrDefault(id));
        Mapper.Update(input, workspace);
        // If the configuration entry no longer exists, the submitted values stay.
        if (workspace.IsSystem && !workspace.OverrideSystemConfiguration && systemSettings != null)
        {
            // The fields that the pages lock (IsProviderFieldDisabled) keep the configured values.
            workspace.Provider = systemSettings.Provider;
            workspace.ApiBaseUrl = systemSettings.ApiBaseUrl;
            workspace.ModelName = systemSettings.ModelName;
            workspace.ApiKey = systemSettings.ApiKey;
        }

        return GetAsync(id);
    }

    public virtual Task DeleteAsync(Guid id)
    {
        // Deleting an unknown id does nothing; the workspace's MCP connections are removed along
        // with it.
        Store.Workspaces.TryRemove(id, out _);
        Store.SystemWorkspaceNames.TryRemove(id, out _);
        foreach (var connection in Store.WorkspaceMcpServers.Values.Where(c => c.WorkspaceId == id))
        {
            Store.WorkspaceMcpServers.TryRemove(connection.Id, out _);
        }

        return Task.CompletedTask;
    }

    public virtual Task<WorkspaceDetailDto> DuplicateAsync(Guid id, WorkspaceDuplicateInput input)
    {
        CheckNameIsFree(input.Name, null);
        var copy = Mapper.Copy(Find(id));
        copy.Id = Guid.NewGuid();
        copy.Name = input.Name;
        copy.CreationTime = DateTime.UtcNow;
        // The copy is an ordinary workspace with no recorded system name, so UpdateAsync never
        // restores configuration values on it.
        copy.IsSystem = false;
        copy.ApplicationName = null;
        Store.Workspaces[copy.Id] = copy;
        return GetAsync(copy.Id);
    }

    public virtual Task<ListResultDto<WorkspaceProviderDto>> GetProvidersAsync(WorkspaceGetProvidersInput input)
    {
        // There is only one provider; the filter matches its display name case-insensitively.
        var providers = new List<WorkspaceProviderDto> { new() { Provider = OpenAIProvider, DisplayName = "OpenAI (or any OpenAI-compatible endpoint)" } }
            .Where(p => string.IsNullOrWhiteSpace(input.Filter) || p.DisplayName.Contains(input.Filter, StringComparison.OrdinalIgnoreCase))
            .ToList();
        return Task.FromResult(new ListResultDto<WorkspaceProviderDto>(providers));
    }

    public virtual Task<ListResultDto<EmbedderProviderDto>> GetEmbedderProvidersAsync()
    {
        return Task.FromResult(new ListResultDto<EmbedderProviderDto>([new EmbedderProviderDto { Provider = OpenAIProvider, DisplayName = "OpenAI (or any OpenAI-compatible endpoint)" }]));
    }

    public virtual Task<ListResultDto<VectorStoreProviderDto>> GetVectorStoreProvidersAsync()
    {
        return Task.FromResult(new ListResultDto<VectorStoreProviderDto>([new VectorStoreProviderDto { Provider = PostgreSqlVectorStore, DisplayName = "PostgreSQL" }]));
    }

    public virtual Task<List<WorkspaceMcpServerDto>> GetMcpServerConnectionsAsync(Guid workspaceId)
    {
        // Called only so that a missing workspace throws.
        Find(workspaceId);
        // Connections whose MCP server was deleted are left out, because ToConnectionDto reads the
        // server from the store by key and would throw.
        var connections = Store.WorkspaceMcpServers.Values
            .Where(c => c.WorkspaceId == workspaceId && Store.McpServers.ContainsKey(c.McpServerId))
            .Select(ToConnectionDto)
            .OrderBy(c => c.McpServer.Name)
            .ToList();
        return Task.FromResult(connections);
    }

    public virtual Task<WorkspaceMcpServerDto> AddMcpServerConnectionAsync(Guid workspaceId, WorkspaceMcpServerCreateInput input)
    {
        Find(workspaceId);
        if (!Store.McpServers.ContainsKey(input.McpServerId))
        {
            throw new KeyNotFoundException($"There is no MCP server with id {input.McpServerId}.");
        }

        // An existing connection between the same workspace and server is reused, so this call
        // adds or replaces and keeps one connection per pair.
        var connection = FindConnection(workspaceId, input.McpServerId)
                         ?? new WorkspaceMcpServerDto { Id = Guid.NewGuid(), WorkspaceId = workspaceId, McpServerId = input.McpServerId };
        connection.IsEnabled = input.IsEnabled;
        // ToList gives the connection its own list instead of the input's.
        connection.ToolNames = input.ToolNames.ToList();
        Store.WorkspaceMcpServers[connection.Id] = connection;
        return Task.FromResult(ToConnectionDto(connection));
    }

    public virtual Task<WorkspaceMcpServerDto> UpdateMcpServerConnectionAsync(Guid workspaceId, WorkspaceMcpServerUpdateInput input)
    {
        // The workspace itself is not looked up; a missing workspace shows up as the same
        // not-connected error.
        var connection = FindConnection(workspaceId, input.McpServerId)
                         ?? throw new KeyNotFoundException("The MCP server is not connected to the workspace.");
        connection.IsEnabled = input.IsEnabled;
        connection.ToolNames = input.ToolNames.ToList();
        // The stored connection was changed in place, so nothing has to be written back to the
        // store.
        return Task.FromResult(ToConnectionDto(connection));
    }

    public virtual Task RemoveMcpServerConnectionAsync(Guid workspaceId, Guid mcpServerId)
    {
        // Removing a server that is not connected does nothing.
        var connection = FindConnection(workspaceId, mcpServerId);
        if (connection != null)
        {
            Store.WorkspaceMcpServers.TryRemove(connection.Id, out _);
        }

        return Task.CompletedTask;
    }

    protected WorkspaceDetailDto Find(Guid id)
    {
        return Store.Workspaces.TryGetValue(id, out var workspace)
            ? workspace
            : throw new KeyNotFoundException($"There is no workspace with id {id}.");
    }

    private WorkspaceMcpServerDto? FindConnection(Guid workspaceId, Guid mcpServerId)
    {
        return Store.WorkspaceMcpServers.Values.FirstOrDefault(c => c.WorkspaceId == workspaceId && c.McpServerId == mcpServerId);
    }

    private WorkspaceMcpServerDto ToConnectionDto(WorkspaceMcpServerDto connection)
    {
        // Refreshes the server summary on the stored connection itself before returning what
        // Mapper.Copy gives; throws when the server is missing from the store.
        connection.McpServer = Mapper.ToDto(Store.McpServers[connection.McpServerId]);
        return Mapper.Copy(connection);
    }

    private void CheckNameIsFree(string name, Guid? id)
    {
        // The comparison is exact and case-sensitive. id excludes the workspace being updated, and
        // null, as create and duplicate pass, checks against all. Example: renaming a workspace to
        // its own name passes, but renaming it to another workspace's name throws.
        if (Store.Workspaces.Values.Any(w => w.Name == name && w.Id != id))
        {
            throw new InvalidOperationException($"A workspace named {name} already exists.");
        }
    }
}
