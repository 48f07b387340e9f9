/*
 * Builds a space-separated text of a meter slot's appliance labels in list order, leaving out
 * phase coupling appliances; a null slot or a null appliance list gives an empty string.
 */
using System.Linq;
using DataLayer.Portable.Catalog;
using DataLayer.Portable.Installation;
namespace RenroFen.Extensions
{
    public static class MeterBoardMeterSlotExtensions
    {
        public static string GetApplianceText (this IMeterBoardMeterSlot meterBoardMeterSlot)
        {
            return meterBoardMeterSlot?.Appliances != null
                ? string.Join(" ", meterBoardMeterSlot.Appliances
                        .Where(appliance => appliance.MeterAppliance.MeterApplianceType != MeterApplianceType.PhaseCoupling)
                        .Select(appliance => appliance.MeterAppliance.Label))
                : string.Empty;
        }
    }
}
