/*
 * Lists the communication boxes available for the current distribution board's enclosure and
 * applies the user's choice to the current project. Each time the view appears, Items is rebuilt:
 * first an empty entry meaning "no box", then the repository's ordered boxes for the enclosure's
 * family range, with the box already in the project marked. Both commands go through
 * SetNewCommunicationBoxAsync. It may ask the user to confirm, then removes the previous box and
 * adds the new one with its pre-equipped products and matching door and lock accessories. It then
 * regenerates trunking coordinates and saves the project. Selecting then closes the view, while
 * the details command opens the product's info page.
 */
using DataLayer.Portable.Catalog;
using MvvmCross.Commands;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using RenroFen.Parameters;
using RenroFen.Results;
using RenroFen.Services;
using RenroFen.ViewModels.Items;
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Acr.UserDialogs;
using static Message.Portable.Resources.AppResources;

namespace RenroFen.ViewModels.Projects.DistributionBoard
{
    public class CommunicationBoxViewModel : BaseNavigationViewModelResult<EmptyResult>
    {
        #region Fields

        private readonly IProductRepository _productRepository;
        private readonly ICurrentProjectService _currentProjectService;
        private readonly IProjectService _projectService;
        private readonly IProjectStateService _projectStateService;
        private readonly IProjectBoardNodeService _projectBoardNodeService;
        private readonly IEnclosureService _enclosureService;

        /// <summary>
        /// One readonly instance is cleared and refilled rather than replaced, so views bound to
        /// Items keep observing the same collection.
        /// </summary>
        private readonly MvxObservableCollection<CommunicationBoxItemViewModel> _items;

        private ICommand _itemSelectedCommand;
        private ICommand _showDetailsCommand;

        #endregion

        #region Constructors

        public CommunicationBoxViewModel(IProductRepository productRepository, ICurrentProjectService currentProjectService,
            IProjectService projectService, IProjectBoardNodeService projectBoardNodeService,
            IProjectStateService projectStateService, IEnclosureService enclosureService,
            IMvxLogProvider logProvider, IMvxNavigationService mvxNavigationService, IUserDialogs userDialogs,
            IAnalyticsService analyticsService)
            : base(logProvider, mvxNavigationService, userDialogs, analyticsService)
        {
            _productRepository = productRepository;
            _currentProjectService = currentProjectService;
            _projectService = projectService;
            _projectBoardNodeService = projectBoardNodeService;
            _projectStateService = projectStateService;
            _enclosureService = enclosureService;

            _items = new MvxObservableCollection<CommunicationBoxItemViewModel>();
        }

        #endregion

        #region Properties

        public ICommand ItemSelectedCommand
        {
            get => _itemSelectedCommand;
            set => SetProperty(ref _itemSelectedCommand, value);
        }

        public ICommand ShowDetailsCommand
        {
            get => _showDetailsCommand;
            set => SetProperty(ref _showDetailsCommand, value);
        }

        public MvxObservableCollection<CommunicationBoxItemViewModel> Items => _items;

        #endregion

        #region Methods

        public override void ViewAppearing()
        {
            // Returns before rebuilding the list when the view model is already closed.
            if (IsClosed)
                return;

            base.ViewAppearing();

            // Without an enclosure computing service the method stops here and Items keeps
            // whatever it held before, which is empty on first appearance.
            if (!_enclosureService.HasEnclosureComputingService(_projectStateService.DistributionBoardNode))
                return;

            var enclosure = _enclosureService.GetFirstEnclosureOf(_projectStateService.DistributionBoardNode);

            var orderedCommunicationBoxes = _productRepository
                .GetListOfCommunicationBoxesOrdered(enclosure.EnclosureFamilyRange);

            var communicationBoxMaterial = _projectBoardNodeService.GetCommunicationBoxMaterial(_projectStateService.DistributionBoardNode);
            // 0 stands for "no box chosen" and matches only the leading null entry; for example a
            // material with IdProduct 42 marks the box whose Id is 42 and leaves the null entry
            // unmarked.
            var selectedProductId = communicationBoxMaterial == null ?
                0 : communicationBoxMaterial.IdProduct;

            // Clearing first keeps repeated appearances from duplicating entries.
            _items.Clear();
            // The null entry lets the user choose to have no communication box at all.
            _items.Add(new CommunicationBoxItemViewModel(null, selectedProductId == 0));

            foreach (var communicationBox in orderedCommunicationBoxes)
                _items.Add(new CommunicationBoxItemViewModel(communicationBox,
                    selectedProductId == communicationBox.Id));
        }

        protected override void SetupCommands()
        {
            // Both commands take the tapped item and share the base class CanExecute guard.
            ItemSelectedCommand = new MvxAsyncCommand<CommunicationBoxItemViewModel>(
                SelectCommunicationBoxAsync, CanExecute);

            ShowDetailsCommand = new MvxAsyncCommand<CommunicationBoxItemViewModel>(
                NavigateToCommunicationBoxDetailsAsync, CanExecute);

            base.SetupCommands();
        }

        private async Task SelectCommunicationBoxAsync(CommunicationBoxItemViewModel item)
        {
            // Closes only when the change was applied or nothing needed changing; if the user
            // declines the confirmation the view stays open.
            var success = await SetNewCommunicationBoxAsync(item);
            if (success)
                await NavigationService.Close(this);
        }

