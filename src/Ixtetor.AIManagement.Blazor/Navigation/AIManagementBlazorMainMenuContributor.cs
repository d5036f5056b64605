/*
 * Adds an AI management group to the main menu, holding a Workspaces entry and an MCP servers
 * entry, each only when the current user holds that entry's permission.
 */
using System.Threading.Tasks;
using Ixtetor.AIManagement.Localization;
using Ixtetor.AIManagement.Permissions;
using Ixtetor.Vcp.UI.Navigation;

namespace Ixtetor.AIManagement.Blazor.Navigation;

public class AIManagementBlazorMainMenuContributor : IMenuContributor
{
    public async Task ConfigureMenuAsync(MenuConfigurationContext context)
    {
        if (context.Menu.Name != StandardMenus.Main)
        {
            return;
        }

        var l = context.GetLocalizer<AIManagementResource>();
        var aiManagementMenu = new ApplicationMenuItem(AIManagementPermissions.GroupName, l["Menu:AIManagement"], icon: "fa-solid fa-robot");

        if (await context.IsGrantedAsync(AIManagementPermissions.Workspaces.Default))
        {
            aiManagementMenu.AddItem(new ApplicationMenuItem(AIManagementPermissions.Workspaces.Default, l["Menu:Workspaces"], "/ai-management/workspaces", "fa-solid fa-layer-group"));
        }

        if (await context.IsGrantedAsync(AIManagementPermissions.McpServers.Default))
        {
            aiManagementMenu.AddItem(new ApplicationMenuItem(AIManagementPermissions.McpServers.Default, l["Menu:McpServers"], "/ai-management/mcp-servers", "fa-solid fa-server"));
        }

        // The group is added only when it has at least one entry, so a user with neither
        // permission sees no empty group.
        if (aiManagementMenu.Items.Count > 0)
        {
            context.Menu.AddItem(aiManagementMenu);
        }
    }
}
