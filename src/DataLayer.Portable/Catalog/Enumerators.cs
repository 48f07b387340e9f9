using System;
using System.ComponentModel;
using System.Runtime.Serialization;

namespace DataLayer.Portable.Catalog
{
    /// <summary>
    /// Définit le type d'une fiche de signalisation.
    /// </summary>
    public enum MarkingSheetType
    {
        /// <summary>
        /// The Description text is the label shown for the value. Zero is the default for a field
        /// that was never set.
        /// </summary>
        [Description("Non défini")]
        Undefined = 0,
        /// <summary>
        /// Standard sheet type. Keep the stored integer stable, because persisted data refers to
        /// the number and not the name.
        /// </summary>
        [Description("Standard")]
        Standard = 1,
        /// <summary>
        /// Technical information sheet. The value 2 is part of the stored contract.
        /// </summary>
        [Description("Informations techniques")]
        TechnicalInformation = 2,

        // Names under which the app refers to this type, beside those above.
        Class13 = Standard,
        EU = Standard,
        IecSpecial = TechnicalInformation,
        SE = TechnicalInformation
    }
    /// <summary>
    /// Définit le type de fonctionnement d'un mécanisme.
    /// </summary>
    [DataContract]
    public enum MechanismFunctionType
    {
        /// <summary>
        /// Undefined has no EnumMember. The data-contract serializer therefore accepts only Simple,
        /// Multiple and Alone for this enum.
        /// </summary>
        [Description("Non défini")]
        Undefined = 0,
        /// <summary>
        /// Simple function type, serialized by member name because of EnumMember.
        /// </summary>
        [Description("Simple")]
        [EnumMember]
        Simple = 1,
        /// <summary>
        /// Multiple function type. Renaming the member changes its data-contract name.
        /// </summary>
        [Description("Multiple")]
        [EnumMember]
        Multiple = 2,
        /// <summary>
        /// Alone function type, serialized by name like Simple and Multiple.
        /// </summary>
        [Description("Seul")]
        [EnumMember]
        Alone = 3,
        /// <summary>
        /// Autonomous has no EnumMember, so it is not part of the data contract. It carries only a
        /// display description.
        /// </summary>
        [Description("Autonome")]
        Autonomous = 4,

        // Names under which the app refers to this type, beside those above.
        FourWays = 5,
        Interior = 6,
        Simpleswitch = Simple
    }
    /// <summary>
    /// Décrit le type de quantité d'une extension de référence.
    /// </summary>
    [DataContract]
    public enum MechanismItemQuantityType
    {
        /// <summary>
        /// Non défini
        /// </summary>
        [Description("Non défini")]
        Undefined = 0,
        /// <summary>
        /// Quantité fixe.
        /// </summary>
        [Description("Quantité fixe")]
        [EnumMember]
        FixedQuantity = 1,
        /// <summary>
        /// Quantité égale au nombre de module.
        /// </summary>
        [Description("Quantité égale au nombre de module")]
        [EnumMember]
        ControlPointCount = 2,
        /// <summary>
        /// Quantité égale au nombre de module moins un.
        /// </summary>
        [Description("Quantité égale au nombre de module moins un")]
        [EnumMember]
        ControlPointCountMinusOne = 3,

        // Names under which the app refers to this type, beside those above.
        FixedValue = FixedQuantity
    }
    /// <summary>
    /// Décrit le type de relation d'une extension de référence avec son groupe.
    /// </summary>
    [DataContract]
    public enum MechanismItemRelationType
    {
        /// <summary>
        /// Non défini
        /// </summary>
        [Description("Non défini")]
        Undefined = 0,
        /// <summary>
        /// Référence principale du groupe.
        /// </summary>
        [Description("Référence principale du groupe")]
        [EnumMember]
        Principal = 1,
        /// <summary>
        /// Référence secondaire du groupe.
        /// </summary>
        [Description("Référence secondaire du groupe")]
        [EnumMember]
        Secondary = 2,

        // Names under which the app refers to this type, beside those above.
        MandatoryAndOptionalMechanism = Secondary,
        OnlyMandatoryMechanism = Principal
    }
    /// <summary>
    /// Décrit le type de relation entre un produit et une référence mécanisme.
    /// </summary>
    [DataContract]
    public enum MechanismProductRelationType
    {
        /// <summary>
        /// Non défini
        /// </summary>
        [Description("Non défini")]
        Undefined = 0,
        /// <summary>
        /// Le produit est associable avec la référence mécanisme.
        /// </summary>
        [Description("Associables")]
        [EnumMember]
        Associable = 1,
        /// <summary>
        /// Le produit est un accessoire optionnel pouvant être associé avec la référence mécanisme.
        /// </summary>
        [Description("Accessoire")]
        [EnumMember]
        Accessory = 2,
        /// <summary>
        /// Le produit est le mécanisme final.
        /// </summary>
        [Description("Complete")]
        Complete = 9,

        // Names under which the app refers to this type, beside those above.
        Rocker = Accessory,
        Standard = Associable,
        Associated = 3
    }
    /// <summary>
    /// Décrit le type d'un appareil pour la fiche compteur.
    /// </summary>
    [DataContract]
    public enum MeterApplianceType
    {
        /// <summary>
        /// Non défini
        /// </summary>
        [Description("Non défini")]
        Undefined = 0,
        /// <summary>
        /// Réservé.
        /// </summary>
        [Description("Réservé")]
        [EnumMember]
        Reserved = 1,

