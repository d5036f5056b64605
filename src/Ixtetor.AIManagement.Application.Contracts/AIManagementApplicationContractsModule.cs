using Ixtetor.AIManagement.Localization;
using Ixtetor.AIManagement.WorkspaceDataSources;
using Ixtetor.Vcp.Localization;
using Ixtetor.Vcp.Modularity;
using Microsoft.Extensions.DependencyInjection;

namespace Ixtetor.AIManagement;

public class AIManagementApplicationContractsModule : VcpModule
{
    public override void ConfigureServices(ServiceConfigurationContext context)
    {
        Configure<VcpLocalizationOptions>(options =>
        {
            options.Resources
                .Add<AIManagementResource>("en")
                .AddVirtualJson("/Localization/AIManagement");
        });
        context.Services.AddOptions<WorkspaceDataSourceOptions>();
    }
}
