/*
 * Renders a zone's child shapes into Bootstrap layout: tabs, then columns within each tab, then
 * collapsible cards within each column, driven by each shape's tab, column and card grouping
 * metadata. The entry shape groups items by tab and hands each tab's items to the column renderer,
 * which hands each column's items to the card renderer, which finally executes the shapes. Items
 * with no grouping of a given kind fall into a group named "Content", which renders without
 * chrome. Groups are ordered by the first non-empty position found among their shapes.
 */
using Microsoft.AspNetCore.Html;
using Microsoft.AspNetCore.Mvc.Rendering;
using ZenriTra.OrchardCore.EditorialToolkit.Constants;
using OrchardCore.DisplayManagement;
using OrchardCore.DisplayManagement.Descriptors;
using OrchardCore.DisplayManagement.Zones;
using OrchardCore.Modules;
using OrchardCore.Mvc.Utilities;

namespace ZenriTra.OrchardCore.EditorialToolkit.Shapes;

/// <summary>
/// The shape is only registered while this feature is enabled.
/// </summary>
[Feature(FeatureIds.Area)]
public sealed class EditorialContentZoneShapes : IShapeAttributeProvider
{
    /// <summary>
    /// Default group name for items without a grouping; a shape that explicitly names its group
    /// "Content" lands in the same bare group.
    /// </summary>
    private const string ContentKey = "Content";

    [Shape]
    public async Task<IHtmlContent> EditorialContentZone(IDisplayHelper displayAsync, dynamic shape, IShapeFactory shapeFactory)
    {
        // Materialized because the items are scanned and grouped several times below.
        var items = ((IEnumerable<dynamic>)shape).ToArray();

        // With no grouping metadata on any item, shapes render in their original order with no
        // tab, column or card markup.
        if (!items.Any(item => item is IShape itemShape && (itemShape.Metadata.TabGrouping.HasValue || itemShape.Metadata.CardGrouping.HasValue || itemShape.Metadata.ColumnGrouping.HasValue)))
        {
            return await RenderItemsAsync(displayAsync, items);
        }

        // Mixed into every tab and card id so that several zones on one page get distinct ids; a
        // missing identifier becomes empty.
        var identifier = shape.Identifier as string ?? string.Empty;
        var tabGroupings = items.ToLookup(GetTabName);

        // One tab group means no tab strip at all, including when every item is ungrouped
        // "Content".
        if (tabGroupings.Count == 1)
        {
            return await RenderColumnsThenCardsAsync(
                displayAsync,
                shapeFactory,
                identifier,
                tabGroupings.Single());
        }

        var orderedTabGroupings = tabGroupings
            .OrderBy(GetTabPosition, FlatPositionComparer.Instance)
            .ToArray();

        var renderedTabs = new List<RenderedTab>(orderedTabGroupings.Length);

        foreach (var tabGrouping in orderedTabGroupings)
        {
            // Each tab is rendered to a string first so that tabs producing only whitespace can be
            // dropped before any tab links are built.
            var renderedTab = RenderToString(await RenderColumnsThenCardsAsync(displayAsync, shapeFactory, identifier, tabGrouping));
            if (!string.IsNullOrWhiteSpace(renderedTab))
            {
                renderedTabs.Add(new RenderedTab(tabGrouping.Key, renderedTab));
            }
        }

        if (renderedTabs.Count == 0)
        {
            return HtmlString.Empty;
        }

        // A single tab left after dropping empty ones is emitted bare, without nav links.
        if (renderedTabs.Count == 1)
        {
            return new HtmlString(renderedTabs[0].Html);
        }

        var html = new HtmlContentBuilder();
        html.AppendHtml(RenderTabs(identifier, renderedTabs));

        var tabContent = new TagBuilder("div");
        tabContent.AddCssClass("tab-content");

        var index = 0;
        foreach (var renderedTab in renderedTabs)
        {
            var tabPane = new TagBuilder("div");
            tabPane.Attributes["id"] = BuildTabId(renderedTab.Name, identifier);
            tabPane.AddCssClass("tab-pane fade");

            // Only the first pane is active, matching the first link marked active in RenderTabs.
            if (index == 0)
            {
                tabPane.AddCssClass("show active");
                index = 1;
            }

            tabPane.InnerHtml.AppendHtml(new HtmlString(renderedTab.Html));
            tabContent.InnerHtml.AppendHtml(tabPane);
        }

        html.AppendHtml(tabContent);
        return html;
    }

