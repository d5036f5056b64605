/*
 * Contract for files uploaded to a workspace: paged listing per workspace, upload, download of the
 * stored bytes, re-indexing one file or every file of a workspace, and deletion.
 */
using Ixtetor.Vcp.Application.Dtos;
using Ixtetor.Vcp.Content;

namespace Ixtetor.AIManagement.WorkspaceDataSources;

public interface IWorkspaceDataSourceAppService
{
    Task<PagedResultDto<WorkspaceDataSourceDto>> GetListByWorkspaceIdAsync(Guid workspaceId, WorkspaceDataSourceGetListInput input);

    Task<WorkspaceDataSourceDto> CreateAsync(Guid workspaceId, WorkspaceDataSourceCreateInput input);

    Task<IRemoteStreamContent> DownloadAsync(Guid id);

    Task ReIndexAsync(Guid id);

    Task ReIndexAllAsync(Guid workspaceId);

    Task DeleteAsync(Guid id);
}
