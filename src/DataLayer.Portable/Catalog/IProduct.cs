/*
 * Wide catalog product record covering several kinds of item: protective devices with caliber,
 * poles and residual-current data, enclosures with family range, doors and rows, trunking,
 * communication boxes, busbar parts and wiring accessories. Boolean flags such as IsEnclosure,
 * IsTrunking, IsCommunicationBox and IsBusbarProduct mark products by kind. It also links to
 * behavior data and carries display settings and image file names.
 */
using System;

namespace DataLayer.Portable.Catalog
{
    public interface IProduct : IBaseDataObject, IGuidBasedObject
    {
        string Reference { get; set; }
        string LocalReference { get; set; }
        string LongLabel { get; set; }
        string Label { get; set; }
        string SearchLabel { get; set; } 
        /// <summary>
        /// Both are decimal, so a product can take up a fractional number of modules.
        /// </summary>
        decimal ModuleWidth { get; set; }
        decimal NumberModule { get; set; }
        /// <summary>
        /// Null is how a product without a caliber is represented, so code reading it must handle
        /// null.
        /// </summary>
        decimal? Caliber { get; set; }
        /// <summary>
        /// Get-only in this contract, unlike Caliber, so callers can read it but not set it.
        /// </summary>
        string CaliberWithUnit { get; }
        /// <summary>
        /// Nullable bool: null is a third state apart from false, and a plain if test on it does
        /// not compile without handling null.
        /// </summary>
        bool? IsQuickConnect { get; set; }
        string ProductImageFileName { get; set; }
        string ElectricSymbolFileName { get; set; }
        int NumberRow { get; set; }
        /// <summary>
        /// The Obsolete attribute makes any use of this property raise a compiler warning;
        /// IdEnclosureFamily and EnclosureFamilyRange below also describe the family.
        /// </summary>
        [Obsolete]
        string EnclosureFamily { get; set; }
        int IdEnclosureFamily { get; set; }
        int? IdSubEnclosureFamilyRange { get; set; }
        bool IsEnclosure { get; set; }
        IEnclosureFamilyRange EnclosureFamilyRange { get; set; }
        IBehavior MainBehavior { get; set; }
        IBehaviorGroup BehaviorGroup { get; set; }
        ProductElectricalBehaviorType ElectricalBehavior { get; set; }
        int IdRepresentation { get; set; }
        int Order { get; set; }
        int NumberPole { get; set; }
        /// <summary>
        /// This flag and the three that follow are separate settable properties, and nothing in
        /// this contract keeps them consistent with each other.
        /// </summary>
        bool IsMainIncomingDevice { get; set; }
        bool IsMainIncomingBreaker { get; set; }
        bool IsMainIncomingSwitch { get; set; }
        bool IsMainIncomingRotarySwitch { get; set; }
        /// <summary>
        /// Caliber and sensitivity of the main incoming breaker are strings here, unlike the
        /// decimal Caliber above.
        /// </summary>
        string MainIncomingBreakerCaliber { get; set; }
        string MainIncomingBreakerSensitivity { get; set; }
        string UsageName { get; set; }
        bool IsNormalUsage { get; set; }
        string ProductFamily { get; set; }
        int? ResidualOperatingCurrent { get; set; }
        ResidualCurrentBreakerType ResidualCurrentBreakerType { get; set; }
        decimal? UltimateBreakingCapacity230 { get; set; }
        bool IsDoorFull { get; set; }
        bool IsControlPanel { get; set; } //our variable for DOOR_DISCONNECTABLE
        NetworkType ControlPanelNetworkType { get; set; }
        bool IsDoorTransparent { get; set; }
        bool HasSuppliedDoorFull { get; set; }
        bool HasSuppliedDoorTransparent { get; set; }
        int IdAccessoryGroup { get; set; }
        int? IdComplementGroup { get; set; }
        bool IsLock { get; set; }
        int Width { get; set; }
        int Height { get; set; }
        bool IsCommunicationBox { get; set; }
        string CommunicationBoxLabel { get; set; }
        string Photo { get; set; }
        bool IsTrunking { get; set; }
        TrunkingMountingType TrunkingMountingType { get; set; }
        int TrunkingNumberLid { get; set; }
        int NumberColumn { get; set; }
        bool IsTrunkingShipmentOptimized { get; set; }
        bool IsTrunkingFrame { get; set; }
        ProductType ProductType { get; set; }
        CompositeProductType CompositeProductType { get; set; }
        ProductDisplayMode ProductDisplayMode { get; set; }
        /// <summary>
        /// IsProtectedAgainstFire, HasFuse, SurgeProtectionDeviceType and the two nullable ints
        /// around them can be null, and null is a separate state from false or zero.
        /// </summary>
        bool? IsProtectedAgainstFire { get; set; }
        int? RatedOperatingVoltageMinimum { get; set; }
        FasteningType WiringAccessoriesFasteningType { get; set; }
        bool? HasFuse { get; set; }
        SurgeProtectionDeviceType? SurgeProtectionDeviceType { get; set; }
        int? NumberVoltageIndicatorLamp { get; set; }
        MountingType WiringAccessoriesMountingType { get; set; }
        bool IsVisionCabinetProduct { get; set; }
        bool IsConsumerUnitProduct { get; set; }
        bool IsBusbarBlank { get; set; }
        bool IsMultiOutgoing { get; set; }
        bool IsBusbarCompatible { get; set; }
        bool IsBusbarProduct { get; set; }
        bool IsMultiColumnEnclosureProduct { get; set; }
        string VocalTerm { get; set; }
        bool IsNeutralConnectingBlock { get; set; }
        WiringAccessoriesState WiringAccessoriesState { get; set; }
    }
}
