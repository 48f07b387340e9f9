/*
 * Concrete documents screen for the catalog tab; it passes each dependency straight to the base
 * class and adds no behaviour of its own.
 */
using Acr.UserDialogs;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using MvvmCross.Plugin.Messenger;
using Newtonsoft.Json;
using RenroFen.Attributes;
using RenroFen.Services;
using DataLayer.Valvovan.Device;
using DataLayer.Valvovan.Repository;

namespace RenroFen.ViewModels.Catalog
{
    /// <summary>
    /// Tags this view model with the Catalog tab type.
    /// </summary>
    [TabType(TabType = TabType.Catalog)]
    public class ProductDocumentsViewModel : ProductDocumentsBaseViewModel
    {
        public ProductDocumentsViewModel(IMvxLogProvider logProvider, IMvxNavigationService navigationService,
                                         IUserDialogs userDialogs, IAnalyticsService analyticsService,
                                         IProductDocumentRepository productDocumentsRepository,
                                         IDocumentsRepository documentsRepository, IDocumentService documentService,
                                         IMvxMessenger messenger, IOpenIdService openIdService, IToastMessageService toastMessageService) :
            base(logProvider, navigationService, userDialogs, analyticsService, productDocumentsRepository,
                            documentsRepository, documentService, messenger, openIdService, toastMessageService)
        {
        }
    }
}
