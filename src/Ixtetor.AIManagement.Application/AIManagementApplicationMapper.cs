using Ixtetor.AIManagement.McpServers;
using Ixtetor.AIManagement.Workspaces;
using Riok.Mapperly.Abstractions;

namespace Ixtetor.AIManagement;

[Mapper(UseDeepCloning = true)]
public partial class AIManagementApplicationMapper
{
    public partial McpServerDetailDto ToDetail(McpServerCreateInput input);

    public partial void Update(McpServerUpdateInput input, McpServerDetailDto target);

    public partial McpServerDetailDto Copy(McpServerDetailDto source);

    public partial McpServerDto ToDto(McpServerDetailDto source);

    public partial WorkspaceDetailDto ToDetail(WorkspaceCreateInput input);

    public partial void Update(WorkspaceUpdateInput input, WorkspaceDetailDto target);

    [MapperIgnoreTarget(nameof(WorkspaceDetailDto.Id))]
    [MapperIgnoreTarget(nameof(WorkspaceDetailDto.Name))]
    [MapperIgnoreTarget(nameof(WorkspaceDetailDto.Description))]
    [MapperIgnoreTarget(nameof(WorkspaceDetailDto.IsActive))]
    [MapperIgnoreTarget(nameof(WorkspaceDetailDto.IsSystem))]
    [MapperIgnoreTarget(nameof(WorkspaceDetailDto.ApplicationName))]
    [MapperIgnoreTarget(nameof(WorkspaceDetailDto.OverrideSystemConfiguration))]
    [MapperIgnoreTarget(nameof(WorkspaceDetailDto.CreationTime))]
    [MapperIgnoreTarget(nameof(WorkspaceDetailDto.Rules))]
    public partial void ApplyProviderSettings(WorkspaceCreateInput settings, WorkspaceDetailDto target);

    public partial WorkspaceDetailDto Copy(WorkspaceDetailDto source);

    public partial WorkspaceDto ToDto(WorkspaceDetailDto source);

    /// <summary>The stored connection has no McpServer (null): the caller sets it on the copy.</summary>
    [MapperIgnoreTarget(nameof(WorkspaceMcpServerDto.McpServer))]
    public partial WorkspaceMcpServerDto Copy(WorkspaceMcpServerDto source);
}
