/*
 * Workspace CRUD page behind the "AIManagement.Workspaces" policy; list, create and update flow
 * through the generic base, and this part only decides when the provider field locks.
 */
using Blazorise;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using System;
using Ixtetor.AIManagement.Localization;
using Ixtetor.AIManagement.Workspaces;
using Ixtetor.Vcp.AspNetCore.Components.Web;
using Ixtetor.Vcp.BlazoriseUI;

namespace Ixtetor.AIManagement.Blazor.Pages.AIManagement.Workspaces
{
    [Authorize("AIManagement.Workspaces")]
    public partial class Workspaces
        : VcpCrudPageBase<IWorkspaceAppService, WorkspaceDetailDto, WorkspaceDto, Guid, WorkspaceGetListInput, WorkspaceCreateInput, WorkspaceUpdateInput>
    {
        /// <summary>
        /// True only for a non-blank, non-custom provider with a non-blank base URL; a blank
        /// provider or the custom name keeps the field editable.
        /// </summary>
        protected bool IsProviderFieldDisabled => !string.IsNullOrWhiteSpace(NewEntity.Provider)
                        && NewEntity.Provider != WorkspaceConsts.CustomProviderName
                        && !string.IsNullOrWhiteSpace(NewEntity.BaseUrl);

        /// <summary>
        /// The null-forgiving initializer only silences nullable warnings; the value stays null
        /// until assigned.
        /// </summary>
        VcpBlazorMessageLocalizerHelper<AIManagementResource> LH { get; set; } = null!;
    }
}
