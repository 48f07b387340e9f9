using MvvmCross.Commands;
using RenroFen.Parameters;
using RenroFen.Results;
using RenroFen.ViewModels.Items;
using System;
using System.Collections.Generic;
using MvvmCross.Navigation;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Acr.UserDialogs;
using DataLayer.Portable.Catalog;
using MvvmCross.Logging;
using MvvmCross.ViewModels;
using RenroFen.Extensions;
using RenroFen.Services;
using DataLayer.Storage.Catalog;
using RenroFen.Models;

namespace RenroFen.ViewModels.Projects.DistributionBoard
{
    /// <summary>
    /// Class Household Trunking ViewModel.
    /// </summary>
    public class HouseholdTrunkingViewModel : BaseNavigationViewModelResult<EmptyResult>
	{
        #region Private fields

        /// <summary>
        /// Current Project service
        /// </summary>
        private readonly ICurrentProjectService _currentProjectService;

        /// <summary>
        /// The project state service
        /// </summary>
        private readonly IProjectStateService _projectStateService;

        /// <summary>
        /// The project service
        /// </summary>
        private readonly IProjectService _projectService;

        /// <summary>
        /// The product repository
        /// </summary>
        private readonly IProductRepository _productRepository;

        /// <summary>
        /// The HouseholdTrunkingItemViewModel collection
        /// </summary>
        private MvxObservableCollection<HouseholdTrunkingItemViewModel> _items;

        /// <summary>
        /// The item selected command.
        /// </summary>
        private ICommand _itemSelectedCommand;

        /// <summary>
        /// The command to show the details of the selected item.
        /// </summary>
        private ICommand _showDetailsCommand;

        #endregion Private fields

        #region Constructors

        /// <summary>
        /// Initialize an instance of <see cref="HouseholdTrunkingViewModel"/>
        /// </summary>
        /// <param name="logProvider">The log provider.</param>
        /// <param name="navigationService">The navigation service.</param>
        /// <param name="userDialogs">The user dialogs.</param>
        /// <param name="currentProjectService">The current project service.</param>
        /// <param name="projectService">The project service.</param>
        /// <param name="projectStateService">The project state service.</param>
        /// <param name="productRepository">The product repository.</param>
        public HouseholdTrunkingViewModel(
            IMvxLogProvider logProvider,
            IMvxNavigationService navigationService,
            IUserDialogs userDialogs,
            ICurrentProjectService currentProjectService,
            IProjectService projectService,
            IProjectStateService projectStateService,
            IProductRepository productRepository,
            IAnalyticsService analyticsService)
            : base(logProvider, navigationService, userDialogs, analyticsService)
        {
            _items = new MvxObservableCollection<HouseholdTrunkingItemViewModel>();
            _currentProjectService = currentProjectService;
            _projectStateService = projectStateService;
            _projectService = projectService;
            _productRepository = productRepository;
        }

        #endregion Constructors

        #region Internal Properties
        /// <summary>
        /// Gets the items.
        /// </summary>
        /// <value>The items.</value>
        public MvxObservableCollection<HouseholdTrunkingItemViewModel> Items
        {
            get { return _items; }
        }

        /// <summary>
        /// Gets or sets the item selected command.
        /// </summary>
        /// <value>The item selected command.</value>
        public ICommand ItemSelectedCommand
        {
            get => _itemSelectedCommand;

            set => SetProperty(ref _itemSelectedCommand, value);
        }

        /// <summary>
        /// Gets or sets the show details command.
        /// </summary>
        /// <value>The show details command.</value>
        public ICommand ShowDetailsCommand
        {
            get => _showDetailsCommand;

            set => SetProperty(ref _showDetailsCommand, value);
        }

        /// <summary>
        /// Called when the view is appearing.
        /// </summary>
        public override void ViewAppearing()
        {
            // Nothing is loaded once the view model is closed, because selecting an item closes it
            // while the view may still raise an appearing event.
            if (IsClosed)
                return;

            LoadItemsList();

            base.ViewAppearing();
        }
        #endregion

        #region Overrides of BaseViewModel

        /// <summary>
        /// Setups the commands.
        /// </summary>
        protected override void SetupCommands()
        {
            // Both commands apply the selection, so each command changes the project, and not only
            // the close or details path.
            ItemSelectedCommand = new MvxAsyncCommand<HouseholdTrunkingItemViewModel>(OnSelectHouseholdTrunkingAsync, CanExecute);
            ShowDetailsCommand = new MvxAsyncCommand<HouseholdTrunkingItemViewModel>(OnShowHouseholdTrunkingDetailsAsync, CanExecute);
            base.SetupCommands();
        }

        #endregion Overrides of BaseViewModel

        #region Private methods

