/*
 * Catalog-tab version of the technical features page. It passes its dependencies unchanged to
 * TechnicalFeaturesBaseViewModel and adds no behavior, so the feature list, data-sheet link and
 * PDF download work as in the base.
 */
using Acr.UserDialogs;
using DataLayer.Valvovan.Catalog;
using DataLayer.Valvovan.Repository;
using MvvmCross.Commands;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using RenroFen.Attributes;
using RenroFen.Extensions;
using RenroFen.Parameters;
using RenroFen.Results;
using RenroFen.Services;
using Xamarin.Essentials;
using Message.Portable.Resources;

namespace RenroFen.ViewModels.Catalog
{
    /// <summary>
    /// The TabType attribute ties this page to the Catalog tab; ProjectTechnicalFeaturesViewModel,
    /// the project variant, carries no such attribute.
    /// </summary>
    [TabType(TabType = Attributes.TabType.Catalog)]
    public class TechnicalFeaturesViewModel : TechnicalFeaturesBaseViewModel
    {
        public TechnicalFeaturesViewModel(IMvxLogProvider logProvider, IMvxNavigationService navigationService, IUserDialogs userDialogs, IAnalyticsService analyticsService,
            IProductFeatureRepository productFeatureRepository, IMarketFeatureService marketFeatureService, IFileDownloaderService fileDownloaderService, IValvovanProductRepository valvovanProductRepository) : base(logProvider, navigationService, userDialogs, analyticsService, productFeatureRepository, marketFeatureService, fileDownloaderService, valvovanProductRepository)
        {
        }
    }
}
