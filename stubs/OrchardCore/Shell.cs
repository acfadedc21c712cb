// Stands in for Orchard Core's shell, the host's part: it enables a module's features and builds
// their services, with the stand-in services below in place of Orchard Core's own.
using System.Reflection;
using Microsoft.Extensions.DependencyInjection;
using OrchardCore.ContentManagement.Metadata;
using OrchardCore.Data.Migration;
using OrchardCore.DisplayManagement;

namespace OrchardCore.Modules;

public static class Shell
{
    public static ServiceProvider Build(Assembly module, IReadOnlyCollection<string> featureIds)
    {
        var declared = module.GetCustomAttributes<Manifest.FeatureAttribute>().Select(feature => feature.Id).ToArray();
        var unknown = featureIds.Except(declared).ToArray();
        if (unknown.Length > 0)
        {
            throw new ArgumentException(
                $"Unknown feature id(s): {string.Join(", ", unknown)}. {module.GetName().Name} declares: {string.Join(", ", declared)}.");
        }

        var services = new ServiceCollection();
        services.AddSingleton<IContentDefinitionManager, InMemoryContentDefinitionManager>();
        services.AddSingleton<DataMigrationRunner>();
        services.AddScoped<IShapeFactory, ShapeFactory>();
        services.AddScoped<IDisplayHelper, DisplayHelper>();

        // A Startup without [Feature] belongs to the feature named like the module's assembly.
        foreach (var startup in module.GetTypes().Where(type => type.IsSubclassOf(typeof(StartupBase))))
        {
            if (featureIds.Contains(startup.GetCustomAttribute<FeatureAttribute>()?.Id ?? module.GetName().Name))
            {
                ((StartupBase)Activator.CreateInstance(startup)!).ConfigureServices(services);
            }
        }

        return services.BuildServiceProvider();
    }
}
