// Stands in for Orchard Core's string helpers (OrchardCore.Mvc.Utilities).
using System.Text.RegularExpressions;

namespace OrchardCore.Mvc.Utilities;

public static partial class StringExtensions
{
    /// <summary>Lower case, each run of characters other than letters and digits one dash, none at either end.</summary>
    public static string HtmlClassify(this string text) =>
        NonLetterOrDigitRuns().Replace(text.ToLowerInvariant(), "-").Trim('-');

    [GeneratedRegex(@"[^\p{L}\p{Nd}]+")]
    private static partial Regex NonLetterOrDigitRuns();
}
