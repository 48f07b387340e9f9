/*
 * String names for analytics screens and events. All members are const, so each value is copied
 * into every assembly that uses it at compile time, and changing a value means rebuilding those
 * assemblies.
 */
namespace RenroFen.Utils
{
    public static class AnalyticsUtils
    {
        public const string ConstantApplianceComputing = "ApplianceComputing";
        public const string ConstantAppliance = "Appliance";
        public const string ConstantProductProperties = "ProductProperties";
        /// <summary>
        /// Interpolated const strings build these four names from ConstantProductProperties and an
        /// underscore; for example, ConstantProductPropertiesCaliberChange is
        /// "ProductProperties_CaliberChange". Changing the base value changes all four.
        /// </summary>
        public const string ConstantProductPropertiesApplianceChange = $"{ConstantProductProperties}_ApplianceChange";
        public const string ConstantProductPropertiesCaliberChange = $"{ConstantProductProperties}_CaliberChange";
        public const string ConstantProductPropertiesLocationChange = $"{ConstantProductProperties}_LocationChange";
        public const string ConstantProductPropertiesMarkingChange = $"{ConstantProductProperties}_MarkingChange";
        public const string ConstantBoard = "Board";
        public const string ConstantCommunicationBoxComplement = "CommunicationBoxComplement";
        public const string ConstantCommunicationBox = "CommunicationBox";
        public const string ConstantConstructionSite = "ConstructionSite";
        /// <summary>
        /// Wiring accessories names share the "WiringAccessories_" prefix, and the project
        /// properties names below share "ProjectProperties_", with the same underscore form as the
        /// product property names.
        /// </summary>
        public const string ConstantWiringAccessoriesInventory = "WiringAccessories_Inventory";
        public const string ConstantWiringAccessoriesOverview = "WiringAccessories_Overview";
        public const string ConstantWiringAccessoriesDetails = "WiringAccessories_Details";
        public const string ConstantWiringAccessoriesPhotos = "WiringAccessories_Photos";
        public const string ConstantWiringAccessoriesNotes = "WiringAccessories_Notes";
        public const string ConstantTree = "Tree";
        /// <summary>
        /// This member has no Constant prefix in its name, so callers refer to it as
        /// DistributionOverview.
        /// </summary>
        public const string DistributionOverview = "DistributionOverview";
        public const string ConstantEnclosure = "Enclosure";
        public const string ConstantExternal = "External";
        public const string ConstantHomeScreen = "HomeScreen";
        public const string ConstantInitialization = "Initialization";
        public const string ConstantLightingAreaDetails = "LightingAreaDetails";
        public const string ConstantLoginScreen = "LoginScreen";
        public const string ConstantMechanismList = "MechanismList";
        public const string ConstantOptionScreen = "OptionScreen";
        public const string ConstantPlateTexture = "PlateTexture";
        public const string ConstantPlateDetails = "PlateDetails";
        public const string ConstantPowerSource = "PowerSource";
        public const string ConstantGuide = "Guide";
        public const string ConstantConflictScreen = "ConflictScreen";
        public const string ConstantProjectPropertiesInformation = "ProjectProperties_Information";
        public const string ConstantProjectPropertiesWiringAccessories = "ProjectProperties_WiringAccessories";
        public const string ConstantProjectPropertiesBoard = "ProjectProperties_Board";
        public const string ConstantProjectPropertiesDocument = "ProjectProperties_Document";
        public const string ConstantProjectList = "ProjectList";
        public const string ConstantRockerTexture = "RockerTexture";
        public const string ConstantRooms = "Rooms";
        public const string ConstantSpecializedCircuitDetails = "SpecializedCircuitDetails";
        public const string ConstantVoice = "Voice";
        public const string ConstantTextureScreen = "TextureScreen";
        public const string ConstantWizard = "Wizard";
        public const string ConstantHeatingPowerDetails = "HeatingPowerDetails";
        public const string ConstantComplement = "Complement";
        /// <summary>
        /// These four members end in Event, but only the first of them also has Event in its string
        /// value.
        /// </summary>
        public const string ConstantRestoreInstanceEvent = "RestoreInstanceEvent";
        public const string ConstantExportProjectHagercadEvent = "ExportProjectHagercad";
        public const string ConstantListPickerEvent = "ListPicker";
        public const string ConstantInterRailMovingEvent = "InterRailMoving";
    }
}
