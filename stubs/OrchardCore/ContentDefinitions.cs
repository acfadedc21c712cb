// Stands in for Orchard Core's content definitions (OrchardCore.ContentManagement.Metadata): an
// in-memory store whose builders alter the stored part and type definitions in place.
using OrchardCore.ContentManagement.Metadata.Builders;
using OrchardCore.ContentManagement.Metadata.Settings;

namespace OrchardCore.ContentManagement.Metadata;

public interface IContentDefinitionManager
{
    Task AlterPartDefinitionAsync(string name, Action<ContentPartDefinitionBuilder> alter);
    Task AlterTypeDefinitionAsync(string name, Action<ContentTypeDefinitionBuilder> alter);
    Task<IReadOnlyList<ContentPartDefinition>> ListPartDefinitionsAsync();
    Task<IReadOnlyList<ContentTypeDefinition>> ListTypeDefinitionsAsync();
}

public sealed class ContentPartDefinition(string name)
{
    public string Name => name;
    public ContentPartSettings Settings { get; } = new();
    public List<ContentPartFieldDefinition> Fields { get; } = [];
}

public sealed class ContentPartFieldDefinition(string name)
{
    public string Name => name;
    public string? FieldType { get; set; }
    public string? DisplayName { get; set; }
    public string? Editor { get; set; }

    /// <summary>Settings objects by their type's name, one of each type.</summary>
    public Dictionary<string, object> Settings { get; } = [];
}

public sealed class ContentTypeDefinition(string name)
{
    public string Name => name;
    public List<string> Parts { get; } = [];
}

public sealed class InMemoryContentDefinitionManager : IContentDefinitionManager
{
    private readonly Dictionary<string, ContentPartDefinition> _parts = [];
    private readonly Dictionary<string, ContentTypeDefinition> _types = [];

    public Task AlterPartDefinitionAsync(string name, Action<ContentPartDefinitionBuilder> alter)
    {
        alter(new ContentPartDefinitionBuilder(GetOrAdd(_parts, name, () => new ContentPartDefinition(name))));
        return Task.CompletedTask;
    }

    public Task AlterTypeDefinitionAsync(string name, Action<ContentTypeDefinitionBuilder> alter)
    {
        alter(new ContentTypeDefinitionBuilder(GetOrAdd(_types, name, () => new ContentTypeDefinition(name))));
        return Task.CompletedTask;
    }

    /// <summary>
    /// The listed definitions are the live stored objects, so a later alter changes them in place,
    /// unlike Orchard Core, which builds new definitions on each alter.
    /// </summary>
    public Task<IReadOnlyList<ContentPartDefinition>> ListPartDefinitionsAsync() =>
        Task.FromResult<IReadOnlyList<ContentPartDefinition>>([.. _parts.Values]);

    public Task<IReadOnlyList<ContentTypeDefinition>> ListTypeDefinitionsAsync() =>
        Task.FromResult<IReadOnlyList<ContentTypeDefinition>>([.. _types.Values]);

    private static T GetOrAdd<T>(Dictionary<string, T> definitions, string name, Func<T> create)
    {
        if (!definitions.TryGetValue(name, out var definition))
        {
            definitions[name] = definition = create();
        }

        return definition;
    }
}
