/*
 * Checks the HTML that the module's EditorialContentZone shape renders for tab, column and card
 * hints, with only the Area feature enabled. Each test builds ZoneItem shapes with Item, where a
 * missing hint becomes an empty grouping. RenderAsync then adds them in the given order to a zone
 * whose identifier is "x1", displays the zone and writes the result to a string. The "x1"
 * reappears in every expected tab and collapse id. xUnit creates a new instance for each test, so
 * each test gets a fresh shell that Dispose releases.
 */
using System.Text.Encodings.Web;
using Microsoft.Extensions.DependencyInjection;
using OrchardCore.DisplayManagement;
using OrchardCore.Modules;
using ZenriTra.OrchardCore.EditorialToolkit.Constants;

namespace ZenriTra.OrchardCore.EditorialToolkit.Tests;

public sealed class EditorialContentZoneShapesTests : IDisposable
{
    /// <summary>
    /// Only Area is enabled, so no startup tied to MenuPresentation adds services here.
    /// </summary>
    private readonly ServiceProvider _shell = Shell.Build(typeof(FeatureIds).Assembly, [FeatureIds.Area]);

    public void Dispose() => _shell.Dispose();

    [Fact]
    public async Task ItemsWithoutHintsRenderInOrderWithoutWrappers()
    {
        // With no hint on any item, no nav, row or card is emitted; the items' HTML is simply
        // joined in order.
        Assert.Equal("<p>a</p><p>b</p>", await RenderAsync(Item("<p>a</p>"), Item("<p>b</p>")));
    }

    [Fact]
    public async Task TabsAreOrderedWithMatchingNavAndPanesAndEmptyTabsDropped()
    {
        // The unhinted item goes to a first "Content" tab, which is the active one. The
        // whitespace-only "Blank" tab is dropped. "Main Info" at "2" comes before "Extra" at "10",
        // which is a numeric order rather than a text order. Pane ids are built from the tab name
        // classified and the zone id, for example "tab-main-info-x1".
        var html = await RenderAsync(
            Item("<p>extra</p>", tab: new("Extra", "10")),
            Item("<p>main</p>", tab: new("Main Info", "2")),
            Item(" ", tab: new("Blank", "1")),
            Item("<p>content</p>"));

        Assert.Matches(
            "^<ul class=\"nav[^\"]*\" role=\"tablist\"><li[^>]*>"
            + "<a aria-controls=\"tab-content-x1\" aria-selected=\"true\" class=\"nav-item nav-link active\"[^>]* href=\"#tab-content-x1\"",
            html);
        Assert.Matches("href=\"#tab-main-info-x1\".*href=\"#tab-extra-x1\"", html);
        Assert.Matches(
            "<div class=\"tab-pane fade show active\" id=\"tab-content-x1\"><p>content</p></div>"
            + "<div class=\"tab-pane fade\" id=\"tab-main-info-x1\"><p>main</p></div>"
            + "<div class=\"tab-pane fade\" id=\"tab-extra-x1\"><p>extra</p></div>",
            html);
        Assert.DoesNotContain("blank", html);
        // Splitting on the marker leaves exactly one piece after the first, so exactly one tab is
        // selected.
        Assert.Single(html.Split("aria-selected=\"true\"").Skip(1));

        // Once the blank tab "B" is dropped, the one tab left is not wrapped in any nav: only its
        // HTML is rendered.
        Assert.Equal("<p>a</p>", await RenderAsync(Item("<p>a</p>", tab: new("A")), Item("\n", tab: new("B"))));
    }

    [Fact]
    public async Task ColumnsStandInARowBelowUnhintedItemsWithTheirWidths()
    {
        // The unhinted "top" item renders ahead of a single row. The columns are ordered by
        // position 1, 2, 3. Width "lg-8" gives col-lg-8, "4" gives col-md-4 and no width gives
        // col-md, each after col-12. The card hint on "notes" wraps that item in a card inside its
        // column.
        var html = await RenderAsync(
            Item("<p>notes</p>", column: new("Notes", "3"), card: new("Box")),
            Item("<p>side</p>", column: new("Side", "2", "4")),
            Item("<p>top</p>"),
            Item("<p>main</p>", column: new("Main", "1", "lg-8")));

        Assert.StartsWith("<p>top</p><div class=\"row g-3 align-items-start\">", html);
        Assert.Matches(
            "<div class=\"ta-col-grouping column-main col-12 col-lg-8\"><p>main</p></div>"
            + "<div class=\"ta-col-grouping column-side col-12 col-md-4\"><p>side</p></div>"
            + "<div class=\"ta-col-grouping column-notes col-12 col-md\"><div class=\"card mb-2\">.*<p>notes</p>",
            html);
    }

    [Fact]
    public async Task CardsAreOrderedWithUnhintedItemsInlineAndEncodedTitles()
    {
        // The unhinted item renders inline ahead of the cards, and the cards are ordered by
        // position. The title "Q&A <2>" is HTML-encoded in the heading. For the collapse id it
        // becomes "q-a-2": lower case, then "&", " <" and ">" each turn into a dash, and the
        // trailing dash is trimmed.
        var html = await RenderAsync(
            Item("<p>second</p>", card: new("Q&A <2>", "2")),
            Item("<p>inline</p>"),
            Item("<p>first</p>", card: new("First", "1")));

        Assert.Matches("^<p>inline</p><div class=\"card mb-2\">.*<p>first</p>.*<p>second</p>", html);
        Assert.Contains(">Q&amp;A &lt;2&gt;</h5>", html);
        Assert.Contains("data-bs-target=\"#collapse-card-x1-q-a-2\"", html);
        Assert.Contains("<div class=\"collapse show\" id=\"collapse-card-x1-q-a-2\"><div class=\"card-body\"><p>second</p>", html);
    }

    /// <summary>
    /// Builds items the same way the example host does, so an absent hint is an empty grouping and
    /// never null.
    /// </summary>
    private Shape Item(string html, Grouping? tab = null, Grouping? card = null, ColumnGrouping? column = null)
    {
        var item = _shell.GetRequiredService<IShapeFactory>().Create("ZoneItem");
        item.Properties["Html"] = html;
        item.Metadata.TabGrouping = tab ?? new();
        item.Metadata.CardGrouping = card ?? new();
        item.Metadata.ColumnGrouping = column ?? new();
        return item;
    }

    private async Task<string> RenderAsync(params Shape[] items)
    {
        var zone = _shell.GetRequiredService<IShapeFactory>().Create("EditorialContentZone");
        // Every generated tab and collapse id ends in this identifier, as in "tab-content-x1".
        zone.Properties["Identifier"] = "x1";
        foreach (var item in items)
        {
            zone.Add(item);
        }

        using var writer = new StringWriter();
        (await _shell.GetRequiredService<IDisplayHelper>().ShapeExecuteAsync(zone)).WriteTo(writer, HtmlEncoder.Default);
        return writer.ToString();
    }
}
