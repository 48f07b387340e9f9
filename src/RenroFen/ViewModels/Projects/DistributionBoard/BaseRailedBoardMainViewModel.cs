/*
 * Shared base view model for a board screen made of rails of products. It keeps the selected rail
 * and product on the current project service, so view models reading that service see the same
 * selection. A product arrives as a pending ProductToAdd, set by the product guide, a duplicate
 * request or an add-product message. CheckProductAdditionAsync turns that into a rail product
 * group, places and marks it, saves the project and selects it. Subclasses supply the guide node
 * type and fill in rail adding, rail deletion, the bigger-rail prompt and mandatory-product
 * replacement, which here only return defaults. Board changes ask the electrical tree to rebuild.
 */
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using Acr.UserDialogs;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using DataLayer.Portable.Catalog;
using DataLayer.Portable.Infrastructure;
using DataLayer.Portable.Infrastructure.DistributionBoard;
using DataLayer.Portable.Installation;
using Message.Portable.Resources;
using RenroFen.Messages;
using RenroFen.Models;
using RenroFen.Models.Factory;
using RenroFen.Parameters;
using RenroFen.Results;
using RenroFen.Services;
using RenroFen.ViewModels.Projects.ElectricalTree;
using RenroFen.ViewModels.Projects.Overview;
using System.IO;
using Xamarin.Essentials;

namespace RenroFen.ViewModels.Projects.DistributionBoard
{
    /// <summary>
    /// Prepare ignores its BaseRailedBoardMainParameter and the screen returns EmptyResult, so all
    /// state comes from the injected services rather than from navigation.
    /// </summary>
    public abstract class BaseRailedBoardMainViewModel : BaseNavigationViewModel<BaseRailedBoardMainParameter, EmptyResult>
    {
        #region abstract

        /// <summary>
        /// The product guide branch this board works with. It decides whether Initialize shows the
        /// guide button, which first product GoToProductGuideAsync opens, and the ProductType
        /// passed to the guide.
        /// </summary>
        protected abstract ProductGuideNodeType ProductGuideNodeType { get; }

        #endregion

        /// <summary>
        /// Stores the injected services. ProjectData is read from the current project service once,
        /// here, so it holds the project that was current when this view model was built unless it
        /// is reassigned later.
        /// </summary>
        protected BaseRailedBoardMainViewModel(IMvxLogProvider logProvider, ICurrentProjectService currentProjectService, IProjectService projectService, IMvxNavigationService navigationService, IUserDialogs userDialogs, IRailProductGroupFactory railProductGroupFactory, IProductRepository productRepository, IApplianceRepository applianceRepository, IOptionService optionService, IProjectExportService projectExportService, IDistributionRailFactory distributionRailFactory, IAutomaticMarkingService automaticMarkingService, IEnclosureService enclosureService, IModelFactory<DistributionRailModel, IDistributionRail> distributionRailModelFactory, IModelFactory<RailProductGroupModel, IRailProductGroup> railProductGroupModelFactory, IProductGuideNodeRepository productGuideNodeRepository, IAnalyticsService analyticsService, IMarketFeatureService marketFeatureService, IDataFolderPath dataFolderPath, IProjectStateService projectStateService, IProjectBoardNodeService projectBoardNodeService) : base(logProvider, navigationService, userDialogs, analyticsService)
        {
            ProductRepository = productRepository;
            CurrentProjectService = currentProjectService;
            ProjectService = projectService;
            OptionService = optionService;
            _exportService = projectExportService;
            RailModelFactory = distributionRailModelFactory;
            ProductGroupModelFactory = railProductGroupModelFactory;
            ProjectData = CurrentProjectService.CurrentProjectModel;
            DistributionRailFactory = distributionRailFactory;
            EnclosureService = enclosureService;
            AutoMarkingService = automaticMarkingService;
            _applianceRepository = applianceRepository;
            _railProductGroupFactory = railProductGroupFactory;
            ProductGuideNodeRepository = productGuideNodeRepository;
            _marketFeatureService = marketFeatureService;
            _dataFolderPath = dataFolderPath;
            ProjectStateService = projectStateService;
            ProjectBoardNodeService = projectBoardNodeService;

            // The properties panel is built through the IoC container rather than injected, and
            // gets this view model as its parent; this class forwards its own appearing and
            // appeared calls to it.
            ProductPropertiesViewModel = Mvx.IoCProvider.IoCConstruct<ProductPropertiesViewModel>();
            ProductPropertiesViewModel.ParentViewModel = this;
            // Raised with a 1-based row index whenever a rail is made current, so the view can
            // scroll to that rail.
            ScrollToCurrentRailInteraction = new MvxInteraction<int>();
        }

        public ElectricalTreeViewModel ElectricalTreeViewModel { get; set; }

        public DistributionOverviewViewModel DistributionOverviewViewModel { get; set; }

