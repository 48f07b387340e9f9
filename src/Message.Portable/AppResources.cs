/*
 * Exposes localized text as static read-only string properties on the partial class AppResources,
 * one property per resource key. Each getter passes a fixed key literal and the current value of
 * resourceCulture to ResourceManager.GetString and returns whatever that call yields, with no
 * caching, formatting or fallback of its own. Because nothing is stored, every read repeats the
 * lookup and reflects the culture held at that moment. The properties are independent: none reads
 * another, and the order in which callers read them has no effect on the result.
 */
namespace Message.Portable.Resources{using System;

	public partial class AppResources {

		/// <summary>
		/// The lookup is driven by the string literal, not by the property name; in every property
		/// of this class the two are spelled identically. Renaming a property alone therefore
		/// leaves the lookup unchanged, while editing a literal needs a resource entry with exactly
		/// the new key, or the getter no longer finds the old text.
		/// </summary>
		public static string GlobalPrevious {
			get {
				// resourceCulture is read on every call rather than captured once, so a culture
				// change made before a read shows up on the next access. A string a caller has
				// already stored keeps the language it was read in until that caller reads the
				// property again.
				return ResourceManager.GetString("GlobalPrevious", resourceCulture);
			}
		}
		
		/// <summary>
		/// Like every property here, GlobalProject is getter-only. Display text can be changed only
		/// by editing the resource entry for the key, never by assigning to the property.
		/// </summary>
		public static string GlobalProject {
			get {
				return ResourceManager.GetString("GlobalProject", resourceCulture);
			}
		}
		
		/// <summary>
		/// GlobalRetry and GlobalTryAgain below are separate keys with separate entries. Changing
		/// the text of one leaves the other untouched, even if both are meant to read alike in some
		/// language.
		/// </summary>
		public static string GlobalRetry {
			get {
				return ResourceManager.GetString("GlobalRetry", resourceCulture);
			}
		}
		
		public static string GlobalSettings {
			get {
				return ResourceManager.GetString("GlobalSettings", resourceCulture);
			}
		}
		
		public static string GlobalShare {
			get {
				return ResourceManager.GetString("GlobalShare", resourceCulture);
			}
		}
		
		public static string GlobalSinglePhase {
			get {
				return ResourceManager.GetString("GlobalSinglePhase", resourceCulture);
			}
		}
		
		public static string GlobalSkip {
			get {
				return ResourceManager.GetString("GlobalSkip", resourceCulture);
			}
		}
		
		/// <summary>
		/// The surge protection keys T1, T1T2, T2 and T3 are four independent entries. The combined
		/// T1T2 text comes from its own key and is not assembled from the T1 and T2 strings, so
		/// each of the four needs its own translation in every culture.
		/// </summary>
		public static string GlobalSurgeProtectionDeviceTypeT1 {
			get {
				return ResourceManager.GetString("GlobalSurgeProtectionDeviceTypeT1", resourceCulture);
			}
		}
		
		public static string GlobalSurgeProtectionDeviceTypeT1T2 {
			get {
				return ResourceManager.GetString("GlobalSurgeProtectionDeviceTypeT1T2", resourceCulture);
			}
		}
		
		public static string GlobalSurgeProtectionDeviceTypeT2 {
			get {
				return ResourceManager.GetString("GlobalSurgeProtectionDeviceTypeT2", resourceCulture);
			}
		}
		
		public static string GlobalSurgeProtectionDeviceTypeT3 {
			get {
				return ResourceManager.GetString("GlobalSurgeProtectionDeviceTypeT3", resourceCulture);
			}
		}
		
		/// <summary>
		/// GlobalThreePhaseWithNeutral and GlobalSinglePhase further up are unrelated lookups.
		/// Nothing here derives one from the other or checks that both exist for a given culture.
		/// </summary>
		public static string GlobalThreePhaseWithNeutral {
			get {
				return ResourceManager.GetString("GlobalThreePhaseWithNeutral", resourceCulture);
			}
		}
		
		public static string GlobalTrainingsTitle {
			get {
				return ResourceManager.GetString("GlobalTrainingsTitle", resourceCulture);
			}
		}
		
		public static string GlobalTryAgain {
			get {
				return ResourceManager.GetString("GlobalTryAgain", resourceCulture);
			}
		}
		
		public static string GlobalTurnOnWiFi {
			get {
				return ResourceManager.GetString("GlobalTurnOnWiFi", resourceCulture);
			}
		}
		
		public static string GlobalValidate {
			get {
				return ResourceManager.GetString("GlobalValidate", resourceCulture);
			}
		}
		
		public static string GlobalWarning {
			get {
				return ResourceManager.GetString("GlobalWarning", resourceCulture);
			}
		}
		
		public static string GlobalYes {
			get {
				return ResourceManager.GetString("GlobalYes", resourceCulture);
			}
		}
		
		/// <summary>
		/// The Gtu keys split their text into First, Second, PrivacyPolicy and ReadOurGtu parts.
		/// This class returns each part on its own and joins none of them, so any ordering or
		/// combining into a sentence happens wherever the strings are read.
		/// </summary>
		public static string GtuDataRequiredFirstText {
			get {
				return ResourceManager.GetString("GtuDataRequiredFirstText", resourceCulture);
			}
		}
		
		public static string GtuDataRequiredPrivacyPolicyText {
			get {
				return ResourceManager.GetString("GtuDataRequiredPrivacyPolicyText", resourceCulture);
			}
		}
		
