// Stand-in for the Ixtetor.Vcp menu system, written from the project's callers:
// registered IMenuContributors fill a named menu each time it is built.
using Microsoft.AspNetCore.Authorization;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Options;

namespace Ixtetor.Vcp.UI.Navigation;

public static class StandardMenus
{
    public const string Main = "Main";
}

public class VcpNavigationOptions
{
    public List<IMenuContributor> MenuContributors { get; } = new();
}

public interface IMenuContributor
{
    Task ConfigureMenuAsync(MenuConfigurationContext context);
}

public class ApplicationMenuItem
{
    public string Name { get; }
    public string DisplayName { get; }
    public string? Url { get; }
    public string? Icon { get; }
    public int Order { get; }
    public List<ApplicationMenuItem> Items { get; } = new();

    public ApplicationMenuItem(string name, string displayName, string? url = null, string? icon = null, int order = 1000)
    {
        Name = name;
        DisplayName = displayName;
        Url = url;
        Icon = icon;
        Order = order;
    }

    public ApplicationMenuItem AddItem(ApplicationMenuItem item)
    {
        Items.Add(item);
        return this;
    }
}

public class ApplicationMenu
{
    public string Name { get; }
    public List<ApplicationMenuItem> Items { get; } = new();

    public ApplicationMenu(string name)
    {
        Name = name;
    }

    public ApplicationMenu AddItem(ApplicationMenuItem item)
    {
        Items.Add(item);
        return this;
    }
}

public class MenuConfigurationContext
{
    public ApplicationMenu Menu { get; }
    public IServiceProvider ServiceProvider { get; }

    public MenuConfigurationContext(ApplicationMenu menu, IServiceProvider serviceProvider)
    {
        Menu = menu;
        ServiceProvider = serviceProvider;
    }

    public Task<bool> IsGrantedAsync(string policyName)
    {
        return ServiceProvider.GetRequiredService<IAuthorizationService>().IsGrantedAsync(policyName);
    }

    public IStringLocalizer GetLocalizer<T>()
    {
        return ServiceProvider.GetRequiredService<IStringLocalizer<T>>();
    }
}

public interface IMenuManager
{
    Task<ApplicationMenu> GetAsync(string name);
}

public class MenuManager : IMenuManager
{
    private readonly IServiceProvider _serviceProvider;
    private readonly VcpNavigationOptions _options;

    public MenuManager(IServiceProvider serviceProvider, IOptions<VcpNavigationOptions> options)
    {
        _serviceProvider = serviceProvider;
        _options = options.Value;
    }

    public async Task<ApplicationMenu> GetAsync(string name)
    {
        var menu = new ApplicationMenu(name);
        var context = new MenuConfigurationContext(menu, _serviceProvider);
        foreach (var contributor in _options.MenuContributors)
        {
            await contributor.ConfigureMenuAsync(context);
        }

        return menu;
    }
}
