/*
 * Holds state for the Workspaces Blazor page as one part of a partial class: an application name,
 * a playground permission flag and a message localizer helper typed to the AI management resource.
 */
using Blazorise;
using Blazorise.DataGrid;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Ixtetor.Vcp.Application.Dtos;
using Ixtetor.AIManagement.Workspaces;
using Ixtetor.Vcp.AspNetCore.Components.Web;
using Ixtetor.Vcp.AspNetCore.Components.Web.Theming.PageToolbars;
using Ixtetor.Vcp.BlazoriseUI;
using Ixtetor.Vcp.BlazoriseUI.Components;
using Ixtetor.Vcp.ObjectMapping;
using Ixtetor.Vcp.PermissionManagement.Blazor.Components;
using Ixtetor.Vcp.UI.Navigation;
using Ixtetor.AIManagement.Localization;
using Ixtetor.AIManagement;

namespace Ixtetor.AIManagement.Blazor.Pages.AIManagement.Workspaces
{
    public partial class Workspaces
    {
        /// <summary>
        /// Has no initializer, so it stays null until code elsewhere in the partial class assigns
        /// it.
        /// </summary>
        protected string ApplicationName { get; set; }
        /// <summary>
        /// Starts as false until code elsewhere in the partial class sets it.
        /// </summary>
        protected bool HasPlaygroundPermission { get; set; }

        private VcpBlazorMessageLocalizerHelper<AIManagementResource> LH { get; set; }
    }
}
