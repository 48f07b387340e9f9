/*
 * Lists the meter slots of the current distribution board as numbered items and, when one is
 * picked, opens the meter products screen for that slot. ViewAppearing rebuilds Meters each time
 * the view appears, but only once a meter board configuration exists. Prepare sets the mode: when
 * a node to move is passed in, picking a slot first checks that the slot has room, and the
 * products screen then replaces this one. Each item holds its slot only through a weak reference,
 * and the slot reaches the next screen as an id issued by the navigation parameter service.
 */
using DataLayer.Portable.Catalog;
using DataLayer.Portable.Infrastructure;
using DataLayer.Portable.Installation;
using Message.Portable.Resources;
using MvvmCross.Commands;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using RenroFen.Extensions;
using RenroFen.Parameters;
using RenroFen.Results;
using RenroFen.Services;
using RenroFen.ViewModels.Items;
using RenroFen.ViewModels.Projects.MeterBoard.Helpers;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Acr.UserDialogs;
using RenroFen.Models;

namespace RenroFen.ViewModels.Projects.MeterBoard
{
    public class MetersViewModel : BaseNavigationViewModel<MetersParameter, EmptyResult>
    {
        private readonly ICurrentProjectService _currentProjectService;
        private readonly ILocalImageService _localImageService;
        private readonly INavigationParameterService _navigationParameterService;
        private readonly IMarketFeatureService _marketFeatureService;
        private readonly IMeterApplianceRepository _meterApplianceRepository;
        private readonly IProjectStateService _projectStateService;

        /// <summary>
        /// Replaced as a whole on each ViewAppearing rather than edited in place.
        /// </summary>
        private ObservableCollection<MeterItemViewModel> _meters;
        private ICommand _selectMeterCommand;
        private bool _isMoveMode;
        private TreeNodeModel _nodeToMove;

        public MetersViewModel(IMvxLogProvider logProvider, IMvxNavigationService navigationService, IUserDialogs userDialogs, IAnalyticsService analyticsService, ICurrentProjectService currentProjectService, ILocalImageService localImageService, INavigationParameterService navigationParameterService, IMarketFeatureService marketFeatureService, IMeterApplianceRepository meterApplianceRepository, IProjectStateService projectStateService) : base(logProvider, navigationService, userDialogs, analyticsService)
        {
            _currentProjectService = currentProjectService;
            _localImageService = localImageService;
            _navigationParameterService = navigationParameterService;
            _marketFeatureService = marketFeatureService;
            _meterApplianceRepository = meterApplianceRepository;
            _projectStateService = projectStateService;
        }

        public ObservableCollection<MeterItemViewModel> Meters
        {
            get => _meters;
            set => SetProperty(ref _meters, value);
        }

        public bool IsMoveMode
        {
            get => _isMoveMode;
            set => SetProperty(ref _isMoveMode, value);
        }

        public ICommand SelectMeterCommand
        {
            get => _selectMeterCommand;
            set => SetProperty(ref _selectMeterCommand, value);
        }

        public override void Prepare(MetersParameter parameter)
        {
            // Move mode is derived only from NodeToMove being non-null, and both values are kept
            // because OnSelectMeterCommandAsync reads them later.
            IsMoveMode = parameter.NodeToMove != null;
            _nodeToMove = parameter.NodeToMove;
        }

        public override void ViewAppearing()
        {
            base.ViewAppearing();

            // Without a configuration, Meters keeps its previous value, which is null on the first
            // appearance.
            if (!_currentProjectService.IsMeterBoardConfigurationCreated)
                return;

            var metersData = GetMetersData();
            Meters = new ObservableCollection<MeterItemViewModel>(metersData);
        }

        public override void ViewDestroy(bool viewFinishing = true)
        {
            // The base always receives false, whatever viewFinishing is.
            base.ViewDestroy(false);
        }

        protected override void SetupCommands()
        {
            base.SetupCommands();
            SelectMeterCommand = new MvxAsyncCommand<MeterItemViewModel>(OnSelectMeterCommandAsync, CanExecute);
        }