        public ProductPropertiesViewModel ProductPropertiesViewModel { get; set; }

        public MvxInteraction<int> ScrollToCurrentRailInteraction
        {
            get => _scrollToCurrentRailInteraction;
            set => SetProperty(ref _scrollToCurrentRailInteraction, value);
        }

        public ProjectModel ProjectData
        {
            get => _projectData;
            set => SetProperty(ref _projectData, value);
        }

        public AddProduct ProductToAdd
        {
            get => _productToAdd;
            set => SetProperty(ref _productToAdd, value);
        }

        /// <summary>
        /// Projects built around a vision cabinet product hide the guide button in Initialize and
        /// refuse product moves in DoMoveProductAsync.
        /// </summary>
        public bool IsVisionCabinetProduct => ProjectData?.VisionCabinetProduct != null;

        /// <summary>
        /// On consumer unit boards a full rail ends the addition with an alert instead of a
        /// bigger-rail offer, and pre-equipped products follow their own move rules.
        /// </summary>
        public bool IsConsumerUnitProduct => ProjectData?.ConsumerUnitProduct != null;

        public bool IsMeterBoardProject => CurrentProjectService.IsMeterBoardConfigurationCreated;

        /// <summary>
        /// Setting this also re-raises IsCurrentRailRemovable, so a subclass whose removability
        /// depends on the panel being open stays in step.
        /// </summary>
        public virtual bool IsProductPropertiesVisible
        {
            get => _isProductPropertiesVisible;
            set
            {
                SetProperty(ref _isProductPropertiesVisible, value);
                RaisePropertyChanged(() => IsCurrentRailRemovable);
            }
        }

        public bool IsThreeDotsMenuOpen
        {
            get => _isThreeDotsMenuOpen;
            set => SetProperty(ref _isThreeDotsMenuOpen, value);
        }

        /// <summary>
        /// Always false in this base class; subclasses override it. DeleteRailCommand can only run
        /// while it is true.
        /// </summary>
        public virtual bool IsCurrentRailRemovable { get; }

        public ICommand MarkingRenumberCommand
        {
            get => _markingRenumberCommand;
            set => SetProperty(ref _markingRenumberCommand, value);
        }

        public ICommand DuplicateProductCommand
        {
            get => _duplicateProductCommand;
            set => SetProperty(ref _duplicateProductCommand, value);
        }

        public ICommand DeleteRailCommand
        {
            get => _deleteRailCommand;
            set => SetProperty(ref _deleteRailCommand, value);
        }

        public ICommand CSVExportCommand
        {
            get => _csvExportCommand;
            set => SetProperty(ref _csvExportCommand, value);
        }

        public string Title
        {
            get => _title;
            set => SetProperty(ref _title, value);
        }

        public ICommand GoToProductGuideCommand
        {
            get => _goToProductGuideCommand;
            set => SetProperty(ref _goToProductGuideCommand, value);
        }

        /// <summary>
        /// The last real product on the current rail, skipping empty placeholder groups. It is null
        /// when there is no current rail or the rail holds only placeholders, and
        /// GoToProductGuideAsync uses it to pick where the guide opens.
        /// </summary>
        public IProduct LastProductOnCurrentRail => CurrentRail?.RailProductsGroups?.LastOrDefault(rpg => !rpg.IsEmptyProduct())?.Product;

        /// <summary>
        /// Backed by the current project service rather than a field. The setter notifies every
        /// time, even when the value is unchanged, and refreshes the two properties derived from
        /// the rail.
        /// </summary>
        public DistributionRailModel CurrentRail
        {
            get => CurrentProjectService.CurrentRail;
            set
            {
                CurrentProjectService.CurrentRail = value;
                RaisePropertyChanged(() => CurrentRail);
                RaisePropertyChanged(() => IsCurrentRailRemovable);
                RaisePropertyChanged(() => IsAddingRailOnTopVisible);
            }
        }

        /// <summary>
        /// Writes and notifies only when the reference differs, so assigning the same group again
        /// raises no change.
        /// </summary>
        public RailProductGroupModel CurrentRailProductGroup
        {
            get => CurrentProjectService.CurrentRailProductGroup;
            set
            {
                if (value != CurrentProjectService.CurrentRailProductGroup)
                {
                    CurrentProjectService.CurrentRailProductGroup = value;
                    RaisePropertyChanged(() => CurrentRailProductGroup);
                }
            }
        }

        /// <summary>
        /// Horizontal offset of the most recently added product, which UpdateRailPosition derives
        /// through RailProductGroupModel.GetTranslation.
        /// </summary>
        public float CurrentRailPosition
        {
            get => _currentRailPosition;
            set
            {
                _currentRailPosition = value;
                RaisePropertyChanged(() => CurrentRailPosition);
            }
        }

        /// <summary>
        /// True only when the current rail's Order is 1; with no current rail it is false.
        /// </summary>
        public bool IsAddingRailOnTopVisible => CurrentRail?.Order == 1;