        /// <summary>
        /// Usages domestiques
        /// </summary>
        [Description("Usage domestique")]
        [EnumMember]
        Household = 2, // Et tous les Usage's mais qui ne sont pas une borne de recharge, ch auffe-eau ou pivo

        /// <summary>
        /// Borne de recharge
        /// </summary>
        [Description("Borne de rechagre")]
        [EnumMember]
        Emobility = 3, // Borne de recharche

        /// <summary>
        /// Installation photovoltaïque
        /// </summary>
        [Description("Installation photovoltaïque")]
        [EnumMember]
        Photovoltaic = 4, // Installation photovoltaique

        /// <summary>
        /// Chauffe-eau
        /// </summary>
        [Description("Chauffe-eau")]
        [EnumMember]
        HeatPump = 5, // Chauff eau

        /// <summary>
        /// Charges spéciales
        /// </summary>
        [Description("PAC, climatisation, chauffage")]
        [EnumMember]
        SpecialLoad = 6, // Pompe a chaleur,

        // Names under which the app refers to this type, beside those above.
        Commune = 7,
        CompactStorage = 8,
        Consumer = 9,
        ConsumerMeteringOnly = 10,
        Customer = 11,
        EnergyManagementSystem = 12,
        FlowMeter = 13,
        HomeConnectedControl = 14,
        HouseholdFlow = 15,
        IsolatingSwitch = 16,
        Meter = 17,
        OutgoingCircuitBreaker = 18,
        PhaseCoupling = 19,
        ProtectionDevice = 20,
        PulseOutput = 21,
        RemoteControlReceiver = 22,
        ElectricVehicleChargingStation = Emobility,
        ElectricalVehicleChargingStation = Emobility
    }
    /// <summary>
    /// Décrit le mode de montage mécanique d'un disjoncteur différentiel.
    /// </summary>
    [Flags]
    public enum MountingType
    {
        /// <summary>
        /// Non défini
        /// </summary>
        [Description("Non défini")]
        Undefined = 0,
        /// <summary>
        /// The enum is marked Flags, so Surface (1) and Flush (2) can be combined. Surface | Flush
        /// gives 3, meaning both mounting modes.
        /// </summary>
        [Description("Saillie")]
        Surface = 1,
        /// <summary>
        /// Flush is the second bit. New values must be further powers of two (4, 8, ...) so
        /// combinations stay distinct.
        /// </summary>
        [Description("Encastré")]
        Flush = 2,

        // Names under which the app refers to this type, beside those above.
        Combined = Surface,
        Fixation = Surface,
        Frameless = Flush,
        Running = Surface,
        Square = Surface,
        Both = Surface|Flush,
        None = Undefined,
        Recessed = Flush
    }
    /// <summary>
    /// Type of filter for a research of a project
    /// </summary>
    [DataContract]
    public enum MultiUserProjectFilterMode
    {
        /// <summary>
        /// Non défini
        /// </summary>
        [Description("Non défini")]
        Undefined = 0,
        /// <summary>
        /// All project
        /// </summary>
        [Description("Tous")]
        [EnumMember]
        All = 1,
        /// <summary>
        /// Project created by current user
        /// </summary>
        [Description("Ceux que j'ai créés")]
        [EnumMember]
        CreatedByMe = 2,
        /// <summary>
        /// Project sharere with current user
        /// </summary>
        [Description("Ceux partagé avec moi")]
        [EnumMember]
        SharedWithMe = 3,

        // Names under which the app refers to this type, beside those above.
        AllProjects = All,
        Contributed = SharedWithMe,
        Owned = CreatedByMe
    }
    /// <summary>
    /// Décrit le type de réseau électrique.
    /// </summary>
    [DataContract]
    public enum NetworkType
    {
        /// <summary>
        /// Non défini
        /// </summary>
        [Description("Non défini")]
        Undefined = 0,
        /// <summary>
        /// Mono-phasé
        /// </summary>
        [Description("Mono-phasé")]
        [EnumMember]
        SinglePhase = 1,
        /// <summary>
        /// Triphasé
        /// </summary>
        [Description("Triphasé")]
        [EnumMember]
        ThreePhase = 2,
        /// <summary>
        /// Triphasé avec neutre
        /// </summary>
        [Description("Triphasé avec neutre")]
        [EnumMember]
        ThreePhaseWithNeutral = 4,
        /// <summary>
        /// All is 7, which is SinglePhase (1) | ThreePhase (2) | ThreePhaseWithNeutral (4).
        /// ThreePhaseWithNeutral is 4 rather than 3 so the three values combine into 7 without
        /// overlapping.
        /// </summary>
        [Description("Tous")]
        [EnumMember]
        All = 7,

