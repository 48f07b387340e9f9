/*
 * Wiring accessories item describing a lighting area: its id and labels, counts of lighting points
 * and spots, an optional control point count, and the id of a light control item. It reports
 * LightingArea as its object type, which the base class serializes as typeId.
 */
namespace DataLayer.Storage.Installation.WiringAccessoriesItems
{
    using DataLayer.Portable.Installation.WiringAccessoriesItems;

    /// <summary>
    /// Lighting area wiring accessories item.
    /// </summary>
    public class LightingAreaWiringAccessoriesItem : WiringAccessoriesItemBase, ILightingAreaWiringAccessoriesItem
    {
        #region Properties

        public int IdLightingArea { get; set; }

        public string LightingAreaLabel { get; set; }

        public string CommandLabel { get; set; }

        public int LightingPointCount { get; set; }

        public int LightingSpotCount { get; set; }

        public int? ControlPointCount { get; set; }

        public int IdLightControlWiringAccessoriesItem { get; set; }

        #endregion

        #region WiringAccessoriesItemBase implementation

        protected override WiringAccessoriesObjectType GetObjectType()
        {
            return WiringAccessoriesObjectType.LightingArea;
        }

        #endregion
    }
}
