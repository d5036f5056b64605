using Ixtetor.Vcp.Modularity;

namespace Ixtetor.AIManagement.Client.Blazor;

[DependsOn(typeof(AIManagementApplicationContractsModule))]
public class AIManagementClientBlazorModule : VcpModule
{
}
