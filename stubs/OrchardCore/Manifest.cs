// Stands in for Orchard Core's module manifest attributes (OrchardCore.Modules.Manifest).
namespace OrchardCore.Modules.Manifest;

[AttributeUsage(AttributeTargets.Assembly)]
public sealed class ModuleAttribute : Attribute
{
    public string? Name { get; set; }
    public string? Author { get; set; }
    public string? Version { get; set; }
}

[AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
public sealed class FeatureAttribute : Attribute
{
    public string Id { get; set; } = string.Empty;
    public string? Name { get; set; }
    public string? Description { get; set; }

    /// <summary>Ids of the features this one needs; the stand-in hosts no other module, so it takes them as present.</summary>
    public string[] Dependencies { get; set; } = [];
}
