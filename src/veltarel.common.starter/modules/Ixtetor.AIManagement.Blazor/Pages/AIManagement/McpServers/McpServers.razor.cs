/*
 * Blazor page code for managing MCP server records, reachable only by users who satisfy the
 * "AIManagement.McpServers" authorization policy; it inherits its CRUD behaviour from the generic
 * page base, keyed by Guid and typed with separate list, detail, filter, create and update models.
 */
using System;
using Blazorise;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Ixtetor.AIManagement.Client;
using Ixtetor.AIManagement.Localization;
using Ixtetor.AIManagement.McpServers;
using Ixtetor.AIManagement.ModelProviders;
using Ixtetor.AIManagement.Permissions;
using Ixtetor.AIManagement.SkillBundles;
using Ixtetor.AIManagement.Skills;
using Ixtetor.Vcp.AspNetCore.Components.Web;
using Ixtetor.Vcp.BlazoriseUI;
using Ixtetor.Vcp.BlazoriseUI.Components;

namespace Ixtetor.AIManagement.Blazor.Pages.AIManagement.McpServers;

/// <summary>
/// CRUD page over <see cref="IMcpServerAppService"/>.
/// </summary>
[Authorize("AIManagement.McpServers")]
public partial class McpServers
    : VcpCrudPageBase<IMcpServerAppService,
                       McpServerDetailDto,
                       McpServerDto,
                       Guid,
                       McpServerGetListInput,
                       McpServerCreateInput,
                       McpServerUpdateInput>
{

    /// <summary>
    /// The default! initializer only silences the nullable warning; the property stays null until
    /// something assigns it, so reading it earlier yields null.
    /// </summary>
    private VcpBlazorMessageLocalizerHelper<AIManagementResource> LH { get; set; } = default!;
}
