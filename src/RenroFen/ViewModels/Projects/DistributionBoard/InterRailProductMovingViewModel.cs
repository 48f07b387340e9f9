/*
 * Lets the user move one rail product group to a new spot on its own rail or on another
 * distribution rail, then saves the project. Prepare stores the group, Initialize picks the
 * candidate rails (from meter board fields or the plain rail list), and
 * CalculateAvailableMovingSpace writes a per-module availability list onto each rail. Choosing a
 * module runs DoMoveRailProductGroupAsync. It turns that module into a half-module start position
 * with FindBestPositionThatFits, moves the group, saves, publishes an InterRailMovingMessage and
 * closes; ExitCommand closes without moving. _rails and each rail's ModuleAvailabilities are
 * shared between these steps, so availability must be computed before any move.
 */
using DataLayer.Portable;
using DataLayer.Portable.Catalog;
using DataLayer.Portable.Installation;
using Message.Portable.Resources;
using MvvmCross.Commands;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using RenroFen.Extensions;
using RenroFen.Messages;
using RenroFen.Models;
using RenroFen.Models.MeterBoard;
using RenroFen.Results;
using RenroFen.Services;
using RenroFen.ViewModels.Items;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Acr.UserDialogs;

namespace RenroFen.ViewModels.Projects.DistributionBoard
{
    public class InterRailProductMovingViewModel : BaseNavigationViewModel<RailProductGroupModel, InterRailProductMovingResult>
    {
        private readonly ICurrentProjectService _currentProjectService;
        private readonly IMvxMessenger _messenger;
        private readonly IMarketFeatureService _marketFeatureService;
        private readonly IEnclosureService _enclosureService;
        private readonly IProjectStateService _projectStateService;

        /// <summary>
        /// The group being moved. It is set in Prepare and read by Initialize, the availability
        /// computation and the move, so Prepare must run first.
        /// </summary>
        private RailProductGroupModel _currentRailProductGroup;
        private FieldSelectorViewModel _fieldSelectorViewModel;
        private MvxObservableCollection<InterRailProductMovingItemViewModel> _distributionRails;
        private ICommand _moveRailProductGroupCommand;
        private ICommand _exitCommand;
        /// <summary>
        /// Set on the first accepted move and never reset, so one instance performs at most one
        /// move even if the command fires again.
        /// </summary>
        private bool _selectionAlreadyDone;
        /// <summary>
        /// Rails whose availability is computed. Initialize fills it and SelectedFieldChangedAsync
        /// adds to it.
        /// </summary>
        private List<DistributionRailModel> _rails;

        public InterRailProductMovingViewModel(ICurrentProjectService currentProjectService, IMvxMessenger messenger,
            IMvxLogProvider logProvider, IMvxNavigationService navigationService,
            IUserDialogs userDialogs, IAnalyticsService analyticsService, IMarketFeatureService marketFeatureService,
            IEnclosureService enclosureService, IProjectStateService projectStateService)
            : base(logProvider, navigationService, userDialogs, analyticsService)
        {
            _currentProjectService = currentProjectService;
            _messenger = messenger;
            _marketFeatureService = marketFeatureService;
            _enclosureService = enclosureService;
            _projectStateService = projectStateService;
        }

        public MvxObservableCollection<InterRailProductMovingItemViewModel> DistributionRails
        {
            get => _distributionRails;
            set => SetProperty(ref _distributionRails, value);
        }

        public FieldSelectorViewModel FieldSelectorViewModel
        {
            get => _fieldSelectorViewModel;
            set => SetProperty(ref _fieldSelectorViewModel, value);
        }

        public ICommand MoveRailProductGroupCommand
        {
            get => _moveRailProductGroupCommand;
            set => SetProperty(ref _moveRailProductGroupCommand, value);
        }

        public ICommand ExitCommand
        {
            get => _exitCommand;
            set => SetProperty(ref _exitCommand, value);
        }

