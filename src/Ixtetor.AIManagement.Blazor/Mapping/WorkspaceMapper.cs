/*
 * Mapperly generates both partial Map bodies at build time, copying workspace detail DTO values
 * into an update input, either newly created or caller-supplied.
 */
using System.Diagnostics.CodeAnalysis;
using Riok.Mapperly.Abstractions;
using Ixtetor.AIManagement.Workspaces;
using Ixtetor.Vcp.Mapperly;

namespace Ixtetor.AIManagement.Blazor;

[Mapper]
public partial class WorkspaceMapper : MapperBase<WorkspaceDetailDto, WorkspaceUpdateInput>
{
    public override partial WorkspaceUpdateInput Map(WorkspaceDetailDto source);

    public override partial void Map(WorkspaceDetailDto source, WorkspaceUpdateInput destination);
}
