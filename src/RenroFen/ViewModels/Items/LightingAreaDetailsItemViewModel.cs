/*
 * Copies a lighting area item's ids and counts into properties and turns them into the row's
 * labels: area, command, lighting points, spots and, when there are any, command points. The
 * constructor runs Init once. Calling Init again with an updated item refreshes every property
 * from that item.
 */
using DataLayer.Storage.Installation.WiringAccessoriesItems;
using Message.Portable.Resources;

namespace RenroFen.ViewModels.Items
{
    /// <summary>
    /// Lighting area row of a room: the area, its command and its point, spot and command point
    /// counts, read again from the item by Init after each change.
    /// </summary>
    public class LightingAreaDetailsItemViewModel : GenericDetailsItemViewModel
    {
        public LightingAreaDetailsItemViewModel(LightingAreaWiringAccessoriesItem lightingItem)
        {
            Init(lightingItem);
        }

        public LightingAreaWiringAccessoriesItem LightingAreaWiringAccessoriesItem { get; private set; }

        public int IdWiringAccessoriesItem { get; private set; }

        public int Index { get; private set; }

        public int IdLightingArea { get; private set; }

        public int IdWiringAccessoriesCommand { get; private set; }

        public int? ControlPointCount { get; private set; }

        public int LightingPointCount { get; private set; }

        public int LightingSpotCount { get; private set; }

        public void Init(LightingAreaWiringAccessoriesItem lightingItem)
        {
            // A null item changes nothing, so a row built from null keeps default ids and counts
            // and gets no labels from this method.
            if (lightingItem == null)
            {
                return;
            }

            LightingAreaWiringAccessoriesItem = lightingItem;
            IdWiringAccessoriesItem = lightingItem.IdWiringAccessoriesItem;
            Index = lightingItem.Index;
            IdLightingArea = lightingItem.IdLightingArea;
            IdWiringAccessoriesCommand = lightingItem.IdLightControlWiringAccessoriesItem;
            ControlPointCount = lightingItem.ControlPointCount;
            LightingPointCount = lightingItem.LightingPointCount;
            LightingSpotCount = lightingItem.LightingSpotCount;

            Label = lightingItem.LightingAreaLabel;
            SecondLabel = lightingItem.CommandLabel;
            ThirdLabel = CountLabel(LightingPointCount, AppResources.RoomsOverviewInventoryLightingPoint, AppResources.RoomsOverviewInventoryLightingPoints);
            FourthLabel = CountLabel(LightingSpotCount, AppResources.RoomsOverviewInventorySpot, AppResources.RoomsOverviewInventorySpots);
            // A null ControlPointCount compares as false, as does 0, so either case leaves
            // FifthLabel null.
            FifthLabel = ControlPointCount > 0
                ? CountLabel(ControlPointCount.Value, AppResources.LightingApplianceDetailsCommandPoint, AppResources.LightingApplianceDetailsCommandPoints)
                : null;
        }

        /// <summary>
        /// Uses the singular text for 0 and 1 and the plural above 1. For example, 3 gives "3 "
        /// followed by the plural text, and 0 gives "0 " followed by the singular text.
        /// </summary>
        private static string CountLabel(int count, string one, string many) => $"{count} {(count > 1 ? many : one)}";
    }
}
