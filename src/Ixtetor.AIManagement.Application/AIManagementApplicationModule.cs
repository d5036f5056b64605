/*
 * Registers the application services of the module. The store, mapper, client factory and vector
 * store are singletons, so every request works on the same stored records. The app services are
 * transient and get those shared instances injected.
 */
using Ixtetor.AIManagement.ChatMessages;
using Ixtetor.AIManagement.McpServers;
using Ixtetor.AIManagement.WorkspaceDataSources;
using Ixtetor.AIManagement.Workspaces;
using Ixtetor.Vcp.Modularity;
using Microsoft.Extensions.DependencyInjection;

namespace Ixtetor.AIManagement;

[DependsOn(typeof(AIManagementApplicationContractsModule))]
public class AIManagementApplicationModule : VcpModule
{
    public override void ConfigureServices(ServiceConfigurationContext context)
    {
        // One instance holds all records for the life of the application.
        context.Services.AddSingleton<AIManagementStore>();
        context.Services.AddSingleton<AIManagementApplicationMapper>();
        context.Services.AddSingleton<McpServerClientFactory>();
        context.Services.AddTransient<IMcpServerAppService, McpServerAppService>();
        context.Services.AddOptions<SystemWorkspaceOptions>().BindConfiguration("AIManagement");
        context.Services.AddTransient<IWorkspaceAppService, WorkspaceAppService>();
        context.Services.AddSingleton<WorkspaceVectorStore>();
        context.Services.AddTransient<IWorkspaceDataSourceAppService, WorkspaceDataSourceAppService>();
        context.Services.AddTransient<IChatCompletionAppService, ChatCompletionAppService>();
    }
}
