// Stands in for Orchard Core's shape attribute registration (OrchardCore.DisplayManagement.Descriptors).
using Microsoft.Extensions.DependencyInjection;

namespace OrchardCore.DisplayManagement.Descriptors;

/// <summary>Marks a method that displays the shape type it is named after.</summary>
[AttributeUsage(AttributeTargets.Method)]
public sealed class ShapeAttribute : Attribute
{
}

public interface IShapeAttributeProvider
{
}

public static class ShapeAttributeServiceCollectionExtensions
{
    public static IServiceCollection AddShapeAttributes<TProvider>(this IServiceCollection services)
        where TProvider : class, IShapeAttributeProvider =>
        services.AddScoped<IShapeAttributeProvider, TProvider>();
}
