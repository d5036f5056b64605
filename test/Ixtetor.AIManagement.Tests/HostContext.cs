/*
 * Builds the service collection from which tests resolve app services and pages, using
 * appsettings.json from the test output folder and an authentication state that never changes. A
 * test may pass permission names that are then removed from the signed-in user, to see how the
 * code behaves without them.
 */
using System.Security.Claims;
using Ixtetor.AIManagement.Blazor.Host;
using Microsoft.AspNetCore.Components.Authorization;
using Ixtetor.Vcp.Modularity;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;

namespace Ixtetor.AIManagement.Tests;

// Starts the module graph as the host does, signed in as the host's stand-in user.
public static class HostContext
{
    /// <summary>
    /// Loaded once per test process and shared by every provider and by tests that read values such
    /// as the user id.
    /// </summary>
    public static IConfiguration Configuration { get; } = new ConfigurationBuilder()
        .AddJsonFile(Path.Combine(AppContext.BaseDirectory, "appsettings.json"))
        .Build();

    public static void AddHostServices(IServiceCollection services, params string[] deniedPermissions)
    {
        services.AddLogging();
        services.AddSingleton(Configuration);
        services.AddApplication<AIManagementBlazorHostModule>();
        var principal = SignInStandIn.CreatePrincipal(Configuration);
        // Claims are dropped by their value, whatever their type; the non-empty authentication
        // type "Test" makes the identity count as authenticated.
        var identity = new ClaimsIdentity(principal.Claims.Where(c => !deniedPermissions.Contains(c.Value)), "Test");
        // It is registered after the modules, so this provider is the one resolved even if a
        // module registers another.
        services.AddSingleton<AuthenticationStateProvider>(new FixedAuthenticationStateProvider(new ClaimsPrincipal(identity)));
    }

    private class FixedAuthenticationStateProvider(ClaimsPrincipal user) : AuthenticationStateProvider
    {
        public override Task<AuthenticationState> GetAuthenticationStateAsync() => Task.FromResult(new AuthenticationState(user));
    }
}
