// Stand-in for the Ixtetor.Vcp permission system, written from the project's callers:
// every policy name ([Authorize("...")], IsGrantedAsync("...")) is a permission, granted when the
// signed-in user carries it as a "permission" claim.
using System.Security.Claims;
using Ixtetor.Vcp.Authorization;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;

namespace Ixtetor.Vcp.Authorization
{
    using Microsoft.AspNetCore.Authorization;

    public static class VcpClaimTypes
    {
        public const string Permission = "permission";
    }

    public class PermissionRequirement : IAuthorizationRequirement
    {
        public string PermissionName { get; }

        public PermissionRequirement(string permissionName)
        {
            PermissionName = permissionName;
        }
    }

    public class PermissionRequirementHandler : AuthorizationHandler<PermissionRequirement>
    {
        protected override Task HandleRequirementAsync(AuthorizationHandlerContext context, PermissionRequirement requirement)
        {
            if (context.User.HasClaim(VcpClaimTypes.Permission, requirement.PermissionName))
            {
                context.Succeed(requirement);
            }

            return Task.CompletedTask;
        }
    }

    public class VcpAuthorizationPolicyProvider : DefaultAuthorizationPolicyProvider
    {
        public VcpAuthorizationPolicyProvider(IOptions<AuthorizationOptions> options) : base(options)
        {
        }

        public override async Task<AuthorizationPolicy?> GetPolicyAsync(string policyName)
        {
            return await base.GetPolicyAsync(policyName)
                   ?? new AuthorizationPolicyBuilder().AddRequirements(new PermissionRequirement(policyName)).Build();
        }
    }

    public interface IVcpAuthorizationService : IAuthorizationService
    {
        Task<ClaimsPrincipal> GetCurrentPrincipalAsync();
    }

    public class VcpAuthorizationService : DefaultAuthorizationService, IVcpAuthorizationService
    {
        private readonly IServiceProvider _serviceProvider;

        public VcpAuthorizationService(
            IServiceProvider serviceProvider,
            IAuthorizationPolicyProvider policyProvider,
            IAuthorizationHandlerProvider handlers,
            ILogger<DefaultAuthorizationService> logger,
            IAuthorizationHandlerContextFactory contextFactory,
            IAuthorizationEvaluator evaluator,
            IOptions<AuthorizationOptions> options)
            : base(policyProvider, handlers, logger, contextFactory, evaluator, options)
        {
            _serviceProvider = serviceProvider;
        }

        public async Task<ClaimsPrincipal> GetCurrentPrincipalAsync()
        {
            var provider = _serviceProvider.GetService<AuthenticationStateProvider>();
            return provider == null ? new ClaimsPrincipal() : (await provider.GetAuthenticationStateAsync()).User;
        }
    }

    public static class VcpAuthorizationServiceCollectionExtensions
    {
        public static IServiceCollection AddVcpAuthorization(this IServiceCollection services)
        {
            services.AddAuthorizationCore();
            services.AddSingleton<IAuthorizationPolicyProvider, VcpAuthorizationPolicyProvider>();
            services.AddSingleton<IAuthorizationHandler, PermissionRequirementHandler>();
            services.AddTransient<IAuthorizationService, VcpAuthorizationService>();
            return services;
        }
    }
}

namespace Microsoft.AspNetCore.Authorization
{
    public static class VcpAuthorizationServiceExtensions
    {
        public static async Task<bool> IsGrantedAsync(this IAuthorizationService authorizationService, string policyName)
        {
            var principal = authorizationService is IVcpAuthorizationService vcpAuthorizationService
                ? await vcpAuthorizationService.GetCurrentPrincipalAsync()
                : new ClaimsPrincipal();
            return (await authorizationService.AuthorizeAsync(principal, policyName)).Succeeded;
        }
    }
}
