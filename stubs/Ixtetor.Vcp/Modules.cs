// Stand-in for the Ixtetor.Vcp framework modules that the AI Management module depends on,
// written from the project's callers: each registers the framework services above.
using Ixtetor.Vcp.AspNetCore.Components.Messages;
using Ixtetor.Vcp.AspNetCore.Components.Notifications;
using Ixtetor.Vcp.AspNetCore.Components.Web.Theming.Routing;
using Ixtetor.Vcp.Authorization;
using Ixtetor.Vcp.Localization;
using Ixtetor.Vcp.Modularity;
using Ixtetor.Vcp.UI.Navigation;
using Ixtetor.Vcp.Users;
using Localization.Resources.VcpUi;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;
using Microsoft.Extensions.Localization;

namespace Ixtetor.Vcp.AspNetCore.Components.Web.Theming.Routing
{
    public class VcpRouterOptions
    {
        public List<System.Reflection.Assembly> AdditionalAssemblies { get; } = new();
    }
}

namespace Ixtetor.Vcp.AspNetCore.Components.Web.Theming
{
    public class VcpAspNetCoreComponentsWebThemingModule : VcpModule
    {
        public override void ConfigureServices(ServiceConfigurationContext context)
        {
            context.Services.Replace(ServiceDescriptor.Singleton<IStringLocalizerFactory, VcpStringLocalizerFactory>());
            context.Services.TryAddTransient(typeof(IStringLocalizer<>), typeof(StringLocalizer<>));
            context.Services.AddTransient<IMenuManager, MenuManager>();
            context.Services.AddSingleton<IApplicationInfoAccessor, ApplicationInfoAccessor>();
            context.Services.AddOptions<VcpRouterOptions>();
            context.Services.AddTransient(typeof(Ixtetor.Vcp.AspNetCore.Components.Web.VcpBlazorMessageLocalizerHelper<>));
            context.Services.AddScoped<IUiMessageService, UiMessageService>();
            context.Services.AddScoped<IUiNotificationService, UiNotificationService>();
            context.Services.AddScoped<ILocalStorageService, LocalStorageService>();
            context.Services.AddScoped<ICurrentUser, CurrentUser>();
            Configure<VcpLocalizationOptions>(options =>
            {
                options.Resources.Add<VcpUiResource>("en").AddVirtualJson("/Localization/VcpUi");
            });
        }
    }
}

namespace Ixtetor.Vcp.PermissionManagement.Blazor
{
    public class VcpPermissionManagementBlazorModule : VcpModule
    {
        public override void ConfigureServices(ServiceConfigurationContext context)
        {
            context.Services.AddVcpAuthorization();
            context.Services.AddSingleton<Ixtetor.Vcp.PermissionManagement.ResourcePermissionStore>();
        }
    }
}
