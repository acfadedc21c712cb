// Does the host's part, as Orchard Core's web host would: enables the features named on the command
// line, runs their migrations and prints the recorded versions and content definitions; each .json
// argument is a zone, displayed through the EditorialContentZone shape and printed as HTML.
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Serialization;
using Microsoft.Extensions.DependencyInjection;
using OrchardCore.ContentManagement.Metadata;
using OrchardCore.Data.Migration;
using OrchardCore.DisplayManagement;
using OrchardCore.Modules;
using ZenriTra.OrchardCore.EditorialToolkit.Constants;

// Arguments ending in .json, in any letter case, are zone files, and every other argument is
// passed on as a feature id, so a feature id ending in .json could not be named.
var zoneFiles = args.Where(arg => arg.EndsWith(".json", StringComparison.OrdinalIgnoreCase)).ToArray();
ServiceProvider shell;
try
{
    // Build throws ArgumentException when an id is not declared by the module's Feature
    // attributes; its message lists the unknown ids and the declared ones.
    shell = Shell.Build(typeof(FeatureIds).Assembly, args.Except(zoneFiles).ToArray());
}
catch (ArgumentException exception)
{
    Console.Error.WriteLine(exception.Message);
    // Exit code 1 signals an unknown feature id, and no migration or zone runs.
    return 1;
}

// Web defaults match JSON property names case-insensitively, so a zone file may use "identifier"
// and "items", and the enum converter writes enums such as EditorOption by name instead of by
// number.
var json = new JsonSerializerOptions(JsonSerializerDefaults.Web) { WriteIndented = true, Converters = { new JsonStringEnumConverter() } };

var migrations = shell.GetRequiredService<DataMigrationRunner>();
// Migrations must run before the listing below, because the part and type definitions only exist
// once a migration has created them.
await migrations.RunAsync();
var definitions = shell.GetRequiredService<IContentDefinitionManager>();
Console.WriteLine(JsonSerializer.Serialize(
    new
    {
        migrations.Versions,
        Parts = await definitions.ListPartDefinitionsAsync(),
        Types = await definitions.ListTypeDefinitionsAsync(),
    },
    json));

var shapeFactory = shell.GetRequiredService<IShapeFactory>();
foreach (var zoneFile in zoneFiles)
{
    var zoneData = JsonSerializer.Deserialize<ZoneData>(File.ReadAllText(zoneFile), json)!;
    var zone = shapeFactory.Create("EditorialContentZone");
    zone.Properties["Identifier"] = zoneData.Identifier;
    foreach (var itemData in zoneData.Items)
    {
        var item = shapeFactory.Create("ZoneItem");
        item.Properties["Html"] = itemData.Html;
        // A missing hint becomes an empty grouping, whose empty Name makes HasValue false, so the
        // metadata never holds null.
        item.Metadata.TabGrouping = itemData.Tab ?? new();
        item.Metadata.CardGrouping = itemData.Card ?? new();
        item.Metadata.ColumnGrouping = itemData.Column ?? new();
        zone.Add(item);
    }

    // The zone is displayed by the [Shape] method named EditorialContentZone; its items fall back
    // to their Html property unless a provider has a ZoneItem method.
    var html = await shell.GetRequiredService<IDisplayHelper>().ShapeExecuteAsync(zone);
    // HtmlEncoder.Default applies only to text the rendered content encodes, such as card titles;
    // item Html is written as given.
    html.WriteTo(Console.Out, HtmlEncoder.Default);
    Console.WriteLine();
}

return 0;

internal sealed record ZoneData(string Identifier, ZoneItemData[] Items);

internal sealed record ZoneItemData(string Html, Grouping? Tab, Grouping? Card, ColumnGrouping? Column);
