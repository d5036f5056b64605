using System.Collections.Concurrent;
using Ixtetor.AIManagement.McpServers;
using Ixtetor.AIManagement.WorkspaceDataSources;
using Ixtetor.AIManagement.Workspaces;

namespace Ixtetor.AIManagement;

/// <summary>
/// The application's data, kept in memory for the life of the process (one singleton).
/// </summary>
public class AIManagementStore
{
    /// <summary>
    /// MCP servers by id. A workspace connection holds only the McpServerId, so removing a server
    /// leaves its connections behind; readers skip them through ContainsKey or TryGetValue checks.
    /// </summary>
    public ConcurrentDictionary<Guid, McpServerDetailDto> McpServers { get; } = new();

    /// <summary>
    /// Workspaces by id. Names are kept unique through WorkspaceAppService.CheckNameIsFree, because
    /// the chat finds a workspace by its name.
    /// </summary>
    public ConcurrentDictionary<Guid, WorkspaceDetailDto> Workspaces { get; } = new();

    /// <summary>The configured name of each seeded system workspace, by workspace id; it outlives a rename.</summary>
    public ConcurrentDictionary<Guid, string> SystemWorkspaceNames { get; } = new();

    /// <summary>The MCP server connections of the workspaces, by connection id.</summary>
    public ConcurrentDictionary<Guid, WorkspaceMcpServerDto> WorkspaceMcpServers { get; } = new();

    /// <summary>The workspaces' uploaded files, and their bytes, by data source id.</summary>
    public ConcurrentDictionary<Guid, WorkspaceDataSourceDto> WorkspaceDataSources { get; } = new();

    /// <summary>
    /// The raw bytes of each uploaded file, keyed by the same data source id as
    /// WorkspaceDataSources.
    /// </summary>
    public ConcurrentDictionary<Guid, byte[]> WorkspaceDataSourceContents { get; } = new();
}
