using System.Threading.Tasks;

namespace RenroFen.Services
{
    /// <summary>
    /// Wraps the Batch SDK, used for analytics attributes and push notifications.
    /// </summary>
    public interface IBatchService
    {
        /// <summary>
        /// Identifier of the installation used for analytics
        /// </summary>
        string InstallationId { get; }

        /// <summary>
        /// Needs to be in the AppDelegate and the MainActivity
        /// </summary>
        void InitializeBatch();

        /// <summary>
        /// Needs to be used when trying to register for notifications
        /// </summary>
        Task AuthorizeNotificationAsync();

        /// <summary>
        /// Set up if SDK should collect user data
        /// </summary>
        void SetIsBatchDataCollectionEnabeld(bool isEnabled);

        /// <summary>
        /// Set a general attribute using a key value combination
        /// </summary>
        void SetAttribute(string key, object value);

        /// <summary>
        /// Informs the backend if the user is connected or not
        /// </summary>
        void SetUserConnectedAttribute(bool userConnected);

        /// <summary>
        /// Informs the backend if the user has any project opened at the momment
        /// </summary>
        void SetHasProjectAttribute(bool hasProject);

        /// <summary>
        /// Informs the backend if the user has any printed labels
        /// </summary>
        void SetHasPrintedLabelsAttribute(bool hasPrintedLabels);

        /// <summary>
        /// Informs the backend if the user has generated any documents
        /// </summary>
        void SetHasGeneratedDocumentsAttribute(bool hasGeneratedDocuments);

        /// <summary>
        /// Informs the backend when was the last visit in the showroom
        /// </summary>
        void SetShowrromLastVisitAttribute();

        /// <summary>
        /// Informs the backend when was the last visit in the catalogs and checks if DB is updated
        /// </summary>
        void SetCatalogueLastVisitAttribute();

        /// <summary>
        /// Informs the backend of the created albums of pictures visited
        /// </summary>
        void SetAlbumCreatedAttribute();
    }
}
