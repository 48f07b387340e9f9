using DataLayer.Portable;
using DataLayer.Portable.Catalog;
using DataLayer.Portable.Infrastructure;
using DataLayer.Portable.Installation;
using DataLayer.Portable.Preferences;
using DataLayer.Storage.Preferences;
using System;
using System.Collections.Generic;

namespace RenroFen.Services
{
    /// <summary>
    /// Service to handle all the application preferences and user options, including:
    /// 1) External server access configuration
    /// 2) Initial application culutre and data culture, with default value based on the system settings
    /// 3) In local configuration needed by the application behavior (e.g. EnclosureStrips)
    /// 4) Unit system used to display dimensions, weight ...
    /// 5) Database last modification
    /// 6) ...
    /// </summary>
    [CLSCompliant(false)]
    public interface IOptionService
    {
        /// <summary>
        /// Currently used access token, which is an OpenID connect Hybrid Flow access token, used to identify the 
        /// currently logged user to the remote server, to access to the web API.
        /// </summary>
        string AccessToken { get; set; }

        /// <summary>
        /// Currently used OpenID connect identity token, which is an OpenID connect Hybrid Flow identity token, 
        /// carried which the access token, used to identify the 
        /// currently logged user to the remote server, to access to the web API.
        /// </summary>
        string IdentityToken { get; set; }

        /// <summary>
        /// Gets or sets the access token expiration date.
        /// </summary>
        /// <value>
        ///  The actual access token exiration date.
        /// </value>
        DateTime AccessTokenExpirationDate { get; set; }

        /// <summary>
        /// Gets the application version.
        /// </summary>
        /// <value>
        /// The application version.
        /// </value>
        string ApplicationVersion { get; }

