using OrchardCore.Modules.Manifest;
using ZenriTra.OrchardCore.EditorialToolkit.Constants;

[assembly: Module(
    Name = "Editorial Toolkit",
    Author = "ZenriTra",
    Version = "1.0.0")]

[assembly: Feature(
    Id = FeatureIds.Area,
    Name = "Editorial Toolkit",
    Description = "Lays a zone's shapes out in tabs, columns and cards with the EditorialContentZone shape.")]

[assembly: Feature(
    Id = FeatureIds.MenuPresentation,
    Name = "Editorial Toolkit: Menu Presentation",
    Description = "Adds an Appearance choice to menu items.",
    Dependencies = ["OrchardCore.ContentFields", "OrchardCore.Menu"])]