		public static string GtuDataRequiredReadOurGtuText {
			get {
				return ResourceManager.GetString("GtuDataRequiredReadOurGtuText", resourceCulture);
			}
		}
		
		public static string GtuDataRequiredSecondText {
			get {
				return ResourceManager.GetString("GtuDataRequiredSecondText", resourceCulture);
			}
		}
		
		public static string HeatingPowerSection {
			get {
				return ResourceManager.GetString("HeatingPowerSection", resourceCulture);
			}
		}
		
		public static string HelpCategoriesTitle {
			get {
				return ResourceManager.GetString("HelpCategoriesTitle", resourceCulture);
			}
		}
		
		/// <summary>
		/// The contact-detail getters return whatever text the resource entry holds. No checking or
		/// formatting of an email address, phone number or WhatsApp value happens here, so a bad
		/// value in the resource reaches the caller unchanged.
		/// </summary>
		public static string HelpContactDetailEmail {
			get {
				return ResourceManager.GetString("HelpContactDetailEmail", resourceCulture);
			}
		}
		
		public static string HelpContactDetailPhoneNumber {
			get {
				return ResourceManager.GetString("HelpContactDetailPhoneNumber", resourceCulture);
			}
		}
		
		public static string HelpContactDetailWhatsApp {
			get {
				return ResourceManager.GetString("HelpContactDetailWhatsApp", resourceCulture);
			}
		}
		
		public static string HelpContactUsTitle {
			get {
				return ResourceManager.GetString("HelpContactUsTitle", resourceCulture);
			}
		}
		
		public static string HelpExploreAppsTitle {
			get {
				return ResourceManager.GetString("HelpExploreAppsTitle", resourceCulture);
			}
		}
		
		/// <summary>
		/// The HowTo and Initialization sets each have First, Second and Third text keys plus title
		/// and button keys. The numbering exists only in the key names; no property here checks
		/// that all parts of a set are defined for the active culture.
		/// </summary>
		public static string HelpFlowConfigurationHowToButtonConfigurationTitle {
			get {
				return ResourceManager.GetString("HelpFlowConfigurationHowToButtonConfigurationTitle", resourceCulture);
			}
		}
		
		public static string HelpFlowConfigurationHowToButtonWifiTitle {
			get {
				return ResourceManager.GetString("HelpFlowConfigurationHowToButtonWifiTitle", resourceCulture);
			}
		}
		
		public static string HelpFlowConfigurationHowToFirstText {
			get {
				return ResourceManager.GetString("HelpFlowConfigurationHowToFirstText", resourceCulture);
			}
		}
		
		public static string HelpFlowConfigurationHowToSecondText {
			get {
				return ResourceManager.GetString("HelpFlowConfigurationHowToSecondText", resourceCulture);
			}
		}
		
		public static string HelpFlowConfigurationHowToThirdText {
			get {
				return ResourceManager.GetString("HelpFlowConfigurationHowToThirdText", resourceCulture);
			}
		}
		
		public static string HelpFlowConfigurationHowToTitle {
			get {
				return ResourceManager.GetString("HelpFlowConfigurationHowToTitle", resourceCulture);
			}
		}
		
		public static string HelpFlowConfigurationInitializationButtonTitle {
			get {
				return ResourceManager.GetString("HelpFlowConfigurationInitializationButtonTitle", resourceCulture);
			}
		}
		
		public static string HelpFlowConfigurationInitializationFirstText {
			get {
				return ResourceManager.GetString("HelpFlowConfigurationInitializationFirstText", resourceCulture);
			}
		}
		
		public static string HelpFlowConfigurationInitializationSecondText {
			get {
				return ResourceManager.GetString("HelpFlowConfigurationInitializationSecondText", resourceCulture);
			}
		}
		
		public static string HelpFlowConfigurationInitializationThirdText {
			get {
				return ResourceManager.GetString("HelpFlowConfigurationInitializationThirdText", resourceCulture);
			}
		}
		
		public static string HelpFlowConfigurationInitializationTitle {
			get {
				return ResourceManager.GetString("HelpFlowConfigurationInitializationTitle", resourceCulture);
			}
		}

		/// <summary>
		/// The Help title properties are looked up one by one, so reading several titles for one
		/// screen makes one GetString call per title.
		/// </summary>
		public static string HelpProductReturnTitle {
			get {
				return ResourceManager.GetString("HelpProductReturnTitle", resourceCulture);
			}
		}
		
		public static string HelpSocialGroupsTitle {
			get {
				return ResourceManager.GetString("HelpSocialGroupsTitle", resourceCulture);
			}
		}
		
		public static string HelpTabScreenProducts {
			get {
				return ResourceManager.GetString("HelpTabScreenProducts", resourceCulture);
			}
		}

		public static string HelpTabScreenSoftwareApplications {
			get {
				return ResourceManager.GetString("HelpTabScreenSoftwareApplications", resourceCulture);
			}
		}

		public static string HelpTabSupportTitle {
			get {
				return ResourceManager.GetString("HelpTabSupportTitle", resourceCulture);
			}
		}
		
		public static string HelpTechnicalDocumentationTitle {
			get {
				return ResourceManager.GetString("HelpTechnicalDocumentationTitle", resourceCulture);
			}
		}
		