        // Names under which the app refers to this type, beside those above.
        Bipolar = SinglePhase,
        Monophase = SinglePhase,
        PN1 = SinglePhase,
        PN3 = ThreePhaseWithNeutral,
        Tetrapolar = ThreePhaseWithNeutral,
        ThreePhaseNeturalConductor = ThreePhaseWithNeutral,
        ThreePhaseNeutral = ThreePhaseWithNeutral,
        SinglePhaseNeutral = SinglePhase,
        Threephase = ThreePhase
    }
    /// <summary>
    /// Décrit le nombre de lampe à connecter à un plot de tension.
    /// </summary>
    [DataContract]
    public enum NumberVoltageIndicatorLampType
    {
        /// <summary>
        /// Non défini
        /// </summary>
        [Description("Non défini")]
        Undefined = 0,
        /// <summary>
        /// 1 lampe maximum.
        /// </summary>
        [Description("1 lampe maximum")]
        [EnumMember]
        OneLamp = 1,
        /// <summary>
        /// 2 lampes maximum.
        /// </summary>
        [Description("2 lampes maximum")]
        [EnumMember]
        TwoLamps = 2,
        /// <summary>
        /// 3 lampes maximum.
        /// </summary>
        [Description("3 lampes maximum")]
        [EnumMember]
        ThreeLamps = 3
    }
    /// <summary>
    /// Represents the power ranges for a photovoltaic installation.
    /// </summary>
    public enum PhotovoltaicPowerRange
    {
        /// <summary>
        /// Undefined PV power.
        /// </summary>
        [Description("Non défini")]
        Undefined = 0,
        /// <summary>
        /// Less than 22kVA.
        /// </summary>
        [Description("< 22kVA")]
        LessThan22 = 1,
        /// <summary>
        /// Between 22kVA and 25kVA.
        /// </summary>
        [Description("De 22kVA à 25kVA")]
        Between22And25 = 2,
        /// <summary>
        /// Between 25kVA and 30kVA.
        /// </summary>
        [Description("De 25kVA à 30kVA")]
        Between25And30 = 3
    }
    /// <summary>
    /// Décrit le type d'un plan.
    /// </summary>
    [DataContract]
    public enum PlateLayoutType
    {
        /// <summary>
        /// Zero is the unset value. Gang is shown as "Horizontal" and Module as "Vertical", so the
        /// labels do not follow the member names.
        /// </summary>
        [Description("Non défini")]
        Undefined = 0,
        /// <summary>
        /// Plan horizontal.
        /// </summary>
        [Description("Horizontal")]
        [EnumMember]
        Gang = 1,
        /// <summary>
        /// Plan vertical.
        /// </summary>
        [Description("Vertical")]
        [EnumMember]
        Module = 2,

        // Names under which the app refers to this type, beside those above.
        Standard = Gang
    }
    /// <summary>
    /// Décrit le type d'orientation d'un plan.
    /// </summary>
    [DataContract]
    public enum PlateOrientationType
    {
        /// <summary>
        /// Zero is the unset orientation and has no EnumMember, so only Horizontal and Vertical are
        /// in the data contract.
        /// </summary>
        [Description("Non défini")]
        Undefined = 0,
        /// <summary>
        /// Horizontal orientation. Value 1 is stored and serialized by name.
        /// </summary>
        [Description("Horizontal")]
        [EnumMember]
        Horizontal = 1,
        /// <summary>
        /// Vertical orientation. The trailing comma after this member is allowed and has no effect.
        /// </summary>
        [Description("Vertical")]
        [EnumMember]
        Vertical = 2,
    }
    /// <summary>
    /// Décrit le type de relation entre un produit et une référence plan.
    /// </summary>
    [Flags]
    [DataContract]
    public enum PlateProductRelationType
    {
        /// <summary>
        /// Non défini
        /// </summary>
        [Description("Non défini")]
        Undefined = 0,
        /// <summary>
        /// Le produit est associable avec la référence plan.
        /// </summary>
        [Description("Associables")]
        [EnumMember]
        Associable = 1,
        /// <summary>
        /// Le produit est un accessoire optionnel pouvant être associé avec la référence plan.
        /// </summary>
        [Description("Accessoire")]
        [EnumMember]
        Accessory = 2,
        /// <summary>
        /// Le produit est une cadre associable avec la référence plan.
        /// </summary>
        [Description("Cadre")]
        [EnumMember]
        Frame = 3,
        /// <summary>
        /// Le produit est un plan de rétro-éclairage associable avec la référence plan.
        /// </summary>
        [Description("Plan rétro-éclairage")]
        [EnumMember]
        BacklightPlate = 11,
        /// <summary>
        /// Le produit est un accessoire optionnel pouvant être associé avec la référence plan du rétro-éclairage.
        /// </summary>
        [Description("Accessoire")]
        [EnumMember]
        BacklightAccessory = 12,

        // Names under which the app refers to this type, beside those above.
        Backlight = BacklightAccessory,
        BaseProduct = 32,
        Claw = Frame,
        Couple = Frame,
        EquipmentProduct = 256,
        RangeIsReferenceDesignationOnProduct = 512,
        RangeIsReferenceLabelOnProduct = 1024
    }
    /// <summary>
    /// Décrit le type de ligne d'alimentation.
    /// </summary>
    public enum PowerLineType
    {
        /// <summary>
        /// Non défini
        /// </summary>
        [Description("Aucun")]
        Undefined = 0,
        /// <summary>
        /// Aérien.
        /// </summary>
        [Description("Aérien")]
        Overhead = 1,
        /// <summary>
        /// Souterrain.
        /// </summary>
        [Description("Souterrain")]
        Underground = 2,

