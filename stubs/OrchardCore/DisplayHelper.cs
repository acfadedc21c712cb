// Stands in for Orchard Core's display manager (OrchardCore.DisplayManagement): a shape is displayed
// by the [Shape] method named like its type, else by its Html property, which stands in for another
// module's template.
using System.Reflection;
using Microsoft.AspNetCore.Html;
using OrchardCore.DisplayManagement.Descriptors;

namespace OrchardCore.DisplayManagement;

public interface IDisplayHelper
{
    Task<IHtmlContent> ShapeExecuteAsync(IShape shape);
}

public sealed class DisplayHelper(IEnumerable<IShapeAttributeProvider> providers, IShapeFactory shapeFactory) : IDisplayHelper
{
    public Task<IHtmlContent> ShapeExecuteAsync(IShape shape)
    {
        var type = shape.Metadata.Type;
        foreach (var provider in providers)
        {
            var method = provider.GetType().GetMethod(type);
            if (method?.GetCustomAttribute<ShapeAttribute>() is not null)
            {
                // Parameters bind by type; the one that is neither helper nor factory takes the shape.
                var arguments = method.GetParameters()
                    .Select(parameter =>
                        parameter.ParameterType == typeof(IDisplayHelper) ? this
                        : parameter.ParameterType == typeof(IShapeFactory) ? shapeFactory
                        : (object)shape)
                    .ToArray();
                return (Task<IHtmlContent>)method.Invoke(provider, arguments)!;
            }
        }

        if (shape is Shape { Properties: var properties } && properties.TryGetValue("Html", out var html))
        {
            return Task.FromResult<IHtmlContent>(new HtmlString(html as string));
        }

        throw new InvalidOperationException($"No [Shape] method or Html displays the shape type '{type}'.");
    }
}
