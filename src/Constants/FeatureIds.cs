/*
 * Feature identifier strings, shared by attributes so that each feature's classes bind to one
 * name.
 */
namespace ZenriTra.OrchardCore.EditorialToolkit.Constants;

public static class FeatureIds
{
    public const string Area = "ZenriTra.OrchardCore.EditorialToolkit";
    public const string MenuPresentation = "ZenriTra.OrchardCore.EditorialToolkit.MenuPresentation";
}