        // Names under which the app refers to this type, beside those above.
        Aerial = Overhead
    }
    /// <summary>
    /// Décrit le type de réseau d'alimentation.
    /// </summary>
    public enum PowerNetworkType
    {
        /// <summary>
        /// Non défini
        /// </summary>
        Undefined = 0,
        /// <summary>
        /// Mono-phasé
        /// </summary>
        SinglePhase = 1,
        /// <summary>
        /// Triphasé avec neutre
        /// </summary>
        ThreePhaseWithNeutral = 3,

        // Names under which the app refers to this type, beside those above.
        Alternative = 4,
        Special3PlusNeutral = ThreePhaseWithNeutral,
        Three = ThreePhaseWithNeutral,
        ThreeP_N_NoNeutral = ThreePhaseWithNeutral,
        ThreePhase = ThreePhaseWithNeutral,
        Triphase = ThreePhaseWithNeutral,
        Monophase = SinglePhase,
        NotSet = Undefined,
        OneP_N = SinglePhase,
        OnePhase = SinglePhase,
        Single = SinglePhase,
        SinglePhaseAndNeutral = SinglePhase,
        SinglePhaseNeutral = SinglePhase,
        ThreePhaseNeutral = ThreePhaseWithNeutral
    }
    /// <summary>
    /// Décrit le type de source d'alimentation.
    /// </summary>
    [DataContract]
    public enum PowerSourceType
    {
        /// <summary>
        /// Non supporté
        /// </summary>
        [EnumMember]
        Undefined = 0,
        /// <summary>
        /// Basse tension.
        /// </summary>
        [Description("Basse tension")]
        [EnumMember]
        LowVoltage = 2
    }
    /// <summary>
    /// Décrit le type de connexion d'un appareillage.
    /// </summary>
    public enum ProductConnectionType
    {
        /// <summary>
        /// Non défini
        /// </summary>
        [Description("Non défini")]
        Undefined = 0,
        /// <summary>
        /// Connexion rapide.
        /// <remarks>
        /// Utilisé pour les communications CLV.
        /// </remarks>
        /// </summary>
        [Description("Connexion rapide")]
        QuickConnect = 1,
        /// <summary>
        /// Connexion par vis.
        /// <remarks>
        /// Utilisé pour les communications VDI.
        /// </remarks>
        /// </summary>
        [Description("Connexion par vis")]
        WithScrew = 2,
        Default = 3,

        // Names under which the app refers to this type, beside those above.
        Standard = Default
    }
    /// <summary>
    /// Défini le mode d'affichage d'un produit.
    /// </summary>
    public enum ProductDisplayMode
    {
        /// <summary>
        /// Non défini.
        /// </summary>
        [Description("Non défini")]
        Undefined = 0,
        /// <summary>
        /// Produit introuvable.
        /// </summary>
        [Description("Produit non trouvé")]
        Unavailable = 1,
        CommunicationBoxService = 2,
        QuoteOnly = 3,

        // Names under which the app refers to this type, beside those above.
        Group = 4,
        ModularControlPanel = 5,
        Overlay = 6,
        Rotary = 7
    }
    /// <summary>
    /// Décrit le comportement électrique d'un produit.
    /// </summary>
    public enum ProductElectricalBehaviorType
    {
        /// <summary>
        /// Non défini
        /// </summary>
        Undefined = 0,
        /// <summary>
        /// Residual current circuit breaker. The values 1 to 11 are contiguous and carry no
        /// Description attribute.
        /// </summary>
        RCCB = 1,
        /// <summary>
        /// Residual current breaker with overcurrent protection, value 2.
        /// </summary>
        RCBO = 2,
        /// <summary>
        /// Miniature circuit breaker, value 3.
        /// </summary>
        MCB = 3,
        /// <summary>
        /// Motor protection circuit breaker, value 4.
        /// </summary>
        MPCB = 4,
        /// <summary>
        /// Fuse carrier, value 5.
        /// </summary>
        FuseCarrier = 5,
        /// <summary>
        /// Thermal-magnetic circuit breaker, value 6.
        /// </summary>
        ThermalMagneticCircuitBreaker = 6,
        /// <summary>
        /// Command device, value 7.
        /// </summary>
        CommandDevice = 7,
        /// <summary>
        /// Indicator or socket, value 8.
        /// </summary>
        IndicatorOrSocket = 8,
        /// <summary>
        /// Control device, value 9.
        /// </summary>
        ControlDevice = 9,
        /// <summary>
        /// Surge protection device, value 10.
        /// </summary>
        SurgeProtectionDevice = 10,
        /// <summary>
        /// Busbar, value 11. Add new behaviours after this value so the existing numbers stay
        /// unchanged.
        /// </summary>
        BusBar = 11,
        BehaviorBAndA = 12,