		/// <summary>
		/// The Home keys follow the same per-read lookup. A screen that caches these strings must
		/// read them again after a culture change to show the new language.
		/// </summary>
		public static string HomeLoginBannerText {
			get {
				return ResourceManager.GetString("HomeLoginBannerText", resourceCulture);
			}
		}
		
		public static string HomeLoyaltyProgramTitle {
			get {
				return ResourceManager.GetString("HomeLoyaltyProgramTitle", resourceCulture);
			}
		}
		
		public static string HomeScreenDownloadDocumentsText {
			get {
				return ResourceManager.GetString("HomeScreenDownloadDocumentsText", resourceCulture);
			}
		}
		
		public static string HomeTabScreenBrowseOurCatalogue {
			get {
				return ResourceManager.GetString("HomeTabScreenBrowseOurCatalogue", resourceCulture);
			}
		}
		
		public static string HomeTabScreenCreateNewProject {
			get {
				return ResourceManager.GetString("HomeTabScreenCreateNewProject", resourceCulture);
			}
		}
		
		public static string HomeTabScreenDiscover {
			get {
				return ResourceManager.GetString("HomeTabScreenDiscover", resourceCulture);
			}
		}
		
		public static string HomeTabScreenDocuments {
			get {
				return ResourceManager.GetString("HomeTabScreenDocuments", resourceCulture);
			}
		}
		
		public static string HomeTabScreenMobileCatalogue {
			get {
				return ResourceManager.GetString("HomeTabScreenMobileCatalogue", resourceCulture);
			}
		}
		
		public static string HomeTabScreenMyLatestProjects {
			get {
				return ResourceManager.GetString("HomeTabScreenMyLatestProjects", resourceCulture);
			}
		}
		
		public static string HomeTabScreenNews {
			get {
				return ResourceManager.GetString("HomeTabScreenNews", resourceCulture);
			}
		}
		
		/// <summary>
		/// HomeTabScreenNoProjectsMessage is a separate entry from HomeTabScreenMyLatestProjects
		/// above. Choosing between them for an empty project list is not done here; each getter
		/// only returns its own text.
		/// </summary>
		public static string HomeTabScreenNoProjectsMessage {
			get {
				return ResourceManager.GetString("HomeTabScreenNoProjectsMessage", resourceCulture);
			}
		}
		
		public static string HomeTabScreenSearchProducts {
			get {
				return ResourceManager.GetString("HomeTabScreenSearchProducts", resourceCulture);
			}
		}
		
		/// <summary>
		/// Each HouseholdTrunking property maps to exactly one key with the same spelling. Adding a
		/// new trunking label needs both a new property of this form and a matching resource entry,
		/// since the class has no generic lookup by name.
		/// </summary>
		public static string HouseholdTrunkingAccessoryTitle {
			get {
				return ResourceManager.GetString("HouseholdTrunkingAccessoryTitle", resourceCulture);
			}
		}
		
		public static string HouseholdTrunkingFrameEnclosureDoorConfirmation {
			get {
				return ResourceManager.GetString("HouseholdTrunkingFrameEnclosureDoorConfirmation", resourceCulture);
			}
		}
		
		public static string HouseholdTrunkingHeightTitle {
			get {
				return ResourceManager.GetString("HouseholdTrunkingHeightTitle", resourceCulture);
			}
		}
		
		/// <summary>
		/// HouseholdTrunkingItemColumnPlural is a lookup like the others. No pluralization logic
		/// exists in this class, so any singular form would need its own key and property.
		/// </summary>
		public static string HouseholdTrunkingItemColumnPlural {
			get {
				return ResourceManager.GetString("HouseholdTrunkingItemColumnPlural", resourceCulture);
			}
		}
		
		public static string HouseholdTrunkingLayoutCommunicationBox {
			get {
				return ResourceManager.GetString("HouseholdTrunkingLayoutCommunicationBox", resourceCulture);
			}
		}
		
		public static string HouseholdTrunkingLayoutControlPanel {
			get {
				return ResourceManager.GetString("HouseholdTrunkingLayoutControlPanel", resourceCulture);
			}
		}
		
		/// <summary>
		/// The five HouseholdTrunkingLayoutInfridgeMessage keys share only a prefix. Each returns
		/// its own entry, and deciding which one applies to a given layout is left to the code that
		/// reads them.
		/// </summary>
		public static string HouseholdTrunkingLayoutInfridgeMessageAdjacently {
			get {
				return ResourceManager.GetString("HouseholdTrunkingLayoutInfridgeMessageAdjacently", resourceCulture);
			}
		}
		
		public static string HouseholdTrunkingLayoutInfridgeMessageCommunicationBox {
			get {
				return ResourceManager.GetString("HouseholdTrunkingLayoutInfridgeMessageCommunicationBox", resourceCulture);
			}
		}
		
		public static string HouseholdTrunkingLayoutInfridgeMessageCommunicationBoxBetweenEnclosures {
			get {
				return ResourceManager.GetString("HouseholdTrunkingLayoutInfridgeMessageCommunicationBoxBetweenEnclosures", resourceCulture);
			}
		}
		
		public static string HouseholdTrunkingLayoutInfridgeMessageControlPanel {
			get {
				return ResourceManager.GetString("HouseholdTrunkingLayoutInfridgeMessageControlPanel", resourceCulture);
			}
		}
		
		public static string HouseholdTrunkingLayoutInfridgeMessageEnclosureAdjacently {
			get {
				return ResourceManager.GetString("HouseholdTrunkingLayoutInfridgeMessageEnclosureAdjacently", resourceCulture);
			}
		}
		