    private static async Task<IHtmlContent> RenderColumnsThenCardsAsync(
        IDisplayHelper displayAsync,
        IShapeFactory shapeFactory,
        string identifier,
        IEnumerable<object> items)
    {
        // Lookup keys are distinct, so when there is more than one group, at most one of them is
        // "Content" and at least one is an explicit column.
        var columnGroupings = items.ToLookup(GetColumnName);

        if (columnGroupings.Count == 1)
        {
            return await RenderCardsAsync(displayAsync, identifier, columnGroupings.Single(), forceExplicitCard: false);
        }

        var contentGrouping = columnGroupings.FirstOrDefault(group => group.Key == ContentKey);
        var explicitColumnGroupings = columnGroupings.Where(group => group.Key != ContentKey).ToArray();

        if (explicitColumnGroupings.Length == 0)
        {
            return await RenderCardsAsync(displayAsync, identifier, columnGroupings.Single(), forceExplicitCard: false);
        }

        var html = new HtmlContentBuilder();

        // Ungrouped items render above the column row, not inside it.
        if (contentGrouping is not null)
        {
            html.AppendHtml(await RenderCardsAsync(displayAsync, identifier, contentGrouping, forceExplicitCard: false));
        }

        var columnPositions = GetColumnPositions(explicitColumnGroupings);
        // Columns with no position get the default (null) key for ordering.
        var orderedColumnGroupings = explicitColumnGroupings
            .OrderBy(group => columnPositions.GetValueOrDefault(group.Key), FlatPositionComparer.Instance)
            .ToArray();
        var columnWidths = GetColumnWidths(orderedColumnGroupings);

        var row = new TagBuilder("div");
        row.AddCssClass("row");
        row.AddCssClass("g-3");
        row.AddCssClass("align-items-start");

        foreach (var columnGrouping in orderedColumnGroupings)
        {
            var columnTag = new TagBuilder("div");
            columnTag.AddCssClass("ta-col-grouping");
            columnTag.AddCssClass($"column-{columnGrouping.Key.HtmlClassify()}");
            var columnClass = "col-12 col-md";
            // A width containing a hyphen carries its own breakpoint, e.g. "lg-4" gives "col-12
            // col-lg-4"; a plain width such as "6" gives "col-12 col-md-6". Without a width the
            // column is "col-md", sharing the row equally with other auto columns.
            if (columnWidths.TryGetValue(columnGrouping.Key, out var columnWidth))
            {
                columnClass = columnWidth.Contains('-')
                    ? $"col-12 col-{columnWidth}"
                    : $"col-12 col-md-{columnWidth}";
            }

            columnTag.AddCssClass(columnClass);
            // Forcing cards here means that a column holding a single named card still shows the
            // card frame.
            columnTag.InnerHtml.AppendHtml(await RenderCardsAsync(displayAsync, identifier, columnGrouping, forceExplicitCard: true));

            row.InnerHtml.AppendHtml(columnTag);
        }

        html.AppendHtml(row);
        return html;
    }

    private static async Task<IHtmlContent> RenderCardsAsync(
        IDisplayHelper displayAsync,
        string identifier,
        IEnumerable<object> items,
        bool forceExplicitCard)
    {
        var cardGroupings = items.ToLookup(GetCardName);

        // Bare output happens when there is one card group and either it is "Content" or cards are
        // not forced. For example, outside a column a lone card named "Options" renders as plain
        // shapes, while inside a column it gets a card.
        if (cardGroupings.Count == 1 && (!forceExplicitCard || cardGroupings.Single().Key == ContentKey))
        {
            return await RenderItemsAsync(displayAsync, cardGroupings.Single());
        }

        var html = new HtmlContentBuilder();
        var orderedCardGroupings = cardGroupings
            .OrderBy(GetCardPosition, FlatPositionComparer.Instance)
            .ToArray();

        foreach (var cardGrouping in orderedCardGroupings)
        {
            // The "Content" group stays in its sorted position among the cards but is rendered
            // without a card frame.
            if (cardGrouping.Key == ContentKey)
            {
                html.AppendHtml(await RenderItemsAsync(displayAsync, cardGrouping));
                continue;
            }

            html.AppendHtml(await RenderCardAsync(displayAsync, identifier, cardGrouping));
        }

        return html;
    }

