using System;
using Blazorise;
using Blazorise.DataGrid;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Ixtetor.AIManagement.Localization;
using Ixtetor.AIManagement.McpServers;
using Ixtetor.AIManagement.Workspaces;
using Ixtetor.Vcp.AspNetCore.Components.Web;
using Ixtetor.Vcp.BlazoriseUI;
using Ixtetor.Vcp.PermissionManagement.Blazor.Components;
using Icon = Blazorise.Icon;

namespace Ixtetor.AIManagement.Blazor.Pages.AIManagement.Workspaces;

public partial class Workspaces
    : VcpCrudPageBase<IWorkspaceAppService, WorkspaceDetailDto, WorkspaceDto, Guid, WorkspaceGetListInput, WorkspaceCreateInput, WorkspaceUpdateInput>
{
}
