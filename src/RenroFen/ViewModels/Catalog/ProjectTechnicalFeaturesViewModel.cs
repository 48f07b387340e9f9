/*
 * Project-flow version of the technical features page. It forwards all eight dependencies
 * unchanged to TechnicalFeaturesBaseViewModel and adds no state or behavior, so loading features
 * and downloading the data sheet work exactly as in the base class.
 */
using Acr.UserDialogs;
using DataLayer.Valvovan.Repository;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using RenroFen.Services;

namespace RenroFen.ViewModels.Catalog
{
    public class ProjectTechnicalFeaturesViewModel : TechnicalFeaturesBaseViewModel
    {
        public ProjectTechnicalFeaturesViewModel(IMvxLogProvider logProvider, IMvxNavigationService navigationService, IUserDialogs userDialogs, IAnalyticsService analyticsService,
            IProductFeatureRepository productFeatureRepository, IMarketFeatureService marketFeatureService, IFileDownloaderService fileDownloaderService, IValvovanProductRepository valvovanProductRepository) : base(logProvider, navigationService, userDialogs, analyticsService, productFeatureRepository, marketFeatureService, fileDownloaderService, valvovanProductRepository)
        {
        }
    }
}
