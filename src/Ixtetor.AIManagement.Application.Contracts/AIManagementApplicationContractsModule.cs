using Ixtetor.AIManagement.Localization;
using Ixtetor.Vcp.Localization;
using Ixtetor.Vcp.Modularity;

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
    }
}
