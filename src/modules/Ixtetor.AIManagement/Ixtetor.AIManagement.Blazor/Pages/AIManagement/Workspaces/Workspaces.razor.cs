using Blazorise;
using System;
using Ixtetor.AIManagement.Localization;
using Ixtetor.AIManagement.Workspaces;
using Ixtetor.Vcp.AspNetCore.Components.Web;
using Ixtetor.Vcp.BlazoriseUI;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Options;
using Ixtetor.Vcp.Authorization.Permissions;

namespace Ixtetor.AIManagement.Blazor.Pages.AIManagement.Workspaces;

[Authorize("AIManagement.Workspaces")]
[Route( "/ai-management/workspaces" )]
public partial class Workspaces :
    VcpCrudPageBase<IWorkspaceAppService, WorkspaceDetailDto, WorkspaceDto, Guid, WorkspaceGetListInput, WorkspaceCreateInput, WorkspaceUpdateInput>
{
}