        /// <summary>
        /// Assigning a new collection also gives each rail that lacks placeholder modules a
        /// computed set, through CheckModules.
        /// </summary>
        public MvxObservableCollection<DistributionRailModel> Rails
        {
            get => _rails;
            set
            {
                SetProperty(ref _rails, value);
                CheckModules();
            }
        }

        public RailProductGroupModel SelectedProduct
        {
            get => _selectedProduct;
            set => SetProperty(ref _selectedProduct, value);
        }

        public int SelectedProductXPosition
        {
            get => _selectedProductXPosition;
            set => SetProperty(ref _selectedProductXPosition, value);
        }

        public AddProduct ProductToChange
        {
            get => _productToChange;
            set => SetProperty(ref _productToChange, value);
        }

        public bool IsProductGuideButtonVisible
        {
            get => _isProductGuideButtonVisible;
            set => SetProperty(ref _isProductGuideButtonVisible, value);
        }

        public ICommand AddNewRailCommand
        {
            get => _addNewRailCommand;
            set => SetProperty(ref _addNewRailCommand, value);
        }

        public ICommand AddRailAboveCommand
        {
            get => _addRailAboveCommand;
            set => SetProperty(ref _addRailAboveCommand, value);
        }

        public ICommand OnRailSelectedCommand
        {
            get => _onRailSelectedCommand;
            set => SetProperty(ref _onRailSelectedCommand, value);
        }

        public ICommand OnProductSelectedCommand
        {
            get => _onProductSelectedCommand;
            set => SetProperty(ref _onProductSelectedCommand, value);
        }

        public ICommand ItemLongTapCommand
        {
            get => _itemLongTapCommand;
            set => SetProperty(ref _itemLongTapCommand, value);
        }

        public ICommand OpenThreeDotsMenuCommand
        {
            get => _openThreeDotsMenuCommand;
            set => SetProperty(ref _openThreeDotsMenuCommand, value);
        }

        public ICurrentProjectService CurrentProjectService { get; set; }

        public IProjectService ProjectService { get; set; }

        protected IDistributionRailFactory DistributionRailFactory { get; }

        protected IModelFactory<DistributionRailModel, IDistributionRail> RailModelFactory { get; }

        protected IEnclosureService EnclosureService { get; }

        protected IModelFactory<RailProductGroupModel, IRailProductGroup> ProductGroupModelFactory { get; }

        protected IOptionService OptionService { get; set; }

        protected IProductRepository ProductRepository { get; set; }

        protected IProductGuideNodeRepository ProductGuideNodeRepository { get; set; }

        protected IAutomaticMarkingService AutoMarkingService { get; }

        protected IProjectStateService ProjectStateService { get; }

        protected IProjectBoardNodeService ProjectBoardNodeService { get; }

        /// <summary>
        /// The guide button first depends on whether the guide holds any node of this board's type;
        /// a vision cabinet project then forces it off whatever that check returned.
        /// </summary>
        public override async Task Initialize()
        {
            await base.Initialize();

            IsProductGuideButtonVisible = ProductGuideNodeRepository.DoesProductGuideContainAnyNode(ProductGuideNodeType);

            if (IsVisionCabinetProduct)
            {
                IsProductGuideButtonVisible = false;
            }
        }

        public override void Prepare(BaseRailedBoardMainParameter parameter)
        {
        }

        /// <summary>
        /// Does nothing once the view model is closed, so a closing screen doesn't reach the
        /// properties panel.
        /// </summary>
        public override void ViewAppearing()
        {
            if (IsClosed)
                return;

            base.ViewAppearing();
            ProductPropertiesViewModel.ViewAppearing();
        }

        /// <summary>
        /// The override must return void, so exceptions from the awaited addition are not seen by
        /// the caller. The current rail is highlighted and scrolled to before a pending product is
        /// added. _isViewAppeared is set only at the end, so an add-product message arriving before
        /// then only stores its product.
        /// </summary>
        public override async void ViewAppeared()
        {
            if (IsClosed)
                return;

            base.ViewAppeared();
            ProductPropertiesViewModel.ViewAppeared();

            AnalyticsService.TrackEvent("Board");

            ShowCurrentRail();

            // Adds a product that was picked in the guide, or delivered by a message while the
            // view was hidden.
            if (ProductToAdd != null)
            {
                await CheckProductAdditionAsync();
            }

            if (ElectricalTreeViewModel?.IsViewModelActive ?? false)
            {
                ElectricalTreeViewModel.ViewAppeared();
            }

            _isViewAppeared = true;
        }

        /// <summary>
        /// With the flag cleared, OnAddProductMessageAsync only stores incoming products until the
        /// view has appeared again.
        /// </summary>
        public override void ViewDisappeared()
        {
            base.ViewDisappeared();

            _isViewAppeared = false;
        }

