/*
 * Drives the catalog product page: it adds the shown product to a project the user picks, opens
 * other product pages and opens the product search. Shared page behaviour comes from the base
 * class, which this class extends by overriding the add, navigation and last-visited hooks. Adding
 * goes through a project list page, then resolves the chosen project, changes it through the open
 * project model or through a newly built model, saves it and raises ToastCommand.
 * GoToSearchProductPageCommand is null until SetupCommands has run.
 */
#region Using

using System;
using System.Diagnostics;
using System.Threading.Tasks;
using System.Windows.Input;
using Acr.UserDialogs;
using DataLayer.Valvovan.Repository;
using DataLayer.Portable.Installation;
using MvvmCross.Commands;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using RenroFen.Attributes;
using RenroFen.Models;
using RenroFen.Models.Factory;
using RenroFen.Parameters;
using RenroFen.Results;
using RenroFen.Services;

#endregion

namespace RenroFen.ViewModels.Catalog
{
    [TabType(TabType = TabType.Catalog)]
    public class ValvovanProductViewModel : ValvovanProductBaseViewModel<EmptyResult, TechnicalFeaturesViewModel, ProductDocumentsViewModel, ProductsViewModel, ValvovanProductViewModel>
    {
        /// <summary>
        /// Of these project services, all but _optionService are used only by AddToProjectAsync.
        /// </summary>
        private readonly IModelFactory<ProjectModel, IProject, ProjectDistributionBoardNode> _projectModelFactory;
        private readonly IProjectHeaderRepository _projectHeaderRepository;
        private readonly IProjectRepository _projectRepository;
        private readonly IOptionService _optionService;
        private readonly IProjectBoardService _projectBoardService;
        private readonly IProjectStructureUpdateService _projectStructureUpdateService;
        private readonly ICurrentProjectService _currentProjectService;
        private readonly IProjectService _projectService;

        /// <summary>
        /// ToastCommand is not assigned in this class; while it is null, a successful add shows no
        /// toast.
        /// </summary>
        private ICommand _toastCommand;
        private ICommand _goToSearchProductPageCommand;

        public ValvovanProductViewModel(
            IMvxLogProvider logProvider,
            IModelFactory<ProjectModel, IProject, ProjectDistributionBoardNode> projectModelFactory,
            IMvxNavigationService navigationService,
            IUserDialogs userDialogs,
            IAnalyticsService analyticsService,
            IValvovanProductRepository valvovanProductRepository,
            IProductDocumentRepository productDocumentsRepository,
            IMarketRuleRepository marketRuleRepository,
            IAccessoryRepository accessoryRepository,
            ICurrentProjectService currentProjectService,
            IProjectService projectService,
            IValvovanProductService valvovanProductService,
            IValvovanProductFlagService valvovanProductFlagService,
            IProjectStructureUpdateService projectStructureUpdateService,
            IProductFeatureRepository productFeatureRepository,
            IProjectHeaderRepository projectHeaderRepository,
            IProjectRepository projectRepository,
            IOptionService optionService,
            IMarketFeatureService marketFeatureService,
            ISapRuleRepository sapRuleRepository,
            IRelationTextRepository relationTextRepository,
            IOpenLinkService openLinkService,
            IProjectBoardService projectBoardService) :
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
            _projectModelFactory = projectModelFactory;
            _currentProjectService = currentProjectService;
            _optionService = optionService;
            _projectBoardService = projectBoardService;
            _projectStructureUpdateService = projectStructureUpdateService;
            _projectService = projectService;
            _projectHeaderRepository = projectHeaderRepository;
            _projectRepository = projectRepository;
        }

        public ICommand GoToSearchProductPageCommand
        {
            get => _goToSearchProductPageCommand;
            set => SetProperty(ref _goToSearchProductPageCommand, value);
        }

        public ICommand ToastCommand
        {
            get => _toastCommand;
            set => SetProperty(ref _toastCommand, value);
        }


        /// <summary>
        /// The search command uses the same CanExecute as the base commands and is created before
        /// the base sets up its own.
        /// </summary>
        protected override void SetupCommands()
        {
            GoToSearchProductPageCommand = new MvxAsyncCommand(GoToSearchProductPageAsync, CanExecute);
            base.SetupCommands();
        }

        protected override async Task AddToProjectAsync()
        {
            AnalyticsService.TrackAddProductToProjectCategoryEvent();
            AddValvovanProductToProjectParameter param = new AddValvovanProductToProjectParameter { Id = CurrentProduct.Id };
            // The flag is set before navigating and is not reset here.
            IsProjectSelectionOpened = true;
            // The list page returns the chosen project's guid and name, or null when the user
            // leaves without choosing, in which case nothing is added.
            AddToProjectResult result = await NavigationService.Navigate<CatalogProjectsListViewModel, AddValvovanProductToProjectParameter, AddToProjectResult>(param);
            if (result != null)
            {
                Guid projectGuid = result.ProjectGuid;
                IProject project = null;
                // The project is loaded only when a header exists for the guid, so a missing
                // header and a missing project both leave project null.
                if ((await _projectHeaderRepository.FindProjectHeaderByGuidAsync(projectGuid)) != null)
                {
                    project = await _projectRepository.FindProjectByGuidAsync(projectGuid);
                }
                if (project == null)
                {
                    // Breaks into an attached debugger only; without one the add ends silently
                    // with no save and no toast.
                    if (Debugger.IsAttached)
                        Debugger.Break();
                    return;
                }

                // When no project is open, the left side is null, never equals the guid, and the
                // else branch runs.
                if (_currentProjectService.CurrentProjectModel?.Guid == projectGuid)
                {
                    // Changes the open project model so its views see the added product, then
                    // saves that model's project rather than the one loaded above.
                    _currentProjectService.AddProductToOtherList(CurrentProduct.Id, ProductQuantity);
                    await _projectService.SaveProjectAsync(_currentProjectService.CurrentProjectModel.Project);
                }
                else
                {
                    // A model is built around the loaded project and its board, and its structure
                    // is checked before the product is added, so the addition lands in an updated
                    // structure.
                    ProjectModel projectModel = _projectModelFactory.CreateInstance(project, _projectBoardService.CreateBoard(project));
                    _projectStructureUpdateService.CheckAndUpdateStructure(projectModel);
                    projectModel.AddProductToOtherList(CurrentProduct.Id, ProductQuantity);
                    // Saves the project the model was built from, after the model has taken the
                    // added product.
                    await _projectService.SaveProjectAsync(project);
                }
                // The toast gets the product reference and the project name from the list page.
                ToastCommand?.Execute(new Tuple<string, string>(CurrentProduct.Reference, result.Name));
            }
        }


        /// <summary>
        /// Records the visit in the catalog list of last visited products.
        /// </summary>
        protected override void UpdateLastVisitedProducts(int currentProductId)
        {
            _optionService.UpdateLastVisitedProducts(currentProductId);
        }

        protected override async Task GoToProductPageAsync(int productId)
        {
            await base.GoToProductPageAsync(productId);
            // The base may already have navigated for this product; a catalog product page is
            // opened only when it has not.
            if (HasNavigated) return;

            await NavigationService.Navigate<ValvovanProductViewModel, ValvovanProductParameter>(new ValvovanProductParameter
            {
                Id = productId
            });
        }

        private async Task GoToSearchProductPageAsync()
        {
            await NavigationService.Navigate<ProductSearchViewModel, EmptyResult>();
        }

    }
}
