/*
 * Defines an attachable part with one text field that offers a dropdown of two appearance choices,
 * then adds that part to three menu item content types. The migration runs only when the menu
 * presentation feature is enabled.
 */
using ZenriTra.OrchardCore.EditorialToolkit.Constants;
using OrchardCore.ContentFields.Settings;
using OrchardCore.ContentManagement.Metadata;
using OrchardCore.ContentManagement.Metadata.Builders;
using OrchardCore.ContentManagement.Metadata.Settings;
using OrchardCore.Data.Migration;
using OrchardCore.Modules;

namespace ZenriTra.OrchardCore.EditorialToolkit.MenuPresentation;

[Feature(FeatureIds.MenuPresentation)]
public sealed class MenuPresentationMigrations(IContentDefinitionManager definitions) : DataMigration
{
    public async Task<int> CreateAsync()
    {
        // The part is defined first, so the types below attach a part that already carries its
        // field and settings. Each option stores its second string, so new items hold "Default"
        // until an editor changes it.
        await definitions.AlterPartDefinitionAsync("MenuItemAppearancePart", part => part
            .Attachable()
            .WithDescription("Controls the visual emphasis of a menu item.")
            .WithField("Style", field => field
                .OfType("TextField")
                .WithDisplayName("Appearance")
                .WithEditor("PredefinedList")
                .WithSettings(new TextFieldPredefinedListEditorSettings
                {
                    Editor = EditorOption.Dropdown,
                    DefaultValue = "Default",
                    Options =
                    [
                        new("Default", "Default"),
                        new("Call to action", "CTA"),
                    ],
                })));

        foreach (var type in new[] { "ContentMenuItem", "LinkMenuItem", "HtmlMenuItem" })
        {
            await definitions.AlterTypeDefinitionAsync(type, definition => definition.WithPart("MenuItemAppearancePart"));
        }

        // Returning 1 records this migration as being at version 1, so CreateAsync is not run
        // again for the tenant.
        return 1;
    }
}