        /// <summary>
        /// Loads the items list.
        /// </summary>
        private void LoadItemsList()
        {
            IList<MaterialModel> materials = _currentProjectService.CurrentProjectModel.Materials;

            // The parent is the first enclosure that is not a communication box; the width comes
            // from the first communication-box enclosure. Either can be null and both are passed
            // to the repository as they are.
            IProduct parent = materials.FirstOrDefault(material => material.Product.IsEnclosure && !material.Product.IsCommunicationBox)?.Product;
            int? width = materials.FirstOrDefault(material => material.Product.IsEnclosure && material.Product.IsCommunicationBox)?.Product?.Width;

            IProduct selectedProduct = materials.FirstOrDefault(material => material.Product.IsTrunking)?.Product;

            // The none option is always first in the list and is selected only when the project
            // holds no trunking.
            List<HouseholdTrunkingItemViewModel> householdTrunkingList = new List<HouseholdTrunkingItemViewModel>
            {
                new HouseholdTrunkingItemViewModel(null, selectedProduct == null) // none option
            };

            // The trunking already in the project is added before the catalogue results, so it
            // keeps its selected state and catalogue products of the same shape are not shown next
            // to it.
            if (selectedProduct != null)  // current item
            {
                householdTrunkingList.Add(new HouseholdTrunkingItemViewModel(selectedProduct, true));
            }


            // Each candidate is skipped when an item with the same mounting type, computed module
            // count and column count is already listed, so the current trunking wins over
            // catalogue duplicates of the same shape and only one entry per shape is shown.
            foreach (var householdTrunking in _productRepository.GetListOfHouseholdTrunkings(parent, width))
            {
                if (!householdTrunkingList.Any(item =>
                 item.HouseholdTrunking != null &&
                 item.HouseholdTrunking.TrunkingMountingType == householdTrunking.TrunkingMountingType &&
                 item.ComputedModulesCount == Product.ComputeTrunkingNumberModule(householdTrunking) &&
                 item.HouseholdTrunking.NumberColumn == householdTrunking.NumberColumn
                ))
                {
                    householdTrunkingList.Add(new HouseholdTrunkingItemViewModel(householdTrunking, false));
                }
            }


            // The none option has a null trunking, so its mounting type and column count are null,
            // and null sorts first among these keys.
            var sortedList = householdTrunkingList.OrderBy(vm => vm.HouseholdTrunking?.TrunkingMountingType).ThenBy(vm => vm.ComputedModulesCount).ThenBy(vm => vm.HouseholdTrunking?.NumberColumn);

            // The list is rebuilt on every appearance, because returning from the details screen
            // can leave a different trunking in the material list.
            Items.Clear();
            _items.AddRange(sortedList);
        }

        /// <summary>
        /// Selects the household trunking.
        /// </summary>
        /// <param name="item">The item.</param>
        private async Task OnSelectHouseholdTrunkingAsync(HouseholdTrunkingItemViewModel item)
        {
            // The material list is changed first and the project is saved afterwards, so the saved
            // project holds the new choice before the screen closes.
            SetNewHouseholdTrunking(item);

            // save project automaticaly after change 
            await _projectService.SaveProjectAsync(_projectStateService.Project);

            // close household trunking
            await NavigationService.Close(this);
        }

        /// <summary>
        /// Shows the details of a householdTrunking
        /// </summary>
        /// <param name="item">The item.</param>
        private async Task OnShowHouseholdTrunkingDetailsAsync(HouseholdTrunkingItemViewModel item)
        {
            // The selection is applied even for the none option. That option has no product to
            // show, so the method returns before saving and before navigation.
            SetNewHouseholdTrunking(item);

            if (item.HouseholdTrunking == null)
            {
                return;
            }

            // save project automaticaly after change 
            await _projectService.SaveProjectAsync(_projectStateService.Project);

            // The label is taken from the item view model and not from the product, so the details
            // screen shows the same text as this list.
            HouseholdTrunkingDetailsParameter parameter = new HouseholdTrunkingDetailsParameter
            {
                Id = item.HouseholdTrunking.Id,
                TrunkingLabel = item.Label ,
                TrunkingMountingType = item.HouseholdTrunking.TrunkingMountingType
            };

            // display the item details, in the right panel
            await NavigationService.Navigate<ComplementsHouseholdTrunkingDetailsViewModel, HouseholdTrunkingDetailsParameter>(parameter);
        }

        /// <summary>
        /// Sets the new household trunking.
        /// </summary>
        /// <param name="selectedHouseholdTrunking">The selected household trunking.</param>
        private void SetNewHouseholdTrunking(HouseholdTrunkingItemViewModel selectedHouseholdTrunking)
        {
            ProjectModel project = _currentProjectService.CurrentProjectModel;

            int[] previousAccessoryIds = null;

            // removing previous household trunking
            var currentHouseholdTrunking = project.Materials.FirstOrDefault(material => material.Product.IsTrunking)?.Product;

            // no action if the same Household trunking is selected
            if (currentHouseholdTrunking != null && !selectedHouseholdTrunking.IsNoneOption && currentHouseholdTrunking.Id == selectedHouseholdTrunking.HouseholdTrunking.Id)
                return;

            // get the previous selected item
            HouseholdTrunkingItemViewModel previousSelectedItem = Items.FirstOrDefault(item => item.IsSelected);

            // unselect it
            previousSelectedItem.IsSelected = false;

            if (currentHouseholdTrunking != null)
            {
                // The accessory ids are read from the material of the previous selected item
                // before it is removed, so they can be carried over to the new trunking.
                previousAccessoryIds = _currentProjectService.CurrentProjectModel.Materials.FirstOrDefault(mm => mm.Product.Id == previousSelectedItem.HouseholdTrunking.Id).Accessories.Select(a => a.IdProduct).ToArray();
                _projectService.RemoveProductFromMaterialList(project, currentHouseholdTrunking);
            }

            // adding new Household trunking
            selectedHouseholdTrunking.IsSelected = true;
            // Choosing none removes the trunking and adds nothing, which leaves the material list
            // without a trunking.
            if (!selectedHouseholdTrunking.IsNoneOption)
            {
                var newProduct = selectedHouseholdTrunking.HouseholdTrunking;
                MaterialModel material = _projectService.AddProductToMaterialList(project, newProduct);

                // Only accessories that are valid for the new product and were attached to the old
                // one are copied. When the previous state was none, nothing is carried over.
                if (previousAccessoryIds != null)
                {
                    _productRepository.GetAccessoriesForProduct(newProduct).Where(p => previousAccessoryIds.Contains(p.Id)).ForEach(product => material.AddAccessory(product));
                }
            }

            // generate trunking coordinates
            _projectService.GenerateHouseholdTrunkingCoordinates(_projectStateService.DistributionBoardNode);
        }
        #endregion
    }
}