        /// <summary>
        /// Gets or sets the downloaded documents counter, used to know if the application reached the maximum
        /// token number generation; not max 16 Unicode characters due to the use of this value as the Unique Value Identifier
        /// for Android GCM Notification, used to display the different native notification in the system status bar.
        /// </summary>
        /// <value>
        /// The downloaded documents counter.
        /// </value>
        int DownloadedDocumentsCounter { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the application is using the system proxy for WEB API call.
        /// </summary>
        /// <value>
        ///   <c>true</c> if the application is using the system proxy for WEB API call; otherwise, <c>false</c>.
        /// </value>
        bool UseSystemProxy { get; set; }

        /// <summary>
        /// Defines whether the labeling shall (or shall not) include the enclosure strips in the marking.
        /// </summary>
        bool AreEnclosureStripsRequired { get; set; }

        /// <summary>
        /// Defines whether this is the first project of the user
        /// </summary>
        bool IsFirstProjectCreated { get; set; }

        /// <summary>
        /// Gets or sets the preferred labeling template type for distribution boards and inventories.
        /// </summary>
        /// <value>
        /// The labeling template preference.
        /// </value>
        LabelingTemplateType LabelingTemplatePreference { get; set; }
        
        /// <summary>
        /// Gets or sets the preferred labeling template type for Vision projects.
        /// </summary>
        /// <value>
        /// The vision labeling template preference.
        /// </value>
        LabelingTemplateType VisionLabelingTemplatePreference { get; set; }
        
        /// <summary>
        /// Gets or sets the preferred labeling template type for MeterBoard projects.
        /// </summary>
        ///  <value>
        /// The MeterBoard labeling template preference.
        /// </value>
        LabelingTemplateType MeterBoardLabelingTemplatePreference { get; set; }

        /// <summary>
        /// Defines whether the application shall (or shall not) compute properly the used module positions and 
        /// panel width according to the real width of the product (.e.g LNA/N01) of Modular Strip.
        /// on the distributuion rail.
        /// This shall be used in laboratory context, when the modular strip are intentionally installed on the module connection slots.
        /// </summary>
        bool AreModularStripsRequired { get; set; }

        /// <summary>
        /// Gets or sets the type of the preferred label holder.
        /// </summary>
        /// <value>
        /// The type of the label holder preference.
        /// </value>
        LabelHolderType LabelHolderTypePreference { get; set; }

        /// <summary>
        /// Gets or sets the type of the preferred labeling logo.
        /// </summary>
        /// <value>
        /// The type of the label holder preference.
        /// </value>
        LabelingLogoType LabelingLogoTypePreference { get; set; }

        /// <summary>
        /// Defines whether the exported PDF of labels adds some lines for horizontal cutting when the label has a small height.
        /// </summary>
        bool IsLabelConfiguratorPrintHorizontalLinesUsed { get; set; }

        /// <summary>
        /// Gets or sets the wiring accessories preference to use local reference or international reference.
        /// </summary>
        /// <value>
        /// The type of the wiring acessories references.
        /// </value>
        ProductConnectionPreference ProductConnectionPreference { get; set; }

        /// <summary>
        /// Gets or sets the quick connect busbar type.
        /// </summary>
        /// <value>
        /// Type of the quick connect busbar.
        /// </value>
        QuickConnectBusbarType QuickConnectBusbarType { get; set; }

        /// <summary>
        /// Gets or sets the synchronisation preferences with the cloud.
        /// </summary>
        /// <value>
        /// The synchronisation preference.
        /// </value>
        SynchronisationPreference SynchronisationPreference { get; set; }

        /// <summary>
        /// Gets or sets the time period in minutes for the synchronization reminder.
        /// </summary>
        /// <value>
        /// Time period.
        /// </value>
        int TimePeriod { get; set; }
        
        /// <summary>
        /// Gets or sets the type of the preferred marking sheet type.
        /// </summary>
        /// <value>
        /// The marking sheet type.
        /// </value>
        MarkingSheetType MarkingSheetType { get; set; }

        /// <summary>
        /// Gets or sets the type of the preferred marking direction for the Vision Configurator.
        /// </summary>
        /// <value>
        /// The type of the marking direction.
        /// </value>
        MarkingDirectionType MarkingDirectionType { get; set; }

        /// <summary>
        /// Gets or sets the application culture information, especially needed for translation.
        /// Initial value shall be the system culture (operating system parameter).
        /// </summary>
        /// <value>
        /// The application locale.
        /// </value>
        ApplicationCultureInfo ApplicationCultureInfo { get; set; }

        /// <summary>
        /// Gets or sets the data culture information, especially needed for data (e.g. product name translation).
        /// </summary>
        /// <value>
        /// The data culture.
        /// </value>
        ApplicationCultureInfo DataCultureInfo { get; set; }

        /// <summary>
        /// Gets the version of the underlying mono.
        /// </summary>
        /// <value>
        /// The mono version.
        /// </value>
        string MonoVersion { get; }
        
        /// <summary>
        /// Gets the version of the data structure.
        /// </summary>
        /// <value>
        /// The data structure version.
        /// </value>
        string DataStructureVersion { get; }

        /// <summary>
        /// Gets the timestamp of the data (catalog) used into the application (with milliseconds) 
        /// formatted (RFC 1123 Pattern), e.g: 'Tue, 07 Aug 2018 12:00:00 GMT'.
        /// </summary>
        /// <value>
        /// The data timestamp.
        /// </value>
        string DataTimestamp { get; }

        /// <summary>
        /// Gets the version of the project structure.
        /// </summary>
        /// <value>
        /// The project structure version.
        /// </value>
        string ProjectStructureVersion { get; }

        /// <summary>
        /// Gets the os version.
        /// </summary>
        /// <value>
        /// The os version.
        /// </value>
        string OsVersion { get; }

        /// <summary>
        /// Gets or sets the latest refresh token associated to the user, used to refresh the user access token 
        /// silently in the background.
        /// </summary>
        /// <value>
        /// The latest refresh token associated to the user
        /// </value>
        string RefreshToken { get; set; }

        /// <summary>
        /// Gets the API environments read from a JSON file.
        /// </summary>
        /// <value>
        /// The API environments.
        /// </value>
        /// <seealso cref="T:DataLayer.Storage.Preferences.ApiEnvironment"/>
        IEnumerable<ApiEnvironment> ApiEnvironments { get; }

        /// <summary>
        /// Gets the OpenID environments read from a JSON file.
        /// </summary>
        /// <value>
        /// The identity environments.
        /// </value>
        /// <seealso cref="T:DataLayer.Portable.Preferences.OpenIdEnvironment"/>
        IEnumerable<OpenIdEnvironment> OpenIdEnvironments { get; }

        /// <summary>
        /// Gets or sets the base URI of the selected EAIM 3.0 web API.
        /// </summary>
        /// <value>
        /// The web API base URI.
        /// </value>
        string WebApiBaseUri { get; set; }

        /// <summary>
        /// Gets or sets the base URI of the selected product catalog web API.
        /// </summary>
        /// <value>
        /// The catalog API base URI.
        /// </value>
        string CatalogApiBaseUri { get; set; }

        /// <summary>
        /// Gets or sets the environment name, used for display purpose.
        /// </summary>
        /// <value>
        /// The name of the environment.
        /// </value>
        string EnvironmentName { get; set; }

        /// <summary>
        /// Gets or sets the open Id environment name, used to select the OpenID and the Web API server.
        /// </summary>
        /// <value>
        /// The identifier server.
        /// </value>
        string OpenIdEnvironmentName { get; set; }

        /// <summary>
        /// Gets or sets the client Id used for the Web API server access
        /// </summary>
        /// <value>
        /// The client Id.
        /// </value>
        string ClientId { get; set; }

        /// <summary>
        /// Gets or sets the client secret used for the Web API server access.
        /// </summary>
        /// <value>
        /// The client secret.
        /// </value>
        string ClientSecret { get; set; }

        /// <summary>
        /// Gets or sets the authenticated user profile.
        /// The information comes from the IdentityProvider server, reading the IdentityToken and the AccessToken, both JWT.
        /// </summary>
        /// <value>
        /// The authenticated user profile.
        /// </value>
        IUserProfile AuthenticatedUserProfile { get; set; }

        /// <summary>
        /// Gets or sets the last installed application version.
        /// </summary>
        /// <value>
        /// The last installed application version.
        /// </value>
        string LastInstalledApplicationVersion { get; set; }

        /// <summary>
        /// Gets or sets the downloaded data package application versions.
        /// </summary>
        /// <value>
        /// The downloaded data package application versions.
        /// </value>
        IDictionary<string, string> DownloadedDataPackageApplicationVersions { get; set; }

        /// <summary>
        /// Gets or sets the mode used to filter the list of projects.
        /// </summary>
        /// <value>
        /// The projects list filter mode.
        /// </value>
        MultiUserProjectFilterMode ProjectsListFilterMode { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the projects list animation is shown once or each time.
        /// </summary>
        /// <value>
        ///   <c>true</c> if the projects list animation is shown once; otherwise, <c>false</c>.
        /// </value>
        bool IsProjectsListAnimationShownOnce { get; set; }

        /// <summary>
        /// Gets or sets the company information (Account contact).
        /// </summary>
        /// <value>
        /// The account information company.
        /// </value>
        IContact AccountInformationCompany { get; set; }

        /// <summary>
        /// Gets or sets the electrician information (user contact on the project).
        /// </summary>
        /// <value>
        /// The electrician.
        /// </value>
        IContact AccountInformationElectrician { get; set; }

        /// <summary>
        /// Gets or sets the account logo path.
        /// </summary>
        /// <value>
        /// The account logo path.
        /// </value>
        string AccountLogoPath { get; set; }

        /// <summary>
        /// Gets or sets the type of the cable (cable by default).
        /// </summary>
        /// <value>
        /// The type of the cable.
        /// </value>
        CableType CableType { get; set; }

        /// <summary>
        /// Gets or sets true when the tutorial of the creation of distribution board has been shown once and false otherwise.
        /// </summary>
        /// <value>
        /// The boolean value of the Shown of the create distribution board tutorial.
        /// </value>
        bool IsCreateDistributionBoardTutorialShownOnce { get; set; }

        /// <summary>
        /// Gets or sets true when the tutorial of the modification of distribution board has been shown once and false otherwise.
        /// </summary>
        /// <value>
        /// The boolean value of the Shown of the create distribution board tutorial.
        /// </value>
        bool IsModifyDistributionBoardTutorialShownOnce { get; set; }

        /// <summary>
        /// Gets or sets true when the tutorial of the inventory details opening has been shown once and false otherwise.
        /// </summary>
        /// <value>
        /// The boolean value of the Shown of the create distribution board tutorial.
        /// </value>
        bool IsInventoryDetailsOpeningTutorialShownOnce { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether data should be collected by Firebase.
        /// </summary>
        /// <value>
        /// The boolean value.
        /// </value>
        bool? IsFirebaseDataCollectionEnabled { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether data should be collected by Batch to measure marketing campaign efficiency.
        /// </summary>
        /// <value>
        /// The boolean value.
        /// </value>
        bool? IsBatchDataCollectionEnabled { get; set; }

        /// <summary>
        /// Gets the actual general conditions of sales acceptation date.
        /// </summary>
        /// <value>
        /// The actual general conditions of sales acceptation date.
        /// </value>
        DateTime GeneralTermsOfUseDate { get; set; }

        /// <summary>
        /// Gets or sets the boolean parameters if the user has created an album or not.
        /// </summary>
        /// <value>
        /// The parameter of album creation.
        /// </value>
        bool HasUserCreatedAnAlbum { get; set; }

        /// <summary>
        /// Gets or sets the boolean parameters if the user has authenticated before.
        /// </summary>
        /// <value>
        /// The parameter of user authentication.
        /// </value>
        bool HasUserAuthenticatedBefore { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the data package has been downloaded based on language/culture.
        /// </summary>
        /// <value>
        /// The boolean value.
        /// </value>
        bool IsDataPackageDownloadedBasedOnLanguage { get; set; }

        /// <summary>
        /// Determines whether or not the data download is needed.
        /// </summary>
        /// <value>
        ///   <c>true</c> if data is required; otherwise, <c>false</c>.
        /// </value>
        bool IsDataDownloadRequired { get; set; }

        /// <summary>
        /// Gets or sets true when the tutorial of the inventory has been shown once and false otherwise.
        /// </summary>
        /// <value>
        /// The boolean value of the shown of the inventory tutorial.
        /// </value>
        bool IsInventoryOpeningTutorialShownOnce { get; set; }

        /// <summary>
        /// Gets or sets the preferred residual current device caliber.
        /// </summary>
        /// <value>
        /// The preferred residual current device caliber.
        /// </value>
        int PreferredRcdCaliber { get; set; }

        /// <summary>
        /// Gets or sets the type of the preferred residual current device.
        /// </summary>
        /// <value>
        /// The type of the preferred residual current device.
        /// </value>
        ProductElectricalBehaviorType PreferredResidualCurrentDeviceType { get; set; }

        /// <summary>
        /// Gets or sets the application version of the last blocking pop-up.
        /// </summary>
        /// <value>
        /// The version.
        /// </value>
        string LastVersionBlockedPopUp { get; set; }

        /// <summary>
        /// Gets or sets the date of the latest project export.
        /// </summary>
        /// <value>
        /// The latest project export date.
        /// </value>
        DateTime HagercadExportDate { get; set; }

        /// <summary>
        /// Gets a value indicating whether the application is connected to the production environnement.
        /// Or, by contrast, if this connection is to a test server.
        /// </summary>
        bool IsProductionEnvironnementSelected { get; }

        /// <summary>
        /// Gets or sets the number of manually added products stored by distribution board id.
        /// </summary>
        /// <value>
        /// The distribution board number of manually added products.
        /// </value>
        IDictionary<Guid, int> DistributionBoardNumberOfManuallyAddedProductsForProjects { get; set; }

        /// <summary>
        /// Gets or sets the date of the potential last opening of the application (in UTC format).
        /// </summary>
        /// <value>
        /// The last opened application date.
        /// </value>
        DateTime LastOpenedApplicationDate { get; set; }

        /// <summary>
        /// Gets or sets the date of the potential previous external opening of the application (in UTC format).
        /// </summary>
        /// <value>
        /// The previous opened application date.
        /// </value>
        DateTime PreviousOpenedApplicationDate { get; set; }

        /// <summary>
        /// Gets or sets the date of the last feedback dialog shown
        /// </summary>
        /// <value>
        /// The last InAppReview dialog display date.
        /// </value>
        DateTime LastInAppReviewDisplayDate { get; set; }

        /// <summary>
        /// Gets or sets the number of projects created by the user during the current session.
        /// </summary>
        /// <value>
        /// The number of created projects by the user during the current session.
        /// </value>
        int NumberOfCreatedProjects { get; set; }

        /// <summary>
        /// Gets or sets the total number of pictures added by the user to an album.
        /// </summary>
        /// <value>
        /// The total number of pictures added to any album by the user.
        /// </value>
        int TotalNumberOfPicturesAddedToAnyAlbum { get; set; }

        /// <summary>
        /// Gets or sets the number of albums created by the user on the current session.
        /// </summary>
        /// <value>
        /// The number of albums created by the user on the current session.
        /// </value>
        int NumberOfCreatedAlbums { get; set; }

        /// <summary>
        /// Updates the web API base URI or the catalog API base URI if needed, if this URL was recorded during a UI session.
        /// </summary>
        void UpdateWebApiBaseUriIfNeeded();

        /// <summary>
        /// Reloads the application option (all the preferences).
        /// </summary>
        void Initialize();

        /// <summary>
        /// Reloads the application option (all the preferences) if needed.
        /// </summary>
        void InitializeIfNeeded();

        /// <summary>
        /// Saves the current option (all the preferences) values.
        /// </summary>
        void Save();

        /// <summary>
        /// Resets the current option to their default values.
        /// </summary>
        void Reset();

        /// <summary>
        /// Picks the label template from the project kind and the enclosure range. Meter board and
        /// Vision projects each have their own stored preference. The last flag selects the value
        /// shown in the user interface rather than the one used for output.
        /// </summary>
        LabelingTemplateType GetLabelingTemplateType(bool isMeterBoardProject, bool isVisionProject, IEnclosureFamilyRange enclosureFamilyRange, bool isForUserInterfacePurpose);
        /// <summary>
        /// Last modification dates are kept per culture, so data for one language does not mark
        /// another as up to date.
        /// </summary>
        void DefineDataPackageLastModificationDate(string culture, DateTimeOffset lastModificationDate);
        void DefineCatalogLastModificationDate(string culture, DateTimeOffset lastModificationDate);
        /// <summary>
        /// Null when nothing has been recorded for that culture, which callers can treat as never
        /// downloaded.
        /// </summary>
        DateTimeOffset? GetDataPackageLastModificationDate(string culture);
        DateTimeOffset? GetCatalogLastModificationDate(string culture);
        /// <summary>
        /// Adds to the recently viewed products list. Project products are tracked in a separate
        /// list.
        /// </summary>
        void UpdateLastVisitedProducts(int productId);
        void UpdateLastVisitedProjectProducts(int productId);
        /// <summary>
        /// Search history is also split between the catalog and the project product search.
        /// </summary>
        void UpdateLastProductSearchTerms(string searchTerm);
        void UpdateLastProjectProductSearchTerms(string searchTerm);
        /// <summary>
        /// Reset the last visited products.
        /// </summary>
        void ResetRecentlyViewedProducts();
        /// <summary>
        /// Resets the last visited project products.
        /// </summary>
        void ResetRecentlyViewedProjectProducts();
        /// <summary>
        /// Reset the last searched product terms.
        /// </summary>
        void ResetLastSearchedProductTerms();
        /// <summary>
        /// Resets the last searched project product terms.
        /// </summary>
        void ResetLastSearchedProjectProductTerms();
        /// <summary>
        /// Get the last visited products.
        /// </summary>
        /// <returns>The list of the last visited products.</returns>
        IEnumerable<int> GetLastVisitedProducts();
        /// <summary>
        /// Gets the last visited project products.
        /// </summary>
        /// <returns>The list of the last visited project products.</returns>
        IEnumerable<int> GetLastVisitedProjectProducts();
        /// <summary>
        /// Get the last product searched terms.
        /// </summary>
        /// <returns>The list of the last product searched terms.</returns>
        IEnumerable<string> GetLastProductSearchTerms();
        /// <summary>
        /// Gets the last project product searched terms.
        /// </summary>
        /// <returns>The list of the last project product searched terms.</returns>
        IEnumerable<string> GetLastProjectProductSearchTerms();
    }
}