    private static async Task<IHtmlContent> RenderCardAsync(IDisplayHelper displayAsync, string identifier, IGrouping<string, object> card)
    {
        // The header id, button target and collapse body all derive from this one id, so the
        // toggle finds its body.
        var cardIdentifier = $"card-{identifier}-{card.Key}".HtmlClassify();

        var cardTag = new TagBuilder("div");
        cardTag.AddCssClass("card mb-2");

        var headerTag = new TagBuilder("div");
        headerTag.AddCssClass("card-header");
        headerTag.Attributes["id"] = $"heading-{cardIdentifier}";

        var titleTag = new TagBuilder("h5");
        titleTag.AddCssClass("float-start mb-0 mt-1");
        titleTag.InnerHtml.Append(card.Key);

        var toggleTag = new TagBuilder("button");
        toggleTag.AddCssClass("btn btn-link btn-block text-start float-end");
        toggleTag.Attributes["type"] = "button";
        toggleTag.Attributes["data-bs-toggle"] = "collapse";
        toggleTag.Attributes["data-bs-target"] = $"#collapse-{cardIdentifier}";
        toggleTag.Attributes["aria-expanded"] = "true";
        toggleTag.Attributes["aria-controls"] = $"collapse-{cardIdentifier}";

        var iconTag = new TagBuilder("i");
        iconTag.AddCssClass("fa-solid fa-angle-down");
        toggleTag.InnerHtml.AppendHtml(iconTag);

        headerTag.InnerHtml.AppendHtml(titleTag);
        headerTag.InnerHtml.AppendHtml(toggleTag);

        var bodyTag = new TagBuilder("div");
        // Cards start expanded, consistent with aria-expanded "true" on the toggle.
        bodyTag.AddCssClass("collapse show");
        bodyTag.Attributes["id"] = $"collapse-{cardIdentifier}";

        var bodyContentTag = new TagBuilder("div");
        bodyContentTag.AddCssClass("card-body");
        bodyContentTag.InnerHtml.AppendHtml(await RenderItemsAsync(displayAsync, card));

        bodyTag.InnerHtml.AppendHtml(bodyContentTag);

        cardTag.InnerHtml.AppendHtml(headerTag);
        cardTag.InnerHtml.AppendHtml(bodyTag);

        return cardTag;
    }

    /// <summary>
    /// Each item must be an IShape; the cast throws InvalidCastException otherwise.
    /// </summary>
    private static async Task<IHtmlContent> RenderItemsAsync(IDisplayHelper displayAsync, IEnumerable<object> items)
    {
        var html = new HtmlContentBuilder();

        foreach (var item in items)
        {
            html.AppendHtml(await displayAsync.ShapeExecuteAsync((IShape)item));
        }

        return html;
    }

    /// <summary>
    /// Builds the nav strip; the link hrefs and aria-controls must equal the pane ids built with
    /// BuildTabId in EditorialContentZone.
    /// </summary>
    private static IHtmlContent RenderTabs(string identifier, IReadOnlyList<RenderedTab> tabs)
    {
        var tabList = new TagBuilder("ul");
        tabList.AddCssClass("nav nav-tabs flex-column flex-md-row");
        tabList.Attributes["role"] = "tablist";

        for (var index = 0; index < tabs.Count; index++)
        {
            var tab = new TagBuilder("li");
            tab.AddCssClass("nav-item");
            // Every tab except the last gets right padding on medium screens and up.
            if (index != tabs.Count - 1)
            {
                tab.AddCssClass("pe-md-2");
            }

            var link = new TagBuilder("a");
            link.AddCssClass("nav-item nav-link");
            link.Attributes["href"] = "#" + BuildTabId(tabs[index].Name, identifier);
            link.Attributes["data-bs-toggle"] = "tab";
            link.Attributes["role"] = "tab";
            link.Attributes["aria-controls"] = BuildTabId(tabs[index].Name, identifier);
            link.Attributes["aria-selected"] = index == 0 ? "true" : "false";
            link.InnerHtml.Append(tabs[index].Name);

            if (index == 0)
            {
                link.AddCssClass("active");
            }

            tab.InnerHtml.AppendHtml(link);
            tabList.InnerHtml.AppendHtml(tab);
        }

        return tabList;
    }

