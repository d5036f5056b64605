/*
 * Inputs and results for workspace lookups, provider lists, duplication and MCP server links. A
 * link ties one workspace to one MCP server with an enabled flag and a list of tool names, and its
 * DTO embeds the server's summary.
 */
using System.ComponentModel.DataAnnotations;
using Ixtetor.AIManagement.McpServers;
using Ixtetor.Vcp.Application.Dtos;

namespace Ixtetor.AIManagement.Workspaces;

public class WorkspaceGetListInput : PagedAndSortedResultRequestDto
{
    public string? Filter { get; set; }
}

public class WorkspaceGetProvidersInput
{
    public string? Filter { get; set; }
}

public class WorkspaceProviderDto
{
    public string Provider { get; set; } = default!;
    public string DisplayName { get; set; } = default!;
}

/// <summary>
/// Same shape as WorkspaceProviderDto; the separate types keep the three provider lists apart in
/// the contract.
/// </summary>
public class EmbedderProviderDto : WorkspaceProviderDto
{
}

public class VectorStoreProviderDto : WorkspaceProviderDto
{
}

public class WorkspaceDuplicateInput
{
    /// <summary>
    /// The new name follows the same rules as a workspace name: required and at most 250
    /// characters.
    /// </summary>
    [Required]
    [StringLength(250)]
    public string Name { get; set; } = default!;
}

public class WorkspaceMcpServerDto
{
    public Guid Id { get; set; }
    public Guid WorkspaceId { get; set; }
    public Guid McpServerId { get; set; }
    public bool IsEnabled { get; set; }
    public List<string> ToolNames { get; set; } = new();
    public McpServerDto McpServer { get; set; } = default!;
}

public class WorkspaceMcpServerCreateInput
{
    public Guid McpServerId { get; set; }
    /// <summary>
    /// Links are enabled unless the input says otherwise.
    /// </summary>
    public bool IsEnabled { get; set; } = true;
    public List<string> ToolNames { get; set; } = new();
}

public class WorkspaceMcpServerUpdateInput : WorkspaceMcpServerCreateInput
{
}
