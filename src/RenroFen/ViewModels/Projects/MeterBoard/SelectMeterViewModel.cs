/*
 * Shows the distribution board's meter slots and lets the user pick the one slot that sits above
 * the distribution field, saving the project after each change. ViewAppearing fills Meters and the
 * parallel _meterSlots list in the same order, skipping slots that contain a home connected
 * control appliance, so an item's Index minus one addresses its slot. CanBeAboveDistributionField
 * marks which items may be picked. A pick is checked against the above-distribution limit, then
 * the flag is cleared on every item and slot, set on the chosen pair, and the project is saved.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Acr.UserDialogs;
using DataLayer.Portable.Catalog;
using DataLayer.Portable.Infrastructure;
using DataLayer.Portable.Installation;
using Message.Portable.Resources;
using MvvmCross.Commands;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using RenroFen.Extensions;
using RenroFen.Results;
using RenroFen.Services;
using RenroFen.ViewModels.Items;
using RenroFen.ViewModels.Projects.MeterBoard.Helpers;

namespace RenroFen.ViewModels.Projects.MeterBoard
{
    public class SelectMeterViewModel : BaseNavigationViewModelResult<EmptyResult>
    {
        private readonly ICurrentProjectService _currentProjectService;
        private readonly ILocalImageService _localImageService;
        private readonly IProjectService _projectService;
        private readonly IMarketFeatureService _marketFeatureService;
        private readonly IMeterApplianceRepository _meterApplianceRepository;
        private readonly IProjectStateService _projectStateService;
        private readonly IProjectBoardNodeService _projectBoardNodeService;

        /// <summary>
        /// Parallel to Meters: position i holds the slot of the item whose Index is i + 1. It is
        /// filled only in ViewAppearing.
        /// </summary>
        private List<IMeterBoardMeterSlot> _meterSlots = new List<IMeterBoardMeterSlot>();

        private ObservableCollection<MeterItemViewModel> _meters;
        private ICommand _selectMeterCommand;

        public SelectMeterViewModel(IMvxLogProvider logProvider, IMvxNavigationService navigationService, IUserDialogs userDialogs, IAnalyticsService analyticsService, ICurrentProjectService currentProjectService, ILocalImageService localImageService, IProjectService projectService, IMarketFeatureService marketFeatureService, IMeterApplianceRepository meterApplianceRepository, IProjectStateService projectStateService, IProjectBoardNodeService projectBoardNodeService) : base(logProvider, navigationService, userDialogs, analyticsService)
        {
            _currentProjectService = currentProjectService;
            _localImageService = localImageService;
            _projectService = projectService;
            _marketFeatureService = marketFeatureService;
            _meterApplianceRepository = meterApplianceRepository;
            _projectStateService = projectStateService;
            _projectBoardNodeService = projectBoardNodeService;
        }

        public ObservableCollection<MeterItemViewModel> Meters
        {
            get => _meters;
            set => SetProperty(ref _meters, value);
        }

        public ICommand SelectMeterCommand
        {
            get => _selectMeterCommand;
            set => SetProperty(ref _selectMeterCommand, value);
        }

        public override void ViewAppearing()
        {
            base.ViewAppearing();

            // When the configuration does not exist, Meters and _meterSlots both keep their
            // previous contents.
            if (!_projectBoardNodeService.CheckIsMeterBoardConfigurationCreated(_projectStateService.DistributionBoardNode))
                return;

            var metersData = new List<MeterItemViewModel>();
            // Ends up holding the last slot flagged above distribution in walk order, or null if
            // none is flagged.
            IMeterBoardMeterSlot meterBoardMeterSlotAbove = null;

            _meterSlots.Clear();
            var index = 1;
            // The nesting order of enclosures, kits, fields and slots fixes the item numbering and
            // the order of _meterSlots.
            foreach (var enclosure in _projectStateService.DistributionBoardNode.MeterBoardConfiguration.Enclosures)
            {
                foreach (var kit in enclosure.Kits)
                {
                    foreach (var field in kit.Fields)
                    {
                        foreach (var meterBoardMeterSlot in field.MeterSlots)
                        {
                            if (!meterBoardMeterSlot.Appliances.Any(appliance =>
                                appliance.MeterAppliance.MeterApplianceType == MeterApplianceType.HomeConnectedControl))
                            {
                                _meterSlots.Add(meterBoardMeterSlot);

                                // Appliance labels are joined with single spaces, so labels X and
                                // Y give "X Y".
                                var applianceText = string.Join(" ", meterBoardMeterSlot.Appliances
                                    .Where(appliance => appliance.MeterAppliance.MeterApplianceType != MeterApplianceType.HomeConnectedControl)
                                    .Select((appliance) => appliance.MeterAppliance.Label));

                                string pictogramFilePath = null;
                                var defaultPictogramFilePath = meterBoardMeterSlot.Appliances.FirstOrDefault();
                                if (defaultPictogramFilePath != null)
                                {
                                    pictogramFilePath = _localImageService.GetFileName(defaultPictogramFilePath.MeterAppliance.PictogramFileName, _localImageService.AppliancePictograph);
                                }

                                // Applies the same override as MetersViewModel. An energy
                                // management system appliance whose record has
                                // HasEnergyManagementSystem true replaces the text with the last
                                // flow meter's label plus a suffix, and takes its pictogram from
                                // the repository record.
                                foreach (var applianceMeterSlot in meterBoardMeterSlot.Appliances)
                                {
                                    if (applianceMeterSlot.MeterAppliance.MeterApplianceType == MeterApplianceType.EnergyManagementSystem)
                                    {
                                        var meterAppliance = _meterApplianceRepository.FindById(applianceMeterSlot.IdMeterAppliance);
                                        if (meterAppliance.HasEnergyManagementSystem != null)
                                        {
                                            if (meterAppliance.HasEnergyManagementSystem ?? false)
                                            {
                                                foreach (var flowMeterAppliance in meterBoardMeterSlot.Appliances.Where(flowMeterAppliance => flowMeterAppliance.MeterAppliance.MeterApplianceType == MeterApplianceType.FlowMeter))
                                                {
                                                    applianceText = flowMeterAppliance.MeterAppliance.Label + " " + AppResources.MeterboardSummaryScreenMetersWithFlow;
                                                }

                                                pictogramFilePath = _localImageService.GetFileName(meterAppliance.PictogramFileName, _localImageService.AppliancePictograph);
                                            }
                                        }
                                    }
                                }

                                if (meterBoardMeterSlot.IsAboveDistributionField)
                                {
                                    meterBoardMeterSlotAbove = meterBoardMeterSlot;
                                }

                                // By default, only a slot that holds a flow meter may be chosen as
                                // above distribution.
                                metersData.Add(new MeterItemViewModel
                                {
                                    Index = index,
                                    ApplianceText = applianceText,
                                    Description = string.Empty,
                                    IsAboveDistributionField = meterBoardMeterSlot.IsAboveDistributionField,
                                    PictogramFilePath = pictogramFilePath,
                                    CanBeAboveDistributionField = meterBoardMeterSlot.Appliances.Any(appliance => (appliance.MeterAppliance.MeterApplianceType == MeterApplianceType.FlowMeter))
                                });
                                index++;
                            }
                        }
                    }
                }
            }

            // If the current above-distribution slot has a flow meter together with an energy
            // management system or a remote control receiver, each item's eligibility is set equal
            // to its own flag. Only that slot stays eligible, and the early return in
            // OnSelectMeterCommandAsync ignores it, so no item can then be picked.
            if (meterBoardMeterSlotAbove != null)
            {
                if (meterBoardMeterSlotAbove.Appliances.Any(appliance =>
                    appliance.MeterAppliance.MeterApplianceType == MeterApplianceType.FlowMeter))
                {
                    if (meterBoardMeterSlotAbove.Appliances.Any(appliance =>
                        appliance.MeterAppliance.MeterApplianceType == MeterApplianceType.EnergyManagementSystem ||
                        appliance.MeterAppliance.MeterApplianceType == MeterApplianceType.RemoteControlReceiver))
                    {
                        metersData.ForEach(meter =>
                        {
                            meter.CanBeAboveDistributionField = meter.IsAboveDistributionField;
                        });
                    }
                }
            }

            Meters = new ObservableCollection<MeterItemViewModel>(metersData);
        }

        protected override void SetupCommands()
        {
            base.SetupCommands();
            SelectMeterCommand = new MvxAsyncCommand<MeterItemViewModel>(OnSelectMeterCommandAsync, CanExecute);
        }

        private async Task OnSelectMeterCommandAsync(MeterItemViewModel meterItemViewModel)
        {
            // A tap on the slot that is already above, or on a slot that is not eligible, does
            // nothing.
            if (meterItemViewModel.IsAboveDistributionField || !meterItemViewModel.CanBeAboveDistributionField)
                return;

            // Relies on the parallel ordering: Index 3 reads _meterSlots[2].
            var meterBoardMeterSlot = _meterSlots.ElementAt(meterItemViewModel.Index - 1);
            // The limit check runs before anything is changed, so a refused pick leaves every flag
            // as it was.
            if (!(await CanBeAboveDistributionFieldAsync(meterBoardMeterSlot)))
            {
                await UserDialogs.AlertAsync(AppResources.SelectMeterAboveDistributionMax, null, AppResources.GlobalOK).ConfigureAwait(false);
                return;
            }

            // Items and slots are cleared separately because these items carry no slot reference,
            // and this keeps exactly one pair flagged afterwards.
            Meters.ForEach(meter =>
            {
                meter.IsAboveDistributionField = false;
            });

            _meterSlots.ForEach(meterSlot =>
            {
                meterSlot.IsAboveDistributionField = false;
            });

            meterItemViewModel.IsAboveDistributionField = true;
            meterBoardMeterSlot.IsAboveDistributionField = true;
            // Persists the new flags. The in-memory flags are already changed before the save is
            // awaited.
            await _projectService.SaveProjectAsync(_projectStateService.Project);
        }

        private async Task<bool> CanBeAboveDistributionFieldAsync(IMeterBoardMeterSlot meterSlot)
        {
            var distributionTreeService = _marketFeatureService.CreateDistributionTreeService();
            var meterProductCount = MeterSlotProductItemHelper.GetMeterSlotProductCount(meterSlot);
            var nodeCount = (await distributionTreeService.GetTreeNodesForMeterAsync(meterSlot, _currentProjectService.CurrentRootTreeNode))?.Count ?? 0;
            const int maxCount = MeterSlotProductItemHelper.ConstantMaxMeterAboveDistributionItems;
            // Unlike the move check, this test is inclusive, so a slot exactly at the limit still
            // qualifies: with a limit of 4, a total of 4 passes and 5 fails.
            return meterProductCount + nodeCount <= maxCount;
        }
    }
}