        /// <summary>
        /// Walks the slots in ForeachMeterSlot order. Index counts only the slots that are kept, so
        /// slots A, B (with a home connected control) and C become items 1 and 2 for A and C.
        /// </summary>
        private List<MeterItemViewModel> GetMetersData()
        {
            var meters = new List<MeterItemViewModel>();
            var index = 1;
            _projectStateService.DistributionBoardNode.MeterBoardConfiguration.ForeachMeterSlot(meterBoardMeterSlot =>
            {
                if (meterBoardMeterSlot.Appliances.Any(appliance =>
                    appliance.MeterAppliance.MeterApplianceType == MeterApplianceType.HomeConnectedControl))
                    return;

                // Defaults are the slot's own appliance text and the pictogram of its first
                // appliance. A slot with no appliances gets a null pictogram.
                var applianceText = meterBoardMeterSlot.GetApplianceText();

                string pictogramFilePath = null;
                var defaultPictogramFilePath = meterBoardMeterSlot.Appliances.FirstOrDefault();
                if (defaultPictogramFilePath != null)
                {
                    pictogramFilePath = _localImageService.GetFileName(defaultPictogramFilePath.MeterAppliance.PictogramFileName, _localImageService.AppliancePictograph);
                }

                foreach (var applianceMeterSlot in meterBoardMeterSlot.Appliances)
                {
                    // For an energy management system appliance whose repository record has
                    // HasEnergyManagementSystem true, both text and pictogram are overridden. A
                    // null or false value leaves the defaults.
                    if (applianceMeterSlot.MeterAppliance.MeterApplianceType == MeterApplianceType.EnergyManagementSystem)
                    {
                        var meterAppliance = _meterApplianceRepository.FindById(applianceMeterSlot.IdMeterAppliance);
                        if (meterAppliance.HasEnergyManagementSystem != null)
                        {
                            if (meterAppliance.HasEnergyManagementSystem ?? false)
                            {
                                foreach (var flowMeterAppliance in
                                    meterBoardMeterSlot.Appliances.Where(flowMeterAppliance =>
                                        flowMeterAppliance.MeterAppliance.MeterApplianceType ==
                                        MeterApplianceType.FlowMeter))
                                {
                                    // Each pass overwrites the text, so with several flow meters
                                    // the last one's label wins, and with none the text is
                                    // unchanged.
                                    applianceText = flowMeterAppliance.MeterAppliance.Label + " " +
                                                    AppResources.MeterboardSummaryScreenMetersWithFlow;
                                }

                                pictogramFilePath = _localImageService.GetFileName(meterAppliance.PictogramFileName,
                                    _localImageService.AppliancePictograph);
                            }
                        }
                    }
                }

                meters.Add(new MeterItemViewModel
                {
                    Index = index,
                    ApplianceText = applianceText,
                    Description = string.Empty,
                    IsAboveDistributionField = meterBoardMeterSlot.IsAboveDistributionField,
                    PictogramFilePath = pictogramFilePath,
                    MeterSlot = new System.WeakReference<IMeterBoardMeterSlot>(meterBoardMeterSlot)
                });
                index++;
            });

            return meters;
        }

        /// <summary>
        /// Returns false outside move mode. It adds the products already in the slot to the tree
        /// nodes linked to that meter under the current root, with a null node list counting as
        /// zero. The limit depends on IsAboveDistributionField. The check is strict, so there must
        /// be room for one more: with a limit of 4, 2 products plus 1 node passes and 3 plus 1
        /// fails.
        /// </summary>
        private async Task<bool> IsMoveToMeterPossibleAsync(IMeterBoardMeterSlot meterSlot)
        {
            if (!IsMoveMode)
                return false;

            var distributionTreeService = _marketFeatureService.CreateDistributionTreeService();
            var meterProductCount = MeterSlotProductItemHelper.GetMeterSlotProductCount(meterSlot);
            var nodeCount = (await distributionTreeService.GetTreeNodesForMeterAsync(meterSlot, _currentProjectService.CurrentRootTreeNode))?.Count ?? 0;
            var maxCount = meterSlot.IsAboveDistributionField ? MeterSlotProductItemHelper.ConstantMaxMeterAboveDistributionItems : MeterSlotProductItemHelper.ConstantMaxMeterItems;
            return meterProductCount + nodeCount < maxCount;
        }

        private async Task OnSelectMeterCommandAsync(MeterItemViewModel meterItemViewModel)
        {
            if (!meterItemViewModel.MeterSlot.TryGetTarget(out var meterSlot))
            {
                return;
            }

            // The capacity check applies only in move mode. The alert text depends on whether the
            // slot is above the distribution field.
            if (IsMoveMode && !(await IsMoveToMeterPossibleAsync(meterSlot)))
            {
                await UserDialogs.AlertAsync(meterSlot.IsAboveDistributionField ? AppResources.MetersScreenMoveToAboveDistributionMax : string.Format(AppResources.MetersScreenMoveToMax, meterSlot.GetApplianceText()), null, AppResources.GlobalOK).ConfigureAwait(false);
                return;
            }

            // The slot is handed over as a parameter id, and the meter number shown on the next
            // screen is the item's 1-based Index.
            var parameterId = _navigationParameterService.AddParameter(meterSlot);
            var meterNumber = meterItemViewModel.Index;

            var meterProductsParameter = new MeterProductsParameter(parameterId, meterNumber) {PreviousViewModel = this};
            // In move mode the pending node travels on and the products screen is opened with
            // ReplaceImmediatelyAsync. Otherwise it is opened with Navigate.
            if (IsMoveMode)
            {
                meterProductsParameter.NodeToMove = _nodeToMove;
                await NavigationService.ReplaceImmediatelyAsync<MeterProductsViewModel, MeterProductsParameter>(meterProductsParameter);
            }
            else
            {
                await NavigationService.Navigate<MeterProductsViewModel, MeterProductsParameter, EmptyResult>(meterProductsParameter);
            }
        }
    }
}