        /// <summary>
        /// Builds a group from the pending product's id and stops with an alert if the result is an
        /// empty placeholder. It fills an empty rail with placeholders, computes the position and
        /// copies appliance, outgoing and location data. It then adds the group to the active rail,
        /// refuses it on a full consumer unit, or hands it to ConfirmBiggerRailAsync. markingSort,
        /// when given, keeps a duplicated product's marking sort.
        /// </summary>
        public async Task CheckProductAdditionAsync(string markingSort = null)
        {
            if (ProductToAdd == null)
            {
                return;
            }

            var railProductGroup = await _railProductGroupFactory.CreateNewAsync(await ProductRepository.FindByIdAsync(ProductToAdd.ProductId));
            var newRailProductGroup = ProductGroupModelFactory.CreateInstance(railProductGroup);

            // An empty result means the product could not become a real group. The pending product
            // is dropped so the next appearance doesn't try it again.
            if (newRailProductGroup.IsEmptyProduct())
            {
                var alertConfig = new AlertConfig
                {
                    Message = AppResources.AddingApplicationFailedMessage,
                    OkText = AppResources.GlobalOK,
                    Title = string.Empty
                };

                await UserDialogs.AlertAsync(alertConfig);

                ProductToAdd = null;
                return;
            }

            // Counted only once the product is known to be real, so a failed addition is not
            // counted.
            IncrementManuallyAddedProducts();

            // A rail with no groups at all is first filled with empty placeholder groups, up to
            // the enclosure's module count per rail, before the position on the rail is
            // calculated.
            if (CurrentRail.RailProductsGroups.Count == 0)
            {
                var modulePerRailCount = Mvx.IoCProvider.Resolve<IEnclosureService>().GetModulePerRailCount(ProjectStateService.DistributionBoardNode);
                CurrentRail.FitOrFillRailWithEmptyProducts(modulePerRailCount);
            }

            ProjectService.CalculatePositionOnRail(newRailProductGroup, CurrentRail);

            // An ApplianceId of 0 means no appliance. When one is set, the label from the request
            // wins over the appliance's own label unless that request label is null or empty.
            if (ProductToAdd.ApplianceId != 0)
            {
                newRailProductGroup.Appliance = await _applianceRepository.FindByIdAsync(ProductToAdd.ApplianceId);

                if (string.IsNullOrEmpty(ProductToAdd.ApplianceLabel))
                {
                    newRailProductGroup.ApplianceText = newRailProductGroup.Appliance.Label;
                }
                else
                {
                    newRailProductGroup.ApplianceText = ProductToAdd.ApplianceLabel;
                }
            }

            if (ProductToAdd.OutgoingAppliances != null)
            {
                // Copies each outgoing appliance into a new OutgoingApplianceData. Null entries
                // and their order are kept, so positions match the source list.
                newRailProductGroup.OutgoingAppliances = new List<OutgoingApplianceData>(ProductToAdd.OutgoingAppliances.Count);

                foreach (var outgoingAppliance in ProductToAdd.OutgoingAppliances)
                {
                    var outgoingApp = outgoingAppliance != null
                        ? new OutgoingApplianceData
                        {
                            ApplianceText = outgoingAppliance.ApplianceText,
                            IdAppliance = outgoingAppliance.IdAppliance
                        }
                        : null;

                    newRailProductGroup.OutgoingAppliances.Add(outgoingApp);
                }
            }

            // ToList builds a separate list, so later edits to this group's locations don't touch
            // a duplicated product's list; a null source stays null.
            newRailProductGroup.OutgoingLocations = ProductToAdd.OutgoingLocations?.ToList();

            // Overwritten only when a location is given, so a null keeps whatever the factory set.
            if (ProductToAdd.Location != null)
            {
                newRailProductGroup.Location = ProductToAdd.Location;
            }

            // Decides whether the new product is selected afterwards. A product that doesn't fit a
            // consumer unit's active rail shows the out-of-space alert and is dropped without
            // selection. On other boards the result of ConfirmBiggerRailAsync decides, and that
            // result is always false in this base class.
            bool shouldShowProductProperties = true;

            if (EnclosureService.CheckAvailableSpaceOnActiveRail(newRailProductGroup.Product.NumberModule))
            {
                await AddProductToActiveRailAsync(newRailProductGroup, markingSort);
            }
            else if (IsConsumerUnitProduct)
            {
                await UserDialogs.AlertAsync(AppResources.DistributionBoardScreenMessageForOutOfSpaceInConsumerUnit);
                ProductToAdd = null;
                shouldShowProductProperties = false;
            }
            else
            {
                shouldShowProductProperties = await ConfirmBiggerRailAsync(newRailProductGroup, true, markingSort);
            }

            if (shouldShowProductProperties)
            {
                await SelectProductAsync(newRailProductGroup);
            }

            // The tree rebuild is requested on every path that reaches here, even when the product
            // was not placed.
            OnRailedBoardChanged();
        }

