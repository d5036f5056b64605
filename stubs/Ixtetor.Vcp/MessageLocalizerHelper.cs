// Stand-in for the Ixtetor.Vcp validation message localizer, written from the project's callers:
// Blazorise validations hand their messages to Localize, which looks them up in the resource's texts.
using Microsoft.Extensions.Localization;

namespace Ixtetor.Vcp.AspNetCore.Components.Web;

public class VcpBlazorMessageLocalizerHelper<TResource>
{
    private readonly IStringLocalizer<TResource> _localizer;

    public VcpBlazorMessageLocalizerHelper(IStringLocalizer<TResource> localizer)
    {
        _localizer = localizer;
    }

    public string Localize(string message, IEnumerable<string>? arguments)
    {
        var localizedArguments = (arguments ?? []).Select(a => (object)_localizer[a].Value).ToArray();
        return _localizer[message, localizedArguments];
    }
}