        // Names under which the app refers to this type, beside those above.
        ActiveThreePhase = 13,
        AllowedRCBO = RCBO,
        Breaker = MCB,
        BusBarSingleDevice = BusBar,
        CentralUnit = 17,
        CircuitBreaker = MCB,
        Combined = 19,
        CommunicationBox = 20,
        ConnexionBar = 21,
        Consumer = MCB,
        ConsumerUnit = 23,
        Contactor = 24,
        Control = 25,
        CurrentDevice = 26,
        DC = RCBO,
        DeviationDevice = 28,
        Distribution = 29,
        ElectricalVehicle = RCCB,
        FaultCurrentProtection = 31,
        ForbiddenRCD = 32,
        LiftSwitch = 33,
        Local = 34,
        MainSwitch = 35,
        Measurement = 36,
        MoulidedCaseCircuitBreaker = 37,
        NeutralConductor = 38,
        NeutralConductorLink = 39,
        OneWayPeakProtection = 40,
        Other = 41,
        Overcurrent = RCBO,
        OvervoltageFilter = 43,
        PhaseDistribution = 44,
        PowerSupply = 45,
        PreWired = MCB,
        Protection = 47,
        RCBO1p = 48,
        RCBO3p = 49,
        RCD = 50,
        ResidualCurrentBreaker = 51,
        ResidualCurrentBreakerOvercurrent = RCBO,
        ResidualCurrentDevice = RCCB,
        ResidualCurrentRelay = 54,
        ResidualCurrentUnit = 55,
        SufficientRCCB = RCCB,
        Switch = 57,
        SwitchDisconnector = 58,
        SwitchingAppliance = 59,
        TimeSwitch = 60,
        TwoWayPeakProtection = 61,
        TypeAc = RCCB,
        TypeB = RCBO,
        UNSHrcMulti = 64,
        Mcb = MCB,
        MiniatureAndMoulidedCaseCircuitBreaker = MPCB,
        MiniatureCircuitBreaker = MCB,
        MiniatureCircuitBreakerAndResidualCurrentCircuitBreaker = RCBO,
        None = Undefined,
        OverVoltageProtection = SurgeProtectionDevice,
        Rcbo = RCBO,
        Rccb = RCCB,
        ResidualCurrentCircuitBreaker = RCCB,
        SectionalizerResidualCircuitBreaker = RCCB,
        SurgeProtection = SurgeProtectionDevice
    }
    /// <summary>
    /// Décrit le type d'un nœud du guide produit.
    /// </summary>
    public enum ProductGuideNodeType
    {
        /// <summary>
        /// Non défini
        /// </summary>
        Undefined = 0,
        /// <summary>
        /// Distribution.
        /// </summary>
        Distribution = 1,
        /// <summary>
        /// Coffret de communication.
        /// </summary>
        CommunicationBox = 2,

        // Names under which the app refers to this type, beside those above.
        Product = 3,
        StandardProduct = Distribution,
        ComCabinetProduct = CommunicationBox,
        DistributionBoard = Distribution,
        Unknown = Undefined
    }
    /// <summary>
    /// Défini le type d'un produit.
    /// </summary>
    public enum ProductType
    {
        /// <summary>
        /// Non défini
        /// </summary>
        [Description("Non défini")]
        Undefined = 0,
        /// <summary>
        /// Simple.
        /// </summary>
        [Description("Simple")]
        Simple = 1,
        /// <summary>
        /// Composite.
        /// </summary>
        [Description("Composite")]
        Composite = 2,

        // Names under which the app refers to this type, beside those above.
        Switchboard = Composite
    }
    /// <summary>
    /// Décrit le type de source d'un appareil de protection différentielle.
    /// </summary>
    [DataContract]
    public enum ResidualCurrentBreakerType
    {
        /// <summary>
        /// Non défini
        /// </summary>
        [Description("Non défini")]
        Undefined = 0,
        /// <summary>
        /// Le fonctionnement est correcte quelque soit la forme du courant de défaut à type alternatif.
        /// </summary>
        [Description("Type AC")]
        [EnumMember(Value = "AC")]
        AC = 1,
        /// <summary>
        /// Le fonctionnement est correcte quelque soit la forme du courant de défaut à type alternatif, pulsé ou pur continu.
        /// </summary>
        [Description("Type A")]
        [EnumMember(Value = "A")]
        A = 2,
        /// <summary>
        /// Ce DDR equipé d’immunité renforcée (DDR HI) présente un fonctionnement amélioré vis-à-vis des ondulations de courant haute fréquence.
        /// </summary>
        [Description("Type HI")]
        [EnumMember(Value = "HI")]
        HI = 3,
        /// <summary>
        /// Le fonctionnement est correcte quelque soit la forme du courant de défaut à type alternatif, pulsé ou pur continu.
        /// </summary>
        [Description("Type B")]
        [EnumMember(Value = "B")]
        B = 4,
        /// <summary>
        /// Le fonctionnement est correcte quelque soit la forme du courant de défaut à type alternatif, pulsé ou pur continu.
        /// </summary>
        [Description("Type F")]
        [EnumMember(Value = "F")]
        F = 5,
        /// <summary>
        /// Le fonctionnement est correcte quelque soit la forme du courant de défaut à type alternatif ou pulsé.
        /// </summary>
        [Description("Type GA")]
        [EnumMember(Value = "GA")]
        GA = 6,
        EV = 7,
        EZ = 8,

