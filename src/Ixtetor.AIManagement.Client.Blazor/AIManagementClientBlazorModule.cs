/*
 * Declares the client Blazor module, which depends on the application contracts and web theming
 * modules.
 */
using Ixtetor.Vcp.AspNetCore.Components.Web.Theming;
using Ixtetor.Vcp.Modularity;

namespace Ixtetor.AIManagement.Client.Blazor;

[DependsOn(
    typeof(AIManagementApplicationContractsModule),
    typeof(VcpAspNetCoreComponentsWebThemingModule)
)]
public class AIManagementClientBlazorModule : VcpModule
{
}
