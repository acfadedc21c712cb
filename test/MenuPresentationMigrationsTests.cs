/*
 * Enables features through Shell.Build, runs the registered migrations and inspects the
 * definitions and versions they leave in the in-memory definition manager. The first test enables
 * MenuPresentation. It expects one attachable part with a Style text field offered as a
 * predefined-list dropdown, attached to three menu item types, and version 1 recorded. The second
 * test enables only Area and expects no migration and no part. Each test builds and disposes its
 * own shell, so no definitions carry over between tests.
 */
using Microsoft.Extensions.DependencyInjection;
using OrchardCore.ContentFields.Settings;
using OrchardCore.ContentManagement.Metadata;
using OrchardCore.Data.Migration;
using OrchardCore.Modules;
using ZenriTra.OrchardCore.EditorialToolkit.Constants;

namespace ZenriTra.OrchardCore.EditorialToolkit.Tests;

public sealed class MenuPresentationMigrationsTests
{
    [Fact]
    public async Task EnabledFeatureAddsTheAppearanceChoiceToMenuItems()
    {
        // Build runs ConfigureServices only for startups tied to the listed feature ids, which is
        // how the migration gets registered.
        using var shell = Shell.Build(typeof(FeatureIds).Assembly, [FeatureIds.MenuPresentation]);
        var migrations = shell.GetRequiredService<DataMigrationRunner>();
        // The definitions exist only after RunAsync; listing them before this call would give
        // empty results.
        await migrations.RunAsync();
        var definitions = shell.GetRequiredService<IContentDefinitionManager>();

        var part = Assert.Single(await definitions.ListPartDefinitionsAsync());
        Assert.Equal("MenuItemAppearancePart", part.Name);
        Assert.True(part.Settings.Attachable);
        Assert.False(string.IsNullOrEmpty(part.Settings.Description));
        var field = Assert.Single(part.Fields);
        Assert.Equal(("Style", "TextField", "Appearance", "PredefinedList"), (field.Name, field.FieldType, field.DisplayName, field.Editor));
        // Settings are keyed by type name, so a single entry means only the predefined-list editor
        // settings were set, and the stored object can be type-checked directly.
        var settings = Assert.IsType<TextFieldPredefinedListEditorSettings>(Assert.Single(field.Settings).Value);
        Assert.Equal(EditorOption.Dropdown, settings.Editor);
        Assert.Equal("Default", settings.DefaultValue);
        // Record equality compares both Name and Value in order: editors see "Call to action"
        // while "CTA" is stored.
        Assert.Equal([new("Default", "Default"), new("Call to action", "CTA")], settings.Options);
        // The sequence comparison also checks the order in which the three types are listed.
        Assert.Equal(
            ["ContentMenuItem", "LinkMenuItem", "HtmlMenuItem"],
            (await definitions.ListTypeDefinitionsAsync()).Where(type => type.Parts.Contains(part.Name)).Select(type => type.Name));
        // The 1 is the value CreateAsync returned, which the runner records under the migration
        // type's full name.
        Assert.Equal(1, Assert.Single(migrations.Versions).Value);
    }

    [Fact]
    public async Task WithoutTheFeatureNoMigrationRuns()
    {
        using var shell = Shell.Build(typeof(FeatureIds).Assembly, [FeatureIds.Area]);
        var migrations = shell.GetRequiredService<DataMigrationRunner>();
        await migrations.RunAsync();

        // With only Area enabled, the runner finds nothing to run, so no version is recorded and
        // no part is defined.
        Assert.Empty(migrations.Versions);
        Assert.Empty(await shell.GetRequiredService<IContentDefinitionManager>().ListPartDefinitionsAsync());
    }
}
