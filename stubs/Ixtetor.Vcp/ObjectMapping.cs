// Stand-in for the Ixtetor.Vcp object mapping with Mapperly, written from the project's callers:
// AddMapperlyObjectMapper<TContext>() registers the [Mapper] classes of TContext's assembly, and
// IObjectMapper<TContext>.Map<TSource, TDestination>() runs the generated mapper for that pair.
using Ixtetor.Vcp.Modularity;
using Ixtetor.Vcp.ObjectMapping;
using Microsoft.Extensions.DependencyInjection;

namespace Ixtetor.Vcp.ObjectMapping
{
    public interface IObjectMapper
    {
        TDestination Map<TSource, TDestination>(TSource source);

        TDestination Map<TSource, TDestination>(TSource source, TDestination destination);
    }

    public interface IObjectMapper<TContext> : IObjectMapper
    {
    }
}

namespace Ixtetor.Vcp.Mapperly
{
    public abstract class MapperBase<TSource, TDestination>
    {
        public abstract TDestination Map(TSource source);

        public abstract void Map(TSource source, TDestination destination);
    }

    public class MapperlyObjectMapper<TContext> : IObjectMapper<TContext>
    {
        private readonly IServiceProvider _serviceProvider;

        public MapperlyObjectMapper(IServiceProvider serviceProvider)
        {
            _serviceProvider = serviceProvider;
        }

        public TDestination Map<TSource, TDestination>(TSource source)
        {
            return GetMapper<TSource, TDestination>().Map(source);
        }

        public TDestination Map<TSource, TDestination>(TSource source, TDestination destination)
        {
            GetMapper<TSource, TDestination>().Map(source, destination);
            return destination;
        }

        private MapperBase<TSource, TDestination> GetMapper<TSource, TDestination>()
        {
            return _serviceProvider.GetService<MapperBase<TSource, TDestination>>()
                   ?? throw new InvalidOperationException($"No mapper from {typeof(TSource).Name} to {typeof(TDestination).Name}.");
        }
    }

    public class VcpMapperlyModule : VcpModule
    {
        public override void ConfigureServices(ServiceConfigurationContext context)
        {
            context.Services.AddTransient<IObjectMapper, MapperlyObjectMapper<object>>();
        }
    }

    public static class VcpMapperlyServiceCollectionExtensions
    {
        public static IServiceCollection AddMapperlyObjectMapper<TContext>(this IServiceCollection services)
        {
            foreach (var type in typeof(TContext).Assembly.GetTypes().Where(t => !t.IsAbstract && t.IsClass))
            {
                for (var baseType = type.BaseType; baseType != null; baseType = baseType.BaseType)
                {
                    if (baseType.IsGenericType && baseType.GetGenericTypeDefinition() == typeof(MapperBase<,>))
                    {
                        services.AddTransient(baseType, type);
                    }
                }
            }

            services.AddTransient<IObjectMapper<TContext>, MapperlyObjectMapper<TContext>>();
            return services;
        }
    }
}
