/*
 * Blazor page for managing MCP server records, reachable at /ai-management/mcp-servers only under
 * the AIManagement.McpServers policy, whose generic base is bound to IMcpServerAppService and its
 * DTOs; this class adds new-entity defaults and an API key visibility toggle.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using System;
using System.Threading.Tasks;
using Ixtetor.AIManagement.Localization;
using Ixtetor.AIManagement.McpServers;
using Ixtetor.Vcp.AspNetCore.Components.Web;
using Ixtetor.Vcp.BlazoriseUI;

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
    McpServerUpdateInput
>
{
    public McpServers()
    {
        LH = new VcpBlazorMessageLocalizerHelper<AIManagementResource>(LocalizerFactory);
    }

    /// <summary>
    /// Presets NewEntity so the create form starts enabled, with Timeout 30 and HTTP transport
    /// rather than the types' default values.
    /// </summary>
    protected override Task OnNewEntityCreatingAsync()
    {
        NewEntity.IsEnabled = true;
        NewEntity.Timeout = 30;
        NewEntity.TransportType = McpServerTransportType.Http;
        return Task.CompletedTask;
    }

    /// <summary>
    /// Each call flips the flag, so two calls return the API key field to its previous visibility.
    /// </summary>
    protected void ToggleCreateApiKeyPasswordVisibility()
    {
        ShowCreateApiKeyPassword = !ShowCreateApiKeyPassword;
    }
}