    /// <summary>
    /// Shared by tab links and panes so both sides produce the same id from the tab name and zone
    /// identifier.
    /// </summary>
    private static string BuildTabId(string tab, string identifier) => $"tab-{tab}-{identifier}".HtmlClassify();

    /// <summary>
    /// Writes the content with the default HTML encoder so the result can be checked for blank
    /// output and re-wrapped later as an HtmlString.
    /// </summary>
    private static string RenderToString(IHtmlContent content)
    {
        using var writer = new StringWriter();
        content.WriteTo(writer, System.Text.Encodings.Web.HtmlEncoder.Default);
        return writer.ToString();
    }

    /// <summary>
    /// Non-shape items and shapes without a tab grouping fall into the "Content" tab.
    /// </summary>
    private static string GetTabName(object item)
    {
        return item is IShape shape && shape.Metadata.TabGrouping.HasValue
            ? shape.Metadata.TabGrouping.Name
            : ContentKey;
    }

    private static string GetCardName(object item)
    {
        return item is IShape shape && shape.Metadata.CardGrouping.HasValue
            ? shape.Metadata.CardGrouping.Name
            : ContentKey;
    }

    private static string GetColumnName(object item)
    {
        return item is IShape shape && shape.Metadata.ColumnGrouping.HasValue
            ? shape.Metadata.ColumnGrouping.Name
            : ContentKey;
    }

    /// <summary>
    /// The first shape in the group with a non-empty tab position decides the group's order; if
    /// there is none, the empty string is used.
    /// </summary>
    private static string GetTabPosition(IGrouping<string, object> grouping)
    {
        var shape = grouping.OfType<IShape>().FirstOrDefault(shape => !string.IsNullOrEmpty(shape.Metadata.TabGrouping.Position));
        return shape?.Metadata.TabGrouping.Position ?? string.Empty;
    }

    private static string GetCardPosition(IGrouping<string, object> grouping)
    {
        var shape = grouping.OfType<IShape>().FirstOrDefault(shape => !string.IsNullOrEmpty(shape.Metadata.CardGrouping.Position));
        return shape?.Metadata.CardGrouping.Position ?? string.Empty;
    }

    /// <summary>
    /// Maps each column name to the first non-empty position in its group; columns without one are
    /// left out. Keys come from lookup groups, so they are unique and ToDictionary cannot hit
    /// duplicates.
    /// </summary>
    private static Dictionary<string, string> GetColumnPositions(IEnumerable<IGrouping<string, object>> groupings)
    {
        return groupings
            .Select(grouping =>
            {
                var shape = grouping.OfType<IShape>().FirstOrDefault(shape => !string.IsNullOrEmpty(shape.Metadata.ColumnGrouping.Position));
                return new
                {
                    grouping.Key,
                    Position = shape?.Metadata.ColumnGrouping.Position,
                };
            })
            .Where(grouping => grouping.Position is not null)
            .ToDictionary(grouping => grouping.Key, grouping => grouping.Position!);
    }

    /// <summary>
    /// Same approach as for positions: the first non-empty width in a column decides it, and
    /// columns without a width are omitted and fall back to the default class.
    /// </summary>
    private static Dictionary<string, string> GetColumnWidths(IEnumerable<IGrouping<string, object>> groupings)
    {
        return groupings
            .Select(grouping =>
            {
                var shape = grouping.OfType<IShape>().FirstOrDefault(shape => !string.IsNullOrEmpty(shape.Metadata.ColumnGrouping.Width));
                return new
                {
                    grouping.Key,
                    Width = shape?.Metadata.ColumnGrouping.Width,
                };
            })
            .Where(grouping => grouping.Width is not null)
            .ToDictionary(grouping => grouping.Key, grouping => grouping.Width!);
    }

    /// <summary>
    /// Holds a tab's display name and its rendered HTML; the name is reused to build the tab's id.
    /// </summary>
    private sealed record RenderedTab(string Name, string Html);
}