		public static string HouseholdTrunkingLayoutItemRowLabel {
			get {
				return ResourceManager.GetString("HouseholdTrunkingLayoutItemRowLabel", resourceCulture);
			}
		}
		
		/// <summary>
		/// Singular, plural and shipment forms for the lid item are three distinct keys rather than
		/// one string with variants. A caller that needs the count-dependent form picks
		/// HouseholdTrunkingLidItemSingular or HouseholdTrunkingLidItemPlural itself; this class
		/// never looks at a count.
		/// </summary>
		public static string HouseholdTrunkingLidItemPlural {
			get {
				return ResourceManager.GetString("HouseholdTrunkingLidItemPlural", resourceCulture);
			}
		}
		
		public static string HouseholdTrunkingLidItemShipment {
			get {
				return ResourceManager.GetString("HouseholdTrunkingLidItemShipment", resourceCulture);
			}
		}
		
		public static string HouseholdTrunkingLidItemSingular {
			get {
				return ResourceManager.GetString("HouseholdTrunkingLidItemSingular", resourceCulture);
			}
		}
		
		public static string HouseholdTrunkingLidTitle {
			get {
				return ResourceManager.GetString("HouseholdTrunkingLidTitle", resourceCulture);
			}
		}
		
		/// <summary>
		/// The millimetre unit text is itself a resource, so its abbreviation or spelling can
		/// differ per culture. Code that joins a number and this unit gets whatever the active
		/// culture's entry holds.
		/// </summary>
		public static string HouseholdTrunkingMillimeters {
			get {
				return ResourceManager.GetString("HouseholdTrunkingMillimeters", resourceCulture);
			}
		}
		
		public static string HouseholdTrunkingScreenTitle {
			get {
				return ResourceManager.GetString("HouseholdTrunkingScreenTitle", resourceCulture);
			}
		}
		
		/// <summary>
		/// Flush, None and Surface are three separate keys. Adding a fourth trunking type needs a
		/// new property and a new resource entry, because no getter here builds a key from a type
		/// value.
		/// </summary>
		public static string HouseholdTrunkingTypeFlush {
			get {
				return ResourceManager.GetString("HouseholdTrunkingTypeFlush", resourceCulture);
			}
		}
		
		public static string HouseholdTrunkingTypeNone {
			get {
				return ResourceManager.GetString("HouseholdTrunkingTypeNone", resourceCulture);
			}
		}
		
		public static string HouseholdTrunkingTypeSurface {
			get {
				return ResourceManager.GetString("HouseholdTrunkingTypeSurface", resourceCulture);
			}
		}
		
		/// <summary>
		/// The Initialization properties are independent lookups. A confirmation and its matching
		/// refusal, such as InitializationConfirmation and InitializationRefusal, are fetched
		/// separately, and nothing pairs them.
		/// </summary>
		public static string InitializationConfirmation {
			get {
				return ResourceManager.GetString("InitializationConfirmation", resourceCulture);
			}
		}
		
		public static string InitializationDataAnalysisRefusal {
			get {
				return ResourceManager.GetString("InitializationDataAnalysisRefusal", resourceCulture);
			}
		}
		
		public static string InitializationDownloadProgressText {
			get {
				return ResourceManager.GetString("InitializationDownloadProgressText", resourceCulture);
			}
		}
		
		public static string InitializationDownloadProgressTitle {
			get {
				return ResourceManager.GetString("InitializationDownloadProgressTitle", resourceCulture);
			}
		}
		
		/// <summary>
		/// The Valvovan keys sit out of alphabetical order among the Initialization properties.
		/// Member position has no effect on the lookup, so moving a property changes nothing at run
		/// time.
		/// </summary>
		public static string InitializationValvovanPopUpConfirm {
			get {
				return ResourceManager.GetString("InitializationValvovanPopUpConfirm", resourceCulture);
			}
		}
		
		public static string InitializationValvovanTitle {
			get {
				return ResourceManager.GetString("InitializationValvovanTitle", resourceCulture);
			}
		}
		
		/// <summary>
		/// InitializationError and InitializationErrorContinue are separate keys. The second does
		/// not add to or wrap the first, so each holds its full text.
		/// </summary>
		public static string InitializationError {
			get {
				return ResourceManager.GetString("InitializationError", resourceCulture);
			}
		}
		
		public static string InitializationErrorContinue {
			get {
				return ResourceManager.GetString("InitializationErrorContinue", resourceCulture);
			}
		}
		
		public static string InitializationMobileDataContinue {
			get {
				return ResourceManager.GetString("InitializationMobileDataContinue", resourceCulture);
			}
		}
		
		public static string InitializationMobileDataText {
			get {
				return ResourceManager.GetString("InitializationMobileDataText", resourceCulture);
			}
		}
		
		public static string InitializationMobileDataTitle {
			get {
				return ResourceManager.GetString("InitializationMobileDataTitle", resourceCulture);
			}
		}
		
		/// <summary>
		/// The two failed-datapackage prefixes differ: this one is
		/// InitializationNewDatapackageFailed, while the update variant further down is
		/// InitializeUpdateDatapackageFailed. The literals must be copied exactly when adding
		/// resource entries, since a key built from the other prefix would not match.
		/// </summary>
		public static string InitializationNewDatapackageFailedText {
			get {
				return ResourceManager.GetString("InitializationNewDatapackageFailedText", resourceCulture);
			}
		}
		
