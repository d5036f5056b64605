/*
 * Registers the host module, which pulls in the Blazor UI module and the application module and
 * makes the module's own localization resource the default one for text lookups.
 */
using Ixtetor.AIManagement.Blazor;
using Ixtetor.AIManagement.Localization;
using Ixtetor.Vcp.Localization;
using Ixtetor.Vcp.Modularity;

namespace Ixtetor.AIManagement.Blazor.Host;

[DependsOn(
    typeof(AIManagementBlazorModule),
    typeof(AIManagementApplicationModule)
)]
public class AIManagementBlazorHostModule : VcpModule
{
    public override void ConfigureServices(ServiceConfigurationContext context)
    {
        Configure<VcpLocalizationOptions>(options =>
        {
            options.DefaultResourceType = typeof(AIManagementResource);
        });
    }
}
