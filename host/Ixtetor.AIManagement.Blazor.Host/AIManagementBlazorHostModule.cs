using Ixtetor.AIManagement.Blazor;
using Ixtetor.Vcp.Modularity;

namespace Ixtetor.AIManagement.Blazor.Host;

[DependsOn(
    typeof(AIManagementBlazorModule),
    typeof(AIManagementApplicationModule)
)]
public class AIManagementBlazorHostModule : VcpModule
{
}