        public void ReloadVignetteSvg()
        {
            CurrentProjectService.ReloadVignetteSvg();
        }

        public void RequestToRebuildElectricalTree()
        {
            ElectricalTreeViewModel?.RequestToRebuildItemsList();
        }

        /// <summary>
        /// The base version accepts without asking. A subclass may prompt the user, replace
        /// mandatory products and return whether to continue.
        /// </summary>
        public virtual Task<bool> AskAndReplaceMandatoryProductsAsync(RailProductGroupModel railProductGroupModel)
        {
            return Task.FromResult(true);
        }

        /// <summary>
        /// Does nothing for null or for a group without a rail. Selecting a placeholder only moves
        /// the rail selection. A real product also becomes the current group, loads its SVG,
        /// refreshes and opens the properties panel, and clears any pending ProductToAdd.
        /// </summary>
        public async Task SelectProductAsync(RailProductGroupModel selectedProduct)
        {
            if (selectedProduct?.DistributionRailModel == null)
                return;

            UpdateSelectProduct();

            SelectRail(selectedProduct.DistributionRailModel);

            if (selectedProduct.IsEmptyProduct())
                return;

            CurrentRailProductGroup = selectedProduct;
            CurrentProjectService.CurrentRailProductGroup = selectedProduct;
            await selectedProduct.LoadProductSvgAsync();

            ProductPropertiesViewModel.RefreshProductModel();

            SelectedProduct = selectedProduct;
            IsProductPropertiesVisible = true;

            ProductToAdd = null;
        }

        protected virtual void UpdateSelectProduct()
        {
        }

        public void UpdateRibbonColorsIfNeeded()
        {
            CurrentProjectService.UpdateRibbonColorsIfNeeded();
        }

        /// <summary>
        /// Rules are validated on the board node first; the project service then collects the
        /// infringed rules, in that order.
        /// </summary>
        public void ValidateRealTimeRules()
        {
            ProjectBoardNodeService.ValidateRealTimeRules(ProjectStateService.DistributionBoardNode);
            CurrentProjectService.SetInfringedRules();
        }

        /// <summary>
        /// Does nothing in the base class; subclasses add rails here, and AddNewRailCommand runs
        /// it.
        /// </summary>
        public virtual async Task AddNewRailAsync()
        {
            await Task.FromResult(0);
        }

        /// <summary>
        /// Duplicates the selected product by building an AddProduct from its data and running the
        /// normal addition path. Its marking sort is passed along so the copy is numbered within
        /// the same sort. The outgoing lists are handed over as they are; CheckProductAdditionAsync
        /// copies them into new lists.
        /// </summary>
        public async Task DoDuplicateProductAsync()
        {
            if (CurrentRailProductGroup == null)
            {
                return;
            }

            ProductToAdd = new AddProduct
            {
                ProductId = CurrentRailProductGroup.Product.Id,
                Location = CurrentRailProductGroup.Location,
                ApplianceLabel = CurrentRailProductGroup.ApplianceText,
                ApplianceId = CurrentRailProductGroup.Appliance?.Id ?? 0,
                OutgoingLocations = CurrentRailProductGroup.OutgoingLocations,
                OutgoingAppliances = CurrentRailProductGroup.OutgoingAppliances
            };

            var markingSort = CurrentRailProductGroup.MarkingSort;
            await CheckProductAdditionAsync(markingSort);
        }

        /// <summary>
        /// Null groups, placeholder groups and groups without a rail are rejected before anything
        /// else.
        /// </summary>
        public async Task DoMoveProductAsync(RailProductGroupModel railProductGroupModel)
        {
            if (railProductGroupModel == null || railProductGroupModel.IsEmptyProduct() || railProductGroupModel.DistributionRailModel == null)
                return;

            // The rail is selected before the checks below, so even a refused move leaves that
            // rail current.
            SelectRail(railProductGroupModel.DistributionRailModel);

            if (IsVisionCabinetProduct)
            {
                await UserDialogs.AlertAsync(AppResources.DistributionBoardScreenVisionProductMessage);
                return;
            }

            // On a consumer unit, moving a pre-equipped product is allowed only when the unit is
            // configurable and the product's electrical behaviour is Breaker. Example: a
            // configurable unit with a breaker passes, any other behaviour is refused, and a
            // non-configurable unit refuses every pre-equipped product. On other boards,
            // pre-equipped products are always refused.
            if (railProductGroupModel.IsPreequipped)
            {
                if (IsConsumerUnitProduct)
                {
                    if ((ProjectData?.ConsumerUnitProduct.IsConfigurable ?? false) && railProductGroupModel.Product.ElectricalBehavior != ProductElectricalBehaviorType.Breaker
                        || ProjectData?.ConsumerUnitProduct.IsConfigurable == false)
                    {
                        await UserDialogs.AlertAsync(AppResources.DistributionBoardScreenConsumerUnitProductMessage);
                        return;
                    }
                }
                else
                {
                    await UserDialogs.AlertAsync(AppResources.ProductPropertiesScreenPreEquippedProductMessage);
                    return;
                }
            }

            RequestToRebuildElectricalTree();
            // The move itself happens on MoveProductViewModel, which receives the group and
            // returns nothing.
            await NavigationService.Navigate<MoveProductViewModel, MoveProductParameter, EmptyResult>(new MoveProductParameter
            {
                RailProductGroupModel = railProductGroupModel
            });
        }