        public bool IsRightToLeft => _marketFeatureService.IsDistributionBoardRightToLeft;

        public override async Task Initialize()
        {
            await base.Initialize();

            // With no current rails nothing is built, and DistributionRails stays null.
            if (_currentProjectService.CurrentRails != null)
            {
                if (_currentProjectService.IsMeterBoardConfigurationCreated)
                {
                    var fields = new List<FieldItemViewModel>();
                    var fieldOrder = 0;
                    // Fields are numbered from 1 in list order, and each field that holds the
                    // group's current rail starts selected.
                    foreach (var field in _currentProjectService.CurrentProjectModel.MeterBoardConfigurationModel.Fields)
                    {
                        fieldOrder++;
                        fields.Add(new FieldItemViewModel
                        {
                            Order = fieldOrder,
                            FieldModel = field,
                            IsSelected = field.Rails.Contains(_currentRailProductGroup.DistributionRailModel)
                        });
                    }

                    var protectNeutral = false;
                    // A neutral bar whose protecting meter appliance is anything but an outgoing
                    // circuit breaker stays within the selected field: only that field's rails are
                    // offered.
                    if (_currentRailProductGroup.ZPlanBehaviourType == ZPlanBehaviourType.NeutralBar)
                    {
                        var meterApplianceForProduct = GetMeterApplianceForProduct(_currentRailProductGroup);

                        if (meterApplianceForProduct != null &&
                            meterApplianceForProduct.MeterAppliance.MeterApplianceType !=
                            MeterApplianceType.OutgoingCircuitBreaker)
                        {
                            protectNeutral = true;
                        }
                    }

                    // Changing the field selection rebuilds the rail list through
                    // SelectedFieldChangedAsync.
                    FieldSelectorViewModel = new FieldSelectorViewModel(fields, false,
                        _currentRailProductGroup.ZPlanBehaviourType != ZPlanBehaviourType.NeutralBar)
                    { SelectedChangedCommand = new MvxAsyncCommand(SelectedFieldChangedAsync, CanExecute) };

                    if (protectNeutral)
                    {
                        _rails = _currentProjectService.CurrentProjectModel.MeterBoardConfigurationModel
                            .SelectedFieldModel
                            .Rails.ToList();
                        DistributionRails = new MvxObservableCollection<InterRailProductMovingItemViewModel>(
                            _rails.Select(rail => new InterRailProductMovingItemViewModel
                            {
                                Title = rail.OrderLabel,
                                Rail = rail
                            }));
                    }
                    else
                    {
                        _rails = new List<DistributionRailModel>();
                        var fieldsSource = _currentProjectService.CurrentProjectModel.MeterBoardConfigurationModel.Fields;
                        DistributionRails = new MvxObservableCollection<InterRailProductMovingItemViewModel>();
                        var index = 0;
                        // index counts every field, including skipped ones, so the title's field
                        // number matches the field's position: a rail in the third field gets
                        // FieldSelectorFieldX formatted with 3.
                        foreach (var field in fieldsSource)
                        {
                            // Only fields containing the group's current rail contribute rails
                            // here; other fields can be added through the field selector.
                            if (field.HasDistributionRails && field.Rails.Contains(_currentRailProductGroup.DistributionRailModel))
                            {
                                DistributionRails.AddRange(field.Rails.Select(rail => new InterRailProductMovingItemViewModel
                                {
                                    Title = string.Format(AppResources.FieldSelectorFieldX, index + 1) + " " + rail.OrderLabel,
                                    Rail = rail
                                }));
                                _rails.AddRange(field.Rails);
                            }
                            index++;
                        }
                    }
                }
                else
                {
                    // On bottom-to-top boards the rails are listed by descending Order, so the
                    // highest Order shows first.
                    _rails = _marketFeatureService.IsDistributionBoardBottomToTop
                        ? _currentProjectService.CurrentRails.OrderByDescending(rail => rail.Order).ToList()
                        : _currentProjectService.CurrentRails.ToList();
                    DistributionRails = new MvxObservableCollection<InterRailProductMovingItemViewModel>(
                        _rails.Select(rail => new InterRailProductMovingItemViewModel
                        {
                            Title = rail.OrderLabel,
                            Rail = rail
                        }));
                }

                CalculateAvailableMovingSpace();
            }
        }

