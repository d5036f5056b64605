// Stand-in for the Ixtetor.Vcp module system, written from the project's callers:
// a module declares its dependencies with [DependsOn]; AddApplication<T>() runs every module's
// ConfigureServices once, dependencies first.
using System.Reflection;
using Microsoft.Extensions.DependencyInjection;

namespace Ixtetor.Vcp.Modularity;

[AttributeUsage(AttributeTargets.Class)]
public class DependsOnAttribute : Attribute
{
    public Type[] DependedTypes { get; }

    public DependsOnAttribute(params Type[] dependedTypes)
    {
        DependedTypes = dependedTypes;
    }
}

public class ServiceConfigurationContext
{
    public IServiceCollection Services { get; }

    public ServiceConfigurationContext(IServiceCollection services)
    {
        Services = services;
    }
}

public abstract class VcpModule
{
    protected internal ServiceConfigurationContext ServiceConfigurationContext { get; internal set; } = default!;

    public virtual void ConfigureServices(ServiceConfigurationContext context)
    {
    }

    protected void Configure<TOptions>(Action<TOptions> configureOptions) where TOptions : class
    {
        ServiceConfigurationContext.Services.Configure(configureOptions);
    }

    public static IReadOnlyList<Type> GetModuleOrder(Type startupModuleType)
    {
        var ordered = new List<Type>();
        Visit(startupModuleType, ordered);
        return ordered;
    }

    private static void Visit(Type moduleType, List<Type> ordered)
    {
        if (ordered.Contains(moduleType))
        {
            return;
        }

        foreach (var dependsOn in moduleType.GetCustomAttributes<DependsOnAttribute>(true))
        {
            foreach (var dependedType in dependsOn.DependedTypes)
            {
                Visit(dependedType, ordered);
            }
        }

        ordered.Add(moduleType);
    }
}

public static class VcpApplicationServiceCollectionExtensions
{
    public static IServiceCollection AddApplication<TStartupModule>(this IServiceCollection services)
        where TStartupModule : VcpModule
    {
        var context = new ServiceConfigurationContext(services);
        foreach (var moduleType in VcpModule.GetModuleOrder(typeof(TStartupModule)))
        {
            var module = (VcpModule)Activator.CreateInstance(moduleType)!;
            module.ServiceConfigurationContext = context;
            module.ConfigureServices(context);
        }

        return services;
    }
}
