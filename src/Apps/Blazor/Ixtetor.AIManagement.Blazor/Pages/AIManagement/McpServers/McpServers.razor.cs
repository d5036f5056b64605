using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using System;
using System.ComponentModel.DataAnnotations;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using Ixtetor.AIManagement.Localization;
using Ixtetor.AIManagement.McpServers;
using Ixtetor.Vcp.AspNetCore.Components.Web;
using Ixtetor.Vcp.BlazoriseUI;
using Ixtetor.Vcp.Mapperly;
using Blazorise;
using Blazorise.DataGrid;

namespace Ixtetor.AIManagement.Blazor.Pages.AIManagement.McpServers;

[Authorize("AIManagement.McpServers")]
[Route("/ai-management/mcp-servers")]
public partial class McpServers
    : VcpCrudPageBase<IMcpServerAppService, McpServerDetailDto, McpServerDto, Guid, McpServerGetListInput, McpServerCreateInput, McpServerUpdateInput>
{
}