        /// <summary>
        /// For every rail in _rails, builds a list of half-module slots from its product groups and
        /// removes free runs too short for the moving group. It then merges slot pairs into one
        /// entry per module, tagged Available, NoSpaceLeft, NoSpaceRight or NoSpace. The result
        /// goes to rail.ModuleAvailabilities, which the view shows and FindBestPositionThatFits
        /// reads.
        /// </summary>
        private void CalculateAvailableMovingSpace()
        {
            var numberModulePerRail = _enclosureService.GetModulePerRailCount(_projectStateService.DistributionBoardNode);
            var railProductGroupModule = _currentRailProductGroup.NumberModule;
            foreach (var rail in _rails)
            {
                var moduleAvailabilities = new MvxObservableCollection<ModuleAvailabilityModel>();

                if (rail.RailProductsGroups != null)
                {
                    foreach (var railProductGroup in rail.RailProductsGroups)
                    {
                        // An empty product adds a single Available half-module slot; an occupied
                        // group adds two NoSpace slots per module, so a 2-module group adds 4.
                        if (railProductGroup.IsEmptyProduct())
                        {
                            // The label is taken from the slot count before adding, halved: slots
                            // 0 and 1 get 1, slots 2 and 3 get 2. Right to left counts down from
                            // the rail width instead, so on an 18-module rail the first two slots
                            // get 18.
                            moduleAvailabilities.Add(new ModuleAvailabilityModel
                            {
                                Availability = ModuleAvailability.Available,
                                ModuleNumber = _marketFeatureService.IsDistributionBoardRightToLeft
                                    ? ((int)numberModulePerRail - moduleAvailabilities.Count / 2).ToString()
                                    : (moduleAvailabilities.Count / 2 + 1).ToString()
                            });
                            continue;
                        }

                        for (var j = 0; j < railProductGroup.NumberModule * 2; j++)
                        {
                            moduleAvailabilities.Add(new ModuleAvailabilityModel
                            {
                                Availability = ModuleAvailability.NoSpace,
                                ModuleNumber = _marketFeatureService.IsDistributionBoardRightToLeft
                                    ? ((int)numberModulePerRail - moduleAvailabilities.Count / 2).ToString()
                                    : (moduleAvailabilities.Count / 2 + 1).ToString()
                            });
                        }
                    }
                }

                // Compute spaces between 2 modules for all rail product group
                if (railProductGroupModule > 0.5m)
                {
                    // Runs only when the group is wider than half a module, since any single free
                    // half slot fits a half-module group. A run of Available slots ends at a
                    // NoSpace slot or at the last slot. If the run has fewer slots than twice the
                    // group width, it is marked NoSpace together with the slot that ended it.
                    // Example: a 1-module group needs 2 slots, so a lone free slot before an
                    // occupied one becomes NoSpace.
                    var contiguousAvailabilities = 0;
                    for (var j = 0; j < moduleAvailabilities.Count; j++)
                    {
                        if (moduleAvailabilities[j].Availability == ModuleAvailability.Available)
                        {
                            contiguousAvailabilities++;
                        }

                        if (moduleAvailabilities[j].Availability != ModuleAvailability.NoSpace &&
                            j != moduleAvailabilities.Count - 1)
                        {
                            continue;
                        }

                        if (contiguousAvailabilities < railProductGroupModule * 2)
                        {
                            for (var i = 0; i <= contiguousAvailabilities && j - i >= 0; i++)
                            {
                                moduleAvailabilities[j - i].Availability = ModuleAvailability.NoSpace;
                            }
                        }

                        contiguousAvailabilities = 0;
                    }
                }

                // We just need pole spaces, so we can reduce the collection by 2 
                var moduleAvailabilitiesCount = moduleAvailabilities.Count / 2;
                // After each removal, entries j and j+1 are the original slots 2j and 2j+1.
                // Looping over half the count therefore merges each pair into entry j, which keeps
                // its first-half label and gets its module index and rail.
                for (var j = 0; j < moduleAvailabilitiesCount; j++)
                {
                    var currentAvailable = moduleAvailabilities[j].Availability == ModuleAvailability.Available;
                    var nextAvailable = moduleAvailabilities[j + 1].Availability == ModuleAvailability.Available;
                    if (currentAvailable & nextAvailable)
                    {
                        moduleAvailabilities[j].Availability = ModuleAvailability.Available;
                    }
                    else if (currentAvailable && !nextAvailable)
                    {
                        // Only the left half is free; the right side of this module is taken.
                        moduleAvailabilities[j].Availability = ModuleAvailability.NoSpaceRight;
                    }
                    else if (!currentAvailable & nextAvailable)
                    {
                        // Only the right half is free; the left side of this module is taken.
                        moduleAvailabilities[j].Availability = ModuleAvailability.NoSpaceLeft;
                    }
                    else
                    {
                        moduleAvailabilities[j].Availability = ModuleAvailability.NoSpace;
                    }

                    moduleAvailabilities[j].ModuleIndex = j;
                    moduleAvailabilities[j].DistributionRailModel = rail;
                    moduleAvailabilities.RemoveAt(j + 1);
                }

                rail.ModuleAvailabilities = moduleAvailabilities;
                // A rail with no free module, or with no entries at all (All is true on an empty
                // list), is flagged as having insufficient room.
                rail.HasInsufficientRoom = moduleAvailabilities.All(module =>
                    module.Availability == ModuleAvailability.NoSpace);
            }
        }

