/*
 * Blazor page at /ai-management/mcp-servers, gated by the "AIManagement.McpServers" policy, that
 * inherits its CRUD behavior from VcpCrudPageBase, typed with Guid keys and separate detail, list,
 * filter, create and update types.
 */
using Blazorise;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Ixtetor.AIManagement.McpServers;
using Ixtetor.Vcp.AspNetCore.Components.Web;
using Ixtetor.Vcp.BlazoriseUI;
using System;
using Ixtetor.AIManagement.Localization;
using Microsoft.Extensions.Localization;

namespace Ixtetor.AIManagement.Blazor.Pages.AIManagement.McpServers;

[Authorize("AIManagement.McpServers")]
[Route("/ai-management/mcp-servers")]
public partial class McpServers : VcpCrudPageBase<
    IMcpServerAppService,
    McpServerDetailDto,
    McpServerDto,
    Guid,
    McpServerGetListInput,
    McpServerCreateInput,
    McpServerUpdateInput>
{
    /// <summary>
    /// The null! initializer only silences the nullable warning, so this holds no helper until
    /// something assigns it.
    /// </summary>
    private VcpBlazorMessageLocalizerHelper<AIManagementResource> LH { get; set; } = null!;
}
