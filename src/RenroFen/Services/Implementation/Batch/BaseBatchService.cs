/*
 * Defines a base for services that report user activity as named attributes and hold the
 * data-collection setting and API key choice. Each public Set…Attribute method passes a fixed key
 * to the SetAttribute method that a subclass provides. The value is either the caller's boolean or
 * the current local time. The data-collection flag is written to the shared option service and
 * saved at once. The API key is chosen from the option service's environment flag.
 */
using System;
using System.Threading.Tasks;

namespace RenroFen.Services.Implementation.Batch
{
    public abstract class BaseBatchService : IBatchService
    {
        /// <summary>
        /// Attribute keys passed to SetAttribute; changing one reports the value under a different
        /// name.
        /// </summary>
        private const string ConstantUserConnected = "user_connected";
        private const string ConstantHasProject = "has_project";
        private const string ConstantHasPrintedLabels = "has_printed_labels";
        private const string ConstantHasGeneratedDocuments = "has_generated_documents";
        private const string ConstantShowroomLastVisitDate = "showroom_last_visit_date";
        private const string ConstantCatalogueLastVisitDate = "catalogue_last_visit_date";
        private const string ConstantAlbumCreated = "album_created";

        public BaseBatchService(IOptionService optionService)
        {
            OptionService = optionService;
        }

        /// <summary>
        /// Assigned only in the constructor; it holds both the data-collection flag and the
        /// environment flag that GetApiKey reads.
        /// </summary>
        protected IOptionService OptionService { get; private set; }

        protected abstract string BetaApiKey { get; }

        protected abstract string ProductionApiKey { get; }

        public abstract string InstallationId { get; }

        /// <summary>
        /// The default finishes at once with no work, so subclasses override it only where
        /// notifications need permission.
        /// </summary>
        public virtual async Task AuthorizeNotificationAsync()
        {
            await Task.CompletedTask;
        }

        public abstract void InitializeBatch();

        public abstract void SetAttribute(string key, object value);

        public void SetIsBatchDataCollectionEnabeld(bool isEnabled)
        {
            OptionService.IsBatchDataCollectionEnabled = isEnabled;
            // Save follows the assignment so the flag is persisted, not just changed on the
            // in-memory options.
            OptionService.Save();
        }

        public void SetUserConnectedAttribute(bool userConnected)
        {
            SetAttribute(ConstantUserConnected, userConnected);
        }

        public void SetHasProjectAttribute(bool hasProject)
        {
            SetAttribute(ConstantHasProject, hasProject);
        }

        public void SetHasPrintedLabelsAttribute(bool hasPrintedLabels)
        { 
            SetAttribute(ConstantHasPrintedLabels, hasPrintedLabels);
        }

        public void SetHasGeneratedDocumentsAttribute(bool hasGeneratedDocuments)
        {
            SetAttribute(ConstantHasGeneratedDocuments, hasGeneratedDocuments);
        }

        public void SetShowrromLastVisitAttribute()
        {
            // DateTime.Now records the local time of the call, boxed as object for SetAttribute.
            SetAttribute(ConstantShowroomLastVisitDate, DateTime.Now);
        }

        public void SetCatalogueLastVisitAttribute()
        {
            SetAttribute(ConstantCatalogueLastVisitDate, DateTime.Now);
        }

        public void SetAlbumCreatedAttribute()
        {
            SetAttribute(ConstantAlbumCreated, DateTime.Now);
        }

        protected string GetApiKey()
        {
            // The beta key is returned whenever the production flag is false; only true yields the
            // production key.
            if (!OptionService.IsProductionEnvironnementSelected)
            {
                return BetaApiKey;
            }

            return ProductionApiKey;
        }
    }
}
