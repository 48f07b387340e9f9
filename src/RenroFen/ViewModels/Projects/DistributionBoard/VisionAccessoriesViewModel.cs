/*
 * Builds an editable list of the complement products for the current project's vision cabinet,
 * prefilled with any quantities already saved on the project, and writes the chosen quantities
 * back. Initialize asks the product repository for the cabinet product's complements and matches
 * each one, by product id, against the project's VisionCabinetProductAccessories. The validate
 * command turns every item with a set quantity into an Accessory and replaces the project's
 * accessory list with them. It then saves the project held by the project state service and closes
 * the screen.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using RenroFen.Services;
using DataLayer.Portable.Installation;
using RenroFen.Results;
using DataLayer.Storage.Installation;
using RenroFen.ViewModels.Items;
using System.Collections.ObjectModel;
using DataLayer.Portable.Catalog;
using MvvmCross.Logging;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using Acr.UserDialogs;

namespace RenroFen.ViewModels.Projects.DistributionBoard
{
    public class VisionAccessoriesViewModel :
        BaseNavigationViewModelResult<EmptyResult>
    {
        private readonly ICurrentProjectService _currentProjectService;
        private readonly IProjectService _projectService;
        private readonly IProjectBoardNodeService _projectBoardNodeService;
        private readonly IProjectStateService _projectStateService;
        private readonly IProductRepository _productRepository;
        private ObservableCollection<VisionAccessoryItemViewModel> _accessories;
        private ICommand _validateCommand;

        public VisionAccessoriesViewModel(IMvxLogProvider logProvider, IMvxNavigationService navigationService, IUserDialogs userDialogs, IAnalyticsService analyticsService,
                                          ICurrentProjectService currentProjectService,
                                          IProjectService projectService,
                                          IProjectBoardNodeService projectBoardNodeService,
                                          IProjectStateService projectStateService,
                                          IProductRepository productRepository)
            : base(logProvider, navigationService, userDialogs, analyticsService)
        {
            _currentProjectService = currentProjectService;
            _projectService = projectService;
            _projectStateService = projectStateService;
            _projectBoardNodeService = projectBoardNodeService;
            _productRepository = productRepository;
        }

        #region - Properties -
        public ObservableCollection<VisionAccessoryItemViewModel> Accessories
        {
            get => _accessories;
            set => SetProperty(ref _accessories, value);
        }
        public ICommand ValidateCommand
        {
            get => _validateCommand;
            set => SetProperty(ref _validateCommand, value);
        }
        #endregion

        public async override Task Initialize()
        {
            // With no current project or no vision cabinet product, this returns before building
            // the list and before base.Initialize runs, so Accessories stays null.
            if (_currentProjectService.CurrentProjectModel?.VisionCabinetProduct == null)
            {
                return;
            }
            var accesories = new List<VisionAccessoryItemViewModel>();
            // One item is built per complement, in the order the repository returns them, whether
            // or not the project already holds that accessory.
            var complements = _productRepository.GetComplementsForProduct(_currentProjectService.CurrentProjectModel.VisionCabinetProduct.Product);
            foreach (var complement in complements)
            {
                var item = new VisionAccessoryItemViewModel
                {
                    IdProduct = complement.Id,
                    Reference = complement.Reference,
                    Label = complement.SearchLabel
                };
                // A null accessory list on the project yields null here, so the item keeps its
                // default quantity; if several saved accessories share an id, the first one wins.
                var accessory = _currentProjectService.CurrentProjectModel.VisionCabinetProductAccessories?.FirstOrDefault(accessory => accessory.IdProduct == complement.Id);
                if (accessory != null)
                {
                    item.Quantity = (int)accessory.Quantity;
                }
                accesories.Add(item);
            }
            // The collection is assigned once, so the view receives a single property change
            // instead of one per added item.
            Accessories = new ObservableCollection<VisionAccessoryItemViewModel>(accesories);
            await base.Initialize();
        }

        protected override void SetupCommands()
        {
            // Enabling is left to the base CanExecute.
            ValidateCommand = new MvxAsyncCommand(OnValidateCommandAsync, CanExecute);
            base.SetupCommands();
        }

        private async Task OnValidateCommandAsync()
        {
            // Only items flagged IsQuantitySet survive, so complements the user never touched are
            // dropped; each one records the cabinet's IdProduct as its parent. The query is lazy
            // and is enumerated once, by the List constructor below.
            var accessories = Accessories
                .Where(accessory => accessory.IsQuantitySet)
                .Select(accessory => new Accessory
                {
                    IdProduct = accessory.IdProduct,
                    Quantity = accessory.Quantity,
                    IdParentProduct = _currentProjectService.CurrentProjectModel.VisionCabinetProduct.IdProduct
                });

            // The whole list is replaced rather than merged, so any previously saved accessory
            // that is no longer set is removed.
            _currentProjectService.CurrentProjectModel.VisionCabinetProductAccessories = new List<IAccessory>(accessories);
            // The project saved here is the one from the project state service, so the list
            // written on the current project model above has to belong to that same project object
            // to be persisted.
            await _projectService.SaveProjectAsync(_projectStateService.Project);
            // The screen closes only after the save has completed.
            await NavigationService.Close(this);
        }
    }
}