        private async Task NavigateToCommunicationBoxDetailsAsync(CommunicationBoxItemViewModel item)
        {
            // The empty "no box" entry has no product to show details for.
            if (item.CommunicationBox == null)
                return;

            // The details command applies the selection first and navigates only when that
            // succeeded, passing the chosen product's Id.
            var success = await SetNewCommunicationBoxAsync(item);
            if (success)
                await NavigationService.Navigate<CommunicationBoxInfoDetailsViewModel,
                    CommunicationBoxDetailsParameter, EmptyResult>(new CommunicationBoxDetailsParameter
                    { IdProduct = item.CommunicationBox.Id });
        }

        /// <summary>
        /// Returns true when the selection already matches the project or the change has been
        /// saved, and false only when the user declines the confirmation dialog.
        /// </summary>
        private async Task<bool> SetNewCommunicationBoxAsync(CommunicationBoxItemViewModel item)
        {
            var currentProject = _currentProjectService.CurrentProjectModel;
            var currentCommunicationBox = currentProject.CommunicationBox?.Material;
            // No box in the project and the empty entry chosen: nothing changes and nothing is
            // saved.
            if (currentCommunicationBox == null && item.CommunicationBox == null) // nothing to do
                return true;

            // Same product Id as the current box: nothing changes and nothing is saved.
            if (currentCommunicationBox != null && item.CommunicationBox != null
                && currentCommunicationBox.IdProduct == item.CommunicationBox.Id) // nothing to do
                return true;

            var canContinue = true;

            // warn user about removing all board products
            if (currentProject.CommunicationBox?.Material != null)
            {
                // True when any rail group that is not pre-equipped holds a product with a
                // reference, meaning the user placed products that would be lost.
                var hasProductsToAdd = currentProject.CommunicationBox.Rails.Any(rail =>
                    rail.RailProductsGroups.Any(railProductGroup => !railProductGroup.IsPreequipped
                        && railProductGroup.RailProducts.Any(railProduct => railProduct.Reference != null)));

                if (!hasProductsToAdd && currentProject.CommunicationBox.Material != null)
                {
                    // When the rails show nothing, fall back to checking whether any project
                    // material is a complement of the current box's product.
                    var productsAdded = _productRepository.GetComplementsForProduct(
                        currentProject.CommunicationBox.Material.Product);

                    hasProductsToAdd = currentProject.Materials.Any(material =>
                        productsAdded.Select(product => product.Id).Contains(material.IdProduct));
                }

                // The confirmation is shown only when products would be lost; otherwise the change
                // proceeds without asking.
                if (hasProductsToAdd)
                {
                    var confirmConfig = new ConfirmConfig
                    {
                        CancelText = GlobalNo,
                        Message = CommunicationBoxMessageRemoveAllProducts,
                        OkText = GlobalYes,
                        Title = string.Empty
                    };

                    canContinue = await UserDialogs.ConfirmAsync(confirmConfig);
                }
            }

            // A declined confirmation leaves the project untouched.
            if (!canContinue)
                return false;

            // remove previous communication box
            _currentProjectService.RemoveCommunicationBox();

            // When the empty entry was chosen only the removal above happens before regenerating
            // and saving.
            if (item.CommunicationBox != null) // add new communication box
            {
                _projectService.AddProductToMaterialList(currentProject, item.CommunicationBox, quantity: -1);

                // CommunicationBox is dereferenced without a null check here, so it must be set by
                // the preceding add to the material list.
                await _currentProjectService.CurrentProjectModel.CommunicationBox.AddPreEquippedProductsAsync();

                // refactoring door accessories, when change is relevant for doors
                var enclosureMaterial = currentProject.Materials.FirstOrDefault(material =>
                    material.Product.IsEnclosure && !material.Product.IsCommunicationBox);

                // Door accessories are copied only when the project has an enclosure material
                // other than a communication box.
                if (enclosureMaterial != null)
                {
                    // Locates the communication box material just added; it is used below without
                    // a null check.
                    var communicationBox = currentProject.Materials.FirstOrDefault(material => material.Product.IsCommunicationBox);

                    var accessories = _productRepository.GetAccessoriesForProduct(item.CommunicationBox);

                    // A full door takes precedence: if the enclosure has both a full and a
                    // transparent door accessory, only the full door counterpart is added to the
                    // box.
                    if (enclosureMaterial.Accessories.Any(accessory => accessory.Product.IsDoorFull))
                    {
                        var accessory = accessories.FirstOrDefault(product => product.IsDoorFull);
                        if (accessory != null)
                            communicationBox.AddAccessory(accessory);
                    }
                    else if (enclosureMaterial.Accessories.Any(accessory => accessory.Product.IsDoorTransparent))
                    {
                        var accessory = accessories.FirstOrDefault(product => product.IsDoorTransparent);
                        if (accessory != null)
                            communicationBox.AddAccessory(accessory);
                    }
                    
                    // The lock is checked independently of the door, so a box can receive both a
                    // door accessory and a lock.
                    if (enclosureMaterial.Accessories.Any(accessory => accessory.Product.IsLock))
                    {
                        var accessory = accessories.FirstOrDefault(product => product.IsLock);
                        if (accessory != null)
                            communicationBox.AddAccessory(accessory);
                    }
                }
            }

            // Runs after removal alone as well as after adding, so the board's trunking reflects
            // the new state before the project is saved.
            _projectService.GenerateHouseholdTrunkingCoordinates(_projectStateService.DistributionBoardNode);
            await _projectService.SaveProjectAsync(_projectStateService.Project);
            return true;
        }

        #endregion
    }
}
