/*
 * Sets up the contracts module. It registers the module's localization resource with "en" and its
 * JSON files under the virtual path "/Localization/AIManagement". It lists the permissions tied to
 * a single workspace resource, and registers the data source upload options.
 */
using Ixtetor.AIManagement.Localization;
using Ixtetor.AIManagement.Permissions;
using Ixtetor.AIManagement.WorkspaceDataSources;
using Ixtetor.Vcp.Localization;
using Ixtetor.Vcp.PermissionManagement;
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
        Configure<ResourcePermissionOptions>(options =>
        {
            // The key names the workspace type; update, delete, playground and data source access
            // are the permissions attached to one workspace.
            options.Permissions["Ixtetor.AIManagement.Workspaces.Workspace"] =
            [
                AIManagementPermissions.Workspaces.Update,
                AIManagementPermissions.Workspaces.Delete,
                AIManagementPermissions.Playground.Default,
                AIManagementPermissions.DataSources.Default
            ];
        });
        // Registered with the class defaults; no configuration section is bound here.
        context.Services.AddOptions<WorkspaceDataSourceOptions>();
    }
}
