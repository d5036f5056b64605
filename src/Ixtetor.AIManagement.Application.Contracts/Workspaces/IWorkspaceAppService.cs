/*
 * Contract for workspaces: CRUD by Guid, lookup by name, and duplication under a new name. It also
 * returns the provider lists a workspace can choose from for chat, embedding and vector storage,
 * and manages the workspace's links to MCP servers.
 */
using Ixtetor.Vcp.Application.Dtos;
using Ixtetor.Vcp.Application.Services;

namespace Ixtetor.AIManagement.Workspaces;

public interface IWorkspaceAppService : ICrudAppService<WorkspaceDetailDto, WorkspaceDto, Guid, WorkspaceGetListInput, WorkspaceCreateInput, WorkspaceUpdateInput>
{
    Task<WorkspaceDetailDto> GetByNameAsync(string name);

    Task<ListResultDto<WorkspaceProviderDto>> GetProvidersAsync(WorkspaceGetProvidersInput input);

    Task<ListResultDto<EmbedderProviderDto>> GetEmbedderProvidersAsync();

    Task<ListResultDto<VectorStoreProviderDto>> GetVectorStoreProvidersAsync();

    Task<WorkspaceDetailDto> DuplicateAsync(Guid id, WorkspaceDuplicateInput input);

    Task<List<WorkspaceMcpServerDto>> GetMcpServerConnectionsAsync(Guid workspaceId);

    Task<WorkspaceMcpServerDto> AddMcpServerConnectionAsync(Guid workspaceId, WorkspaceMcpServerCreateInput input);

    /// <summary>
    /// The link to change is chosen by the McpServerId inside the input.
    /// </summary>
    Task<WorkspaceMcpServerDto> UpdateMcpServerConnectionAsync(Guid workspaceId, WorkspaceMcpServerUpdateInput input);

    /// <summary>
    /// The link is named by the MCP server's id, not by the link's own Id.
    /// </summary>
    Task RemoveMcpServerConnectionAsync(Guid workspaceId, Guid mcpServerId);
}
