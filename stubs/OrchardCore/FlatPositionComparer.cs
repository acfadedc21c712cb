// Stands in for Orchard Core's position comparer (OrchardCore.DisplayManagement.Zones).
namespace OrchardCore.DisplayManagement.Zones;

/// <summary>
/// Orders dotted positions number by number ("2" before "10", "1" before "1.5"); a part that is not
/// a number compares as text, and null or empty comes before any position.
/// </summary>
public sealed class FlatPositionComparer : IComparer<string?>
{
    public static readonly FlatPositionComparer Instance = new();

    public int Compare(string? x, string? y)
    {
        var xParts = string.IsNullOrEmpty(x) ? [] : x.Split('.');
        var yParts = string.IsNullOrEmpty(y) ? [] : y.Split('.');
        for (var index = 0; index < Math.Min(xParts.Length, yParts.Length); index++)
        {
            var result = int.TryParse(xParts[index], out var xNumber) && int.TryParse(yParts[index], out var yNumber)
                ? xNumber.CompareTo(yNumber)
                : string.CompareOrdinal(xParts[index], yParts[index]);
            if (result != 0)
            {
                return result;
            }
        }

        return xParts.Length.CompareTo(yParts.Length);
    }
}