        // Names under which the app refers to this type, beside those above.
        Rcbo = 9,
        RcboOrMcbAndRccb = 10,
        TypeAc = AC
    }
    /// <summary>
    /// Décrit le type de protection différentielle adapté à une zone de placement.
    /// </summary>
    public enum ResidualCurrentProtectionType
    {
        /// <summary>
        /// Non défini
        /// </summary>
        [Description("Non défini")]
        Undefined = 0,
        /// <summary>
        /// Obligatoire.
        /// </summary>
        [Description("Obligatoire")]
        Mandatory = 1,
        /// <summary>
        /// Recommandé.
        /// </summary>
        [Description("Recommandé")]
        Recommended = 2,
        /// <summary>
        /// Optionnelle.
        /// </summary>
        [Description("Optionnelle")]
        Optional = 3,

        // Names under which the app refers to this type, beside those above.
        Minimal = Mandatory,
        NoRcbo = 5,
        Other = 6,
        RcboTypeA = 7,
        RcdProtectionRequired = Mandatory
    }
    /// <summary>
    /// Type of electric room appliance.
    /// </summary>
    [DataContract]
    public enum RoomApplianceType
    {
        /// <summary>
        /// Non défini.
        /// </summary>
        [Description("Non défini")]
        [EnumMember]
        Undefined = 0,
        /// <summary>
        /// Socket Standard
        /// </summary>
        [Description("IRVE standard")]
        [EnumMember]
        SocketStandard = 1,
        /// <summary>
        /// Socket Television
        /// </summary>    
        [Description("IRVE télé")]
        [EnumMember]
        SocketTelevision = 2,
        /// <summary>
        /// Oven (right now)
        /// </summary>
        [Description("Four")]
        [EnumMember]
        Oven = 21,
        /// <summary>
        /// Hob (right now)
        /// </summary>
        [Description("Plaque de cuisson")]
        [EnumMember]
        Hob = 22,
        /// <summary>
        /// Fridge (right now)
        /// </summary>
        [Description("Réfrigérateur")]
        [EnumMember]
        Fridge = 23,
        /// <summary>
        /// Freezer (right now)
        /// </summary>
        [Description("Congélateur")]
        [EnumMember]
        Freezer = 24,
        /// <summary>
        /// Communication boxes : TV, Sat, multimedia.
        /// </summary>
        [Description("Boîtes TV-Sat-Multimédia")]
        [EnumMember]
        CommunicationTelevisionSatellite = 41,

        // Names under which the app refers to this type, beside those above.
        BathroomCabinet = 42,
        PowerSocket = 43,
        PowerSocketNonRemovableSwitch = 44,
        socket_base = 45,
        socket_ganged = 46,
        socket_key = 47,
        socket_key_ganged = 48
        }
    /// <summary>
    /// Available types for support node in dimension tree.
    /// </summary>
    public enum SupportNodeType
    {
        /// <summary>
        /// undefined
        /// </summary>
        [Description("Non défini")]
        Undefined = 0,
        /// <summary>
        /// Contact node
        /// </summary>
        [Description("Nœud contact")]
        ContactNode = 1,
        /// <summary>
        /// Video node
        /// </summary>
        [Description("Nœud vidéo")]
        VideoNode = 2,
        /// <summary>
        /// Contact sheet
        /// </summary>
        [Description("Fiche contact")]
        ContactSheet = 21,
        /// <summary>
        /// Video sheet
        /// </summary>
        [Description("Fiche vidéo")]
        VideoSheet = 22,

        // Names under which the app refers to this type, beside those above.
        Contact = ContactNode
    }
    /// <summary>
    /// Décrit le type d'un parafoudre.
    /// </summary>
    public enum SurgeProtectionDeviceType
    {
        /// <summary>
        /// Non défini
        /// </summary>
        [Description("Non défini")]
        Undefined = 0,
        /// <summary>
        /// Classe I.
        /// </summary>
        [Description("Classe I")]
        T1 = 1,
        /// <summary>
        /// Classe II.
        /// </summary>
        [Description("Classe II")]
        T2 = 2,
        /// <summary>
        /// Classe III.
        /// </summary>
        [Description("Classe III")]
        T3 = 3,
        /// <summary>
        /// Classe I+II.
        /// </summary>
        [Description("Classe I+II")]
        T1T2 = 4,

        // Names under which the app refers to this type, beside those above.
        None = Undefined,
        T1AndT2 = T1T2
    }
    /// <summary>
    /// Decribes the type of texture's membership group.
    /// </summary>
    [DataContract]
    public enum TextureGroupType
    {
        /// <summary>
        /// Undefined.
        /// </summary>
        [Description("Non défini")]
        [EnumMember]
        Undefined = 0,
        /// <summary>
        /// Rocker group of devices.
        /// </summary>
        [Description("Basculeur")]
        [EnumMember]
        Rocker = 1,
        /// <summary>
        /// Plate group of devices.
        /// </summary>
        [Description("Plaque")]
        [EnumMember]
        Plate = 2
    }
    /// <summary>
    /// Décrit le mode de montage mécanique d'un goulotte.
    /// </summary>
    public enum TrunkingMountingType
    {
        /// <summary>
        /// Non défini
        /// </summary>
        [Description("Non défini")]
        Undefined = 0,
        /// <summary>
        /// Same numbering as MountingType (Surface 1, Flush 2). This enum is not marked Flags, so
        /// the values are meant to be exclusive.
        /// </summary>
        [Description("Saillie")]
        Surface = 1,
        /// <summary>
        /// Flush mounting for trunking, value 2.
        /// </summary>
        [Description("Encastré")]
        Flush = 2,