        /// <summary>
        /// Rebuilds the displayed rails from the fields now selected, titling each rail with its
        /// field number counted over all fields. It then adds those rails to _rails and recomputes
        /// availability.
        /// </summary>
        private async Task SelectedFieldChangedAsync()
        {
            DistributionRails = new MvxObservableCollection<InterRailProductMovingItemViewModel>();
            var index = 0;
            foreach (var fieldViewModel in FieldSelectorViewModel.Fields)
            {
                if (fieldViewModel.FieldModel.HasDistributionRails && fieldViewModel.IsSelected)
                {
                    DistributionRails.AddRange(fieldViewModel.FieldModel.Rails.Select(rail => new InterRailProductMovingItemViewModel
                    {
                        Title = string.Format(AppResources.FieldSelectorFieldX, index + 1) + " " + rail.OrderLabel,
                        Rail = rail
                    }));
                    _rails.AddRange(fieldViewModel.FieldModel.Rails);
                }

                index++;
            }

            CalculateAvailableMovingSpace();
        }

        /// <summary>
        /// Walks enclosures, kits, fields, meter slots and appliances of the board's meter board
        /// configuration. Returns the first appliance whose protection device points at the group's
        /// Guid, or null when none does.
        /// </summary>
        private IMeterBoardMeterAppliance GetMeterApplianceForProduct(RailProductGroupModel currentRailProductGroup)
        {
            foreach (var enclosure in _projectStateService.DistributionBoardNode.MeterBoardConfiguration.Enclosures)
            {
                foreach (var kit in enclosure.Kits)
                {
                    foreach (var field in kit.Fields)
                    {
                        foreach (var meterSlot in field.MeterSlots)
                        {
                            foreach (var meterAppliance in meterSlot.Appliances)
                            {
                                if (meterAppliance.ProtectionDevice != null)
                                {
                                    if (meterAppliance.ProtectionDevice.RailProductGroupGuid.HasValue && meterAppliance.ProtectionDevice.RailProductGroupGuid.Value ==
                                        currentRailProductGroup.RailProductGroup.Guid)
                                    {
                                        return meterAppliance;
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return null;
        }

        public override void Prepare(RailProductGroupModel railProductGroupToMove)
        {
            // A null argument leaves _currentRailProductGroup unchanged.
            if (railProductGroupToMove == null)
            {
                return;
            }

            _currentRailProductGroup = railProductGroupToMove;
        }

        public override void ViewAppearing()
        {
            // Once the view model is closed, base handling and analytics are both skipped.
            if (IsClosed)
            {
                return;
            }

            base.ViewAppearing();

            // Records the moved product's reference, or an empty string when no group was
            // prepared.
            AnalyticsService.TrackEvent("InterRailMoving", new Dictionary<string, string> {
                { "Product", _currentRailProductGroup?.Reference ?? string.Empty } });
        }

        protected override void SetupCommands()
        {
            // Both commands use the base CanExecute guard, and base setup runs after they are
            // assigned.
            MoveRailProductGroupCommand = new MvxAsyncCommand<ModuleAvailabilityModel>(DoMoveRailProductGroupAsync,
                CanExecute);
            ExitCommand = new MvxAsyncCommand(ExitCommandAsync, CanExecute);
            base.SetupCommands();
        }

        private async Task DoMoveRailProductGroupAsync(ModuleAvailabilityModel moduleAvailability)
        {
            // Ignores repeated picks, a null pick and modules with no room. NoSpaceLeft and
            // NoSpaceRight are still accepted because half of such a module is free.
            if (_selectionAlreadyDone || moduleAvailability == null ||
                moduleAvailability.Availability == ModuleAvailability.NoSpace)
            {
                return;
            }

            // Set before any await, so a second pick during the save is ignored.
            _selectionAlreadyDone = true;

            var sourceRail = _currentRailProductGroup.DistributionRailModel;
            var destinationRail = moduleAvailability.DistributionRailModel;
            // The destination rail's placeholder modules are built from its width when absent,
            // before the group is placed.
            if (destinationRail.PlaceholderModules == null)
            {
                destinationRail.ComputePlaceholderModules(destinationRail.WidthInModule);
            }

            // Between rails, the group is first removed from its source and source positions are
            // refreshed; the half-module position is then turned into a product index on the
            // destination. On the same rail the group is moved directly by position.
            if (!ReferenceEquals(sourceRail, destinationRail))
            {
                sourceRail.RemoveRailProductGroup(_currentRailProductGroup);
                sourceRail.UpdateProductsPositions();

                var availablePosition = FindBestPositionThatFits(moduleAvailability, destinationRail);
                var index = destinationRail.TranslatePositionToProductIndex(availablePosition);
                destinationRail.AddRailProductGroupAt(_currentRailProductGroup, index, true);
            }
            else
            {
                var availablePosition = FindBestPositionThatFits(moduleAvailability, destinationRail);
                destinationRail.MoveRailProductGroup(_currentRailProductGroup, availablePosition);
            }

            // Destination positions are refreshed in both cases before the project tree is updated
            // and saved.
            destinationRail.UpdateProductsPositions();

            await _currentProjectService.UpdateTreeAndSaveProjectAsync(_currentRailProductGroup);

            // The message carries the destination rail's Order.
            _messenger.Publish(new InterRailMovingMessage(this) { DestinationRailOrder = destinationRail.Order});

            IsClosing = true;
            await NavigationService.Close(this, new InterRailProductMovingResult());
        }

        private async Task ExitCommandAsync()
        {
            IsClosing = true;
            // Exiting sets IsClose to true; a completed move closes with a result created without
            // setting it.
            await NavigationService.Close(this, new InterRailProductMovingResult { IsClose = true });
        }

        /// <summary>
        /// Returns the start position in half-module slots (module index times 2) where the group
        /// should go, based on the picked module's availability. numberOfModules is the sum of the
        /// group's product widths and can be fractional.
        /// </summary>
        private int FindBestPositionThatFits(ModuleAvailabilityModel moduleAvailability, DistributionRailModel destinationRail)
        {
            var moduleAvailabilities = destinationRail.ModuleAvailabilities;
            var numberOfModules = _currentRailProductGroup.RailProducts.Sum(p => p.Product.NumberModule);
            var bestAvailableSpace = 0;

            if (moduleAvailability.Availability == ModuleAvailability.NoSpaceLeft)
            {
                // The left half is taken, so the group starts in the right half: module 3 gives
                // slot 7.
                bestAvailableSpace = moduleAvailability.ModuleIndex * 2 + 1;
            }
            else if (moduleAvailability.Availability == ModuleAvailability.NoSpaceRight)
            {
                // The right half is taken, so the group ends in the picked module's left half.
                // Module 5 with a 2-module group gives (5 - 2) * 2 + 1 = 7, filling slots 7 to 10;
                // slot 10 is module 5's left half.
                bestAvailableSpace = (int)(((decimal)moduleAvailability.ModuleIndex - numberOfModules) * 2) + 1;
            }
            else if (moduleAvailability.Availability == ModuleAvailability.Available)
            {
                // Place the product group from the selected index.
                // If it does not fit completely, extend it to the left.
                var index = moduleAvailability.ModuleIndex;
                var realIndex = moduleAvailability.ModuleIndex * 2;
                var contiguousIndexesAvailable = 0.0m;
                // Counts free modules forward from the picked one, at most the group width rounded
                // up. A NoSpaceRight module adds its free left half and ends the count; any other
                // non-free module ends it.
                for (var i = index; i <= (index + Math.Ceiling(numberOfModules) - 1) && i <= moduleAvailabilities.Count - 1; i++)
                {
                    var availability = moduleAvailabilities[i].Availability;
                    if (availability == ModuleAvailability.Available)
                    {
                        contiguousIndexesAvailable += 1.0M;
                        continue;
                    }

                    if (availability == ModuleAvailability.NoSpaceRight)
                    {
                        contiguousIndexesAvailable += 0.5M;
                    }

                    break;
                }

                // Example: a 2-module group picked at free module 4, with module 5 also free,
                // counts 2 and starts at slot 8.
                if (contiguousIndexesAvailable >= numberOfModules)
                {
                    bestAvailableSpace = realIndex;
                    return bestAvailableSpace;
                }

                var available = 0.0M;
                index = moduleAvailability.ModuleIndex - 1;
                // Borrows modules to the left for the remaining width. A free module adds 1, but
                // if that overshoots the width only its right half is used. A NoSpaceLeft module
                // adds its free right half and stops the search.
                for (var i = 0; i < Math.Ceiling(numberOfModules - contiguousIndexesAvailable) && index - i >= 0; i++)
                {
                    var availability = moduleAvailabilities[index - i].Availability;
                    if (availability == ModuleAvailability.Available)
                    {
                        available += 1.0M;

                        if (contiguousIndexesAvailable + available <= numberOfModules) 
                            continue;

                        available -= 0.5M;
                        break;
                    }

                    if (availability == ModuleAvailability.NoSpaceLeft)
                    {
                        available += 0.5M;
                    }

                    break;
                }

                // The start moves left by the borrowed width. Example: a 1.5-module group picked
                // at free module 5, with module 6 taken, counts 1, borrows half of module 4 and
                // starts at (5 - 0.5) * 2 = 9. A 2-module group in the same spot borrows all of
                // module 4 and starts at 8.
                bestAvailableSpace = (int)(((decimal)moduleAvailability.ModuleIndex - available) * 2);
            }
            else
            {
                // Any other availability is logged, and the method then returns 0.
                Logger.AddLog(
                    $"Caught un unexpected availability: {moduleAvailability.Availability} for selected destination module. How is this possible?",
                    value: "");
            }

            return bestAvailableSpace;
        }
    }
}