        public void OnRailedBoardChanged()
        {
            RequestToRebuildElectricalTree();
        }

        /// <summary>
        /// Every command also checks the base CanExecute. The async ones are created with
        /// concurrent execution off, so a second tap while one is still running is ignored.
        /// Deleting a rail also needs IsCurrentRailRemovable.
        /// </summary>
        protected override void SetupCommands()
        {
            OpenThreeDotsMenuCommand = new MvxCommand(OpenThreeDotsMenu, CanExecute);
            MarkingRenumberCommand = new MvxAsyncCommand(MarkingRenumberAsync, CanExecute, false);
            DuplicateProductCommand = new MvxAsyncCommand(DoDuplicateProductAsync, CanExecute, false);
            DeleteRailCommand = new MvxAsyncCommand(DoDeleteRailCommandAsync, () => IsCurrentRailRemovable && CanExecute(), false);
            CSVExportCommand = new MvxAsyncCommand(DoCSVExportCommandAsync, CanExecute, false);
            GoToProductGuideCommand = new MvxAsyncCommand(GoToProductGuideAsync, CanExecute, false);
            AddNewRailCommand = new MvxAsyncCommand(AddNewRailAsync, CanExecute, false);
            AddRailAboveCommand = new MvxAsyncCommand(AddRailAboveAsync, CanExecute, false);
            OnRailSelectedCommand = new MvxCommand<DistributionRailModel>(SelectRail, CanExecute);
            OnProductSelectedCommand = new MvxAsyncCommand<RailProductGroupModel>(SelectProductAsync, CanExecute, false);
            ItemLongTapCommand = new MvxAsyncCommand<RailProductGroupModel>(DoMoveProductAsync, CanExecute, false);
            base.SetupCommands();
        }

        /// <summary>
        /// Clears the flag on every rail so only the selected one is marked current, then asks the
        /// view to scroll. Rows follow the 1-based Order, flipped when the market shows boards
        /// bottom to top. Example: with 5 rails and current Order 2, the row is 2 top to bottom, or
        /// 5 + 1 - 2 = 4 bottom to top.
        /// </summary>
        protected void SelectRail(DistributionRailModel selected)
        {
            foreach (var rail in Rails)
            {
                rail.IsCurrentRail = false;
            }

            CurrentRail = selected;
            CurrentRail.IsCurrentRail = true;
            ScrollToCurrentRailInteraction.Raise(_marketFeatureService.IsDistributionBoardBottomToTop ? Rails.Count + 1 - CurrentRail.Order : CurrentRail.Order);
        }

        /// <summary>
        /// The base version changes no markings directly. It requests a tree rebuild, saves the
        /// project, then shows the user the numbers-updated message.
        /// </summary>
        protected virtual async Task MarkingRenumberAsync()
        {
            RequestToRebuildElectricalTree();
            await ProjectService.SaveProjectAsync(ProjectStateService.Project);

            var alertConfig = new AlertConfig
            {
                Message = AppResources.DistributionBoardMarkingNumbersUpdatedMessage,
                OkText = AppResources.GlobalOK,
                Title = string.Empty
            };
            await UserDialogs.AlertAsync(alertConfig);
        }

        /// <summary>
        /// Does nothing in the base class; subclasses delete the current rail here.
        /// </summary>
        protected virtual async Task DoDeleteRailCommandAsync()
        {
            await Task.FromResult(0);
        }

        /// <summary>
        /// Drops any pending product so it isn't added if this view model appears again.
        /// </summary>
        protected override Task OnCloseCommandAsync()
        {
            ProductToAdd = null;

            return base.OnCloseCommandAsync();
        }

        /// <summary>
        /// Does nothing in the base class; subclasses insert a rail above here.
        /// </summary>
        protected virtual async Task AddRailAboveAsync()
        {
            await Task.FromResult(0);
        }

        /// <summary>
        /// The base version declines with false, which CheckProductAdditionAsync takes as a signal
        /// not to select the product. Subclasses may offer a bigger rail and receive
        /// canConfirmNewRail and the enforced marking sort for that.
        /// </summary>
        protected virtual async Task<bool> ConfirmBiggerRailAsync(RailProductGroupModel productModelToAdd, bool canConfirmNewRail, string enforcedMarkingsort = null)
        {
            return await Task.FromResult(false);
        }

