/*
 * Registers the migration when the menu presentation feature is enabled, so Orchard Core applies
 * its part and type definitions.
 */
using ZenriTra.OrchardCore.EditorialToolkit.Constants;
using Microsoft.Extensions.DependencyInjection;
using OrchardCore.Data.Migration;
using OrchardCore.Modules;

namespace ZenriTra.OrchardCore.EditorialToolkit.MenuPresentation;

[Feature(FeatureIds.MenuPresentation)]
public sealed class Startup : StartupBase
{
    public override void ConfigureServices(IServiceCollection services) =>
        services.AddDataMigration<MenuPresentationMigrations>();
}
