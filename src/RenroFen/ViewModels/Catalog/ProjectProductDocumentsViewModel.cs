/*
 * Project documents screen that adds no behavior of its own. Its constructor forwards every
 * dependency unchanged to ProductDocumentsBaseViewModel, so all loading, opening and messaging of
 * documents comes from that base class.
 */
using Acr.UserDialogs;
using DataLayer.Valvovan.Device;
using DataLayer.Valvovan.Repository;
using MvvmCross.Plugin.Messenger;
using MvvmCross.Navigation;
using RenroFen.Attributes;
using RenroFen.Extensions;
using RenroFen.Messages;
using RenroFen.Parameters;
using RenroFen.Results;
using RenroFen.Utils;
using RenroFen.ViewModels.Items;
using MvvmCross.Logging;
using RenroFen.Services;

namespace RenroFen.ViewModels.Catalog
{
    public class ProjectProductDocumentsViewModel : ProductDocumentsBaseViewModel
    {
        /// <summary>
        /// The ten dependencies are passed to the base constructor in the order they are received.
        /// The class stores none of them itself, so any new behavior that needs one must read it
        /// through the base class or add its own field.
        /// </summary>
        public ProjectProductDocumentsViewModel(IMvxLogProvider logProvider,
                                         IMvxNavigationService navigationService,
                                         IUserDialogs userDialogs,
                                         IAnalyticsService analyticsService,
                                         IProductDocumentRepository productDocumentsRepository,
                                         IDocumentsRepository documentsRepository,
                                         IDocumentService documentService,
                                         IMvxMessenger messenger,
                                         IOpenIdService openIdService,
                                         IToastMessageService toastMessageService)
                                        : base(logProvider,
                                               navigationService,
                                               userDialogs,
                                               analyticsService,
                                               productDocumentsRepository,
                                               documentsRepository,
                                               documentService,
                                               messenger,
                                               openIdService,
                                               toastMessageService)
        {
        }
    }
}
