using System.ComponentModel;
using System.Runtime.Serialization;

namespace DataLayer.Portable.Installation
{
    /// <summary>
    /// The installation application platform.
    /// </summary>
    [DataContract]
    public enum ApplicationPlatform
    {
        /// <summary>
        /// Undefined has an EnumMember here, so an unset platform still serializes by name.
        /// </summary>
        [Description("Non défini")]
        [EnumMember]
        Undefined = 0,
        /// <summary>
        /// Droid platform, value 1.
        /// </summary>
        [Description("Droid")]
        [EnumMember]
        Droid = 1,
        /// <summary>
        /// Touch platform, value 2. IProjectParameters stores this to record which platform saved a
        /// project.
        /// </summary>
        [Description("Touch")]
        [EnumMember]
        Touch = 2,

        // Names under which the app refers to this type, beside those above.
        Android = Droid
    }
    /// <summary>
    /// Type d'arrivées électrique possibles.
    /// </summary>
    public enum ArrivalType
    {
        /// <summary>
        /// Type non défini.
        /// </summary>
        [Description("Non défini")]
        Undefined = 0,
        /// <summary>
        /// Arrivée principale.
        /// </summary>
        [Description("Normale")]
        Normal = 1,
        /// <summary>
        /// Arrivée d'urgence.
        /// </summary>
        [Description("Urgence")]
        Emergency = 2,
        /// <summary>
        /// Arrivée supplémentaire. [Triphasé uniquement]
        /// </summary>
        [Description("Supplémentaire [Triphasé uniquement]")]
        Extra = 3,

        // Names under which the app refers to this type, beside those above.
        None = Undefined,
        NotDefined = Undefined
    }
    /// <summary>
    /// Type de Bus prises en charge pour la liaison inter-Tableau.
    /// </summary>
    public enum BusType
    {
        /// <summary>
        /// Undefined
        /// </summary>
        [Description("Non défini")]
        Undefined = 0,
        /// <summary>
        /// Bus principal
        /// </summary>
        [Description("Principal")]
        Principal = 1,
        /// <summary>
        /// Bus secondaire
        /// </summary>
        [Description("Secondaire")]
        Secondary = 2,

        // Names under which the app refers to this type, beside those above.
        U4 = 3
    }
    /// <summary>
    /// Type de cables prises en charge pour la liaison inter-Tableau.
    /// </summary>
    public enum CableType
    {
        /// <summary>
        /// Undefined
        /// </summary>
        [Description("Non défini")]
        Undefined = 0,
        /// <summary>
        /// Cable de 15mm2
        /// </summary>
        [Description("15mm2")]
        Size15 = 1,
        /// <summary>
        /// Cable de 25mm2
        /// </summary>
        [Description("25mm2")]
        Size25 = 2,
        ModularDeviceLine = 3,

        // Names under which the app refers to this type, beside those above.
        CABLE_TYPE_25 = Size25,
        CableType15 = Size15,
        CableType25 = Size25,
        Item15 = Size15,
        Item25 = Size25
    }
    /// <summary>
    /// Represents the status of synchronisation to cloud.
    /// </summary>
    [DataContract]
    public enum CloudStatusType
    {
        /// <summary>
        /// Fichier non trouvé.
        /// </summary>
        [Description("Fichier non trouvé")]
        [EnumMember]
        Undefined = 0,
        /// <summary>
        /// Fichier local à jour.
        /// </summary>
        [Description("Fichier local à jour")]
        [EnumMember]
        InSync = 1,
        /// <summary>
        /// Fichier uniquement local.
        /// </summary>
        [Description("Fichier uniquement local")]
        [EnumMember]
        Local = 2,
        /// <summary>
        /// Conflit de version.
        /// </summary>
        [Description("Conflit de version")]
        [EnumMember]
        Unresolvable = 3,
        /// <summary>
        /// Version différente sur le cloud.
        /// </summary>
        [Description("Version différente sur le cloud")]
        [EnumMember]
        OutOfSync = 4,
        /// <summary>
        /// Fichier uniquement sur le cloud.
        /// </summary>
        [Description("Fichier uniquement sur le cloud")]
        [EnumMember]
        Online = 5,

        // Other names under which the app sets and reads the same states.
        Synchronized = InSync,
        SyncNotNeeded = InSync,
        Cloud = InSync,
        SaveOnlyInLocal = Local,
        New = Local,
        Added = Local,
        ModifiedLocally = Local,
        SyncRequired = Local,
        NeedToBeResolved = Unresolvable,
        CannotBeSynchronized = Unresolvable,
        MayHaveChanged = OutOfSync,
        OnlineOnly = Online,
        SaveOnlyInCloud = Online,
        DownloadNeeded = Online
    }
    /// <summary>
    /// Define the type of composition electrical node.
    /// </summary>
    [DataContract]
    public enum CompositionElectricalNodeType
    {
        /// <summary>
        /// Undefined
        /// </summary>
        [Description("Undefined")]
        [EnumMember]
        Undefined = 0,
        /// <summary>
        /// Arrival
        /// </summary>
        [Description("Arrival")]
        [EnumMember]
        Arrival = 1,
        /// <summary>
        /// Bus
        /// </summary>
        [Description("Bus")]
        [EnumMember]
        Bus = 2,
        /// <summary>
        /// Product
        /// </summary>
        [Description("Product")]
        [EnumMember]
        Product = 3,
        /// <summary>
        /// Outgoing
        /// </summary>
        [Description("Outgoing")]
        [EnumMember]
        Outgoing = 4,
    }
    /// <summary>
    /// Define the type of a document
    /// </summary>
    [DataContract]
    public enum DocumentType
    {
        /// <summary>
        /// Undefined
        /// </summary>
        [Description("Undefined")]
        [EnumMember]
        Undefined = 0,
        /// <summary>
        /// Labeling
        /// </summary>
        [Description("Labeling")]
        [EnumMember]
        Labeling = 1,
        /// <summary>
        /// WiringDiagram
        /// </summary>
        [Description("WiringDiagram")]
        [EnumMember]
        WiringDiagram = 2,
        /// <summary>
        /// Layout
        /// </summary>
        [Description("Layout")]
        [EnumMember]
        Layout = 3,
        /// <summary>
        /// Material
        /// </summary>
        [Description("Material")]
        [EnumMember]
        Material = 4,
        /// <summary>
        /// Inventory
        /// </summary>
        Inventory = 5,
        /// <summary>
        /// Marking Sheet
        /// </summary>
        MarkingSheet = 6,
        /// <summary>
        /// Other products
        /// </summary>
        OtherProducts = 7,
        /// <summary>
        /// Material With Price
        /// </summary>
        MaterialWithPrice = 8,
        /// <summary>
        /// Export Hagercad
        /// </summary>
        ExportHagercad = 9,
        /// <summary>
        /// Overview Pdf
        /// </summary>
        OverviewPdf = 10,
        SpecificationSheet = 11,
        ManufactoringSheet = 12,

        // Names under which the app refers to this type, beside those above.
        BoardCover = 13,
        ClientElementList = 14,
        Cover = 15,
        ManufacturerPlate = 16,
        MaterialOverview = 17,
        ProductListInCSV = 18,
        Schematic = 19,
        Unknown = 20,
        WarningLabel = 21
    }
}