        // Names under which the app refers to this type, beside those above.
        Box = 3,
        Frame = 4,
        Track = 5
    }
    /// <summary>
    /// Type of displayed message on the welcome screen.
    /// </summary>
    [DataContract]
    public enum WelcomeMessageType
    {
        /// <summary>
        /// Zero is the unset message type and has no EnumMember.
        /// </summary>
        [Description("Non défini")]
        Undefined = 0,
        /// <summary>
        /// Greeting message, serialized by name.
        /// </summary>
        [Description("Vœux")]
        [EnumMember]
        Greeting = 1,
        /// <summary>
        /// Holiday message. Value 2 is stored, and the trailing comma is harmless.
        /// </summary>
        [Description("Fêtes de fin d'année")]
        [EnumMember]
        Holiday = 2,
    }
    /// <summary>
    /// Décrit la protection par dispositif de protection d'un circuit.
    /// </summary>
    public enum WiringAccessoriesItemCircuitProtectionType
    {
        /// <summary>
        /// Non défini.
        /// </summary>
        [Description("Non défini")]
        Undefined = 0,
        /// <summary>
        /// Aucune protection nécessaire.
        /// </summary>
        [Description("Aucune protection nécessaire")]
        Unprotected = 1,
        /// <summary>
        /// Protection par un dispositif différentiel supplémentaire à forte intensité.
        /// </summary>
        [Description("Protection par un dispositif différentiel supplémentaire à forte intensité")]
        Dedicated = 2,
        /// <summary>
        /// Protection spécifique.
        /// </summary>
        [Description("Protection spécifique")]
        Specialized = 3,
        /// <summary>
        /// Protection couplage d’extracteur de VMC.
        /// </summary>
        [Description("Protection couplage d’extracteur de VMC")]
        AirExtractor = 4,
        /// <summary>
        /// Protection couplage des volets roulants.
        /// </summary>
        [Description("Protection couplage des volets roulants")]
        Shutter = 5,
        /// <summary>
        /// Protection couplage des climatiseurs.
        /// </summary>
        [Description("Protection couplage des climatiseurs")]
        AirConditioning = 6,
        /// <summary>
        /// Protection par un dispositif différentiel 30 mA.
        /// </summary>
        [Description("Protection par un disposotif différentiel 30 mA (Socket)")]
        Socket = 11,
        /// <summary>
        /// Protection par un dispositif différentiel 30 mA.
        /// </summary>
        [Description("Protection par un disposotif différentiel 30 mA (IRVE)")]
        OutdoorSocket = 12,
        /// <summary>
        /// Protection par un dispositif de protection circuit lumière.
        /// </summary>
        [Description("Protection par un dispositif de protection circuit lumière")]
        Lighting = 21,
        /// <summary>
        /// Protection par un dispositif différentiel 30 mA appareil.
        /// </summary>
        [Description("Protection par un dispositif différentiel 30 mA appareil")]
        ControlSocket = 22,
        /// <summary>
        /// Protection par un dispositif de protection circuit lumière exterieur.
        /// </summary>
        [Description("Protection par un dispositif de protection circuit lumière extérieur")]
        OutdoorLighting = 23,
        /// <summary>
        /// Protection par un dispositif différentiel 30 mA sol chauffant.
        /// </summary>
        [Description("Protection par un dispositif différentiel 30 mA sol chauffant")]
        UnderfloorHeating = 31,
        /// <summary>
        /// Protection par un dispositif différentiel 30 mA fil pilote.
        /// </summary>
        [Description("Protection par un dispositif différentiel 30 mA fil pilote")]
        Convector = 32,
        /// <summary>
        /// Protection par un dispositif différentiel 30 mA commande.
        /// </summary>
        [Description("Protection par un dispositif différentiel 30 mA commande")]
        Control = 41,

        // Names under which the app refers to this type, beside those above.
        ControlProduct = Control,
        LightControl = 43,
        LightingMaster = 44,
        Conditioner = AirConditioning,
        DedicatedCircuit = Dedicated,
        SpecializedCircuit = Specialized
    }
    /// <summary>
    /// Décrit le type de contrôle d'un circuit.
    /// </summary>
    public enum WiringAccessoriesItemControlProductType
    {
        /// <summary>
        /// Non défini.
        /// </summary>
        [Description("Non défini")]
        Undefined = 0,
        /// <summary>
        /// Direct.
        /// </summary>
        [Description("Direct")]
        Direct = 1,
        /// <summary>
        /// Télérupture.
        /// </summary>
        [Description("Télérupteur")]
        LatchingRelay = 2,
        /// <summary>
        /// Variateur modulaire.
        /// </summary>
        [Description("Variateur")]
        ModularDimmer = 3,
    }
    /// <summary>
    /// Décrit le type de saisie d'une pièce.
    /// </summary>
    public enum WiringAccessoriesItemInputType
    {
        /// <summary>
        /// Non défini.
        /// </summary>
        [Description("Non défini")]
        Undefined = 0,
        /// <summary>
        /// Aucune saisie.
        /// </summary>
        [Description("Aucun")]
        None = 1,
        /// <summary>
        /// Case à cocher.
        /// </summary>
        [Description("Case à cocher")]
        Checkbox = 2,
        /// <summary>
        /// Case à cocher unique.
        /// </summary>
        [Description("Case à cocher unique")]
        Radio = 3,
        /// <summary>
        /// Cases à cocher multiples.
        /// </summary>
        [Description("Cases à cocher multiples")]
        Multiple = 4,
        /// <summary>
        /// Circuit spécialisé.
        /// </summary>
        [Description("Circuit spécialisé")]
        SpecializedCircuit = 11,
        /// <summary>
        /// Eclairage.
        /// </summary>
        [Description("Eclairage")]
        LightingArea = 21,
        /// <summary>
        /// Chauffage au sol.
        /// </summary>
        [Description("Chauffage au sol")]
        HeatingUnderfloor = 31,
        /// <summary>
        /// Radiateur.
        /// </summary>
        [Description("Radiateur")]
        HeatingConvector = 32,
        /// <summary>
        /// Liste supplémentaire.
        /// </summary>
        [Description("Liste supplémentaire")]
        Additional = 101,

