/*
 * Loads the appliances that can be added, groups them for display and, when one is picked, closes
 * the screen with an AddProduct result naming the resolved product. Initialize fills Appliances
 * through GetAppliancesAsync and then sets the MCB/RCBO preference, either from the static
 * per-process value or from the current consumer unit's default. Popup commands let the user
 * switch an appliance between its standard and multi-outgoing product. That choice is kept in a
 * static dictionary keyed by project Guid and appliance id, so GenerateApplianceList can restore
 * it the next time the list is built. OnSelectApplianceAsync turns the selected item and both
 * preferences into a product id and, for multi-outgoing products, a pre-sized outgoing list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using System.Threading.Tasks;
using System.Collections.ObjectModel;
using Acr.UserDialogs;
using MvvmCross.Commands;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using DataLayer.Portable.Catalog;
using DataLayer.Portable.Infrastructure.DistributionBoard;
using RenroFen.Models;
using RenroFen.Parameters;
using RenroFen.Services;
using RenroFen.ViewModels.Items;
using Message.Portable.Resources;

namespace RenroFen.ViewModels.Projects.DistributionBoard
{
    /// <summary>
    /// Screen view model whose navigation result is an AddProduct, delivered through
    /// NavigationService.Close in OnSelectApplianceAsync.
    /// </summary>
    public class ApplianceProductViewModel : BaseNavigationViewModelResult<AddProduct>
    {
        private readonly IApplianceRepository _applianceRepository;
        private readonly IApplianceGroupRepository _applianceGroupRepository;
        private readonly IApplianceComputingService _applianceComputingService;
        private readonly IMarketFeatureService _marketFeatureService;
        private readonly ICurrentProjectService _currentProjectService;
        private readonly IProjectStateService _projectStateService;
        private readonly ICompositionElectricalNodeRepository _compositionElectricalNodeRepository;
        private bool _isProductTypePopupVisible;
        private ICommand _openProductTypeCommand;
        private ICommand _selectedStandardProductCommand;
        private ICommand _selectedMultiOutgoingProductCommand;
        private ICommand _commandSelectAppliance;
        private ObservableCollection<GenericProductsGroupModel> _appliances;
        private ApplianceProductItemViewModel _selectedApplianceProductItem;
        private GenericLabelItemViewModel _applianceGroupHeader;
        private bool _isProductTypePreferencePopupVisible;
        private ICommand _openProductTypePreferenceCommand;
        private ICommand _selectedMCBProductCommand;
        private ICommand _selectedRCBOProductCommand;
        private bool _isMCBProductTypePreferenceSelected;

        /// <summary>
        /// Static, so it is shared by every instance for the life of the process. The outer key is
        /// the project Guid, the inner key is the appliance id, and the value is true when the
        /// multi-outgoing product was chosen. The code here only adds or overwrites entries.
        /// </summary>
        private static Dictionary<Guid, Dictionary<int, bool>> _productTypeUserChoices = new Dictionary<Guid, Dictionary<int, bool>>();

        public ApplianceProductViewModel(IMvxLogProvider logProvider,
                                         IApplianceRepository applianceRepository,
                                         IUserDialogs userDialogs,
                                         IMarketFeatureService marketFeatureService,
                                         IMvxNavigationService navigationService,
                                         IAnalyticsService analyticsService,
                                         ICurrentProjectService currentProjectService,
                                         IProjectStateService projectStateService,
                                         ICompositionElectricalNodeRepository compositionElectricalNodeRepository,
                                         IApplianceGroupRepository applianceGroupRepository)
                                         : base(logProvider, navigationService, userDialogs, analyticsService)
        {
            _applianceRepository = applianceRepository;
            _marketFeatureService = marketFeatureService;
            _currentProjectService = currentProjectService;
            _projectStateService = projectStateService;
            _compositionElectricalNodeRepository = compositionElectricalNodeRepository;
            // Product resolution for appliances depends on the market, so the computing service
            // comes from the market feature service rather than from injection.
            _applianceComputingService = marketFeatureService.GetApplianceComputingService();
            _applianceGroupRepository = applianceGroupRepository;
        }

        /// <summary>
        /// Static and nullable: null means no MCB/RCBO choice has been made in this process yet.
        /// Unlike _productTypeUserChoices it is a single value and is not keyed by project.
        /// </summary>
        public static bool? IsMCBProductTypePreferenceSelectedForProject { get; set; }

        public bool IsMCBProductTypePreferenceSelected
        {
            get => _isMCBProductTypePreferenceSelected;
            set => SetProperty(ref _isMCBProductTypePreferenceSelected, value);
        }

        /// <summary>
        /// The MCB/RCBO preference is offered only in the United Kingdom market.
        /// </summary>
        public bool CanSelectProductTypePreference => _marketFeatureService.IsUnitedKingdomMarket;

        public ObservableCollection<GenericProductsGroupModel> Appliances
        {
            get => _appliances;
            set => SetProperty(ref _appliances, value);
        }

        public ApplianceProductItemViewModel SelectedApplianceProductItem
        {
            get => _selectedApplianceProductItem;
            set => SetProperty(ref _selectedApplianceProductItem, value);
        }

        public bool IsProductTypePopupVisible
        {
            get => _isProductTypePopupVisible;
            set => SetProperty(ref _isProductTypePopupVisible, value);
        }

        public bool IsProductTypePreferencePopupVisible
        {
            get => _isProductTypePreferencePopupVisible;
            set => SetProperty(ref _isProductTypePreferencePopupVisible, value);
        }

        public ICommand SelectApplianceCommand
        {
            get => _commandSelectAppliance;
            set => SetProperty(ref _commandSelectAppliance, value);
        }

        public ICommand OpenProductTypeCommand
        {
            get => _openProductTypeCommand;
            set => SetProperty(ref _openProductTypeCommand, value);
        }

        public ICommand OpenProductTypePreferenceCommand
        {
            get => _openProductTypePreferenceCommand;
            set => SetProperty(ref _openProductTypePreferenceCommand, value);
        }

        public ICommand SelectedStandardProductCommand
        {
            get => _selectedStandardProductCommand;
            set => SetProperty(ref _selectedStandardProductCommand, value);
        }

        public ICommand SelectedMultiOutgoingProductCommand
        {
            get => _selectedMultiOutgoingProductCommand;
            set => SetProperty(ref _selectedMultiOutgoingProductCommand, value);
        }

        public ICommand SelectedMCBProductCommand
        {
            get => _selectedMCBProductCommand;
            set => SetProperty(ref _selectedMCBProductCommand, value);
        }

        public ICommand SelectedRCBOProductCommand
        {
            get => _selectedRCBOProductCommand;
            set => SetProperty(ref _selectedRCBOProductCommand, value);
        }

        /// <summary>
        /// Initialize View.
        /// </summary>
        public override async Task Initialize()
        {
            // The list is loaded before the preference is set. The preference affects only which
            // product is resolved at selection time, not the items that are built.
            await base.Initialize();
            await GetAppliancesAsync();

            // With no stored choice and a consumer unit present, MCB is preferred unless the
            // unit's default behaviour is Overcurrent; for example, an Overcurrent default gives
            // RCBO (false). In every other case the stored value is used, and with nothing stored
            // and no consumer unit, GetValueOrDefault yields false.
            if (!IsMCBProductTypePreferenceSelectedForProject.HasValue && _currentProjectService.CurrentProjectModel.ConsumerUnitProduct != null)
            {
                IsMCBProductTypePreferenceSelected = _currentProjectService.CurrentProjectModel.ConsumerUnitProduct.ConsumerUnitType.DefaultProductElectricalBehaviorType !=
                                                     ProductElectricalBehaviorType.Overcurrent;
            }
            else
            {
                IsMCBProductTypePreferenceSelected = IsMCBProductTypePreferenceSelectedForProject.GetValueOrDefault();
            }            
        }

        /// <summary>
        /// This method will be invoked as soon as the screen is appeared
        /// </summary>
        public override void ViewAppeared()
        {
            // Once the screen has closed, base handling and the analytics event are skipped.
            if (IsClosed)
                return;
            base.ViewAppeared();

            AnalyticsService.TrackEvent("Appliance", null);
        }

        /// <summary>
        /// Setup all commands for use
        /// </summary>
        protected override void SetupCommands()
        {
            SelectApplianceCommand = new MvxAsyncCommand<ApplianceProductItemViewModel>(OnSelectApplianceAsync);
            OpenProductTypeCommand = new MvxCommand<ApplianceProductItemViewModel>(OnOpenProductTypeCommand);
            SelectedStandardProductCommand = new MvxCommand(OnSelectedStandardProductCommand);
            SelectedMultiOutgoingProductCommand = new MvxCommand(OnSelectedMultiOutgoingProductCommand);
            // The three preference commands share one CanExecute predicate, while the product-type
            // and selection commands are always executable.
            OpenProductTypePreferenceCommand = new MvxCommand(OnOpenProductTypePreferenceCommand, CanExecute);
            SelectedMCBProductCommand = new MvxCommand(OnSelectedMCBProductCommand, CanExecute);
            SelectedRCBOProductCommand = new MvxCommand(OnSelectedRCBOProductCommand, CanExecute);

            // Commands are assigned before the base setup runs.
            base.SetupCommands();
        }

        private async Task GetAppliancesAsync()
        {
            var applianceProductGroups = new ObservableCollection<GenericProductsGroupModel>();
            List<ApplianceProductItemViewModel> appliancesByGroup = new List<ApplianceProductItemViewModel>();

            var applianceGroups = await _applianceGroupRepository.GetAllAsync();

            // When groups exist, only appliances reachable through a group are listed. Otherwise
            // every appliance from the appliance repository goes into one untitled-group section.
            if (applianceGroups.Any())
            {
                // Groups are shown in ascending Order, so the section sequence follows that field
                // and not repository order.
                applianceGroups = applianceGroups.OrderBy(ag => ag.Order);
                foreach (var applianceGroup in applianceGroups)
                {
                    // Appliances for each group are fetched synchronously, while the group list
                    // itself is awaited.
                    var appliances = _applianceGroupRepository.GetAppliances(applianceGroup.Id);
                    appliancesByGroup = GenerateApplianceList(appliances);

                    // Each group adds two sections: one holding only its label item and one
                    // holding its appliances. Three groups therefore give six sections. The field
                    // is overwritten on each pass, so afterwards it holds the last group's header.
                    _applianceGroupHeader = new GenericLabelItemViewModel { Text = applianceGroup.Label };
                    applianceProductGroups.Add(new GenericProductsGroupModel("applianceGroupHeader",
                                                                         new ObservableCollection<MvvmCross.ViewModels.MvxNotifyPropertyChanged>
                                                                         {
                                                                             _applianceGroupHeader,
                                                                         }));

                    applianceProductGroups.Add(new GenericProductsGroupModel(AppResources.ApplianceScreenTitle,
                                                                         new ObservableCollection<MvvmCross.ViewModels.MvxNotifyPropertyChanged>(appliancesByGroup)));

                }

                // The collection is built fully and assigned once, so the view gets a single
                // change notification instead of one per added section.
                Appliances = applianceProductGroups;
            }
            else
            {
                var appliances = await _applianceRepository.GetAllAsync();

                appliancesByGroup = GenerateApplianceList(appliances);

                applianceProductGroups.Add(new GenericProductsGroupModel(AppResources.ApplianceScreenTitle,
                                                                         new ObservableCollection<MvvmCross.ViewModels.MvxNotifyPropertyChanged>(appliancesByGroup)));
                Appliances = applianceProductGroups;
            }
        }

        private void OnOpenProductTypePreferenceCommand()
        {
            IsProductTypePreferencePopupVisible = true;
        }

        private void OnSelectedRCBOProductCommand()
        {
            // The static value carries the choice to later instances of this screen. The instance
            // property updates the current binding and is read by OnSelectApplianceAsync.
            ApplianceProductViewModel.IsMCBProductTypePreferenceSelectedForProject = false;
            IsMCBProductTypePreferenceSelected = false;
            IsProductTypePreferencePopupVisible = false;
        }

        private void OnSelectedMCBProductCommand()
        {
            ApplianceProductViewModel.IsMCBProductTypePreferenceSelectedForProject = true;
            IsMCBProductTypePreferenceSelected = true;
            IsProductTypePreferencePopupVisible = false;
        }

        /// <summary>
        /// Invoked when the user wants to select the product type.
        /// </summary>
        /// <param name="applianceProductItemViewModel"></param>
        private void OnOpenProductTypeCommand(ApplianceProductItemViewModel applianceProductItemViewModel)
        {
            // The item is stored here because the standard and multi-outgoing commands take no
            // parameter and act on this item. They must therefore run only after this command.
            SelectedApplianceProductItem = applianceProductItemViewModel;
            IsProductTypePopupVisible = true;
        }

        /// <summary>
        /// Invoked when the user wants to add a standard circuit breaker.
        /// </summary>
        private void OnSelectedStandardProductCommand()
        {
            // The item's flag drives this screen's selection, and SetUserChoice persists it so a
            // rebuilt list starts with the same choice.
            SelectedApplianceProductItem.IsMultiOutgoingProductSelected = false;
            SetUserChoice(SelectedApplianceProductItem.Appliance.Id, false);
            IsProductTypePopupVisible = false;
        }

        /// <summary>
        /// Invoked when the user wants to add a multi-outgoing circuit-breaker.
        /// </summary>
        private void OnSelectedMultiOutgoingProductCommand()
        {
            SelectedApplianceProductItem.IsMultiOutgoingProductSelected = true;
            SetUserChoice(SelectedApplianceProductItem.Appliance.Id, true);
            IsProductTypePopupVisible = false;
        }

        private void SetUserChoice(int applianceId, bool isMultiOutgoingProductSelected)
        {
            Dictionary<int, bool> guidUserChoices = null;
            // The per-project dictionary is created lazily on the first choice made for the
            // current project Guid.
            if (!_productTypeUserChoices.TryGetValue(_projectStateService.Project.Guid, out guidUserChoices))
            {
                guidUserChoices = new Dictionary<int, bool>();
                _productTypeUserChoices.Add(_projectStateService.Project.Guid, guidUserChoices);
            }

            // The indexer inserts or overwrites, so choosing twice for the same appliance keeps
            // only the latest choice.
            guidUserChoices[applianceId] = isMultiOutgoingProductSelected;
        }

        private bool GetUserChoice(int applianceId)
        {
            Dictionary<int, bool> guidUserChoices = null;
            // With no entry for the project, or none for the appliance, the answer is false, so
            // the standard product is the default.
            if (!_productTypeUserChoices.TryGetValue(_projectStateService.Project.Guid, out guidUserChoices))
            {
                return false;
            }

            return guidUserChoices.ContainsKey(applianceId) && guidUserChoices[applianceId];
        }

        /// <summary>
        /// Something is selected, update layout and close itself back to previous screen.
        /// </summary>
        private async Task OnSelectApplianceAsync(ApplianceProductItemViewModel selectedAppliance)
        {
            AnalyticsService.TrackEvent("Appliance",
                new Dictionary<string, string>() { { "AddAppliance", selectedAppliance.Appliance.Name } });

            // The id stays 0 when the appliance has no products or the computing service resolves
            // none. That 0 is then used for the outgoing-node count and returned as ProductId.
            var idProduct = 0;
            if (selectedAppliance.Appliance.Products.Any())
            {
                // Both the per-item standard/multi-outgoing choice and the screen-wide MCB/RCBO
                // preference take part in choosing the product.
                var product = _applianceComputingService.GetProductFromAppliance(selectedAppliance.Appliance, selectedAppliance.IsMultiOutgoingProductSelected, IsMCBProductTypePreferenceSelected);
                if (product != null)
                {
                    idProduct = product.Id;
                }
            }

            List<OutgoingApplianceData> outgoingAppliancedataList = null;
            if (selectedAppliance.IsMultiOutgoingProductSelected)
            {
                // The list is sized to the product's outgoing node count and every slot starts
                // null. Only the first slot is filled with this appliance: for a product with four
                // outgoing nodes, index 0 is set and indexes 1 to 3 stay null. A count of 0 gives
                // an empty list.
                outgoingAppliancedataList = new List<OutgoingApplianceData>(new OutgoingApplianceData[_compositionElectricalNodeRepository.GetOutgoingNodesCount(idProduct)]);
                if (outgoingAppliancedataList.Count > 0)
                {
                    outgoingAppliancedataList[0] = new OutgoingApplianceData
                    {
                        IdAppliance = selectedAppliance.Appliance.Id,
                        ApplianceText = selectedAppliance.Appliance.Label
                    };
                }
            }

            // For a multi-outgoing product, ApplianceId is 0 and the appliance travels in
            // OutgoingAppliances. For a standard product, ApplianceId carries it and
            // OutgoingAppliances is null.
            await NavigationService.Close(this, new AddProduct()
            {
                ProductId = idProduct,
                ApplianceId = selectedAppliance.IsMultiOutgoingProductSelected ? 0 : selectedAppliance.Appliance.Id,
                OutgoingAppliances = outgoingAppliancedataList
            });
        }

        private List<ApplianceProductItemViewModel> GenerateApplianceList(IEnumerable<IAppliance> appliances)
        {
            // The feature flag is read once and applied to every item in the loop.
            var hasMultiOutgoingFeature = _marketFeatureService.HasMultiOutgoingFeature;
            List<ApplianceProductItemViewModel> appliancesByGroup = new List<ApplianceProductItemViewModel>();
            // Cable protection and transition appliances are excluded, as are appliances with no
            // products, so every listed item has at least one product to resolve.
            foreach (var appliance in appliances.Where(a => a.ApplianceType != ApplianceType.CableProtection && a.ApplianceType != ApplianceType.Transition && a.Products.Any()))
            {
                // The multi-outgoing product decides both whether the option is offered and the
                // wording of both choices. An Overcurrent multi-outgoing product gets the RCBO
                // texts; any other behaviour, or no such product, gets the MCB texts. Each item's
                // initial choice is restored from _productTypeUserChoices for the current project.
                var multiOutgoingProduct = _applianceComputingService.GetMultiOutgoingProductFromAppliance(appliance);
                appliancesByGroup.Add(new ApplianceProductItemViewModel
                {
                    Appliance = appliance,
                    CanSelectMultiOutgoingProduct = hasMultiOutgoingFeature && multiOutgoingProduct != null,
                    MultiOutgoingProductText = multiOutgoingProduct != null && multiOutgoingProduct.ElectricalBehavior == ProductElectricalBehaviorType.Overcurrent ? AppResources.ApplianceProductScreenRCBOMultiOutgoing : AppResources.ApplianceProductScreenMCBMultiOutgoing,
                    StandardProductText = multiOutgoingProduct != null && multiOutgoingProduct.ElectricalBehavior == ProductElectricalBehaviorType.Overcurrent ? AppResources.ApplianceProductScreenRCBOStandard : AppResources.ApplianceProductScreenMCBStandard,
                    IsMultiOutgoingProductSelected = GetUserChoice(appliance.Id)
                });
            }

            return appliancesByGroup;
        }
    }
}
