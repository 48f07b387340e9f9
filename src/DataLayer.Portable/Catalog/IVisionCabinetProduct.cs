/*
 * Vision cabinet configuration tied to one product. It records the cabinet type, network type,
 * main switch flag and counts of two-pole MCBs and RCBOs. It also holds counts of extra devices
 * and up to three RCCB slots, each with its own pole count and the MCBs placed behind it.
 */
namespace DataLayer.Portable.Catalog
{
    public interface IVisionCabinetProduct : IBaseDataObject, IGuidBasedObject
    {
        int IdProduct { get; set; }
        IProduct Product { get; set; }
        int IdVisionCabinetType { get; set; }
        PowerNetworkType PowerNetworkType { get; set; }
        bool HasMainIncomingSwitch { get; set; }
        int Number2PoleMCBBehindRCCB { get; set; }
        int Number2PoleRCBO { get; set; }
        int Number2PoleMCBDirect { get; set; }
        int Extra2PoleRCBO { get; set; }
        int Extra4PoleRCBO { get; set; }
        int Extra2PoleMCBCurveBBehindRCCB { get; set; }
        int Extra2PoleMCBCurveCBehindRCCB { get; set; }
        int Extra2PoleMCBDirect { get; set; }
        int Extra1PoleMCBDirect { get; set; }
        int Extra2X2PoleMCB16A { get; set; }
        int Extra2X2PoleMCB20A { get; set; }
        int ExtraBellTransformer { get; set; }
        int ExtraModularSocket { get; set; }
        int NumberRCCB { get; set; }
        /// <summary>
        /// The three RCCB slots are nullable pairs, so an unused slot holds null, next to the
        /// non-nullable NumberRCCB count.
        /// </summary>
        int? NumberPoleRCCB1 { get; set; }
        int? Number2PoleMCBBehindRCCB1 { get; set; }
        int? NumberPoleRCCB2 { get; set; }
        int? Number2PoleMCBBehindRCCB2 { get; set; }
        int? NumberPoleRCCB3 { get; set; }
        int? Number2PoleMCBBehindRCCB3 { get; set; }
        int NumberRow { get; set; }
    }
}
