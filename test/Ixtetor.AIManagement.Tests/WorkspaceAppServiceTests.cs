/*
 * Exercises the workspace application service on a container built by HostContext with no
 * permissions denied. One test updates the system workspace named Default twice. With
 * OverrideSystemConfiguration set, the input's values are taken. Without it, the configured model,
 * base URL and key are kept, while the name, temperature and embedder model still follow the
 * input. The other test checks that a duplicate is a non-system copy and that a second duplicate
 * under the same name throws.
 */
using Ixtetor.AIManagement.Workspaces;
using Microsoft.Extensions.DependencyInjection;

namespace Ixtetor.AIManagement.Tests;

public class WorkspaceAppServiceTests
{
    private static (ServiceProvider Provider, IWorkspaceAppService Workspaces) Create()
    {
        var services = new ServiceCollection();
        HostContext.AddHostServices(services);
        var provider = services.BuildServiceProvider();
        return (provider, provider.GetRequiredService<IWorkspaceAppService>());
    }

    [Fact]
    public async Task A_system_workspace_keeps_the_configured_values_of_the_locked_fields_unless_it_overrides_them()
    {
        var (provider, workspaces) = Create();
        await using var _ = provider;
        var system = await workspaces.GetByNameAsync("Default");
        var update = new WorkspaceUpdateInput
        {
            Name = "Default", Provider = "OpenAI", ModelName = "other", ApiBaseUrl = "http://127.0.0.1:1/v1", Temperature = 0.2f, EmbedderModelName = "edited-embedder",
            OverrideSystemConfiguration = true
        };

        var overridden = await workspaces.UpdateAsync(system.Id, update);
        // The same input without the override is sent: the locked fields return to their
        // configured values, while Name, Temperature and EmbedderModelName still change.
        update.OverrideSystemConfiguration = false;
        update.Name = "Renamed";
        var kept = await workspaces.UpdateAsync(system.Id, update);
        // A freshly resolved service must still find the renamed system workspace by id, and the
        // list then holds only that one workspace.
        workspaces = provider.GetRequiredService<IWorkspaceAppService>();
        var keptAfterRename = await workspaces.UpdateAsync(system.Id, update);
        var list = await workspaces.GetListAsync(new WorkspaceGetListInput());

        Assert.Equal((true, "AIManagementHost"), (system.IsSystem, system.ApplicationName));
        Assert.Equal(("Renamed", "stand-in-chat", "http://127.0.0.1:5080/v1", "stand-in-key"), (kept.Name, kept.ModelName, kept.ApiBaseUrl, kept.ApiKey));
        Assert.Equal((0.2f, "edited-embedder"), (kept.Temperature, kept.EmbedderModelName));
        Assert.Equal(("stand-in-chat", 1), (keptAfterRename.ModelName, list.TotalCount));
        // With the override, the input's model and URL win, and ApiKey comes back null because the
        // input sets none.
        Assert.Equal(("other", "http://127.0.0.1:1/v1", (string?)null), (overridden.ModelName, overridden.ApiBaseUrl, overridden.ApiKey));
    }

    [Fact]
    public async Task A_duplicate_is_an_ordinary_copy_under_a_name_not_yet_taken()
    {
        var (provider, workspaces) = Create();
        await using var _ = provider;
        var system = await workspaces.GetByNameAsync("Default");

        var copy = await workspaces.DuplicateAsync(system.Id, new WorkspaceDuplicateInput { Name = "Default_Copy" });

        Assert.Equal((false, system.ModelName, system.VectorStoreSettings), (copy.IsSystem, copy.ModelName, copy.VectorStoreSettings));
        await Assert.ThrowsAsync<InvalidOperationException>(() => workspaces.DuplicateAsync(system.Id, new WorkspaceDuplicateInput { Name = "Default_Copy" }));
    }
}
