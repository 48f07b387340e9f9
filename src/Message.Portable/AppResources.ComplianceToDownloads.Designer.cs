namespace Message.Portable.Resources {
  using System;
  
  
  public partial class AppResources {
    
    /// <summary>
    ///   Recherche une chaîne localisée semblable à The regulatory conformity test assesses the condition, wiring, and protection of electrical installations against regulations. Test carried out by our partners S&amp;P.
    /// </summary>
    public static string ComplianceReportUnitedKingdomCompliantText {
      get {
        return ResourceManager.GetString("ComplianceReportUnitedKingdomCompliantText", resourceCulture);
      }
    }
    
    /// <summary>
    ///   Recherche une chaîne localisée semblable à More info.
    /// </summary>
    public static string ComplianceReportUnitedKingdomInformationLabel {
      get {
        return ResourceManager.GetString("ComplianceReportUnitedKingdomInformationLabel", resourceCulture);
      }
    }
    
    /// <summary>
    ///   Recherche une chaîne localisée semblable à The tested installation is not compliant with article 411.3.3.5 of the United Kingdom Wiring Regulations (compulsory).
    /// </summary>
    public static string ComplianceReportUnitedKingdomNotCompliantLabel {
      get {
        return ResourceManager.GetString("ComplianceReportUnitedKingdomNotCompliantLabel", resourceCulture);
      }
    }
    
    /// <summary>
    ///   Recherche une chaîne localisée semblable à The tested installation is not compliant with article 411.3.3.5 of the United Kingdom Wiring Regulations (recommended).
    /// </summary>
    public static string ComplianceReportUnitedKingdomRecommandedLabel {
      get {
        return ResourceManager.GetString("ComplianceReportUnitedKingdomRecommandedLabel", resourceCulture);
      }
    }
    
    /// <summary>
    ///   Recherche une chaîne localisée semblable à Warning.
    /// </summary>
    public static string ComplianceReportWarningTitle {
      get {
        return ResourceManager.GetString("ComplianceReportWarningTitle", resourceCulture);
      }
    }
    
    /// <summary>
    ///   Recherche une chaîne localisée semblable à We value your privacy.
    ///
    ///To improve this app and provide the best user experience, we&apos;d like to collection anonymous interaction data with this app on Firebase.
    ///
    ///You can change your choice at anytime by going to the &quot;Legal notice&quot; page of this app..
    /// </summary>
    public static string ConsentFirebaseScreenMessage {
      get {
        return ResourceManager.GetString("ConsentFirebaseScreenMessage", resourceCulture);
      }
    }
    
    /// <summary>
    ///   Recherche une chaîne localisée semblable à I understand and allow that:
    ///
    ///Interaction data with the app (like detailled featured use and navigation) inside the app are stored on Firebase servers.
    ///Data is processed with latest technology to evaluate and improve braroren apps.
    ///Firebase has been certified under the EU-U.S. and Swiss-U.S. Privacy Shield Frameworks.
    ///Firebase doesn’t transfer my data to third parties.
    ///Braroren won’t be able to identify user.
    ///I can withdraw my consent at any time by going to the &quot;Legal notices&quot; page in the information menu..
    /// </summary>
    public static string ConsentKPIScreenConfirmation {
      get {
        return ResourceManager.GetString("ConsentKPIScreenConfirmation", resourceCulture);
      }
    }
    
    /// <summary>
    ///   Recherche une chaîne localisée semblable à See more.
    /// </summary>
    public static string ConsentKPIScreenLearnMore {
      get {
        return ResourceManager.GetString("ConsentKPIScreenLearnMore", resourceCulture);
      }
    }
    
    /// <summary>
    ///   Recherche une chaîne localisée semblable à I do not allow app interaction analysis.
    /// </summary>
    public static string ConsentKPIScreenRefusal {
      get {
        return ResourceManager.GetString("ConsentKPIScreenRefusal", resourceCulture);
      }
    }
    
    /// <summary>
    ///   Recherche une chaîne localisée semblable à To improve this app and provide the best user experience, braroren like to analyze app interaction with Firebase..
    /// </summary>
    public static string ConsentKPIScreenTitle {
      get {
        return ResourceManager.GetString("ConsentKPIScreenTitle", resourceCulture);
      }
    }
    
    /// <summary>
    ///   Recherche une chaîne localisée semblable à State.
    /// </summary>
    public static string ConstructionSiteState {
      get {
        return ResourceManager.GetString("ConstructionSiteState", resourceCulture);
      }
    }
    
    /// <summary>
    ///   Recherche une chaîne localisée semblable à New construction.
    /// </summary>
    public static string ConstructionSiteStateNew {
      get {
        return ResourceManager.GetString("ConstructionSiteStateNew", resourceCulture);
      }
    }
    
    /// <summary>
    ///   Recherche une chaîne localisée semblable à Refurbishment.
    /// </summary>
    public static string ConstructionSiteStateUsed {
      get {
        return ResourceManager.GetString("ConstructionSiteStateUsed", resourceCulture);
      }
    }
    
    /// <summary>
    ///   Recherche une chaîne localisée semblable à Project.
    /// </summary>
    public static string ConstructionSiteTitle {
      get {
        return ResourceManager.GetString("ConstructionSiteTitle", resourceCulture);
      }
    }
    
    /// <summary>
    ///   Recherche une chaîne localisée semblable à Type.
    /// </summary>
    public static string ConstructionSiteType {
      get {
        return ResourceManager.GetString("ConstructionSiteType", resourceCulture);
      }
    }
    
    /// <summary>
    ///   Recherche une chaîne localisée semblable à Flat.
    /// </summary>
    public static string ConstructionSiteTypeFlat {
      get {
        return ResourceManager.GetString("ConstructionSiteTypeFlat", resourceCulture);
      }
    }
    
    /// <summary>
    ///   Recherche une chaîne localisée semblable à House.
    /// </summary>
    public static string ConstructionSiteTypeHouse {
      get {
        return ResourceManager.GetString("ConstructionSiteTypeHouse", resourceCulture);
      }
    }
    
    /// <summary>
    ///   Recherche une chaîne localisée semblable à Arc-fault (AFDD).
    /// </summary>
    public static string ConsumerUnitPage1ArcFault {
      get {
        return ResourceManager.GetString("ConsumerUnitPage1ArcFault", resourceCulture);
      }
    }
    
    /// <summary>
    ///   Recherche une chaîne localisée semblable à Exact or more.
    /// </summary>
    public static string ConsumerUnitPage1ExactOrMore {
      get {
        return ResourceManager.GetString("ConsumerUnitPage1ExactOrMore", resourceCulture);
      }
    }
    
    /// <summary>
    ///   Recherche une chaîne localisée semblable à High integrity.
    /// </summary>
    public static string ConsumerUnitPage1HighIntegrity {
      get {
        return ResourceManager.GetString("ConsumerUnitPage1HighIntegrity", resourceCulture);
      }
    }
    
    /// <summary>
    ///   Recherche une chaîne localisée semblable à Incomer.
    /// </summary>
    public static string ConsumerUnitPage1Incomer {
      get {
        return ResourceManager.GetString("ConsumerUnitPage1Incomer", resourceCulture);
      }
    }
    
    /// <summary>
    ///   Recherche une chaîne localisée semblable à Incomer calibre.
    /// </summary>
    public static string ConsumerUnitPage1IncomerCalibre {
      get {
        return ResourceManager.GetString("ConsumerUnitPage1IncomerCalibre", resourceCulture);
      }
    }
    
    /// <summary>
    ///   Recherche une chaîne localisée semblable à Incomer type.
    /// </summary>
    public static string ConsumerUnitPage1IncomerType {
      get {
        return ResourceManager.GetString("ConsumerUnitPage1IncomerType", resourceCulture);
      }
    }
    
    /// <summary>
    ///   Recherche une chaîne localisée semblable à Number of RCCBs.
    /// </summary>
    public static string ConsumerUnitPage1NumberOfRCCBs {
      get {
        return ResourceManager.GetString("ConsumerUnitPage1NumberOfRCCBs", resourceCulture);
      }
    }
    
    /// <summary>
    ///   Recherche une chaîne localisée semblable à Number of ways.
    /// </summary>
    public static string ConsumerUnitPage1NumberOfWays {
      get {
        return ResourceManager.GetString("ConsumerUnitPage1NumberOfWays", resourceCulture);
      }
    }
    
    /// <summary>
    ///   Recherche une chaîne localisée semblable à None of the solution matches.
    /// </summary>
    public static string ConsumerUnitPage1NumberOfWaysNotAvailable {
      get {
        return ResourceManager.GetString("ConsumerUnitPage1NumberOfWaysNotAvailable", resourceCulture);
      }
    }
    
    /// <summary>
    ///   Recherche une chaîne localisée semblable à Surge arrester (SPD).
    /// </summary>
    public static string ConsumerUnitPage1SPD {
      get {
        return ResourceManager.GetString("ConsumerUnitPage1SPD", resourceCulture);
      }
    }
    
    /// <summary>
    ///   Recherche une chaîne localisée semblable à Consumer unit selection.
    /// </summary>
    public static string ConsumerUnitPage1Title {
      get {
        return ResourceManager.GetString("ConsumerUnitPage1Title", resourceCulture);
      }
    }
    
    /// <summary>
    ///   Recherche une chaîne localisée semblable à Dimensions.
    /// </summary>
    public static string ConsumerUnitPage2Dimensions {
      get {
        return ResourceManager.GetString("ConsumerUnitPage2Dimensions", resourceCulture);
      }
    }
    
    /// <summary>
    ///   Recherche une chaîne localisée semblable à Height&lt;70cm.
    /// </summary>
    public static string ConsumerUnitPage2DimensionsMaxHeight {
      get {
        return ResourceManager.GetString("ConsumerUnitPage2DimensionsMaxHeight", resourceCulture);
      }
    }
    
    /// <summary>
    ///   Recherche une chaîne localisée semblable à Width&lt;60cm.
    /// </summary>
    public static string ConsumerUnitPage2DimensionsMaxWidth {
      get {
        return ResourceManager.GetString("ConsumerUnitPage2DimensionsMaxWidth", resourceCulture);
      }
    }
    
    /// <summary>
    ///   Recherche une chaîne localisée semblable à Mounting type.
    /// </summary>
    public static string ConsumerUnitPage2MountingType {
      get {
        return ResourceManager.GetString("ConsumerUnitPage2MountingType", resourceCulture);
      }
    }
    
    /// <summary>
    ///   Recherche une chaîne localisée semblable à Number of rows.
    /// </summary>
    public static string ConsumerUnitPage2NumberOfRows {
      get {
        return ResourceManager.GetString("ConsumerUnitPage2NumberOfRows", resourceCulture);
      }
    }
    
    /// <summary>
    ///   Recherche une chaîne localisée semblable à Single row.
    /// </summary>
    public static string ConsumerUnitPage2NumberOfRows1Row {
      get {
        return ResourceManager.GetString("ConsumerUnitPage2NumberOfRows1Row", resourceCulture);
      }
    }
    
    /// <summary>
    ///   Recherche une chaîne localisée semblable à Twin row.
    /// </summary>
    public static string ConsumerUnitPage2NumberOfRowsDualRow {
      get {
        return ResourceManager.GetString("ConsumerUnitPage2NumberOfRowsDualRow", resourceCulture);
      }
    }
    
    /// <summary>
    ///   Recherche une chaîne localisée semblable à Range.
    /// </summary>
    public static string ConsumerUnitPage2Range {
      get {
        return ResourceManager.GetString("ConsumerUnitPage2Range", resourceCulture);
      }
    }
    
    /// <summary>
    ///   Recherche une chaîne localisée semblable à Consumer unit selection.
    /// </summary>
    public static string ConsumerUnitPage2Title {
      get {
        return ResourceManager.GetString("ConsumerUnitPage2Title", resourceCulture);
      }
    }
    
    /// <summary>
    ///   Recherche une chaîne localisée semblable à Appliance power .
    /// </summary>
    public static string ConsumerUnitSelectAppliancesMaximumReach {
      get {
        return ResourceManager.GetString("ConsumerUnitSelectAppliancesMaximumReach", resourceCulture);
      }
    }
    
    /// <summary>
    ///   Recherche une chaîne localisée semblable à Select appliances.
    /// </summary>
    public static string ConsumerUnitSelectAppliancesTitle {
      get {
        return ResourceManager.GetString("ConsumerUnitSelectAppliancesTitle", resourceCulture);
      }
    }
    
    /// <summary>
    ///   Recherche une chaîne localisée semblable à Select.
    /// </summary>
    public static string ConsumerUnitSolutionSelect {
      get {
        return ResourceManager.GetString("ConsumerUnitSolutionSelect", resourceCulture);
      }
    }
    
    /// <summary>
    ///   Recherche une chaîne localisée semblable à matching consumer units.
    /// </summary>
    public static string ConsumerUnitSolutionsPlural {
      get {
        return ResourceManager.GetString("ConsumerUnitSolutionsPlural", resourceCulture);
      }
    }
    
    /// <summary>
    ///   Recherche une chaîne localisée semblable à Matching consumer unit.
    /// </summary>
    public static string ConsumerUnitSolutionsSingle {
      get {
        return ResourceManager.GetString("ConsumerUnitSolutionsSingle", resourceCulture);
      }
    }
    
    /// <summary>
    ///   Recherche une chaîne localisée semblable à Solution.
    /// </summary>
    public static string ConsumerUnitSolutionsTitle {
      get {
        return ResourceManager.GetString("ConsumerUnitSolutionsTitle", resourceCulture);
      }
    }
    
    /// <summary>
    ///   Recherche une chaîne localisée semblable à Consumer unit.
    /// </summary>
    public static string ConsumerUnitSolutionTitle {
      get {
        return ResourceManager.GetString("ConsumerUnitSolutionTitle", resourceCulture);
      }
    }
    
    /// <summary>
    ///   Recherche une chaîne localisée semblable à Create a new photo album.
    /// </summary>
    public static string CopyAlbumPictureCreateNewAlbum {
      get {
        return ResourceManager.GetString("CopyAlbumPictureCreateNewAlbum", resourceCulture);
      }
    }
    
    /// <summary>
    ///   Recherche une chaîne localisée semblable à Create a new photo album.
    /// </summary>
    public static string CreateNewAlbum {
      get {
        return ResourceManager.GetString("CreateNewAlbum", resourceCulture);
      }
    }
    
    /// <summary>
    ///   Recherche une chaîne localisée semblable à New.
    /// </summary>
    public static string CreateNewProject {
      get {
        return ResourceManager.GetString("CreateNewProject", resourceCulture);
      }
    }
    
    /// <summary>
    ///   Recherche une chaîne localisée semblable à Your projects will automatically be saved in your Electrical-Project account..
    /// </summary>
    public static string CreateNewProjectLoginMainDescription {
      get {
        return ResourceManager.GetString("CreateNewProjectLoginMainDescription", resourceCulture);
      }
    }
    
    /// <summary>
    ///   Recherche une chaîne localisée semblable à Share projects between devices.
    /// </summary>
    public static string CreateNewProjectLoginShareProjectsFeature {
      get {
        return ResourceManager.GetString("CreateNewProjectLoginShareProjectsFeature", resourceCulture);
      }
    }
    
    /// <summary>
    ///   Recherche une chaîne localisée semblable à Store your projects on the cloud and synchronize them on your various devices.
    /// </summary>
    public static string CreateNewProjectLoginStoreProjectsFeature {
      get {
        return ResourceManager.GetString("CreateNewProjectLoginStoreProjectsFeature", resourceCulture);
      }
    }
    
    /// <summary>
    ///   Recherche une chaîne localisée semblable à Create unlimited projects and store an unlimited amount of documents.
    /// </summary>
    public static string CreateNewProjectLoginUnlimitedProjectsFeature {
      get {
        return ResourceManager.GetString("CreateNewProjectLoginUnlimitedProjectsFeature", resourceCulture);
      }
    }
    
    /// <summary>
    ///   Recherche une chaîne localisée semblable à The unit is alone, are you sure you want to move it?.
    /// </summary>
    public static string DetailScreenAlertIsAlonMechanism {
      get {
        return ResourceManager.GetString("DetailScreenAlertIsAlonMechanism", resourceCulture);
      }
    }
    
    /// <summary>
    ///   Recherche une chaîne localisée semblable à The plate connected to this mechanism cannot be displaced according to the mechanism disposition in the gang!.
    /// </summary>
    public static string DetailScreenAlertPlateHasAloneMechanism {
      get {
        return ResourceManager.GetString("DetailScreenAlertPlateHasAloneMechanism", resourceCulture);
      }
    }
    
    /// <summary>
    ///   Recherche une chaîne localisée semblable à Do you want to impose a uniform plate color?.
    /// </summary>
    public static string DetailScreenAlertUncompatibilityGangColorMessage {
      get {
        return ResourceManager.GetString("DetailScreenAlertUncompatibilityGangColorMessage", resourceCulture);
      }
    }
    
    /// <summary>
    ///   Recherche une chaîne localisée semblable à This plate is incompatible with this set of mechanisms. Do you want to replace it with a new plate?.
    /// </summary>
    public static string DetailScreenAlertUncompatibilityGangColorNewPlateMessage {
      get {
        return ResourceManager.GetString("DetailScreenAlertUncompatibilityGangColorNewPlateMessage", resourceCulture);
      }
    }
    
    /// <summary>
    ///   Recherche une chaîne localisée semblable à Incompatibility identified.
    /// </summary>
    public static string DetailScreenAlertUncompatibilityGangColorTitle {
      get {
        return ResourceManager.GetString("DetailScreenAlertUncompatibilityGangColorTitle", resourceCulture);
      }
    }
    
    /// <summary>
    ///   Recherche une chaîne localisée semblable à Colour not available for the mechanisms currently in the installation.\n Do you want to replace your mechanisms with new {0} gang range ones?.
    /// </summary>
    public static string DetailScreenAlertUncompatibilityGangDefaultColorMessage {
      get {
        return ResourceManager.GetString("DetailScreenAlertUncompatibilityGangDefaultColorMessage", resourceCulture);
      }
    }
    
    /// <summary>
    ///   Recherche une chaîne localisée semblable à Accessory not available in this colour.
    /// </summary>
    public static string DetailScreenAlertUncompatibilityPlateColorMessage {
      get {
        return ResourceManager.GetString("DetailScreenAlertUncompatibilityPlateColorMessage", resourceCulture);
      }
    }
    
    /// <summary>
    ///   Recherche une chaîne localisée semblable à Automatic choice.
    /// </summary>
    public static string DetailScreenAlertUncompatibilityPlateColorTitle {
      get {
        return ResourceManager.GetString("DetailScreenAlertUncompatibilityPlateColorTitle", resourceCulture);
      }
    }
    
    /// <summary>
    ///   Recherche une chaîne localisée semblable à No compatible plate available. You need at least 1 plate for this set of mechanisms.
    /// </summary>
    public static string DetailScreenAlertUncompatibilityPlateMissingMessage {
      get {
        return ResourceManager.GetString("DetailScreenAlertUncompatibilityPlateMissingMessage", resourceCulture);
      }
    }
    
    /// <summary>
    ///   Recherche une chaîne localisée semblable à Incompatibility identified.
    /// </summary>
    public static string DetailScreenAlertUncompatibilityPlateMissingTitle {
      get {
        return ResourceManager.GetString("DetailScreenAlertUncompatibilityPlateMissingTitle", resourceCulture);
      }
    }
    
    /// <summary>
    ///   Recherche une chaîne localisée semblable à Impossible de placer la plaque dans la plage.
    /// </summary>
    public static string DetailsScreenCouldNotAddPlateInRange {
      get {
        return ResourceManager.GetString("DetailsScreenCouldNotAddPlateInRange", resourceCulture);
      }
    }
    
    /// <summary>
    ///   Recherche une chaîne localisée semblable à Impossible de placer le mécanisme en dehors des limites de la plage. .
    /// </summary>
    public static string DetailsScreenMechanismNotInRange {
      get {
        return ResourceManager.GetString("DetailsScreenMechanismNotInRange", resourceCulture);
      }
    }
    
    /// <summary>
    ///   Recherche une chaîne localisée semblable à Voulez-vous continuer à déplacer l&apos;élément?.
    /// </summary>
    public static string DetailsScreenMechanismNotInRangeContinueMoveQuestion {
      get {
        return ResourceManager.GetString("DetailsScreenMechanismNotInRangeContinueMoveQuestion", resourceCulture);
      }
    }
    
    /// <summary>
    ///   Recherche une chaîne localisée semblable à Mécanisme indisponible.
    /// </summary>
    public static string DetailsScreenUnavailableMechanism {
      get {
        return ResourceManager.GetString("DetailsScreenUnavailableMechanism", resourceCulture);
      }
    }
    
    /// <summary>
    ///   Recherche une chaîne localisée semblable à Ce mécanisme n&apos;appartient pas à la plage de plaques actuelle.
    /// </summary>
    public static string DetailsScreenUnavailableMechanismNotInRangeOfPlate {
      get {
        return ResourceManager.GetString("DetailsScreenUnavailableMechanismNotInRangeOfPlate", resourceCulture);
      }
    }
    
    /// <summary>
    ///   Recherche une chaîne localisée semblable à Environnement API.
    /// </summary>
    public static string DeveloperScreenLabelApiEnvironment {
      get {
        return ResourceManager.GetString("DeveloperScreenLabelApiEnvironment", resourceCulture);
      }
    }
    
    /// <summary>
    ///   Recherche une chaîne localisée semblable à Numéro de lot d&apos;installation.
    /// </summary>
    public static string DeveloperScreenLabelBatchInstallationId {
      get {
        return ResourceManager.GetString("DeveloperScreenLabelBatchInstallationId", resourceCulture);
      }
    }
    
    /// <summary>
    ///   Recherche une chaîne localisée semblable à Version de structure de données.
    /// </summary>
    public static string DeveloperScreenLabelDataStructureVersion {
      get {
        return ResourceManager.GetString("DeveloperScreenLabelDataStructureVersion", resourceCulture);
      }
    }
    
    /// <summary>
    ///   Recherche une chaîne localisée semblable à Horodatage des données.
    /// </summary>
    public static string DeveloperScreenLabelDataTimestamp {
      get {
        return ResourceManager.GetString("DeveloperScreenLabelDataTimestamp", resourceCulture);
      }
    }
    
    /// <summary>
    ///   Recherche une chaîne localisée semblable à Langue ISO à deux lettres Nom des données.
    /// </summary>
    public static string DeveloperScreenLabelDataTwoLetterISOLanguageName {
      get {
        return ResourceManager.GetString("DeveloperScreenLabelDataTwoLetterISOLanguageName", resourceCulture);
      }
    }
    
    /// <summary>
    ///   Recherche une chaîne localisée semblable à Version de Mono.
    /// </summary>
    public static string DeveloperScreenLabelMonoVersion {
      get {
        return ResourceManager.GetString("DeveloperScreenLabelMonoVersion", resourceCulture);
      }
    }
    
    /// <summary>
    ///   Recherche une chaîne localisée semblable à Environnement Open ID.
    /// </summary>
    public static string DeveloperScreenLabelOpenIdEnvironment {
      get {
        return ResourceManager.GetString("DeveloperScreenLabelOpenIdEnvironment", resourceCulture);
      }
    }
    
    /// <summary>
    ///   Recherche une chaîne localisée semblable à Version de structure du projet.
    /// </summary>
    public static string DeveloperScreenLabelProjectStructureVersion {
      get {
        return ResourceManager.GetString("DeveloperScreenLabelProjectStructureVersion", resourceCulture);
      }
    }
    
    /// <summary>
    ///   Recherche une chaîne localisée semblable à Période.
    /// </summary>
    public static string DeveloperScreenLabelTimePeriod {
      get {
        return ResourceManager.GetString("DeveloperScreenLabelTimePeriod", resourceCulture);
      }
    }
    
    /// <summary>
    ///   Recherche une chaîne localisée semblable à Voulez-vous réinitialiser les valeurs du développeur ?.
    /// </summary>
    public static string DeveloperScreenMessageForResetAllDeveloperValues {
      get {
        return ResourceManager.GetString("DeveloperScreenMessageForResetAllDeveloperValues", resourceCulture);
      }
    }
    
    /// <summary>
    ///   Recherche une chaîne localisée semblable à Utilisez env variable HTTP_PROXY.
    /// </summary>
    public static string DeveloperScreenUseProxy {
      get {
        return ResourceManager.GetString("DeveloperScreenUseProxy", resourceCulture);
      }
    }
    
    /// <summary>
    ///   Recherche une chaîne localisée semblable à Error during csv file opening..
    /// </summary>
    public static string DistributionBoardCSVFileOpenError {
      get {
        return ResourceManager.GetString("DistributionBoardCSVFileOpenError", resourceCulture);
      }
    }
    
    /// <summary>
    ///   Recherche une chaîne localisée semblable à You don&apos;t have a distribution board here yet.
    ///
    ///Tip: use the &quot;+&quot; button to automatically create a distribution board adapted to this location..
    /// </summary>
    public static string DistributionBoardDragDropTipTitle {
      get {
        return ResourceManager.GetString("DistributionBoardDragDropTipTitle", resourceCulture);
      }
    }
    
    /// <summary>
    ///   Recherche une chaîne localisée semblable à With surge protection device.
    /// </summary>
    public static string DistributionBoardInstallationConfigurationSurgeProtectionDevice {
      get {
        return ResourceManager.GetString("DistributionBoardInstallationConfigurationSurgeProtectionDevice", resourceCulture);
      }
    }
    
    /// <summary>
    ///   Recherche une chaîne localisée semblable à Installation configuration.
    /// </summary>
    public static string DistributionBoardInstallationConfigurationTitle {
      get {
        return ResourceManager.GetString("DistributionBoardInstallationConfigurationTitle", resourceCulture);
      }
    }
    
    /// <summary>
    ///   Recherche une chaîne localisée semblable à Marking and reference automatic update done..
    /// </summary>
    public static string DistributionBoardMarkingNumbersUpdatedMessage {
      get {
        return ResourceManager.GetString("DistributionBoardMarkingNumbersUpdatedMessage", resourceCulture);
      }
    }
    
    /// <summary>
    ///   Recherche une chaîne localisée semblable à Name of the new distribution board here.
    /// </summary>
    public static string DistributionBoardName {
      get {
        return ResourceManager.GetString("DistributionBoardName", resourceCulture);
      }
    }
    
    /// <summary>
    ///   Recherche une chaîne localisée semblable à Recreation and communication too long.
    /// </summary>
    public static string DistributionBoardRecreationUpdatedCommunicationTooMessage {
      get {
        return ResourceManager.GetString("DistributionBoardRecreationUpdatedCommunicationTooMessage", resourceCulture);
      }
    }
    
    /// <summary>
    ///   Recherche une chaîne localisée semblable à Recreation updated.
    /// </summary>
    public static string DistributionBoardRecreationUpdatedMessage {
      get {
        return ResourceManager.GetString("DistributionBoardRecreationUpdatedMessage", resourceCulture);
      }
    }
    
    /// <summary>
    ///   Recherche une chaîne localisée semblable à Message.
    /// </summary>
    public static string DistributionBoardRecreationUpdatedMessageTitle {
      get {
        return ResourceManager.GetString("DistributionBoardRecreationUpdatedMessageTitle", resourceCulture);
      }
    }
    
    /// <summary>
    ///   Recherche une chaîne localisée semblable à Please use an available name.
    /// </summary>
    public static string DistributionBoardRenameDontUseExistingName {
      get {
        return ResourceManager.GetString("DistributionBoardRenameDontUseExistingName", resourceCulture);
      }
    }
    
    /// <summary>
    ///   Recherche une chaîne localisée semblable à Error while renaming the distribution board..
    /// </summary>
    public static string DistributionBoardRenameError {
      get {
        return ResourceManager.GetString("DistributionBoardRenameError", resourceCulture);
      }
    }
    
    /// <summary>
    ///   Recherche une chaîne localisée semblable à New distribution board.
    /// </summary>
    public static string DistributionBoardRenameTitle {
      get {
        return ResourceManager.GetString("DistributionBoardRenameTitle", resourceCulture);
      }
    }
    
    /// <summary>
    ///   Recherche une chaîne localisée semblable à Are you sure you want to continue with this additional evolution???.
    /// </summary>
    public static string DistributionBoardScreenConsumerUnitProductMessage {
      get {
        return ResourceManager.GetString("DistributionBoardScreenConsumerUnitProductMessage", resourceCulture);
      }
    }
    
    /// <summary>
    ///   Recherche une chaîne localisée semblable à What would you like to do?.
    /// </summary>
    public static string DistributionBoardScreenDeleteEmptyRail {
      get {
        return ResourceManager.GetString("DistributionBoardScreenDeleteEmptyRail", resourceCulture);
      }
    }
    
    /// <summary>
    ///   Recherche une chaîne localisée semblable à Empty board.
    /// </summary>
    public static string DistributionBoardScreenEraseEverything {
      get {
        return ResourceManager.GetString("DistributionBoardScreenEraseEverything", resourceCulture);
      }
    }
    
    /// <summary>
    ///   Recherche une chaîne localisée semblable à Warning, this action will erase everything within this distribution board.
    ///Would you like to continue ?.
    /// </summary>
    public static string DistributionBoardScreenEraseEverythingMessage {
      get {
        return ResourceManager.GetString("DistributionBoardScreenEraseEverythingMessage", resourceCulture);
      }
    }
    
    /// <summary>
    ///   Recherche une chaîne localisée semblable à Warning, switchboard and power circuit breaker will be deleted to.
    ///use the available places to install modular products.
    ///Would you like to continue?.
    /// </summary>
    public static string DistributionBoardScreenEraseModularProductsMessage {
      get {
        return ResourceManager.GetString("DistributionBoardScreenEraseModularProductsMessage", resourceCulture);
      }
    }
    
    /// <summary>
    ///   Recherche une chaîne localisée semblable à Export as a PDF.
    /// </summary>
    public static string DistributionBoardScreenExportAsPdf {
      get {
        return ResourceManager.GetString("DistributionBoardScreenExportAsPdf", resourceCulture);
      }
    }
    
    /// <summary>
    ///   Recherche une chaîne localisée semblable à Export as a PDF with product reference.
    /// </summary>
    public static string DistributionBoardScreenExportAsPdfWithReferences {
      get {
        return ResourceManager.GetString("DistributionBoardScreenExportAsPdfWithReferences", resourceCulture);
      }
    }
    
    /// <summary>
    ///   Recherche une chaîne localisée semblable à The number of areas must be between.
    /// </summary>
    public static string DistributionBoardScreenIncompatibleRailsNumber {
      get {
        return ResourceManager.GetString("DistributionBoardScreenIncompatibleRailsNumber", resourceCulture);
      }
    }
    
    /// <summary>
    ///   Recherche une chaîne localisée semblable à From the area below.
    /// </summary>
    public static string DistributionBoardScreenLabelBoardAddRailAbove {
      get {
        return ResourceManager.GetString("DistributionBoardScreenLabelBoardAddRailAbove", resourceCulture);
      }
    }
    
    /// <summary>
    ///   Recherche une chaîne localisée semblable à Board recreation.
    /// </summary>
    public static string DistributionBoardScreenLabelBoardRecreation {
      get {
        return ResourceManager.GetString("DistributionBoardScreenLabelBoardRecreation", resourceCulture);
      }
    }
    
    /// <summary>
    ///   Recherche une chaîne localisée semblable à Erase modular components.
    /// </summary>
    public static string DistributionBoardScreenLabelEraseModularProducts {
      get {
        return ResourceManager.GetString("DistributionBoardScreenLabelEraseModularProducts", resourceCulture);
      }
    }
    
    /// <summary>
    ///   Recherche une chaîne localisée semblable à Marking and numbering renumbering.
    /// </summary>
    public static string DistributionBoardScreenLabelMarkingRenumbering {
      get {
        return ResourceManager.GetString("DistributionBoardScreenLabelMarkingRenumbering", resourceCulture);
      }
    }
    
    /// <summary>
    ///   Recherche une chaîne localisée semblable à Printing options.
    /// </summary>
    public static string DistributionBoardScreenLabelPrintingOptions {
      get {
        return ResourceManager.GetString("DistributionBoardScreenLabelPrintingOptions", resourceCulture);
      }
    }
    
    /// <summary>
    ///   Recherche une chaîne localisée semblable à Switchboard available area limitation (MM1).
    /// </summary>
    public static string DistributionBoardScreenLabelRailsLimit {
      get {
        return ResourceManager.GetString("DistributionBoardScreenLabelRailsLimit", resourceCulture);
      }
    }
    
    /// <summary>
    ///   Recherche une chaîne localisée semblable à Remove free busbar space.
    /// </summary>
    public static string DistributionBoardScreenLabelRemoveBusbarBlank {
      get {
        return ResourceManager.GetString("DistributionBoardScreenLabelRemoveBusbarBlank", resourceCulture);
      }
    }
    
    /// <summary>
    ///   Recherche une chaîne localisée semblable à switchboard maximum available area limit (MM1).
    /// </summary>
    public static string DistributionBoardScreenMaximumRailsLimit {
      get {
        return ResourceManager.GetString("DistributionBoardScreenMaximumRailsLimit", resourceCulture);
      }
    }
    
    /// <summary>
    ///   Recherche une chaîne localisée semblable à Select the area below where the new area will be added.
    /// </summary>
    public static string DistributionBoardScreenMessageForAddNewRailBellow {
      get {
        return ResourceManager.GetString("DistributionBoardScreenMessageForAddNewRailBellow", resourceCulture);
      }
    }
    
    /// <summary>
    ///   Recherche une chaîne localisée semblable à Select the electrical circuit board in which you want to add a product.
    /// </summary>
    public static string DistributionBoardScreenMessageForAddNextField {
      get {
        return ResourceManager.GetString("DistributionBoardScreenMessageForAddNextField", resourceCulture);
      }
    }
    
    /// <summary>
    ///   Recherche une chaîne localisée semblable à Select the area belowքwhere the product will be added.
    /// </summary>
    public static string DistributionBoardScreenMessageForAddNextRailBellow {
      get {
        return ResourceManager.GetString("DistributionBoardScreenMessageForAddNextRailBellow", resourceCulture);
      }
    }
    
    /// <summary>
    ///   Recherche une chaîne localisée semblable à More space can be created to this ranked switchboard will be abble to choose for a new rail below pressing on the &quot;+&quot; button under this rail.
    /// </summary>
    public static string DistributionBoardScreenMessageForBiggerRail {
      get {
        return ResourceManager.GetString("DistributionBoardScreenMessageForBiggerRail", resourceCulture);
      }
    }
    
    /// <summary>
    ///   Recherche une chaîne localisée semblable à The product can be saved.
    /// </summary>
    public static string DistributionBoardScreenMessageForNewRail {
      get {
        return ResourceManager.GetString("DistributionBoardScreenMessageForNewRail", resourceCulture);
      }
    }
    
    /// <summary>
    ///   Recherche une chaîne localisée semblable à No space left in column.
    ///Please unselected fields or select other area for this column.
    ///OR
    ///The maximum number of rail as reached.
    ///Please unselected fields for this column.
    ///
    ///The resident consumer unit has to be replace by a larger one..
    /// </summary>
    public static string DistributionBoardScreenMessageForOutOfSpaceInConsumerUnit {
      get {
        return ResourceManager.GetString("DistributionBoardScreenMessageForOutOfSpaceInConsumerUnit", resourceCulture);
      }
    }
    
    /// <summary>
    ///   Recherche une chaîne localisée semblable à The total space occupied by this busbar has exceeded the available space..
    /// </summary>
    public static string DistributionBoardScreenMessageForOutOfSpaceInMeterboardAddProduct {
      get {
        return ResourceManager.GetString("DistributionBoardScreenMessageForOutOfSpaceInMeterboardAddProduct", resourceCulture);
      }
    }
    
    /// <summary>
    ///   Recherche une chaîne localisée semblable à The total space occupied by this busbar will exceeded the available space..
    /// </summary>
    public static string DistributionBoardScreenMessageForOutOfSpaceInMeterboardReplaceProduct {
      get {
        return ResourceManager.GetString("DistributionBoardScreenMessageForOutOfSpaceInMeterboardReplaceProduct", resourceCulture);
      }
    }
    
    /// <summary>
    ///   Recherche une chaîne localisée semblable à No space left in column.
    ///Please unselected fields for this column.
    ///
    ///The incomer need to be replace by a biggest one..
    /// </summary>
    public static string DistributionBoardScreenMessageForReplacementOutOfSpace {
      get {
        return ResourceManager.GetString("DistributionBoardScreenMessageForReplacementOutOfSpace", resourceCulture);
      }
    }
    
    /// <summary>
    ///   Recherche une chaîne localisée semblable à Meter board.
    /// </summary>
    public static string DistributionBoardScreenMeterBoardTitle {
      get {
        return ResourceManager.GetString("DistributionBoardScreenMeterBoardTitle", resourceCulture);
      }
    }
    
    /// <summary>
    ///   Recherche une chaîne localisée semblable à Modify board.
    /// </summary>
    public static string DistributionBoardScreenModify {
      get {
        return ResourceManager.GetString("DistributionBoardScreenModify", resourceCulture);
      }
    }
    
    /// <summary>
    ///   Recherche une chaîne localisée semblable à Board assembly.
    /// </summary>
    public static string DistributionBoardScreenOverviewPdfTitle {
      get {
        return ResourceManager.GetString("DistributionBoardScreenOverviewPdfTitle", resourceCulture);
      }
    }
    
    /// <summary>
    ///   Recherche une chaîne localisée semblable à Print the range label.
    /// </summary>
    public static string DistributionBoardScreenPrintLabels {
      get {
        return ResourceManager.GetString("DistributionBoardScreenPrintLabels", resourceCulture);
      }
    }
    
    /// <summary>
    ///   Recherche une chaîne localisée semblable à Overview.
    /// </summary>
    public static string DistributionBoardScreenPrintOverview {
      get {
        return ResourceManager.GetString("DistributionBoardScreenPrintOverview", resourceCulture);
      }
    }
    
    /// <summary>
    ///   Recherche une chaîne localisée semblable à In the project&quot;.
    /// </summary>
    public static string DistributionBoardScreenProjectName {
      get {
        return ResourceManager.GetString("DistributionBoardScreenProjectName", resourceCulture);
      }
    }
    
    /// <summary>
    ///   Recherche une chaîne localisée semblable à Distribution board electrical circuit board.
    /// </summary>
    public static string DistributionBoardScreenTitle {
      get {
        return ResourceManager.GetString("DistributionBoardScreenTitle", resourceCulture);
      }
    }
    
    /// <summary>
    ///   Recherche une chaîne localisée semblable à Are you sure you want to continue with this additional evolution?.
    /// </summary>
    public static string DistributionBoardScreenVisionProductMessage {
      get {
        return ResourceManager.GetString("DistributionBoardScreenVisionProductMessage", resourceCulture);
      }
    }
    
    /// <summary>
    ///   Recherche une chaîne localisée semblable à Rename.
    /// </summary>
    public static string DistributionBoardSummaryRename {
      get {
        return ResourceManager.GetString("DistributionBoardSummaryRename", resourceCulture);
      }
    }
    
    /// <summary>
    ///   Recherche une chaîne localisée semblable à Switchboard available area limit (MM1).
    /// </summary>
    public static string DistributionBoardSummaryScreenAutomaticCalculation {
      get {
        return ResourceManager.GetString("DistributionBoardSummaryScreenAutomaticCalculation", resourceCulture);
      }
    }
    
    /// <summary>
    ///   Recherche une chaîne localisée semblable à Automatic mode.
    /// </summary>
    public static string DistributionBoardSummaryScreenAutomaticComputing {
      get {
        return ResourceManager.GetString("DistributionBoardSummaryScreenAutomaticComputing", resourceCulture);
      }
    }
    
    /// <summary>
    ///   Recherche une chaîne localisée semblable à Column.
    /// </summary>
    public static string DistributionBoardSummaryScreenColumn {
      get {
        return ResourceManager.GetString("DistributionBoardSummaryScreenColumn", resourceCulture);
      }
    }
    
    /// <summary>
    ///   Recherche une chaîne localisée semblable à columns.
    /// </summary>
    public static string DistributionBoardSummaryScreenColumns {
      get {
        return ResourceManager.GetString("DistributionBoardSummaryScreenColumns", resourceCulture);
      }
    }
    
    /// <summary>
    ///   Recherche une chaîne localisée semblable à Configure your switchboard.
    /// </summary>
    public static string DistributionBoardSummaryScreenConfigureEnclosureAndComplements {
      get {
        return ResourceManager.GetString("DistributionBoardSummaryScreenConfigureEnclosureAndComplements", resourceCulture);
      }
    }
    
    /// <summary>
    ///   Recherche une chaîne localisée semblable à Configure your installation.
    /// </summary>
    public static string DistributionBoardSummaryScreenConfigureInstallation {
      get {
        return ResourceManager.GetString("DistributionBoardSummaryScreenConfigureInstallation", resourceCulture);
      }
    }
    
    /// <summary>
    ///   Recherche une chaîne localisée semblable à Configure all points, your equipment legend will be generated automatically.
    /// </summary>
    public static string DistributionBoardSummaryScreenConfigureMultimedia {
      get {
        return ResourceManager.GetString("DistributionBoardSummaryScreenConfigureMultimedia", resourceCulture);
      }
    }
    
    /// <summary>
    ///   Recherche une chaîne localisée semblable à Convert to manual mode.
    /// </summary>
    public static string DistributionBoardSummaryScreenConvert {
      get {
        return ResourceManager.GetString("DistributionBoardSummaryScreenConvert", resourceCulture);
      }
    }
    
    /// <summary>
    ///   Recherche une chaîne localisée semblable à Manually build your switchboard.
    /// </summary>
    public static string DistributionBoardSummaryScreenConvertInManualMode {
      get {
        return ResourceManager.GetString("DistributionBoardSummaryScreenConvertInManualMode", resourceCulture);
      }
    }
    
    /// <summary>
    ///   Recherche une chaîne localisée semblable à Your distribution board assembly will be impact. Do you want to convert to manual mode?.
    /// </summary>
    public static string DistributionBoardSummaryScreenConvertToManualMessage {
      get {
        return ResourceManager.GetString("DistributionBoardSummaryScreenConvertToManualMessage", resourceCulture);
      }
    }
    
    /// <summary>
    ///   Recherche une chaîne localisée semblable à Manual mode.
    /// </summary>
    public static string DistributionBoardSummaryScreenConvertToManualTitle {
      get {
        return ResourceManager.GetString("DistributionBoardSummaryScreenConvertToManualTitle", resourceCulture);
      }
    }
    
    /// <summary>
    ///   Recherche une chaîne localisée semblable à Board.
    /// </summary>
    public static string DistributionBoardSummaryScreenDistributionBoard {
      get {
        return ResourceManager.GetString("DistributionBoardSummaryScreenDistributionBoard", resourceCulture);
      }
    }
    
    /// <summary>
    ///   Recherche une chaîne localisée semblable à Manually.
    /// </summary>
    public static string DistributionBoardSummaryScreenManual {
      get {
        return ResourceManager.GetString("DistributionBoardSummaryScreenManual", resourceCulture);
      }
    }
    
    /// <summary>
    ///   Recherche une chaîne localisée semblable à Multimedia column.
    /// </summary>
    public static string DistributionBoardSummaryScreenMultimediaColumn {
      get {
        return ResourceManager.GetString("DistributionBoardSummaryScreenMultimediaColumn", resourceCulture);
      }
    }
    
    /// <summary>
    ///   Recherche une chaîne localisée semblable à Multimedia columns.
    /// </summary>
    public static string DistributionBoardSummaryScreenMultimediaColumns {
      get {
        return ResourceManager.GetString("DistributionBoardSummaryScreenMultimediaColumns", resourceCulture);
      }
    }
    
    /// <summary>
    ///   Recherche une chaîne localisée semblable à Summary of your configuration.
    /// </summary>
    public static string DistributionBoardSummaryScreenRCDComputing {
      get {
        return ResourceManager.GetString("DistributionBoardSummaryScreenRCDComputing", resourceCulture);
      }
    }
    
    /// <summary>
    ///   Recherche une chaîne localisée semblable à Row.
    /// </summary>
    public static string DistributionBoardSummaryScreenRow {
      get {
        return ResourceManager.GetString("DistributionBoardSummaryScreenRow", resourceCulture);
      }
    }
    
    /// <summary>
    ///   Recherche une chaîne localisée semblable à rows.
    /// </summary>
    public static string DistributionBoardSummaryScreenRows {
      get {
        return ResourceManager.GetString("DistributionBoardSummaryScreenRows", resourceCulture);
      }
    }
    
    /// <summary>
    ///   Recherche une chaîne localisée semblable à Select your creation mode.
    /// </summary>
    public static string DistributionBoardSummaryScreenSelectCreationMode {
      get {
        return ResourceManager.GetString("DistributionBoardSummaryScreenSelectCreationMode", resourceCulture);
      }
    }
    
    /// <summary>
    ///   Recherche une chaîne localisée semblable à View and edit your switchboard.
    /// </summary>
    public static string DistributionBoardSummaryScreenViewAndEditBoard {
      get {
        return ResourceManager.GetString("DistributionBoardSummaryScreenViewAndEditBoard", resourceCulture);
      }
    }
    
    /// <summary>
    ///   Recherche une chaîne localisée semblable à View and edit your communication columns.
    /// </summary>
    public static string DistributionBoardSummaryScreenViewAndEditCommunication {
      get {
        return ResourceManager.GetString("DistributionBoardSummaryScreenViewAndEditCommunication", resourceCulture);
      }
    }
    
    /// <summary>
    ///   Recherche une chaîne localisée semblable à Vision configuration.
    /// </summary>
    public static string DistributionBoardSummaryScreenVisionConfigurator {
      get {
        return ResourceManager.GetString("DistributionBoardSummaryScreenVisionConfigurator", resourceCulture);
      }
    }
    
    /// <summary>
    ///   Recherche une chaîne localisée semblable à My panel.
    /// </summary>
    public static string DistributionBoardSummaryScreenYourBoard {
      get {
        return ResourceManager.GetString("DistributionBoardSummaryScreenYourBoard", resourceCulture);
      }
    }
    
    /// <summary>
    ///   Recherche une chaîne localisée semblable à Warning, we suggest you bigger area to avoid overheating..
    /// </summary>
    public static string DistributionBoardValidationNoBlankSpaceOnRail {
      get {
        return ResourceManager.GetString("DistributionBoardValidationNoBlankSpaceOnRail", resourceCulture);
      }
    }
    
    /// <summary>
    ///   Recherche une chaîne localisée semblable à Delete danger command and surge protection ?.
    /// </summary>
    public static string DistributionDeletePolishMainSurgeProtectionDevices {
      get {
        return ResourceManager.GetString("DistributionDeletePolishMainSurgeProtectionDevices", resourceCulture);
      }
    }
    
    /// <summary>
    ///   Recherche une chaîne localisée semblable à Delete residual current ?.
    /// </summary>
    public static string DistributionDeletePolishMainSwitch {
      get {
        return ResourceManager.GetString("DistributionDeletePolishMainSwitch", resourceCulture);
      }
    }
    
    /// <summary>
    ///   Recherche une chaîne localisée semblable à Error.
    /// </summary>
    public static string DistributionOverviewErrorMessage {
      get {
        return ResourceManager.GetString("DistributionOverviewErrorMessage", resourceCulture);
      }
    }
    
    /// <summary>
    ///   Recherche une chaîne localisée semblable à Projects.
    /// </summary>
    public static string DistributionOverviewScreenTitle {
      get {
        return ResourceManager.GetString("DistributionOverviewScreenTitle", resourceCulture);
      }
    }
    
    /// <summary>
    ///   Recherche une chaîne localisée semblable à Add new component.
    /// </summary>
    public static string DistributionTreeAddItem {
      get {
        return ResourceManager.GetString("DistributionTreeAddItem", resourceCulture);
      }
    }
    
    /// <summary>
    ///   Recherche une chaîne localisée semblable à Electrical panel.
    /// </summary>
    public static string DistributionTreeDistribution {
      get {
        return ResourceManager.GetString("DistributionTreeDistribution", resourceCulture);
      }
    }
    
    /// <summary>
    ///   Recherche une chaîne localisée semblable à Linky-ERL System.
    /// </summary>
    public static string DistributionTreeFlowR2System {
      get {
        return ResourceManager.GetString("DistributionTreeFlowR2System", resourceCulture);
      }
    }
    
    /// <summary>
    ///   Recherche une chaîne localisée semblable à Meter's area.
    /// </summary>
    public static string DistributionTreeMeterFields {
      get {
        return ResourceManager.GetString("DistributionTreeMeterFields", resourceCulture);
      }
    }
    
    /// <summary>
    ///   Recherche une chaîne localisée semblable à Move down.
    /// </summary>
    public static string DistributionTreeMoveDown {
      get {
        return ResourceManager.GetString("DistributionTreeMoveDown", resourceCulture);
      }
    }
    
    /// <summary>
    ///   Recherche une chaîne localisée semblable à Please note that components on busbar can only move in a horizontal position…
    ///Please note that by moving this one out of the busbar all components on this column will be deleted..
    /// </summary>
    public static string DistributionTreeMoveItemOnBusbarMessage {
      get {
        return ResourceManager.GetString("DistributionTreeMoveItemOnBusbarMessage", resourceCulture);
      }
    }
    
    /// <summary>
    ///   Recherche une chaîne localisée semblable à Do no show anymore.
    /// </summary>
    public static string DistributionTreeMoveItemOnBusbarStopDisplaying {
      get {
        return ResourceManager.GetString("DistributionTreeMoveItemOnBusbarStopDisplaying", resourceCulture);
      }
    }
    
    /// <summary>
    ///   Recherche une chaîne localisée semblable à Column and busbar.
    /// </summary>
    public static string DistributionTreeMoveItemOnBusbarTitle {
      get {
        return ResourceManager.GetString("DistributionTreeMoveItemOnBusbarTitle", resourceCulture);
      }
    }
    
    /// <summary>
    ///   Recherche une chaîne localisée semblable à Move on the left.
    /// </summary>
    public static string DistributionTreeMoveLeft {
      get {
        return ResourceManager.GetString("DistributionTreeMoveLeft", resourceCulture);
      }
    }
    
    /// <summary>
    ///   Recherche une chaîne localisée semblable à Move on the right.
    /// </summary>
    public static string DistributionTreeMoveRight {
      get {
        return ResourceManager.GetString("DistributionTreeMoveRight", resourceCulture);
      }
    }
    
    /// <summary>
    ///   Recherche une chaîne localisée semblable à Move to level above.
    /// </summary>
    public static string DistributionTreeMoveToDistribution {
      get {
        return ResourceManager.GetString("DistributionTreeMoveToDistribution", resourceCulture);
      }
    }
    
    /// <summary>
    ///   Recherche une chaîne localisée semblable à Move up.
    /// </summary>
    public static string DistributionTreeMoveUp {
      get {
        return ResourceManager.GetString("DistributionTreeMoveUp", resourceCulture);
      }
    }
    
    /// <summary>
    ///   Recherche une chaîne localisée semblable à Reorder columns in switchboards..
    /// </summary>
    public static string DistributionTreeScreenLabelReorder {
      get {
        return ResourceManager.GetString("DistributionTreeScreenLabelReorder", resourceCulture);
      }
    }
    
    /// <summary>
    ///   Recherche une chaîne localisée semblable à Distribution layout.
    /// </summary>
    public static string DistributionTreeScreenTitle {
      get {
        return ResourceManager.GetString("DistributionTreeScreenTitle", resourceCulture);
      }
    }
    
    /// <summary>
    ///   Recherche une chaîne localisée semblable à Do you want to save your modification ? (If you reject most of distribution board visions will be unintentionally erased).
    /// </summary>
    public static string DistributionTreeUpdateTreeMessage {
      get {
        return ResourceManager.GetString("DistributionTreeUpdateTreeMessage", resourceCulture);
      }
    }
    
    /// <summary>
    ///   Recherche une chaîne localisée semblable à Save switchboard assembly ?.
    /// </summary>
    public static string DistributionTreeUpdateTreeTitle {
      get {
        return ResourceManager.GetString("DistributionTreeUpdateTreeTitle", resourceCulture);
      }
    }
    
    /// <summary>
    ///   Recherche une chaîne localisée semblable à Your document has been generated.
    ///If the pop-up window does not open, please click on &quot;OK&quot; to open it instead.
    ///Otherwise, you can access the help at any time in the &quot;Downloads&quot; menu..
    /// </summary>
    public static string DocumentDownloadSuccedMessage {
      get {
        return ResourceManager.GetString("DocumentDownloadSuccedMessage", resourceCulture);
      }
    }
    
    /// <summary>
    ///   Recherche une chaîne localisée semblable à Your document is available.
    /// </summary>
    public static string DocumentDownloadSuccedTitle {
      get {
        return ResourceManager.GetString("DocumentDownloadSuccedTitle", resourceCulture);
      }
    }
    
    /// <summary>
    ///   Recherche une chaîne localisée semblable à Download your document.
    /// </summary>
    public static string DocumentDownloadYourDocument {
      get {
        return ResourceManager.GetString("DocumentDownloadYourDocument", resourceCulture);
      }
    }
    
    /// <summary>
    ///   Recherche une chaîne localisée semblable à An error occurred while generating your document.
    ///Please try again later..
    /// </summary>
    public static string DocumentGenerationError {
      get {
        return ResourceManager.GetString("DocumentGenerationError", resourceCulture);
      }
    }
    
    /// <summary>
    ///   Recherche une chaîne localisée semblable à Network Error Please verify your Internet connection.
    /// </summary>
    public static string DocumentGenerationNetworkError {
      get {
        return ResourceManager.GetString("DocumentGenerationNetworkError", resourceCulture);
      }
    }
    
    /// <summary>
    ///   Recherche une chaîne localisée semblable à Document generation.
    /// </summary>
    public static string DocumentGenerationTitle {
      get {
        return ResourceManager.GetString("DocumentGenerationTitle", resourceCulture);
      }
    }
    
    /// <summary>
    ///   Recherche une chaîne localisée semblable à Scan the QR code to access additional information. This QR code duplicates all the datas present in this page..
    /// </summary>
    public static string DocumentQrCodeLabel {
      get {
        return ResourceManager.GetString("DocumentQrCodeLabel", resourceCulture);
      }
    }
    
    /// <summary>
    ///   Recherche une chaîne localisée semblable à Your downloads will be in this menu.
    /// </summary>
    public static string DownloadsScreenEmptyMessage {
      get {
        return ResourceManager.GetString("DownloadsScreenEmptyMessage", resourceCulture);
      }
    }
  }
}
