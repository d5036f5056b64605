/*
 * Serves a Blazor page at /ai-management/mcp-servers, gated by the AIManagement.McpServers policy,
 * whose record handling comes from the generic base page typed with the app service, the detail,
 * list, query, create and update DTOs and a Guid key.
 */
using Blazorise;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Options;
using System;
using Ixtetor.AIManagement.Localization;
using Ixtetor.AIManagement.McpServers;
using Ixtetor.Vcp.AspNetCore.Components.Messages;
using Ixtetor.Vcp.AspNetCore.Components.Web;
using Ixtetor.Vcp.BlazoriseUI;
using Ixtetor.Vcp.BlazoriseUI.Components;
using Ixtetor.Vcp.UI.Navigation;

namespace Ixtetor.AIManagement.Blazor.Pages.AIManagement.McpServers;

[Authorize("AIManagement.McpServers")]
[Route("/ai-management/mcp-servers")]
public partial class McpServers
    : VcpCrudPageBase<
        IMcpServerAppService,
        McpServerDetailDto,
        McpServerDto,
        Guid,
        McpServerGetListInput,
        McpServerCreateInput,
        McpServerUpdateInput>
{
    /// <summary>
    /// Starts false, the bool default, and can be set from the page or derived types.
    /// </summary>
    protected bool ShowEditApiKeyPassword { get; set; }
}
