// Stand-in for the Ixtetor.Vcp current user, written from the project's callers:
// the signed-in principal of the AuthenticationStateProvider, its id from the NameIdentifier claim.
using System.Security.Claims;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.Extensions.DependencyInjection;

namespace Ixtetor.Vcp.Users;

public interface ICurrentUser
{
    bool IsAuthenticated { get; }

    Guid? Id { get; }

    string? UserName { get; }
}

public class CurrentUser : ICurrentUser
{
    protected IServiceProvider ServiceProvider { get; }

    public CurrentUser(IServiceProvider serviceProvider)
    {
        ServiceProvider = serviceProvider;
    }

    public virtual bool IsAuthenticated => Principal.Identity?.IsAuthenticated == true;

    public virtual Guid? Id => Guid.TryParse(Principal.FindFirst(ClaimTypes.NameIdentifier)?.Value, out var id) ? id : null;

    public virtual string? UserName => Principal.FindFirst(ClaimTypes.Name)?.Value;

    /// <summary>The circuit's authentication state is known from its start; a pending one counts as anonymous (no blocking wait).</summary>
    protected virtual ClaimsPrincipal Principal
    {
        get
        {
            var state = ServiceProvider.GetService<AuthenticationStateProvider>()?.GetAuthenticationStateAsync();
            return state is { IsCompletedSuccessfully: true } ? state.Result.User : new ClaimsPrincipal();
        }
    }
}
