// Stands in for Orchard Core's content part settings (OrchardCore.ContentManagement.Metadata.Settings).
using OrchardCore.ContentManagement.Metadata.Builders;

namespace OrchardCore.ContentManagement.Metadata.Settings;

public sealed class ContentPartSettings
{
    public bool Attachable { get; set; }
    public string? Description { get; set; }
}

public static class ContentPartDefinitionBuilderExtensions
{
    /// <summary>
    /// This extension takes no flag and always sets true, while Orchard Core's takes an optional
    /// bool that defaults to true.
    /// </summary>
    public static ContentPartDefinitionBuilder Attachable(this ContentPartDefinitionBuilder builder)
    {
        builder.Definition.Settings.Attachable = true;
        return builder;
    }

    public static ContentPartDefinitionBuilder WithDescription(this ContentPartDefinitionBuilder builder, string description)
    {
        builder.Definition.Settings.Description = description;
        return builder;
    }
}
