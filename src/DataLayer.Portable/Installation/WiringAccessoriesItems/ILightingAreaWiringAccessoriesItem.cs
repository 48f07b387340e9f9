using DataLayer.Portable.Catalog;

namespace DataLayer.Portable.Installation.WiringAccessoriesItems
{
    /// <summary>
    /// Represents the wring accessories item which is associated with <see cref="IAppliance"/> that has <see cref="IProduct.IsLightingPoint"/> equal to TRUE.
    /// </summary>
    public interface ILightingAreaWiringAccessoriesItem : IWiringAccessoriesItem
    {
        /// <summary>
        /// Gets or sets the id of the lighting area.
        /// </summary>
        int IdLightingArea { get; set; }

        /// <summary>
        /// Gets or sets the number of lighting points.
        /// </summary>
        int LightingPointCount { get; set; }

        /// <summary>
        /// Gets or sets the number of lighting spots.
        /// </summary>
        int LightingSpotCount { get; set; }

        /// <summary>
        /// Gets or sets the id of light control wiring accessories item.
        /// </summary>
        int IdLightControlWiringAccessoriesItem { get; set; }
    }
}
