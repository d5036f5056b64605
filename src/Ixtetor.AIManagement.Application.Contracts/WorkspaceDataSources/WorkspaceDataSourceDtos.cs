/*
 * Record, list filter and upload input for files attached to a workspace.
 */
using Ixtetor.Vcp.Application.Dtos;
using Ixtetor.Vcp.Content;

namespace Ixtetor.AIManagement.WorkspaceDataSources;

public class WorkspaceDataSourceDto : CreationAuditedEntityDto<Guid>
{
    public Guid WorkspaceId { get; set; }
    public string FileName { get; set; } = default!;
    public long FileSize { get; set; }
    public string? ContentType { get; set; }
    public string? Description { get; set; }
    /// <summary>
    /// True after the last indexing run succeeded. LastError and LastErrorTime are then null; after
    /// a failed run they hold its message and UTC time.
    /// </summary>
    public bool IsProcessed { get; set; }
    public string? LastError { get; set; }
    public DateTime? LastErrorTime { get; set; }
}

public class WorkspaceDataSourceGetListInput : PagedAndSortedResultRequestDto
{
    public string? Filter { get; set; }
}

public class WorkspaceDataSourceCreateInput
{
    public IRemoteStreamContent File { get; set; } = default!;
    public string? Description { get; set; }
}