        /// <summary>
        /// Clears the pending product, then picks the product the guide should open. That is the
        /// repository's mapping of the current rail's last real product, or the first product of
        /// this board's guide type when the rail has none. Both lookups honour the quick-connect
        /// preference. Without the distribution board feature the guide opens with no product. The
        /// guide's result becomes the new pending product, and null leaves nothing pending.
        /// </summary>
        protected async Task GoToProductGuideAsync()
        {
            ProductToAdd = null;
            IProduct product = null;
            if (_marketFeatureService.HasDistributionBoard)
            {
                product = LastProductOnCurrentRail;
                var connectByKit = OptionService.ProductConnectionPreference == ProductConnectionPreference.QuickConnect;
                if (product == null)
                {
                    product = await ProductRepository.GetFirstProductInProductGuideAsync(ProductGuideNodeType, connectByKit);
                }
                else
                {
                    product = await ProductRepository.GetProductToOpenInProductGuideAsync(product, connectByKit);
                }
            }

            var addProduct = await NavigationService.Navigate<ProductsGuideViewModel, ProductsGuideParameter, AddProduct>(new ProductsGuideParameter { ProductType = ProductGuideNodeType, ProductToOpen = product });
            ProductToAdd = addProduct;
        }

        /// <summary>
        /// Without an enforced sort, the marking service picks both sort and number from the
        /// product's main behaviour. With one, as for a duplicate, the sort is kept and only the
        /// number for that sort is fetched.
        /// </summary>
        protected async Task AddProductToActiveRailAsync(RailProductGroupModel newRailProduct, string enforcedMarkingSort = null)
        {
            ShowCurrentRail();
            string markingSort;
            int markingNumber;

            if (string.IsNullOrWhiteSpace(enforcedMarkingSort))
            {
                AutoMarkingService.AutomaticMarkingText(ProjectStateService.DistributionBoardNode, newRailProduct.Product.MainBehavior, out markingSort, out markingNumber);
            }
            else
            {
                markingNumber = AutoMarkingService.AutomaticMarkingText(ProjectStateService.DistributionBoardNode, enforcedMarkingSort);
                markingSort = enforcedMarkingSort;
            }

            newRailProduct.MarkingNumber = markingNumber;
            newRailProduct.MarkingSort = markingSort;

            // The group becomes current only if the project accepted it. On success, the power
            // supply node is looked up from the root tree node and stored on the project service
            // when none is set yet.
            if (ProjectService.AddRailProductGroupToProject(ProjectData, newRailProduct, CurrentRail, CurrentProjectService.IsCommunicationBoxUsed, NodeType.DIN))
            {
                CurrentRailProductGroup = newRailProduct;
                var powerSupplyNode = CurrentProjectService.PowerSupplyNode;
                if (powerSupplyNode == null)
                {
                    var currentTreeNode = CurrentProjectService.CurrentRootTreeNode;
                    var distributionTreeService = _marketFeatureService.CreateDistributionTreeService();
                    powerSupplyNode = distributionTreeService.GetPowerSupplyNode(currentTreeNode);
                    CurrentProjectService.SetPowerSupplyNode(powerSupplyNode);
                }
            }

            // The following steps run whether or not the project accepted the group: ribbon
            // colours, product SVG, tree rebuild, save with the current rail, rule validation,
            // then the removability flag is refreshed.
            UpdateRibbonColorsIfNeeded();

            await newRailProduct.LoadProductSvgAsync();
            RequestToRebuildElectricalTree();
            await ProjectService.SaveProjectAsync(ProjectData.Project, CurrentRail);

            ValidateRealTimeRules();

            await RaisePropertyChanged(() => IsCurrentRailRemovable);

            // Set unconditionally, after saving and validating, before the rail position is
            // updated and the pending product is cleared.
            CurrentRailProductGroup = newRailProduct;
            UpdateRailPosition(newRailProduct);
            ProductToAdd = null;
        }

        /// <summary>
        /// Stores the message's product, and adds it at once only while the view is shown;
        /// otherwise the next ViewAppeared adds it.
        /// </summary>
        protected virtual async Task OnAddProductMessageAsync(DistributionBoardAddProductMessage distributionBoardAddProductMessage)
        {
            ProductToAdd = distributionBoardAddProductMessage.ProductToAdd;
            if (_isViewAppeared)
            {
                await CheckProductAdditionAsync();
            }
        }

        protected virtual void OpenThreeDotsMenu()
        {
            IsThreeDotsMenuOpen = true;
        }

        protected virtual void IncrementManuallyAddedProducts()
        {
        }

