// Stands in for Orchard Core's content definition builders (OrchardCore.ContentManagement.Metadata.Builders),
// which alter the stored definitions in place.
namespace OrchardCore.ContentManagement.Metadata.Builders;

public sealed class ContentPartDefinitionBuilder(ContentPartDefinition definition)
{
    public ContentPartDefinition Definition => definition;

    public ContentPartDefinitionBuilder WithField(string name, Action<ContentPartFieldDefinitionBuilder> alter)
    {
        var field = definition.Fields.Find(field => field.Name == name);
        if (field is null)
        {
            definition.Fields.Add(field = new ContentPartFieldDefinition(name));
        }

        alter(new ContentPartFieldDefinitionBuilder(field));
        return this;
    }
}

public sealed class ContentPartFieldDefinitionBuilder(ContentPartFieldDefinition field)
{
    public ContentPartFieldDefinitionBuilder OfType(string fieldType)
    {
        field.FieldType = fieldType;
        return this;
    }

    public ContentPartFieldDefinitionBuilder WithDisplayName(string displayName)
    {
        field.DisplayName = displayName;
        return this;
    }

    public ContentPartFieldDefinitionBuilder WithEditor(string editor)
    {
        field.Editor = editor;
        return this;
    }

    public ContentPartFieldDefinitionBuilder WithSettings<TSettings>(TSettings settings)
        where TSettings : class
    {
        // The settings object itself is stored here, whereas Orchard Core serializes it to JSON
        // under the same type-name key.
        field.Settings[typeof(TSettings).Name] = settings;
        return this;
    }
}

public sealed class ContentTypeDefinitionBuilder(ContentTypeDefinition definition)
{
    public ContentTypeDefinitionBuilder WithPart(string partName)
    {
        if (!definition.Parts.Contains(partName))
        {
            definition.Parts.Add(partName);
        }

        return this;
    }
}
