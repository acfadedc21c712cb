// Stands in for Orchard Core's text field editor settings (OrchardCore.ContentFields.Settings).
namespace OrchardCore.ContentFields.Settings;

public enum EditorOption
{
    Dropdown,
}

/// <summary>An option of a predefined list: Name is what editors see, Value what is stored.</summary>
public sealed record ListValueOption(string Name, string Value);

public sealed class TextFieldPredefinedListEditorSettings
{
    public EditorOption Editor { get; set; }
    public string? DefaultValue { get; set; }
    public ListValueOption[] Options { get; set; } = [];
}