		public static string InitializationNewDatapackageFailedTitle {
			get {
				return ResourceManager.GetString("InitializationNewDatapackageFailedTitle", resourceCulture);
			}
		}
		
		public static string InitializationOfflineCloseApp {
			get {
				return ResourceManager.GetString("InitializationOfflineCloseApp", resourceCulture);
			}
		}
		
		public static string InitializationOfflineText {
			get {
				return ResourceManager.GetString("InitializationOfflineText", resourceCulture);
			}
		}
		
		public static string InitializationOfflineTitle {
			get {
				return ResourceManager.GetString("InitializationOfflineTitle", resourceCulture);
			}
		}
		
		public static string InitializationRefusal {
			get {
				return ResourceManager.GetString("InitializationRefusal", resourceCulture);
			}
		}
		
		public static string InitializationScreenDataPackageDownloaded {
			get {
				return ResourceManager.GetString("InitializationScreenDataPackageDownloaded", resourceCulture);
			}
		}
		
		/// <summary>
		/// The GTU and share-data checkbox texts are separate entries. What ticking either box does
		/// is not decided here; these getters only supply the labels.
		/// </summary>
		public static string InitializationScreenGtuCheckBoxText {
			get {
				return ResourceManager.GetString("InitializationScreenGtuCheckBoxText", resourceCulture);
			}
		}
		
		public static string InitializationScreenMandatoryFieldsText {
			get {
				return ResourceManager.GetString("InitializationScreenMandatoryFieldsText", resourceCulture);
			}
		}
		
		public static string InitializationScreenObsoleteButtonRefusalText {
			get {
				return ResourceManager.GetString("InitializationScreenObsoleteButtonRefusalText", resourceCulture);
			}
		}
		
		public static string InitializationScreenPrepareData {
			get {
				return ResourceManager.GetString("InitializationScreenPrepareData", resourceCulture);
			}
		}
		
		public static string InitializationScreenShareDataCheckBoxText {
			get {
				return ResourceManager.GetString("InitializationScreenShareDataCheckBoxText", resourceCulture);
			}
		}
		
		/// <summary>
		/// The Unsupported screen has its own title, text, confirmation and refusal keys, and the
		/// Obsolete screen has its own refusal key. Nothing shares text between the two screens.
		/// </summary>
		public static string InitializationScreenUnsupportedButtonConfirmationText {
			get {
				return ResourceManager.GetString("InitializationScreenUnsupportedButtonConfirmationText", resourceCulture);
			}
		}
		
		public static string InitializationScreenUnsupportedButtonRefusalText {
			get {
				return ResourceManager.GetString("InitializationScreenUnsupportedButtonRefusalText", resourceCulture);
			}
		}
		
		public static string InitializationScreenUnsupportedText {
			get {
				return ResourceManager.GetString("InitializationScreenUnsupportedText", resourceCulture);
			}
		}
		
		public static string InitializationScreenUnsupportedTitle {
			get {
				return ResourceManager.GetString("InitializationScreenUnsupportedTitle", resourceCulture);
			}
		}
		
		public static string InitializationScreenUpdatedGtuFirstText {
			get {
				return ResourceManager.GetString("InitializationScreenUpdatedGtuFirstText", resourceCulture);
			}
		}
		
		/// <summary>
		/// WithoutSharedData and WithSharedData titles are distinct keys. Which one is shown
		/// depends on state that is read outside this class.
		/// </summary>
		public static string InitializationScreenUpdatedGtuWithoutSharedDataTitle {
			get {
				return ResourceManager.GetString("InitializationScreenUpdatedGtuWithoutSharedDataTitle", resourceCulture);
			}
		}
		
		public static string InitializationScreenUpdatedGtuWithSharedDataTitle {
			get {
				return ResourceManager.GetString("InitializationScreenUpdatedGtuWithSharedDataTitle", resourceCulture);
			}
		}
		
		/// <summary>
		/// The InitializeDataAnalysis texts are numbered First, Second and Third only by key name.
		/// No property here concatenates them.
		/// </summary>
		public static string InitializeDataAnalysisFirstText {
			get {
				return ResourceManager.GetString("InitializeDataAnalysisFirstText", resourceCulture);
			}
		}
		
		public static string InitializeDataAnalysisSecondText {
			get {
				return ResourceManager.GetString("InitializeDataAnalysisSecondText", resourceCulture);
			}
		}
		
		public static string InitializeDataAnalysisThirdText {
			get {
				return ResourceManager.GetString("InitializeDataAnalysisThirdText", resourceCulture);
			}
		}
		
		/// <summary>
		/// The data-package confirmation, refusal, text and title keys stand alone. The Update
		/// title and text below are separate entries, not variants of these.
		/// </summary>
		public static string InitializeDataPackageConfirmation {
			get {
				return ResourceManager.GetString("InitializeDataPackageConfirmation", resourceCulture);
			}
		}
		
		public static string InitializeDataPackageRefusal {
			get {
				return ResourceManager.GetString("InitializeDataPackageRefusal", resourceCulture);
			}
		}
		
		public static string InitializeDataPackageText {
			get {
				return ResourceManager.GetString("InitializeDataPackageText", resourceCulture);
			}
		}
		
		public static string InitializeDataPackageTitle {
			get {
				return ResourceManager.GetString("InitializeDataPackageTitle", resourceCulture);
			}
		}
		
