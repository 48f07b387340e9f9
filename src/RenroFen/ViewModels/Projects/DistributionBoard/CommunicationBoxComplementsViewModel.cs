/*
 * Lets the user choose quantities of complementary products for a communication box, or
 * accessories for a multimedia enclosure, and writes them into the current project's material
 * list. Prepare builds the Items list from the product repository. Each item's quantity is
 * prefilled from the distribution board node's existing materials. ViewAppearing creates the
 * validate command, so Items must already be set by Prepare before that command can run.
 * Validating applies every item to the project, saves the project and closes the screen.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Acr.UserDialogs;
using DataLayer.Portable.Catalog;
using DataLayer.Portable.Installation;
using MvvmCross.Commands;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using RenroFen.Parameters;
using RenroFen.Results;
using RenroFen.Services;
using RenroFen.ViewModels.Items;

namespace RenroFen.ViewModels.Projects.DistributionBoard
{
    public class CommunicationBoxComplementsViewModel : BaseNavigationViewModel
        <CommunicationBoxComplementsParameter, EmptyResult>
    {
        private readonly ICurrentProjectService _currentProjectService;
        private readonly IProjectService _projectService;
        private readonly IProductRepository _productRepository;
        private readonly IProjectStateService _projectStateService;
        private ObservableCollection<CommunicationBoxComplementItemViewModel> _items;
        private ICommand _validateCommand;

        public CommunicationBoxComplementsViewModel(IMvxLogProvider logProvider, IMvxNavigationService navigationService, IUserDialogs userDialogs, IAnalyticsService analyticsService, 
            ICurrentProjectService currentProjectService, IProjectService projectService, IProductRepository productRepository, IProjectStateService projectStateService) 
            : base(logProvider, navigationService, userDialogs, analyticsService)
        {
            _currentProjectService = currentProjectService;
            _projectService = projectService;
            _productRepository = productRepository;
            _projectStateService = projectStateService;
        }

        #region ViewModel Bindable properties
        public ObservableCollection<CommunicationBoxComplementItemViewModel> Items
        {
            get => _items;
            set => SetProperty(ref _items, value);
        }

        public ICommand ValidateCommand
        {
            get => _validateCommand;
            set => SetProperty(ref _validateCommand, value);
        }
        #endregion

        #region ViewModel LifeCycle
        public override void ViewAppearing()
        {
            if (IsClosed)
            {
                return;
            }

            base.ViewAppearing();

            // The command is rebuilt each time the view appears unless the view model is already
            // closed.
            ValidateCommand = new MvxAsyncCommand(OnValidateCommandAsync);

            AnalyticsService.TrackEvent("CommunicationBoxComplement");
        }
        #endregion

        public override void Prepare(CommunicationBoxComplementsParameter parameter)
        {
            #region Setup items datasource
            List<CommunicationBoxComplementItemViewModel> items = new List<CommunicationBoxComplementItemViewModel>();

            // When CommunicationBox is null, the multimedia enclosure's accessories are listed
            // instead; either list is sorted ascending by Order.
            foreach (IProduct complementProduct in (parameter.CommunicationBox != null ?
                    _productRepository.GetComplementsForProduct(parameter.CommunicationBox) :
                    _productRepository.GetAccessoriesForProduct(parameter.MultimediaEnclosure))
                .OrderBy(complement => complement.Order))
            {
                CommunicationBoxComplementItemViewModel communicationBoxComplementItemViewModel =
                    new CommunicationBoxComplementItemViewModel
                    {
                        Product = complementProduct
                    };
                // Only the first material whose IdProduct matches is used; without a match the
                // item keeps its default quantity.
                IMaterial existingMaterial = parameter.DistributionBoardNode.Materials.FirstOrDefault(material => material.IdProduct == complementProduct.Id);
                if (existingMaterial != null)
                {
                    // The cast drops any fraction, so a stored quantity of 2.7 shows as 2.
                    communicationBoxComplementItemViewModel.Quantity = (int)existingMaterial.Quantity;
                }
                items.Add(communicationBoxComplementItemViewModel);
            }

            Items = new ObservableCollection<CommunicationBoxComplementItemViewModel>(items);
            #endregion
        }

        private async Task OnValidateCommandAsync()
        {
            // Every item is written back, not only the ones the user changed, so the material list
            // ends up mirroring the whole screen.
            foreach (CommunicationBoxComplementItemViewModel itemViewModel in Items)
            {
                if (itemViewModel.Quantity > 0)
                {
                    // A positive quantity goes through the project service, which receives the
                    // product and the chosen count.
                    _projectService.AddProductToMaterialList(_currentProjectService.CurrentProjectModel, itemViewModel.Product, itemViewModel.Quantity);
                }
                else
                {
                    // A zero or negative quantity removes the material model that the current
                    // project service finds for this product.
                    _currentProjectService.CurrentProjectModel.RemoveMaterial(_currentProjectService.GetMaterialModelForProduct(itemViewModel.Product));
                }
            }
            // The save happens only after all items are applied, and it saves the project held by
            // the project state service; the screen closes only after the save completes.
            await _projectService.SaveProjectAsync(_projectStateService.Project);
            await NavigationService.Close(this);
        }
    }
}
