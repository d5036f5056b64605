// Stand-in for the Ixtetor.Vcp component base, written from the project's callers:
// L reads the texts of LocalizationResource, ObjectMapper maps through the mappers of ObjectMapperContext.
using Ixtetor.Vcp.AspNetCore.Components.Messages;
using Ixtetor.Vcp.AspNetCore.Components.Notifications;
using Ixtetor.Vcp.Localization;
using Ixtetor.Vcp.ObjectMapping;
using Ixtetor.Vcp.Users;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Options;

namespace Ixtetor.Vcp.AspNetCore.Components;

public abstract class VcpComponentBase : ComponentBase
{
    [Inject]
    protected IServiceProvider ServiceProvider { get; set; } = default!;

    [Inject]
    protected IAuthorizationService AuthorizationService { get; set; } = default!;

    [Inject]
    protected IUiMessageService Message { get; set; } = default!;

    [Inject]
    protected IUiNotificationService Notify { get; set; } = default!;

    [Inject]
    protected ICurrentUser CurrentUser { get; set; } = default!;

    protected Type? LocalizationResource { get; set; }

    protected Type? ObjectMapperContext { get; set; }

    private IStringLocalizer? _localizer;

    protected IStringLocalizer L => _localizer ??= ServiceProvider.GetRequiredService<IStringLocalizerFactory>()
        .Create(LocalizationResource ?? ServiceProvider.GetRequiredService<IOptions<VcpLocalizationOptions>>().Value.DefaultResourceType ?? typeof(object));

    protected IObjectMapper ObjectMapper => ObjectMapperContext == null
        ? ServiceProvider.GetRequiredService<IObjectMapper>()
        : (IObjectMapper)ServiceProvider.GetRequiredService(typeof(IObjectMapper<>).MakeGenericType(ObjectMapperContext));

    protected virtual async Task HandleErrorAsync(Exception exception)
    {
        await Message.Error(exception.Message);
        await InvokeAsync(StateHasChanged);
    }
}