		public static string InitializeDataPackageUpdateText {
			get {
				return ResourceManager.GetString("InitializeDataPackageUpdateText", resourceCulture);
			}
		}
		
		public static string InitializeDataPackageUpdateTitle {
			get {
				return ResourceManager.GetString("InitializeDataPackageUpdateTitle", resourceCulture);
			}
		}
		
		/// <summary>
		/// The push-notification confirmation, refusal, title and two text parts are five
		/// independent lookups, each made on its own read.
		/// </summary>
		public static string InitializePushNotificationsConfirmation {
			get {
				return ResourceManager.GetString("InitializePushNotificationsConfirmation", resourceCulture);
			}
		}
		
		public static string InitializePushNotificationsFirstText {
			get {
				return ResourceManager.GetString("InitializePushNotificationsFirstText", resourceCulture);
			}
		}
		
		public static string InitializePushNotificationsRefusal {
			get {
				return ResourceManager.GetString("InitializePushNotificationsRefusal", resourceCulture);
			}
		}
		
		public static string InitializePushNotificationsSecondText {
			get {
				return ResourceManager.GetString("InitializePushNotificationsSecondText", resourceCulture);
			}
		}
		
		public static string InitializePushNotificationsTitle {
			get {
				return ResourceManager.GetString("InitializePushNotificationsTitle", resourceCulture);
			}
		}
		
		/// <summary>
		/// Note the Initialize prefix on both of these keys, unlike
		/// InitializationNewDatapackageFailedText and InitializationNewDatapackageFailedTitle
		/// above. The literal must match the resource entry exactly.
		/// </summary>
		public static string InitializeUpdateDatapackageFailedText {
			get {
				return ResourceManager.GetString("InitializeUpdateDatapackageFailedText", resourceCulture);
			}
		}
		
		public static string InitializeUpdateDatapackageFailedTitle {
			get {
				return ResourceManager.GetString("InitializeUpdateDatapackageFailedTitle", resourceCulture);
			}
		}
		
		/// <summary>
		/// ManyModulesLeft and OneModuleLeft are separate keys. Choosing between them by count is
		/// not done in this class.
		/// </summary>
		public static string InterRailMovingManyModulesLeft {
			get {
				return ResourceManager.GetString("InterRailMovingManyModulesLeft", resourceCulture);
			}
		}
		
		public static string InterRailMovingNoAvailableSpace {
			get {
				return ResourceManager.GetString("InterRailMovingNoAvailableSpace", resourceCulture);
			}
		}
		
		public static string InterRailMovingOneModuleLeft {
			get {
				return ResourceManager.GetString("InterRailMovingOneModuleLeft", resourceCulture);
			}
		}
		
		public static string InterRailMovingRailOrder {
			get {
				return ResourceManager.GetString("InterRailMovingRailOrder", resourceCulture);
			}
		}
		
		public static string InterRailMovingScreenTitle {
			get {
				return ResourceManager.GetString("InterRailMovingScreenTitle", resourceCulture);
			}
		}
		
		/// <summary>
		/// The key literal here matches the property name character for character. Resource entries
		/// must use this exact spelling for the lookup to succeed.
		/// </summary>
		public static string InventoryBannerOsoleteProduct {
			get {
				return ResourceManager.GetString("InventoryBannerOsoleteProduct", resourceCulture);
			}
		}
		
		public static string InventoryComfortLevelDescription {
			get {
				return ResourceManager.GetString("InventoryComfortLevelDescription", resourceCulture);
			}
		}
		
		public static string InventoryComfortLevelSelectComfortLevel {
			get {
				return ResourceManager.GetString("InventoryComfortLevelSelectComfortLevel", resourceCulture);
			}
		}
		
		public static string InventoryComfortLevelTitle {
			get {
				return ResourceManager.GetString("InventoryComfortLevelTitle", resourceCulture);
			}
		}
		
		public static string InventoryDetailsTutorialButton {
			get {
				return ResourceManager.GetString("InventoryDetailsTutorialButton", resourceCulture);
			}
		}
		
		public static string InventoryDetailsTutorialDescription {
			get {
				return ResourceManager.GetString("InventoryDetailsTutorialDescription", resourceCulture);
			}
		}
		
		/// <summary>
		/// The SecondDescription text comes in One, Two and Validate parts as separate keys. Any
		/// joining or ordering of the parts is done by the reader.
		/// </summary>
		public static string InventoryDetailsTutorialSecondDescriptionOne {
			get {
				return ResourceManager.GetString("InventoryDetailsTutorialSecondDescriptionOne", resourceCulture);
			}
		}
		
		public static string InventoryDetailsTutorialSecondDescriptionTwo {
			get {
				return ResourceManager.GetString("InventoryDetailsTutorialSecondDescriptionTwo", resourceCulture);
			}
		}
		
		public static string InventoryDetailsTutorialSecondDescriptionValidate {
			get {
				return ResourceManager.GetString("InventoryDetailsTutorialSecondDescriptionValidate", resourceCulture);
			}
		}
		
		public static string InventoryDetailsTutorialTitle {
			get {
				return ResourceManager.GetString("InventoryDetailsTutorialTitle", resourceCulture);
			}
		}
		
		public static string InventoryGangMoveTo {
			get {
				return ResourceManager.GetString("InventoryGangMoveTo", resourceCulture);
			}
		}
		