        // Names under which the app refers to this type, beside those above.
        Command = 102,
        ControlCurrent = HeatingUnderfloor,
        ElectricConvectorHeater = HeatingConvector,
        ElectricRadiatorHeater = HeatingUnderfloor,
        HeatingExpertConfigurator = SpecializedCircuit,
        Label = None,
        LightingSingleOrMultipleAdjustment = LightingArea,
        Mat = 109,
        Socket = Multiple,
        Sockets = Multiple,
        UniversalSocket = Additional,
        VDE_GE_switch_socket = Multiple,
        AdditionalSockets = Additional,
        ConvectorHeating = HeatingConvector,
        CoolingHeatingPower = HeatingConvector,
        LightArea = LightingArea,
        Lighting = LightingArea,
        Specialized = SpecializedCircuit,
        SpezializedCircuit = SpecializedCircuit,
        UnderfloorHeating = HeatingUnderfloor
    }
    /// <summary>
    /// Décrit un type de groupe de prise dans une pièce.
    /// </summary>
    /// <remarks>
    /// La valeur de l’énumérateur doit bien correspondre à celle du choix propriété de l’élément.
    /// Sinon la fonction SaveItem de la classe NewConstructionSiteViewModel ne récupère
    /// pas le bon index du choix.
    /// </remarks>
    public enum WiringAccessoriesItemType
    {
        /// <summary>
        /// Non défini
        /// </summary>
        [Description("Non défini")]
        Undefined = 0,
        /// <summary>
        /// Séparé dans la maison.
        /// </summary>
        [Description("Group Home")]
        GroupHome = 1,
        /// <summary>
        /// Séparé dans la pièce.
        /// </summary>
        [Description("Group Room")]
        GroupRoom = 2,
        /// <summary>
        /// Dans la maison.
        /// </summary>
        [Description("Home")]
        Home = 21,
        /// <summary>
        /// Dans la pièce.
        /// </summary>
        [Description("Room")]
        Room = 22,

        // Names under which the app refers to this type, beside those above.
        Category = GroupHome,
        Group = GroupRoom,
        Item = GroupHome,
        Mechanism = GroupRoom
    }
    /// <summary>
    /// Décrit le type de relation entre un produit et une référence appareillage.
    /// </summary>
    [Flags]
    [DataContract]
    public enum WiringAccessoriesProductType
    {
        /// <summary>
        /// Non défini
        /// </summary>
        [Description("Non défini")]
        Undefined = 0,
        /// <summary>
        /// Le produit est associable avec la référence appareillage.
        /// </summary>
        [Description("Associables")]
        [EnumMember]
        Associable = 1,
        /// <summary>
        /// Le produit est le mécanisme final.
        /// </summary>
        [Description("Complétés")]
        [EnumMember]
        Complete = 2,
        /// <summary>
        /// Le produit est le mécanisme final.
        /// </summary>
        [Description("Autonomes")]
        [EnumMember]
        Autonomous = 4,

        // Names under which the app refers to this type, beside those above.
        AC = Complete,
        American = Associable,
        AssembledWithAdapter = Complete,
        Basic = Associable,
        Both = Associable | Complete,
        ColorControl = Associable,
        French = Complete,
        HAL = Associable,
        InRoom = Complete,
        Individual = Associable,
        Manumatic = Associable,
        Modules = Associable,
        Opus1 = Complete,
        Relay = Complete,
        Standard = Associable,
        SystemDesign = Complete,
        Window = 524288,
        None = Undefined
    }
    /// <summary>
    /// Décrit l'état d'une référence appareillage.
    /// </summary>
    [DataContract]
    public enum WiringAccessoriesState
    {
        /// <summary>
        /// Non défini
        /// </summary>
        [Description("Non défini")]
        [EnumMember]
        Undefined = 0,
        /// <summary>
        /// Actif.
        /// </summary>
        [Description("Existe")]
        [EnumMember]
        Active = 1,
        /// <summary>
        /// Obsolète.
        /// </summary>
        [Description("N'existe plus")]
        [EnumMember]
        Obsolete = 2,

        // Names under which the app refers to this type, beside those above.
        CommandObsolete = Obsolete,
        Disabled = 4,
        Discharged = Obsolete,
        Optional = 6,
        PhaseOut = Obsolete,
        UnAvailable = Obsolete,
        WithDifferences = Optional
    }
}
