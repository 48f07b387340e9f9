/*
 * Backs a screen where the user sets appliance quantities for a distribution board, then turns
 * that selection into products. Prepare stores the board parameter. Initialize then creates the
 * computing service and builds the appliance list. Prepare must come first, because the appliance
 * filter reads the parameter's board node. Appliances are loaded either group by group, in group
 * order, or as one flat list when no groups exist. One shared set of item instances feeds both the
 * displayed sections and the flat list used for validation. The validate command checks the
 * selection and the free space, computes products, saves a new board, and then replaces this
 * screen with the board main screen.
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
using Message.Portable.Resources;
using MvvmCross.Commands;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using RenroFen.Extensions;
using RenroFen.Models;
using RenroFen.Parameters;
using RenroFen.Results;
using RenroFen.Services.Factory;
using RenroFen.ViewModels.Items;

namespace RenroFen.ViewModels.Projects.DistributionBoard
{
    /// <summary>
    ///     DistributionBoardApplianceComputingScreen.
    /// </summary>
    public class ApplianceComputationViewModel : BaseNavigationViewModel<BoardCreationParameter, EmptyResult>
    {
        /// <summary>
        /// Number of appliances at the start of each generated list that begin with quantity 1. For
        /// a list of 4 appliances, items 0 and 1 get 1 and items 2 and 3 keep the item's default.
        /// </summary>
        private const int ConstantMaximumFilledAppliances = 2;
        private readonly Services.ICurrentProjectService _currentProjectService;
        private readonly Services.IProjectStateService _projectStateService;
        private readonly Services.IProjectService _projectService;
        private readonly Services.IProjectBoardService _projectBoardService;
        private readonly Services.IProjectBoardNodeService _projectBoardNodeService;
        private readonly IApplianceRepository _applianceRepository;
        private readonly IApplianceComputingServiceFactory _applianceComputingServiceFactory;
        private readonly IApplianceGroupRepository _applianceGroupRepository;
        /// <summary>
        /// Created from the factory in Initialize rather than in the constructor, so it is null
        /// until Initialize runs. The validate command depends on it.
        /// </summary>
        private Services.IApplianceComputingService _applianceComputingService;
        private ICommand _validateCommand;
        private ObservableCollection<GenericProductsGroupModel> _groupedAppliances;
        /// <summary>
        /// Flat list across all groups, holding the same item instances shown through
        /// GroupedAppliances. Quantities changed in the view are therefore what validation and
        /// computation see.
        /// </summary>
        private List<ApplianceComputingItemViewModel> _appliances;
        /// <summary>
        /// Reassigned for every group while loading, so afterwards it holds only the last group's
        /// header.
        /// </summary>
        private GenericLabelItemViewModel _applianceGroupHeader;
        private BoardCreationParameter _parameter;

        public ApplianceComputationViewModel(IMvxLogProvider logProvider, IMvxNavigationService navigationService,
            IUserDialogs userDialogs, Services.IAnalyticsService analyticsService, Services.ICurrentProjectService currentProjectService,
            Services.IProjectStateService projectStateService,
            Services.IProjectService projectService,
            Services.IProjectBoardService projectBoardService,
            Services.IProjectBoardNodeService projectBoardNodeService, IApplianceRepository applianceRepository,
            IApplianceComputingServiceFactory applianceComputingServiceFactory,
            IApplianceGroupRepository applianceGroupRepository)
            : base(logProvider, navigationService, userDialogs, analyticsService)
        {
            _currentProjectService = currentProjectService;
            _projectStateService = projectStateService;
            _projectService = projectService;
            _projectBoardService = projectBoardService;
            _projectBoardNodeService = projectBoardNodeService;
            _applianceRepository = applianceRepository;
            _applianceComputingServiceFactory = applianceComputingServiceFactory;
            _applianceGroupRepository = applianceGroupRepository;
        }

        public ObservableCollection<GenericProductsGroupModel> GroupedAppliances
        {
            get => _groupedAppliances;
            set => SetProperty(ref _groupedAppliances, value);
        }

        #region Commands

        /// <summary>
        ///     Validate Command.
        /// </summary>
        public ICommand ValidateCommand
        {
            get => _validateCommand;
            set => SetProperty(ref _validateCommand, value);
        }

        #endregion

        public override void ViewAppeared()
        {
            // Skips the tracking and flag reset when the view model is already closed.
            if (IsClosed)
            {
                return;
            }

            base.ViewAppeared();

            // Reset every time the screen appears, not only on first load.
            _currentProjectService.IsCommunicationBoxUsed = false;

            AnalyticsService.TrackEvent("ApplianceComputing", null);
        }

        public override async Task Initialize()
        {
            // The service must exist before validation runs. Appliance loading itself does not use
            // it.
            _applianceComputingService = _applianceComputingServiceFactory.CreateInstance();

            await GetAppliancesAsync();
            await base.Initialize();
        }

        public override void Prepare(BoardCreationParameter parameter)
        {
            // The stored parameter's DistributionBoardNode is read during Initialize to exclude
            // meter appliances, and again during validation.
            _parameter = parameter;
        }

        protected override void SetupCommands()
        {
            // Can-execute is delegated to the base class's CanExecute.
            ValidateCommand = new MvxAsyncCommand(OnValidateCommandAsync, CanExecute);

            base.SetupCommands();
        }

        private async Task OnValidateCommandAsync()
        {
            //Check if nothing has been selected
            if (_appliances.All(appliance => appliance.Quantity == 0))
            {
                await UserDialogs.AlertAsync(AppResources.ApplianceComputingMessageSelectSomething);
                return;
            }

            // Receives the full item list, including items whose quantity is zero.
            if (!await _applianceComputingService.CheckIsSpaceAvailableForAppliancesAsync(_appliances))
            {
                //if meter configuration is created. Additional message has to be shown including meter appliances
                await UserDialogs.AlertAsync(_projectBoardNodeService.CheckIsMeterBoardConfigurationCreated(_parameter.DistributionBoardNode)
                    ? AppResources.ApplianceComputingMessageNoRoomMeterboard
                    : AppResources.ApplianceComputingMessageNoRoom);
                return;
            }

            // Passes a copy of the list. When computation returns false, nothing further happens
            // and no message is shown. Because of ConfigureAwait(false), the board registration,
            // save and navigation that follow may run off the original synchronization context.
            if (await _applianceComputingService.ComputeProductsAsync(_appliances.ToList()).ConfigureAwait(false))
            {
                // Only a newly created node is added to the project and saved here. For an
                // existing board, products are computed but no save happens in this method.
                if (_parameter.IsNewDistributionBoardNode)
                {
                    // Adding the board comes before generating trunking coordinates and saving, so
                    // the saved project contains the board with its coordinates.
                    _projectBoardService.AddBoard(_projectStateService.Project, _parameter.DistributionBoardNode);

                    _projectService.GenerateHouseholdTrunkingCoordinates(_parameter.DistributionBoardNode);

                    await _projectService.SaveProjectAsync(_projectStateService.Project);
                }

                // Carries the back-step presentation hint from the incoming parameter into the
                // main board screen's parameter.
                await NavigationService.ReplaceImmediatelyAsync<DistributionBoardMainViewModel, BaseRailedBoardMainParameter>(
                    new BaseRailedBoardMainParameter
                    {
                        MultipleBackStepsPresentationHint = _parameter.MultipleBackStepsPresentationHint
                    }, false);
            }
        }

        /// <summary>
        ///     Setting up the list of all appliances which could be added to a project
        /// </summary>
        private async Task GetAppliancesAsync()
        {
            var applianceProductGroups = new ObservableCollection<GenericProductsGroupModel>();

            _appliances = new List<ApplianceComputingItemViewModel>();

            // Groups decide the layout. When none come back, the ungrouped branch below loads
            // every appliance from the appliance repository instead.
            var applianceGroups = await _applianceGroupRepository.GetAllAsync();

            if (applianceGroups.Any())
            {
                // Ascending Order sets the order of the sections on screen.
                applianceGroups = applianceGroups.OrderBy(ag => ag.Order);

                foreach (var applianceGroup in applianceGroups)
                {
                    // Fetched synchronously per group. Each group's list is filtered
                    // independently, so the quantity-1 prefill applies to the first two appliances
                    // of every group.
                    var appliances = _applianceGroupRepository.GetAppliances(applianceGroup.Id);

                    var applianceProducts = GenerateApplianceList(appliances);

                    _appliances.AddRange(applianceProducts);

                    _applianceGroupHeader = new GenericLabelItemViewModel()
                    {
                        Text = applianceGroup.Label
                    };

                    // Each group adds two sections: a header section holding only the label item,
                    // then a product section titled with the screen title. Three groups therefore
                    // produce six sections.
                    applianceProductGroups.Add(new GenericProductsGroupModel("applianceGroupHeader", new ObservableCollection<MvvmCross.ViewModels.MvxNotifyPropertyChanged>
                    {
                        _applianceGroupHeader
                    }));

                    applianceProductGroups.Add(new GenericProductsGroupModel(AppResources.ApplianceComputingScreenTitle, new ObservableCollection<MvvmCross.ViewModels.MvxNotifyPropertyChanged>(applianceProducts)));
                }

                GroupedAppliances = applianceProductGroups;
            }
            else
            {
                var appliances = await _applianceRepository.GetAllAsync();

                var applianceProducts = GenerateApplianceList(appliances);

                _appliances.AddRange(applianceProducts);

                // Without groups there is one section and no header.
                applianceProductGroups.Add(new GenericProductsGroupModel(AppResources.ApplianceComputingScreenTitle, new
                    ObservableCollection<MvvmCross.ViewModels.MvxNotifyPropertyChanged>(applianceProducts)));

                GroupedAppliances = applianceProductGroups;
            }
        }

        /// <summary>
        /// Applies all required business rules while generating the appliance list
        /// </summary>
        /// <param name="appliances">Appliances retrieved from repository</param>
        private List<ApplianceComputingItemViewModel> GenerateApplianceList(IEnumerable<IAppliance> appliances)
        {
            // Peak-and-socket appliance types are dropped outright. The others are kept only if at
            // least one product has one of the four listed electrical behaviors. A null Products
            // collection makes the expression null, which is not true, so such appliances are
            // dropped.
            var availableAppliances = appliances.Where(ap =>
            {
                if (ap.ApplianceType == ApplianceType.PeakAndSocketCombo || ap.ApplianceType == ApplianceType.PeakAndSocket)
                {
                    return false;
                }

                return ap.Products?.Any(p =>
                           p.ElectricalBehavior == ProductElectricalBehaviorType.Local ||
                           p.ElectricalBehavior == ProductElectricalBehaviorType.OneWayPeakProtection ||
                           p.ElectricalBehavior == ProductElectricalBehaviorType.TwoWayPeakProtection ||
                           p.ElectricalBehavior == ProductElectricalBehaviorType.CommunicationBox) == true;
            }).ToList();

            // Appliances already assigned to a meter in the board's meter configuration are hidden
            // from this screen.
            var exceptAppliances = GetExceptAppliances();

            // LINQ Except uses the appliances' default equality and also yields distinct elements.
            // Duplicates in the filtered list are therefore collapsed here.
            availableAppliances = availableAppliances.Except(exceptAppliances).ToList();

            var applianceProducts = new List<ApplianceComputingItemViewModel>(availableAppliances.Count);

            foreach (var appliance in availableAppliances)
            {
                var item = new ApplianceComputingItemViewModel
                {
                    Appliance = appliance
                };

                // Since the list is distinct after Except, IndexOf matches the loop position.
                // Example: with 3 appliances, indexes 0 and 1 are below 2 and get quantity 1,
                // while index 2 does not.
                if (availableAppliances.IndexOf(appliance) < ConstantMaximumFilledAppliances)
                {
                    item.Quantity = 1;
                }

                applianceProducts.Add(item);
            }

            return applianceProducts;
        }

        /// <summary>
        /// Returns list of appliances which are configured with Meter
        /// </summary>
        private List<IAppliance> GetExceptAppliances()
        {
            var exceptAppliances = new List<IAppliance>();

            // A board without a meter configuration yields an empty list, so nothing is excluded.
            var meterBoardConfig = _parameter.DistributionBoardNode.MeterBoardConfiguration;

            meterBoardConfig?.ForeachAppliance(meterBoardMeterAppliance =>
            {
                // Only consumer, commune and consumer-metering-only meter appliances are excluded.
                // Appliances under other meter types stay selectable.
                if (meterBoardMeterAppliance.MeterAppliance.MeterApplianceType == MeterApplianceType.Consumer ||
                    meterBoardMeterAppliance.MeterAppliance.MeterApplianceType == MeterApplianceType.Commune
                    || meterBoardMeterAppliance.MeterAppliance.MeterApplianceType == MeterApplianceType.ConsumerMeteringOnly)
                {
                    exceptAppliances.Add(meterBoardMeterAppliance.MeterAppliance.Appliance);
                }
            });

            return exceptAppliances;
        }
    }
}