		public static string InventoryGangMovingNewPlate {
			get {
				return ResourceManager.GetString("InventoryGangMovingNewPlate", resourceCulture);
			}
		}
		
		/// <summary>
		/// The opening tutorial has description keys for four steps. Among these properties only
		/// the fourth step also has a title and SecondDescription parts, so code showing steps one
		/// to three has no title key here to read.
		/// </summary>
		public static string InventoryOpeningTutorialFirstStepDescription {
			get {
				return ResourceManager.GetString("InventoryOpeningTutorialFirstStepDescription", resourceCulture);
			}
		}
		
		public static string InventoryOpeningTutorialFourthStepDescription {
			get {
				return ResourceManager.GetString("InventoryOpeningTutorialFourthStepDescription", resourceCulture);
			}
		}
		
		public static string InventoryOpeningTutorialFourthStepSecondDescriptionOne {
			get {
				return ResourceManager.GetString("InventoryOpeningTutorialFourthStepSecondDescriptionOne", resourceCulture);
			}
		}
		
		public static string InventoryOpeningTutorialFourthStepSecondDescriptionTwo {
			get {
				return ResourceManager.GetString("InventoryOpeningTutorialFourthStepSecondDescriptionTwo", resourceCulture);
			}
		}
		
		public static string InventoryOpeningTutorialFourthStepSecondDescriptionValidate {
			get {
				return ResourceManager.GetString("InventoryOpeningTutorialFourthStepSecondDescriptionValidate", resourceCulture);
			}
		}
		
		public static string InventoryOpeningTutorialFourthStepTitle {
			get {
				return ResourceManager.GetString("InventoryOpeningTutorialFourthStepTitle", resourceCulture);
			}
		}
		
		public static string InventoryOpeningTutorialSecondStepDescription {
			get {
				return ResourceManager.GetString("InventoryOpeningTutorialSecondStepDescription", resourceCulture);
			}
		}
		
		public static string InventoryOpeningTutorialThirdStepDescription {
			get {
				return ResourceManager.GetString("InventoryOpeningTutorialThirdStepDescription", resourceCulture);
			}
		}
		
		public static string InventoryScreenProductAddedToDefaultRangeMessage {
			get {
				return ResourceManager.GetString("InventoryScreenProductAddedToDefaultRangeMessage", resourceCulture);
			}
		}
		
		public static string InventorySpecializedCircuits {
			get {
				return ResourceManager.GetString("InventorySpecializedCircuits", resourceCulture);
			}
		}
		
		/// <summary>
		/// KiloByte is a localized unit label. Any size value shown with it is formatted elsewhere,
		/// since this getter returns only the unit text.
		/// </summary>
		public static string KiloByte {
			get {
				return ResourceManager.GetString("KiloByte", resourceCulture);
			}
		}
		
		public static string LabelingEnclosureDescription {
			get {
				return ResourceManager.GetString("LabelingEnclosureDescription", resourceCulture);
			}
		}
		
		public static string LabelingEnclosureDescriptionEdit {
			get {
				return ResourceManager.GetString("LabelingEnclosureDescriptionEdit", resourceCulture);
			}
		}
		
		public static string LabelingEnclosureScreenTitle {
			get {
				return ResourceManager.GetString("LabelingEnclosureScreenTitle", resourceCulture);
			}
		}
		
		/// <summary>
		/// The two Description keys and
		/// LabelPrintingOptionsLabelDescriptionApplicationTextPlusLocationText are distinct
		/// entries. Each describes a different icon-and-text combination, and none is built from
		/// the others.
		/// </summary>
		public static string LabelPrintingOptionsDescriptionIconPlusApplicationTextPlusLocationText {
			get {
				return ResourceManager.GetString("LabelPrintingOptionsDescriptionIconPlusApplicationTextPlusLocationText", resourceCulture);
			}
		}
		
		public static string LabelPrintingOptionsDescriptionIconPlusLocationText {
			get {
				return ResourceManager.GetString("LabelPrintingOptionsDescriptionIconPlusLocationText", resourceCulture);
			}
		}
		
		/// <summary>
		/// LabelPrintingOptionsBrarorenLogo, LabelPrintingOptionsMyLogo and
		/// LabelPrintingOptionsNoLogo are separate keys. The name is used exactly as written in the
		/// literal, so the resource entry must match it.
		/// </summary>
		public static string LabelPrintingOptionsBrarorenLogo {
			get {
				return ResourceManager.GetString("LabelPrintingOptionsBrarorenLogo", resourceCulture);
			}
		}
		
		public static string LabelPrintingOptionsLabelBigApplicationIcon {
			get {
				return ResourceManager.GetString("LabelPrintingOptionsLabelBigApplicationIcon", resourceCulture);
			}
		}
		
		public static string LabelPrintingOptionsLabelDescriptionApplicationTextPlusLocationText {
			get {
				return ResourceManager.GetString("LabelPrintingOptionsLabelDescriptionApplicationTextPlusLocationText", resourceCulture);
			}
		}
		
		/// <summary>
		/// The generic label format key and the two strip-specific format keys are independent. The
		/// enclosure-strip and modular-strip texts do not fall back to
		/// LabelPrintingOptionsLabelFormat within this class.
		/// </summary>
		public static string LabelPrintingOptionsLabelFormat {
			get {
				return ResourceManager.GetString("LabelPrintingOptionsLabelFormat", resourceCulture);
			}
		}
		
