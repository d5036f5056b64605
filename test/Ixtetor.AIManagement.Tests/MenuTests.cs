/*
 * Builds the host's service container with chosen permissions denied and reads the main menu from
 * the menu manager. The tests expect a single AI Management group holding the Workspaces and MCP
 * Servers pages, in that order, and expect the MCP Servers item to be dropped when
 * AIManagement.McpServers is denied.
 */
using Ixtetor.Vcp.UI.Navigation;
using Microsoft.Extensions.DependencyInjection;

namespace Ixtetor.AIManagement.Tests;

public class MenuTests
{
    private static async Task<ApplicationMenu> GetMainMenuAsync(params string[] deniedPermissions)
    {
        var services = new ServiceCollection();
        HostContext.AddHostServices(services, deniedPermissions);
        // The provider is disposed when this method returns, after the menu has been fetched, so
        // callers only inspect the returned menu object.
        await using var provider = services.BuildServiceProvider();
        return await provider.GetRequiredService<IMenuManager>().GetAsync(StandardMenus.Main);
    }

    [Fact]
    public async Task Main_menu_has_the_AI_Management_group_with_its_two_pages()
    {
        var group = Assert.Single((await GetMainMenuAsync()).Items);

        Assert.Equal("AI Management", group.DisplayName);
        Assert.Equal(["/ai-management/workspaces", "/ai-management/mcp-servers"], group.Items.Select(i => i.Url));
        Assert.Equal(["Workspaces", "MCP Servers"], group.Items.Select(i => i.DisplayName));
    }

    [Fact]
    public async Task A_user_without_the_McpServers_permission_does_not_get_its_item()
    {
        var group = Assert.Single((await GetMainMenuAsync("AIManagement.McpServers")).Items);

        Assert.Equal(["/ai-management/workspaces"], group.Items.Select(i => i.Url));
    }
}
