/*
 * Plugs the AI management Blazor UI into the Vcp module system: it declares its dependency
 * modules, then registers an object mapper, a main-menu contributor, this assembly's routable
 * components and a localization fallback to shared UI texts.
 */
using Microsoft.Extensions.DependencyInjection;
using Ixtetor.AIManagement.Localization;
using Ixtetor.AIManagement.Client.Blazor;
using Localization.Resources.VcpUi;
using Ixtetor.AIManagement.Blazor.Navigation;
using Ixtetor.Vcp.Authorization;
using Ixtetor.Vcp.AspNetCore.Components.Web.Theming.Routing;
using Ixtetor.Vcp.AspNetCore.Components.Web.Theming;
using Ixtetor.Vcp.Localization;
using Ixtetor.Vcp.Mapperly;
using Ixtetor.Vcp.Modularity;
using Ixtetor.Vcp.PermissionManagement.Blazor;
using Ixtetor.Vcp.BlazoriseUI;
using Ixtetor.Vcp.UI.Navigation;

namespace Ixtetor.AIManagement.Blazor;

[DependsOn(
    typeof(AIManagementApplicationContractsModule),
    typeof(AIManagementClientBlazorModule),
    typeof(VcpMapperlyModule),
    typeof(VcpAspNetCoreComponentsWebThemingModule),
    typeof(VcpPermissionManagementBlazorModule)
)]
public class AIManagementBlazorModule : VcpModule
{
    public override void ConfigureServices(ServiceConfigurationContext context)
    {
        // Keyed to this module type; AIManagementComponentBase uses the same type as its
        // ObjectMapperContext, so components map objects through this mapper.
        context.Services.AddMapperlyObjectMapper<AIManagementBlazorModule>();
        
        Configure<VcpNavigationOptions>(options =>
        {
            options.MenuContributors.Add(new AIManagementBlazorMainMenuContributor());
        });
        Configure<VcpRouterOptions>(options =>
        {
            // Lets the router discover page components defined in this assembly.
            options.AdditionalAssemblies.Add(typeof(AIManagementBlazorModule).Assembly);
        });    
        Configure<VcpLocalizationOptions>(options =>
        {
            // Makes AIManagementResource inherit VcpUiResource, so keys it lacks resolve from the
            // shared UI texts.
            options.Resources
                .Get<AIManagementResource>()
                .AddBaseTypes(
                    typeof(VcpUiResource)
                );
        });
    }
}
