// Stands in for Orchard Core's module types (OrchardCore.Modules), which no package registry here serves.
using Microsoft.Extensions.DependencyInjection;

namespace OrchardCore.Modules;

/// <summary>Ties a class to the feature whose id it names; without it, a class belongs to the module's own feature.</summary>
[AttributeUsage(AttributeTargets.Class)]
public sealed class FeatureAttribute(string id) : Attribute
{
    public string Id => id;
}

public abstract class StartupBase
{
    public virtual void ConfigureServices(IServiceCollection services)
    {
    }
}
