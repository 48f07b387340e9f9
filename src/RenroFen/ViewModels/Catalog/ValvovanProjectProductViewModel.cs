/*
 * Drives a product page reached from inside a project, where adding the product or returning to
 * the list goes back to the screen that opened the page instead of picking a project. Prepare
 * keeps that root view model and its tab type, and the navigations made here carry them along: to
 * further product pages through the parameter, and back to the root through a
 * PopToViewModelPresentationHint passed to ChangePresentation. Last visited products go to the
 * project list of the option service rather than the catalog one.
 */
#region Using

using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Acr.UserDialogs;
using DataLayer.Valvovan.Repository;
using DataLayer.Portable.Installation;
using MvvmCross.Commands;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using RenroFen.Attributes;
using RenroFen.Hints;
using RenroFen.Models;
using RenroFen.Parameters;
using RenroFen.Results;
using RenroFen.Services;
using RenroFen.Utils;

#endregion

namespace RenroFen.ViewModels.Catalog
{
    public class ValvovanProjectProductViewModel : ValvovanProductBaseViewModel<ValvovanProductResult, ProjectTechnicalFeaturesViewModel, ProjectProductDocumentsViewModel, ProjectProductsViewModel, ValvovanProjectProductViewModel>
    {
        private readonly IOptionService _optionService;

        private ICommand _goToProductsListCommand;
        /// <summary>
        /// Only the most recent hint is kept; each add or return replaces it.
        /// </summary>
        private PopToViewModelPresentationHint _popToViewModelPresentationHint;
        private MvxViewModel _rootViewModel;
        private ProjectProductListTabType _tabType;

        public ValvovanProjectProductViewModel(
            IMvxLogProvider logProvider,
            IMvxNavigationService navigationService,
            IUserDialogs userDialogs,
            IAnalyticsService analyticsService,
            IValvovanProductRepository valvovanProductRepository,
            IProductDocumentRepository productDocumentsRepository,
            IMarketRuleRepository marketRuleRepository,
            IAccessoryRepository accessoryRepository,
            IValvovanProductService valvovanProductService,
            IValvovanProductFlagService valvovanProductFlagService,
            IProductFeatureRepository productFeatureRepository,
            IOptionService optionService,
            IMarketFeatureService marketFeatureService,
            ISapRuleRepository sapRuleRepository,
            IRelationTextRepository relationTextRepository,
            IOpenLinkService openLinkService) :
        base(
            logProvider,
            navigationService,
            userDialogs,
            analyticsService,
            valvovanProductRepository,
            productDocumentsRepository,
            marketRuleRepository,
            accessoryRepository,
            valvovanProductService, 
            valvovanProductFlagService,
            productFeatureRepository,
            marketFeatureService,
            sapRuleRepository,
            relationTextRepository,
            openLinkService)
        {
            _optionService = optionService;
        }

        public ICommand GoToProductsListCommand
        {
            get => _goToProductsListCommand;
            set => SetProperty(ref _goToProductsListCommand, value);
        }

        /// <summary>
        /// The root view model and tab type must arrive in the parameter here, since every later
        /// return and chained product page depends on them.
        /// </summary>
        public override void Prepare(ValvovanProductParameter parameter)
        {
            base.Prepare(parameter);
            
            _rootViewModel = parameter.ViewModel;
            _tabType = parameter.TabType;
        }

        /// <summary>
        /// The products list command is created before the base commands and shares their
        /// CanExecute.
        /// </summary>
        protected override void SetupCommands()
        {
            GoToProductsListCommand = new MvxAsyncCommand(GotoProductsListPageAsync, CanExecute);
            base.SetupCommands();
        }

        protected override async Task AddToProjectAsync()
        {
            AnalyticsService.TrackAddProductToProjectCategoryEvent();
            // Without a root view model only the analytics event is recorded and nothing is added.
            if (_rootViewModel != null)
            {
                // The hint carries the product id and quantity to the root screen, which receives
                // the product by this pop rather than by a project save here.
                _popToViewModelPresentationHint = new PopToViewModelPresentationHint
                {
                    Id = CurrentProduct.Id,
                    Quantity = ProductQuantity,
                    ViewModel = _rootViewModel,
                    TabType = _tabType
                };
                await NavigationService.ChangePresentation(_popToViewModelPresentationHint);
            }
        }

        protected override void UpdateLastVisitedProducts(int currentProductId)
        {
            _optionService.UpdateLastVisitedProjectProducts(currentProductId);
        }

        /// <summary>
        /// Passing the same root and tab on means a chain of product pages still returns to the
        /// screen that opened the first one.
        /// </summary>
        protected override async Task GoToProductPageAsync(int productId)
        {
            await base.GoToProductPageAsync(productId);
            if (!HasNavigated)
            {
                ValvovanProductParameter param = new ValvovanProductParameter
                {
                    Id = productId,
                    ViewModel = _rootViewModel,
                    TabType = _tabType,
                };
                await NavigationService.Navigate<ValvovanProjectProductViewModel, ValvovanProductParameter>(param);
            }
        }

        private async Task GotoProductsListPageAsync()
        {
            // Id and Quantity are left unset, so this pop returns to the root without a product.
            _popToViewModelPresentationHint = new PopToViewModelPresentationHint
            {
                ViewModel = _rootViewModel,
                TabType = _tabType
            };
            await NavigationService.ChangePresentation(_popToViewModelPresentationHint);
        }
    }
}
