/*
 * Registers the editorial zone shape renderer with the display system when this module starts.
 */
using ZenriTra.OrchardCore.EditorialToolkit.Shapes;
using Microsoft.Extensions.DependencyInjection;
using OrchardCore.DisplayManagement.Descriptors;
using OrchardCore.Modules;

namespace ZenriTra.OrchardCore.EditorialToolkit;

public sealed class Startup : StartupBase
{
    public override void ConfigureServices(IServiceCollection services)
    {
        services.AddShapeAttributes<EditorialContentZoneShapes>();
    }
}
