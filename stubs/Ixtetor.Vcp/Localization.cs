// Stand-in for the Ixtetor.Vcp localization system, written from the project's callers:
// resources are registered by type, read their texts from an embedded "<culture>.json"
// ({ "culture": "en", "texts": { "Key": "Text" } }) and fall back to their base resources.
using System.Text.Json;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Options;

namespace Ixtetor.Vcp.Localization;

public class VcpLocalizationOptions
{
    public LocalizationResourceDictionary Resources { get; } = new();

    public Type? DefaultResourceType { get; set; }
}

public class LocalizationResourceDictionary : Dictionary<Type, LocalizationResource>
{
    public LocalizationResource Add<TResource>(string? defaultCultureName = null)
    {
        var resource = new LocalizationResource(typeof(TResource));
        this[typeof(TResource)] = resource;
        return resource;
    }

    public LocalizationResource Get<TResource>()
    {
        return this[typeof(TResource)];
    }
}

public class LocalizationResource
{
    public Type ResourceType { get; }
    public List<Type> BaseResourceTypes { get; } = new();
    public Dictionary<string, string> Texts { get; } = new();

    public LocalizationResource(Type resourceType)
    {
        ResourceType = resourceType;
    }

    public LocalizationResource AddBaseTypes(params Type[] types)
    {
        BaseResourceTypes.AddRange(types);
        return this;
    }

    public LocalizationResource AddVirtualJson(string virtualPath)
    {
        var suffix = virtualPath.Trim('/').Replace('/', '.') + ".en.json";
        var assembly = ResourceType.Assembly;
        var name = assembly.GetManifestResourceNames().First(n => n.EndsWith(suffix, StringComparison.Ordinal));
        using var stream = assembly.GetManifestResourceStream(name)!;
        using var document = JsonDocument.Parse(stream);
        foreach (var text in document.RootElement.GetProperty("texts").EnumerateObject())
        {
            Texts[text.Name] = text.Value.GetString() ?? string.Empty;
        }

        return this;
    }
}

public class VcpStringLocalizerFactory : IStringLocalizerFactory
{
    private readonly VcpLocalizationOptions _options;

    public VcpStringLocalizerFactory(IOptions<VcpLocalizationOptions> options)
    {
        _options = options.Value;
    }

    public IStringLocalizer Create(Type resourceSource)
    {
        return new VcpStringLocalizer(_options, resourceSource);
    }

    public IStringLocalizer Create(string baseName, string location)
    {
        return new VcpStringLocalizer(_options, typeof(object));
    }
}

public class VcpStringLocalizer : IStringLocalizer
{
    private readonly VcpLocalizationOptions _options;
    private readonly Type _resourceType;

    public VcpStringLocalizer(VcpLocalizationOptions options, Type resourceType)
    {
        _options = options;
        _resourceType = resourceType;
    }

    public LocalizedString this[string name]
    {
        get
        {
            var value = Find(_resourceType, name);
            return new LocalizedString(name, value ?? name, value == null);
        }
    }

    public LocalizedString this[string name, params object[] arguments]
    {
        get
        {
            var text = this[name];
            return new LocalizedString(name, string.Format(text.Value, arguments), text.ResourceNotFound);
        }
    }

    public IEnumerable<LocalizedString> GetAllStrings(bool includeParentCultures)
    {
        return _options.Resources.TryGetValue(_resourceType, out var resource)
            ? resource.Texts.Select(t => new LocalizedString(t.Key, t.Value))
            : [];
    }

    private string? Find(Type resourceType, string name)
    {
        if (!_options.Resources.TryGetValue(resourceType, out var resource))
        {
            return null;
        }

        if (resource.Texts.TryGetValue(name, out var value))
        {
            return value;
        }

        return resource.BaseResourceTypes.Select(t => Find(t, name)).FirstOrDefault(v => v != null);
    }
}
