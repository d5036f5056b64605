using System;
using Ixtetor.AIManagement.Workspaces;
using Ixtetor.Vcp.BlazoriseUI;

namespace Ixtetor.AIManagement.Blazor.Pages.AIManagement.Workspaces;

/// <summary>
/// Component code-behind for AI Workspaces page.
/// </summary>
public partial class Workspaces
    : VcpCrudPageBase<
        IWorkspaceAppService,
        WorkspaceDetailDto,
        WorkspaceDto,
        Guid,
        WorkspaceGetListInput,
        WorkspaceCreateInput,
        WorkspaceUpdateInput>
{
}
