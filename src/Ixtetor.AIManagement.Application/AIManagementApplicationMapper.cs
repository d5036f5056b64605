/*
 * Source-generated mappings between the MCP server, workspace and data source DTOs. With deep
 * cloning on, Copy and the To methods return new objects, so services can hand out results without
 * exposing stored instances. Update instead writes onto an existing target.
 */
using Ixtetor.AIManagement.McpServers;
using Ixtetor.AIManagement.WorkspaceDataSources;
using Ixtetor.AIManagement.Workspaces;
using Riok.Mapperly.Abstractions;

namespace Ixtetor.AIManagement;

[Mapper(UseDeepCloning = true)]
public partial class AIManagementApplicationMapper
{
    /// <summary>
    /// Id and CreationTime are not in the input, so they stay at their defaults; the caller assigns
    /// them.
    /// </summary>
    public partial McpServerDetailDto ToDetail(McpServerCreateInput input);

    /// <summary>
    /// Overwrites the target's matching properties in place.
    /// </summary>
    public partial void Update(McpServerUpdateInput input, McpServerDetailDto target);

    public partial McpServerDetailDto Copy(McpServerDetailDto source);

    /// <summary>
    /// Drops the detail-only fields such as the command line, headers and credentials.
    /// </summary>
    public partial McpServerDto ToDto(McpServerDetailDto source);

    public partial WorkspaceDetailDto ToDetail(WorkspaceCreateInput input);

    public partial void Update(WorkspaceUpdateInput input, WorkspaceDetailDto target);

    public partial WorkspaceDetailDto Copy(WorkspaceDetailDto source);

    public partial WorkspaceDto ToDto(WorkspaceDetailDto source);

    public partial WorkspaceMcpServerDto Copy(WorkspaceMcpServerDto source);

    public partial WorkspaceDataSourceDto Copy(WorkspaceDataSourceDto source);
}