        /// <summary>
        /// Highlights and scrolls like SelectRail, but keeps the existing current rail and does
        /// nothing when there is none. It also re-raises CurrentRail for the view.
        /// </summary>
        private void ShowCurrentRail()
        {
            if (CurrentRail != null)
            {
                RaisePropertyChanged(() => CurrentRail);
                RaisePropertyChanged(() => IsAddingRailOnTopVisible);

                foreach (var rail in Rails)
                {
                    rail.IsCurrentRail = false;
                }

                CurrentRail.IsCurrentRail = true;
                ScrollToCurrentRailInteraction.Raise(_marketFeatureService.IsDistributionBoardBottomToTop ? Rails.Count + 1 - CurrentRail.Order : CurrentRail.Order);
            }
        }

        private void UpdateRailPosition(RailProductGroupModel newRailProduct)
        {
            CurrentRailPosition = RailProductGroupModel.GetTranslation(newRailProduct.RailPosition);
        }

        /// <summary>
        /// Asks for write-storage permission only when it is not already granted. Returns true only
        /// when the final status is Granted.
        /// </summary>
        private async Task<bool> CheckStoragePermission()
        {
            var status = await Permissions.CheckStatusAsync<Permissions.StorageWrite>();
            if (status != PermissionStatus.Granted)
            {
                status = await Permissions.RequestAsync<Permissions.StorageWrite>();
            }

            return status == PermissionStatus.Granted;
        }

        /// <summary>
        /// Exports the board node's CSV content under a name built from the project name. If a file
        /// of that name already exists in local storage, the user must confirm overwriting it;
        /// declining saves nothing. The menu is closed in both cases, but stays open when
        /// permission is refused.
        /// </summary>
        private async Task DoCSVExportCommandAsync()
        {
            var permissionSatus = await CheckStoragePermission();
            if (!permissionSatus)
            {
                await UserDialogs.AlertAsync(AppResources.AccountInformationsStoragePermissionSettings);
                return;
            }

            var exportedFileContent = await _exportService.BuildExportedFileContentAsync(ProjectStateService.DistributionBoardNode);

            var fileName = string.Format(AppResources.ProjectExportFileNameCSV, ProjectData.Project.Name);

            if (File.Exists(Path.Combine(_dataFolderPath.LocalStorageFolderPath, fileName)))
            {
                if (await UserDialogs.ConfirmAsync(string.Format(AppResources.FileExportFileExistMessage, fileName), null, AppResources.GlobalYes, AppResources.GlobalNo))
                {
                    _exportService.SaveAndOpenFile(exportedFileContent, fileName);
                }
            }
            else
            {
                _exportService.SaveAndOpenFile(exportedFileContent, fileName);
            }

            IsThreeDotsMenuOpen = false;

        }
        /// <summary>
        /// Ignores a null collection. Computes placeholder modules, with a zero argument, only for
        /// each non-null rail that has none yet; rails that already have them are left alone.
        /// </summary>
        protected void CheckModules()
        {
            if (Rails == null)
                return;

            foreach (var rail in Rails)
            {
                if (rail != null && rail.PlaceholderModules == null)
                {
                    rail.ComputePlaceholderModules(decimal.Zero);
                }
            }
        }

        #region Fields

        /// <summary>
        /// Services used only inside this base class; the others are exposed as protected
        /// properties for subclasses.
        /// </summary>
        private readonly IApplianceRepository _applianceRepository;
        private readonly IProjectExportService _exportService;
        private readonly IRailProductGroupFactory _railProductGroupFactory;
        private readonly IMarketFeatureService _marketFeatureService;
        private readonly IDataFolderPath _dataFolderPath;

        private ICommand _addNewRailCommand;

        private ICommand _addRailAboveCommand;

        private ICommand _deleteRailCommand;

        private ICommand _duplicateProductCommand;

        private ICommand _goToProductGuideCommand;

        private ICommand _csvExportCommand;

        private ICommand _markingRenumberCommand;

        private ICommand _onProductSelectedCommand;

        private ICommand _onRailSelectedCommand;

        private ICommand _openThreeDotsMenuCommand;

        private ICommand _itemLongTapCommand;

        private float _currentRailPosition;

        /// <summary>
        /// The pending product request, set by the guide, a duplicate or a message. It is cleared
        /// once added, refused, selected, or when the screen closes.
        /// </summary>
        private AddProduct _productToAdd;

        private AddProduct _productToChange;

        private ProjectModel _projectData;

        private string _title;

        private bool _isProductGuideButtonVisible;

        private bool _isProductPropertiesVisible;

        private bool _isThreeDotsMenuOpen;

        private MvxInteraction<int> _scrollToCurrentRailInteraction;

        private int _selectedProductXPosition;

        private RailProductGroupModel _selectedProduct;

        private MvxObservableCollection<DistributionRailModel> _rails;

        /// <summary>
        /// True from the end of ViewAppeared until ViewDisappeared; it decides whether add-product
        /// messages are handled at once or only stored.
        /// </summary>
        private bool _isViewAppeared;

        #endregion
    }
}
