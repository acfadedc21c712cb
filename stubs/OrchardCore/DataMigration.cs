// Stands in for Orchard Core's data migrations (OrchardCore.Data.Migration) and the runner that
// applies them when a feature is enabled.
using Microsoft.Extensions.DependencyInjection;

namespace OrchardCore.Data.Migration;

/// <summary>A migration's steps are found by name, as CreateAsync returning its version.</summary>
public abstract class DataMigration
{
}

public static class DataMigrationServiceCollectionExtensions
{
    public static IServiceCollection AddDataMigration<TMigration>(this IServiceCollection services)
        where TMigration : DataMigration =>
        services.AddScoped<DataMigration, TMigration>();
}

public sealed class DataMigrationRunner(IEnumerable<DataMigration> migrations)
{
    /// <summary>The version each migration recorded, by the migration's type name.</summary>
    public Dictionary<string, int> Versions { get; } = [];

    public async Task RunAsync()
    {
        foreach (var migration in migrations)
        {
            var create = migration.GetType().GetMethod("CreateAsync", Type.EmptyTypes)
                ?? throw new InvalidOperationException($"{migration.GetType()} has no CreateAsync method.");
            Versions[migration.GetType().FullName!] = await (Task<int>)create.Invoke(migration, null)!;
        }
    }
}
