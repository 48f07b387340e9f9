/*
 * Maps the Product table, one catalog item per row, along with values derived from its columns.
 * Properties marked Ignore are not stored. ModuleWidth, CaliberWithUnit and ProductImageFileName
 * are computed from NumberModule and Caliber. The linked family range, behavior and behavior group
 * must be set by other code. ComputeTrunkingNumberModule turns a trunking product's width and
 * column count into a module count of 0, 13 or 18.
 */
using System;
using DataLayer.Portable;
using DataLayer.Portable.Catalog;
using Newtonsoft.Json;
using SQLite;

namespace DataLayer.Storage.Catalog
{
    [Table("Product")]
    public class Product : GuidBasedObject, IProduct
    {
        /// <summary>
        /// Width of one module in the unit used by Width. The thresholds below are 13 and 18 of
        /// these: 13 × 17.5 = 227.5 and 18 × 17.5 = 315.
        /// </summary>
        public const decimal ConstantOneModuleWidth = 17.5m;
        public const int ConstantModuleCount13 = 13;
        public const int ConstantModuleCount18 = 18;
        public const string ConstantAmpereUnit = "A";

        [PrimaryKey]
        [Column("IdProduct")]
        public int Id { get; set; }

        [NotNull]
        public string Reference { get; set; }

        public string LocalReference { get; set; }

        public string LongLabel { get; set; }

        public string Label { get; set; }

        public string SearchLabel { get; set; }

        [Ignore]
        [JsonIgnore]
        public decimal ModuleWidth
        {
            // Derived, not stored or serialized, and the empty setter discards any assigned value.
            // For example, NumberModule 2 gives 35.
            get { return NumberModule * ConstantOneModuleWidth; }
            set { }
        }

        public int NumberRow { get; set; }

        [Obsolete]
        public string EnclosureFamily { get; set; }

        public int IdEnclosureFamily { get; set; }

        public int? IdSubEnclosureFamilyRange { get; set; }

        public bool IsEnclosure { get; set; }

        public NetworkType ControlPanelNetworkType { get; set; }

        public decimal NumberModule { get; set; }

        public decimal? Caliber { get; set; }

        [Ignore]
        public string CaliberWithUnit
        {
            get
            {
                if (!Caliber.HasValue)
                {
                    return string.Empty;
                }
                // Decimal ToString uses the current culture, so a caliber of 16 gives "16A" and
                // 16.5 may give "16,5A".
                return Caliber.Value.ToString() + ConstantAmpereUnit;
            }
        }

        public bool? IsQuickConnect { get; set; }

        [Ignore]
        public string ProductImageFileName
        {
            get
            {
                // Only exactly one module picks the first image; 0.5, 2 or any other value gets
                // the second.
                if (NumberModule == 1)
                {
                    return "interrupteur.svg";
                }
                return "interrupteur_differentiel.svg";
            }
            set { }
        }

        /// <summary>
        /// Not a column, so it stays null unless set after loading.
        /// </summary>
        [Ignore]
        public IEnclosureFamilyRange EnclosureFamilyRange { get; set; }

        [Ignore]
        public IBehavior MainBehavior { get; set; }

        [Ignore]
        public IBehaviorGroup BehaviorGroup { get; set; }

        public int? IdBehaviorGroup { get; set; }

        public int? IdMainBehavior { get; set; }

        public ProductElectricalBehaviorType ElectricalBehavior { get; set; }

        public string ElectricSymbolFileName { get; set; }

        public int IdRepresentation { get; set; }

        public int Order { get; set; }

        public int NumberPole { get; set; }

        public bool IsMainIncomingDevice { get; set; }

        public bool IsMainIncomingBreaker { get; set; }

        public bool IsMainIncomingSwitch { get; set; }

        public bool IsMainIncomingRotarySwitch { get; set; }

        public string MainIncomingBreakerCaliber { get; set; }

        public string MainIncomingBreakerSensitivity { get; set; }

        public string UsageName { get; set; }

        public bool IsNormalUsage { get; set; }

        public string ProductFamily { get; set; }

        public int? ResidualOperatingCurrent { get; set; }

        public ResidualCurrentBreakerType ResidualCurrentBreakerType { get; set; }

        public decimal? UltimateBreakingCapacity230 { get; set; }

        public bool IsDoorFull { get; set; }

        public bool IsControlPanel { get; set; }

        public bool IsDoorTransparent { get; set; }

        public bool HasSuppliedDoorFull { get; set; }

        public bool HasSuppliedDoorTransparent { get; set; }

        public int IdAccessoryGroup { get; set; }

        public int? IdComplementGroup { get; set; }

        public bool IsLock { get; set; }

        public int Width { get; set; }

        public int Height { get; set; }

        public bool IsCommunicationBox { get; set; }

        public string CommunicationBoxLabel { get; set; }

        public string Photo { get; set; }

        public bool IsTrunking { get; set; }

        public TrunkingMountingType TrunkingMountingType { get; set; }

        public int TrunkingNumberLid { get; set; }

        public int NumberColumn { get; set; }

        public bool IsTrunkingShipmentOptimized { get; set; }

        public bool IsTrunkingFrame { get; set; }

        public ProductType ProductType { get; set; }

        public CompositeProductType CompositeProductType { get; set; }

        public ProductDisplayMode ProductDisplayMode { get; set; }

        public bool? IsProtectedAgainstFire { get; set; }

        public int? RatedOperatingVoltageMinimum { get; set; }

        public FasteningType WiringAccessoriesFasteningType { get; set; }

        public bool? HasFuse { get; set; }

        public SurgeProtectionDeviceType? SurgeProtectionDeviceType { get; set; }

        public int? NumberVoltageIndicatorLamp { get; set; }

        public MountingType WiringAccessoriesMountingType { get; set; }

        public bool IsVisionCabinetProduct { get; set; }

        public bool IsConsumerUnitProduct { get; set; }

        public bool IsBusbarBlank { get; set; }

        public bool IsMultiOutgoing { get; set; }

        public bool IsBusbarCompatible { get; set; }

        public bool IsBusbarProduct { get; set; }

        public bool IsMultiColumnEnclosureProduct { get; set; }

        public string VocalTerm { get; set; }

        public bool IsNeutralConnectingBlock { get; set; }

        public WiringAccessoriesState WiringAccessoriesState { get; set; }

        public static int ComputeTrunkingNumberModule(IProduct trunkingProduct)
        {
            if (trunkingProduct == null)
            {
                return 0;
            }

            // Decimal division throws DivideByZeroException when NumberColumn is 0. Example: Width
            // 630 over 2 columns gives 315.
            decimal columnWidth = (decimal)trunkingProduct.Width / trunkingProduct.NumberColumn;
            decimal widthThreshold13 = 227.5m;
            decimal widthThreshold18 = 315.0m;
            int numberModule = 0;
            // The comparisons are strict and the second overrides the first. 315 gives 13, 350
            // gives 18, and 200 stays 0.
            if (columnWidth > widthThreshold13)
            {
                numberModule = ConstantModuleCount13;
            }
            if (columnWidth > widthThreshold18)
            {
                numberModule = ConstantModuleCount18;
            }
            return numberModule;
        }
    }
}
