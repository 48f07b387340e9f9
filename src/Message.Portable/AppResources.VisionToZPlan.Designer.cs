namespace Message.Portable.Resources {
    public partial class AppResources {
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Le résultat contient des RCCB.
        /// </summary>
        public static string VisionConfigurationRccbRepartitionNumberRCCBs {
            get {
                return ResourceManager.GetString("VisionConfigurationRccbRepartitionNumberRCCBs", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Entrez une quantité supérieure à zéro dans un des champs ci-dessous..
        /// </summary>
        public static string VisionConfigurationRccbRepartitionNumberRows {
            get {
                return ResourceManager.GetString("VisionConfigurationRccbRepartitionNumberRows", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Le symbole P - N - P - E - Ph.
        /// </summary>
        public static string VisionConfigurationRccbRepartitionRCCB1Subtitle {
            get {
                return ResourceManager.GetString("VisionConfigurationRccbRepartitionRCCB1Subtitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à RCCB 25-40A type AC .
        /// </summary>
        public static string VisionConfigurationRccbRepartitionRCCB1Title {
            get {
                return ResourceManager.GetString("VisionConfigurationRccbRepartitionRCCB1Title", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Type AC.
        /// </summary>
        public static string VisionConfigurationRccbRepartitionRCCB1Type {
            get {
                return ResourceManager.GetString("VisionConfigurationRccbRepartitionRCCB1Type", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Le symbole P - N - P - E - Ph.
        /// </summary>
        public static string VisionConfigurationRccbRepartitionRCCB2Subtitle {
            get {
                return ResourceManager.GetString("VisionConfigurationRccbRepartitionRCCB2Subtitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à RCCB 40A-63A type A.
        /// </summary>
        public static string VisionConfigurationRccbRepartitionRCCB2Title {
            get {
                return ResourceManager.GetString("VisionConfigurationRccbRepartitionRCCB2Title", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Type A.
        /// </summary>
        public static string VisionConfigurationRccbRepartitionRCCB2Type {
            get {
                return ResourceManager.GetString("VisionConfigurationRccbRepartitionRCCB2Type", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Le symbole P – N - E.
        /// </summary>
        public static string VisionConfigurationRccbRepartitionRCCB3Subtitle {
            get {
                return ResourceManager.GetString("VisionConfigurationRccbRepartitionRCCB3Subtitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à ON/OFF rapide 25-40A type AC.
        /// </summary>
        public static string VisionConfigurationRccbRepartitionRCCB3Title {
            get {
                return ResourceManager.GetString("VisionConfigurationRccbRepartitionRCCB3Title", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Type AC.
        /// </summary>
        public static string VisionConfigurationRccbRepartitionRCCB3Type {
            get {
                return ResourceManager.GetString("VisionConfigurationRccbRepartitionRCCB3Type", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Répartition des RCCB.
        /// </summary>
        public static string VisionConfigurationRccbRepartitionTitle {
            get {
                return ResourceManager.GetString("VisionConfigurationRccbRepartitionTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Sélectionner.
        /// </summary>
        public static string VisionConfigurationSolutionSelect {
            get {
                return ResourceManager.GetString("VisionConfigurationSolutionSelect", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à emplacements disponibles.
        /// </summary>
        public static string VisionConfigurationSolutionsPlural {
            get {
                return ResourceManager.GetString("VisionConfigurationSolutionsPlural", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Le résultat contient des solutions.
        /// </summary>
        public static string VisionConfigurationSolutionsSearch {
            get {
                return ResourceManager.GetString("VisionConfigurationSolutionsSearch", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à emplacement disponible.
        /// </summary>
        public static string VisionConfigurationSolutionsSingle {
            get {
                return ResourceManager.GetString("VisionConfigurationSolutionsSingle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Solutions.
        /// </summary>
        public static string VisionConfigurationSolutionsTitle {
            get {
                return ResourceManager.GetString("VisionConfigurationSolutionsTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Solution.
        /// </summary>
        public static string VisionConfigurationSolutionTitle {
            get {
                return ResourceManager.GetString("VisionConfigurationSolutionTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Désolé, vous ne pouvez pas utiliser la commande vocale, car le microphone ne fonctionne pas..
        /// </summary>
        public static string VoiceControlSpeechServiceNotAvailable {
            get {
                return ResourceManager.GetString("VoiceControlSpeechServiceNotAvailable", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Vous devez autoriser l&apos;accès au microphone.
        /// </summary>
        public static string VoiceRecognitionAlertPermissionsrequired {
            get {
                return ResourceManager.GetString("VoiceRecognitionAlertPermissionsrequired", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Vous devez autoriser l&apos;accès au microphone.
        /// </summary>
        public static string VoiceRecognitionAudioPermission {
            get {
                return ResourceManager.GetString("VoiceRecognitionAudioPermission", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Microphone non disponible ou accès non autorisé.
        /// </summary>
        public static string VoiceRecognitionMicroNotAvailable {
            get {
                return ResourceManager.GetString("VoiceRecognitionMicroNotAvailable", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Vous devez disposer d&apos;une connexion de données en cours pour utiliser cette fonctionnalité.
        /// </summary>
        public static string VoiceRecognitionNoConnectivity {
            get {
                return ResourceManager.GetString("VoiceRecognitionNoConnectivity", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Changez la langue de votre appareil pour qu&apos;elle soit de nouveau identique à la langue d&apos;utilisation de EcoBuilding App..
        /// </summary>
        public static string VoiceRecognitionScreenDeviceLanguageNotEqualToDatapackage {
            get {
                return ResourceManager.GetString("VoiceRecognitionScreenDeviceLanguageNotEqualToDatapackage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à En cours d&apos;écoute....
        /// </summary>
        public static string VoiceRecognitionScreenIsListening {
            get {
                return ResourceManager.GetString("VoiceRecognitionScreenIsListening", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Aucun résultat correspondant, veuillez réessayer..
        /// </summary>
        public static string VoiceRecognitionScreenNoMatch {
            get {
                return ResourceManager.GetString("VoiceRecognitionScreenNoMatch", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Pas de correspondance, veuillez utiliser la même langue que {0} et réessayer..
        /// </summary>
        public static string VoiceRecognitionScreenNoMatchAndSpeakInLanguage {
            get {
                return ResourceManager.GetString("VoiceRecognitionScreenNoMatchAndSpeakInLanguage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Montrer les bornes de sécurité installées à Nanterre.
        /// </summary>
        public static string VoiceRecognitionScreenSyntaxLabelingSamples {
            get {
                return ResourceManager.GetString("VoiceRecognitionScreenSyntaxLabelingSamples", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Ouvrir la douche de la petite salle de bain.
        /// </summary>
        public static string VoiceRecognitionScreenSyntaxSamples {
            get {
                return ResourceManager.GetString("VoiceRecognitionScreenSyntaxSamples", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Voice control.
        /// </summary>
        public static string VoiceRecognitionScreenTitle {
            get {
                return ResourceManager.GetString("VoiceRecognitionScreenTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à W.
        /// </summary>
        public static string WattAbbreviation {
            get {
                return ResourceManager.GetString("WattAbbreviation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Le téléchargement du document est en cours. Veuillez annuler la tâche actuelle et relancer une tâche après la fin du téléchargement en cours..
        /// </summary>
        public static string WebViewDocumentDownloadInProgressMessage {
            get {
                return ResourceManager.GetString("WebViewDocumentDownloadInProgressMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Téléchargement du document en cours.
        /// </summary>
        public static string WebViewDocumentDownloadInProgressTitle {
            get {
                return ResourceManager.GetString("WebViewDocumentDownloadInProgressTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Accessoires électriques.
        /// </summary>
        public static string WiringAccessories {
            get {
                return ResourceManager.GetString("WiringAccessories", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Appliquer à.
        /// </summary>
        public static string WiringAccessoriesCustomizationApplyTo {
            get {
                return ResourceManager.GetString("WiringAccessoriesCustomizationApplyTo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Changement de gamme d&apos;accessoires.
        /// </summary>
        public static string WiringAccessoriesCustomizationChangeRange {
            get {
                return ResourceManager.GetString("WiringAccessoriesCustomizationChangeRange", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Couleur.
        /// </summary>
        public static string WiringAccessoriesCustomizationColor {
            get {
                return ResourceManager.GetString("WiringAccessoriesCustomizationColor", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Pour tous les éléments de l’onglet en cours.
        /// </summary>
        public static string WiringAccessoriesCustomizationForAll {
            get {
                return ResourceManager.GetString("WiringAccessoriesCustomizationForAll", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Pour tous les éléments visibles de l’onglet en cours.
        /// </summary>
        public static string WiringAccessoriesCustomizationForVisible {
            get {
                return ResourceManager.GetString("WiringAccessoriesCustomizationForVisible", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Mécanisme.
        /// </summary>
        public static string WiringAccessoriesCustomizationMechanism {
            get {
                return ResourceManager.GetString("WiringAccessoriesCustomizationMechanism", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Montage.
        /// </summary>
        public static string WiringAccessoriesCustomizationMounting {
            get {
                return ResourceManager.GetString("WiringAccessoriesCustomizationMounting", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Modification de la gamme :.
        /// </summary>
        public static string WiringAccessoriesCustomizationPersonalize {
            get {
                return ResourceManager.GetString("WiringAccessoriesCustomizationPersonalize", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Plaque.
        /// </summary>
        public static string WiringAccessoriesCustomizationPlate {
            get {
                return ResourceManager.GetString("WiringAccessoriesCustomizationPlate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Les éléments de remplacement seront automatiquement sélectionnés.
        /// </summary>
        public static string WiringAccessoriesCustomizationReplaceObsoliteMessage {
            get {
                return ResourceManager.GetString("WiringAccessoriesCustomizationReplaceObsoliteMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Remplacement automatique des produits obsolètes.
        /// </summary>
        public static string WiringAccessoriesCustomizationReplaceObsoliteTitle {
            get {
                return ResourceManager.GetString("WiringAccessoriesCustomizationReplaceObsoliteTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Touche.
        /// </summary>
        public static string WiringAccessoriesCustomizationRocker {
            get {
                return ResourceManager.GetString("WiringAccessoriesCustomizationRocker", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Cet élément.
        /// </summary>
        public static string WiringAccessoriesCustomizationThisElement {
            get {
                return ResourceManager.GetString("WiringAccessoriesCustomizationThisElement", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Certains mécanismes ne sont pas disponibles avec cette couleur de plaque. Le ou les mécanismes seront automatiquement remplacés..
        /// </summary>
        public static string WiringAccessoriesCustomizationUnavailableMechanism {
            get {
                return ResourceManager.GetString("WiringAccessoriesCustomizationUnavailableMechanism", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Le mécanisme {0} n&apos;est pas disponible avec la couleur {1} de la plaque {2}. Le mécanisme sera automatiquement remplacé..
        /// </summary>
        public static string WiringAccessoriesCustomizationUnavailableMechanismFromPlateNotAvailableInColor {
            get {
                return ResourceManager.GetString("WiringAccessoriesCustomizationUnavailableMechanismFromPlateNotAvailableInColor", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Le mécanisme {0} n&apos;est pas disponible avec la couleur {1} des plaques {2}. Le mécanisme sera automatiquement remplacé..
        /// </summary>
        public static string WiringAccessoriesCustomizationUnavailableMechanismFromPlatesNotAvailableInColor {
            get {
                return ResourceManager.GetString("WiringAccessoriesCustomizationUnavailableMechanismFromPlatesNotAvailableInColor", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Les mécanismes {0} ne sont pas disponibles avec cette couleur de plaque. Les mécanismes seront automatiquement remplacés..
        /// </summary>
        public static string WiringAccessoriesCustomizationUnavailableMechanismsFromPlateNotInRange {
            get {
                return ResourceManager.GetString("WiringAccessoriesCustomizationUnavailableMechanismsFromPlateNotInRange", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Les mécanismes {0} ne sont pas disponibles avec les couleurs sélectionnées de la plaque {1}. Les mécanismes seront automatiquement remplacés..
        /// </summary>
        public static string WiringAccessoriesCustomizationUnavailableMechanismsFromPlatesNotInRange {
            get {
                return ResourceManager.GetString("WiringAccessoriesCustomizationUnavailableMechanismsFromPlatesNotInRange", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Certaines plaques ne sont pas disponibles avec ces couleurs. La ou les plaques seront automatiquement remplacées..
        /// </summary>
        public static string WiringAccessoriesCustomizationUnavailablePlate {
            get {
                return ResourceManager.GetString("WiringAccessoriesCustomizationUnavailablePlate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à La plaque {0} n&apos;est pas disponible avec la couleur {1} . La plaque sera automatiquement remplacée..
        /// </summary>
        public static string WiringAccessoriesCustomizationUnavailablePlateNotAvailableInColor {
            get {
                return ResourceManager.GetString("WiringAccessoriesCustomizationUnavailablePlateNotAvailableInColor", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à La plaque {0} n&apos;est pas disponible avec la couleur sélectionnée.
        ///La plaque sera automatiquement remplacée..
        /// </summary>
        public static string WiringAccessoriesCustomizationUnavailablePlateNotInRange {
            get {
                return ResourceManager.GetString("WiringAccessoriesCustomizationUnavailablePlateNotInRange", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Elle n&apos;est pas disponible avec la couleur sélectionnée. Voulez-vous continuer et qu&apos;elle se remplace automatiquement ?.
        /// </summary>
        public static string WiringAccessoriesCustomizationUnavailablePlateOrMechanismQuestion {
            get {
                return ResourceManager.GetString("WiringAccessoriesCustomizationUnavailablePlateOrMechanismQuestion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Modification de la couleur.
        /// </summary>
        public static string WiringAccessoriesCustomizationUnavailablePlateOrMechanismQuestionTitle {
            get {
                return ResourceManager.GetString("WiringAccessoriesCustomizationUnavailablePlateOrMechanismQuestionTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Les plaques {0} ne sont pas disponibles avec cette couleur. Les plaques seront automatiquement remplacées..
        /// </summary>
        public static string WiringAccessoriesCustomizationUnavailablePlatesNotAvailableInColor {
            get {
                return ResourceManager.GetString("WiringAccessoriesCustomizationUnavailablePlatesNotAvailableInColor", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Les plaques {0} ne sont pas disponibles avec la couleur sélectionnées.
        ///Les plaques seront automatiquement remplacées..
        /// </summary>
        public static string WiringAccessoriesCustomizationUnavailablePlatesNotInRange {
            get {
                return ResourceManager.GetString("WiringAccessoriesCustomizationUnavailablePlatesNotInRange", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à La plaque avec LED {0} n&apos;est pas disponible pour la gamme {1}. La plaque sera automatiquement remplacée..
        /// </summary>
        public static string WiringAccessoriesPlateMaterialModificationBacklight {
            get {
                return ResourceManager.GetString("WiringAccessoriesPlateMaterialModificationBacklight", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Associable.
        /// </summary>
        public static string WiringAccessoriesProductTypeAssociable {
            get {
                return ResourceManager.GetString("WiringAccessoriesProductTypeAssociable", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Complet.
        /// </summary>
        public static string WiringAccessoriesProductTypeComplete {
            get {
                return ResourceManager.GetString("WiringAccessoriesProductTypeComplete", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Info. détaillées.
        /// </summary>
        public static string WiringAccessoriesRoomsOverviewDetailsGroupLabel {
            get {
                return ResourceManager.GetString("WiringAccessoriesRoomsOverviewDetailsGroupLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Autres Modes.
        /// </summary>
        public static string WiringAccessoriesRoomsOverviewOtherFunctionsGroupLabel {
            get {
                return ResourceManager.GetString("WiringAccessoriesRoomsOverviewOtherFunctionsGroupLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Étape 1.
        /// </summary>
        public static string WizardTitleStep1 {
            get {
                return ResourceManager.GetString("WizardTitleStep1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Étape 2.
        /// </summary>
        public static string WizardTitleStep2 {
            get {
                return ResourceManager.GetString("WizardTitleStep2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Étape 3.
        /// </summary>
        public static string WizardTitleStep3 {
            get {
                return ResourceManager.GetString("WizardTitleStep3", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Étape 4.
        /// </summary>
        public static string WizardTitleStep4 {
            get {
                return ResourceManager.GetString("WizardTitleStep4", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Filtrer les projets.
        /// </summary>
        public static string ZPlanProjectsFilterTitle {
            get {
                return ResourceManager.GetString("ZPlanProjectsFilterTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Les projets.
        /// </summary>
        public static string ZPlanProjectsFlowProjects {
            get {
                return ResourceManager.GetString("ZPlanProjectsFlowProjects", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Liste des projets.
        /// </summary>
        public static string ZPlanProjectsScreenTitle {
            get {
                return ResourceManager.GetString("ZPlanProjectsScreenTitle", resourceCulture);
            }
        }
    }
}