		public static string LabelPrintingOptionsLabelFormatForEnclosureStrips {
			get {
				return ResourceManager.GetString("LabelPrintingOptionsLabelFormatForEnclosureStrips", resourceCulture);
			}
		}
		
		public static string LabelPrintingOptionsLabelFormatForModularStrips {
			get {
				return ResourceManager.GetString("LabelPrintingOptionsLabelFormatForModularStrips", resourceCulture);
			}
		}
		
		public static string LabelPrintingOptionsLabelNoIcon {
			get {
				return ResourceManager.GetString("LabelPrintingOptionsLabelNoIcon", resourceCulture);
			}
		}
		
		public static string LabelPrintingOptionsLabelSmallApplicationIcon {
			get {
				return ResourceManager.GetString("LabelPrintingOptionsLabelSmallApplicationIcon", resourceCulture);
			}
		}
		
		public static string LabelPrintingOptionsLogoScreenTitle {
			get {
				return ResourceManager.GetString("LabelPrintingOptionsLogoScreenTitle", resourceCulture);
			}
		}
		
		public static string LabelPrintingOptionsMyLogo {
			get {
				return ResourceManager.GetString("LabelPrintingOptionsMyLogo", resourceCulture);
			}
		}
		
		public static string LabelPrintingOptionsNoLogo {
			get {
				return ResourceManager.GetString("LabelPrintingOptionsNoLogo", resourceCulture);
			}
		}
		
		public static string LabelPrintingOptionsPaperLayout {
			get {
				return ResourceManager.GetString("LabelPrintingOptionsPaperLayout", resourceCulture);
			}
		}
		
		public static string LabelPrintingOptionsPrintLogo {
			get {
				return ResourceManager.GetString("LabelPrintingOptionsPrintLogo", resourceCulture);
			}
		}
		
		/// <summary>
		/// CommandPoint and CommandPoints are distinct singular and plural keys. Like the other
		/// count-based pairs here, picking one by count happens outside this class.
		/// </summary>
		public static string LightingApplianceDetailsAreas {
			get {
				return ResourceManager.GetString("LightingApplianceDetailsAreas", resourceCulture);
			}
		}
		
		public static string LightingApplianceDetailsCommandPoint {
			get {
				return ResourceManager.GetString("LightingApplianceDetailsCommandPoint", resourceCulture);
			}
		}
		
		public static string LightingApplianceDetailsCommandPoints {
			get {
				return ResourceManager.GetString("LightingApplianceDetailsCommandPoints", resourceCulture);
			}
		}
		
		public static string LightingApplianceDetailsLightPointCount {
			get {
				return ResourceManager.GetString("LightingApplianceDetailsLightPointCount", resourceCulture);
			}
		}
		
		public static string LightingApplianceDetailsPointCount {
			get {
				return ResourceManager.GetString("LightingApplianceDetailsPointCount", resourceCulture);
			}
		}
		
		/// <summary>
		/// ObsoleteMessage and ObsoleteProduct are separate entries for the lighting appliance
		/// screen. They do not share text with the Inventory or Initialization obsolete keys.
		/// </summary>
		public static string LightingApplianceDetailsScreenObsoleteMessage {
			get {
				return ResourceManager.GetString("LightingApplianceDetailsScreenObsoleteMessage", resourceCulture);
			}
		}
		
		public static string LightingApplianceDetailsScreenObsoleteProduct {
			get {
				return ResourceManager.GetString("LightingApplianceDetailsScreenObsoleteProduct", resourceCulture);
			}
		}
		
		public static string LightingApplianceDetailsScreenTitle {
			get {
				return ResourceManager.GetString("LightingApplianceDetailsScreenTitle", resourceCulture);
			}
		}
		
		public static string LightingApplianceDetailsSpotCount {
			get {
				return ResourceManager.GetString("LightingApplianceDetailsSpotCount", resourceCulture);
			}
		}
		
		/// <summary>
		/// AddMultiplePictures, AddPicture and AddSinglePicture are three distinct keys. Choosing
		/// which label to show for a given action is done by the caller.
		/// </summary>
		public static string LoadProjectPicturesForAlbumScreenAddMultiplePictures {
			get {
				return ResourceManager.GetString("LoadProjectPicturesForAlbumScreenAddMultiplePictures", resourceCulture);
			}
		}
		
		public static string LoadProjectPicturesForAlbumScreenAddPicture {
			get {
				return ResourceManager.GetString("LoadProjectPicturesForAlbumScreenAddPicture", resourceCulture);
			}
		}
		
		public static string LoadProjectPicturesForAlbumScreenAddSinglePicture {
			get {
				return ResourceManager.GetString("LoadProjectPicturesForAlbumScreenAddSinglePicture", resourceCulture);
			}
		}
		
		/// <summary>
		/// Only the message text is looked up here. No length limit is defined or checked in this
		/// getter, so the rule the message refers to lives in the code that shows it.
		/// </summary>
		public static string LocationModificationLabelTooLong {
			get {
				return ResourceManager.GetString("LocationModificationLabelTooLong", resourceCulture);
			}
		}
		
		/// <summary>
		/// This last property follows the same pattern as every other one in the class: one fixed
		/// key, the current resourceCulture, and the lookup result returned directly.
		/// </summary>
		public static string LocationModificationScreenLabel {
			get {
				return ResourceManager.GetString("LocationModificationScreenLabel", resourceCulture);
			}
		}
	}
}
