// Stands in for Orchard Core's shapes (OrchardCore.DisplayManagement): a shape has metadata with its
// type and layout hints, holds its child items in order, and answers dynamic reads of its properties.
using System.Collections;
using System.Dynamic;

namespace OrchardCore.DisplayManagement;

public interface IShape
{
    ShapeMetadata Metadata { get; }
}

public sealed class ShapeMetadata
{
    public string Type { get; set; } = string.Empty;
    public Grouping TabGrouping { get; set; } = new();
    public Grouping CardGrouping { get; set; } = new();
    public ColumnGrouping ColumnGrouping { get; set; } = new();
}

/// <summary>A tab or card hint; a shape without a name carries no hint.</summary>
public record Grouping(string Name = "", string? Position = null)
{
    public bool HasValue => !string.IsNullOrEmpty(Name);
}

public sealed record ColumnGrouping(string Name = "", string? Position = null, string? Width = null) : Grouping(Name, Position);

public sealed class Shape : DynamicObject, IShape, IEnumerable<object>
{
    private readonly List<object> _items = [];

    public ShapeMetadata Metadata { get; } = new();
    public Dictionary<string, object?> Properties { get; } = [];

    public void Add(object item) => _items.Add(item);

    // A property never set reads as null, as templates expect.
    public override bool TryGetMember(GetMemberBinder binder, out object? result)
    {
        result = Properties.GetValueOrDefault(binder.Name);
        return true;
    }

    public IEnumerator<object> GetEnumerator() => _items.GetEnumerator();

    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
}

public interface IShapeFactory
{
    Shape Create(string shapeType);
}

public sealed class ShapeFactory : IShapeFactory
{
    public Shape Create(string shapeType) => new() { Metadata = { Type = shapeType } };
}
