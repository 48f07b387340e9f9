/*
 * Lets the user pick which mechanism function fills one mechanism slot of a wiring accessory, then
 * writes the choice back into the project. Prepare picks the mode: with a room id the slot is one
 * of the room's autonomous associations and _plateFunctionItem stays null; otherwise the slot
 * belongs to a plate function item taken from the navigation parameter service. Initialize then
 * builds the option list from the matching catalog data. OnItemSelectedAsync keeps one option
 * selected at a time. OnValidateAsync applies the choice: on a plate it may swap the plate
 * function for one that fits the new total size and reset an incompatible rocker texture, then
 * closes with a result and saves the project.
 */
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Message.Portable.Resources;

using Acr.UserDialogs;
using DataLayer.Portable.Catalog;
using DataLayer.Portable.Infrastructure;
using DataLayer.Portable.Installation;
using DataLayer.Portable.Installation.WiringAccessoriesItems;
using MvvmCross.Commands;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using RenroFen.Parameters;
using RenroFen.Results;
using RenroFen.Services;
using RenroFen.ViewModels.Items;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace RenroFen.ViewModels.Projects.WiringAccessories
{
    public class MechanismOptionsViewModel : BaseNavigationViewModel<MechanismOptionsParameter, MechanismOptionsResult>
    {
        private readonly IProjectService _projectService;
        private readonly IProjectStateService _projectStateService;
        private readonly IWiringAccessoriesItemMechanismFunctionRepository _wiringAccessoriesItemMechanismFunctionRepository;
        private readonly INavigationParameterService _navigationParameterService;
        private readonly ILocalImageService _localImageService;
        private readonly IPlateFunctionRepository _plateFunctionRepository;
        private readonly IMechanismFunctionRepository _mechanismFunctionRepository;
        private readonly IPlateRangeRepository _plateRangeRepository;
        private readonly IWiringAccessoriesRangeRepository _wiringAccessoriesRangeRepository;
        private readonly IWiringAccessoriesService _wiringAccessoriesService;
        private readonly IMechanismRangeRepository _mechanismRangeRepository;
        private ObservableCollection<MvxNotifyPropertyChanged> _items;
        private ICommand _itemSelectedCommand;
        private ICommand _validateCommand;
        /// <summary>
        /// Null in the autonomous (room) mode; LoadItems and OnValidateAsync both branch on this to
        /// choose between the plate rules and the plain autonomous path.
        /// </summary>
        private IPlateFunctionItem _plateFunctionItem;
        /// <summary>
        /// The slot being edited; OnValidateAsync finds it among the plate's associations by
        /// reference when it sums sizes.
        /// </summary>
        private IWiringAccessoriesItemMechanismAssociation _wiringAccessoriesItemMechanismAssociation;
        private int _idWiringAccessoriesItem;

        public MechanismOptionsViewModel(IMvxLogProvider logProvider, IMvxNavigationService navigationService, IUserDialogs userDialogs, IAnalyticsService analyticsService, IProjectService projectService, IProjectStateService projectStateService, IWiringAccessoriesItemMechanismFunctionRepository wiringAccessoriesItemMechanismFunctionRepository, INavigationParameterService navigationParameterService, ILocalImageService localImageService, IPlateFunctionRepository plateFunctionRepository, IMechanismFunctionRepository mechanismFunctionRepository, IPlateRangeRepository plateRangeRepository, IWiringAccessoriesRangeRepository wiringAccessoriesRangeRepository, IWiringAccessoriesService wiringAccessoriesService, IMechanismRangeRepository mechanismRangeRepository) : base(logProvider, navigationService, userDialogs, analyticsService)
        {
            _projectService = projectService;
            _projectStateService = projectStateService;
            _wiringAccessoriesItemMechanismFunctionRepository = wiringAccessoriesItemMechanismFunctionRepository;
            _navigationParameterService = navigationParameterService;
            _localImageService = localImageService;
            _plateFunctionRepository = plateFunctionRepository;
            _mechanismFunctionRepository = mechanismFunctionRepository;
            _plateRangeRepository = plateRangeRepository;
            _wiringAccessoriesRangeRepository = wiringAccessoriesRangeRepository;
            _wiringAccessoriesService = wiringAccessoriesService;
            _mechanismRangeRepository = mechanismRangeRepository;
        }

        public ObservableCollection<MvxNotifyPropertyChanged> Items
        {
            get => _items;
            set => SetProperty(ref _items, value);
        }

        public ICommand ItemSelectedCommand
        {
            get => _itemSelectedCommand;
            set => SetProperty(ref _itemSelectedCommand, value);
        }

        public ICommand ValidateCommand
        {
            get => _validateCommand;
            set => SetProperty(ref _validateCommand, value);
        }

        /// <summary>
        /// MvvmCross calls Prepare before Initialize, so the mode fields are already set when
        /// LoadItems reads them.
        /// </summary>
        public override async Task Initialize()
        {
            await base.Initialize();

            LoadItems();
        }

        /// <summary>
        /// Only IdRoom decides the mode; an empty Guid means the plate path, where
        /// IdPlateFunctionItem must point to a stored plate function item.
        /// </summary>
        public override void Prepare(MechanismOptionsParameter mechanismOptionParameter)
        {
            if (mechanismOptionParameter.IdRoom != Guid.Empty)
            {
                _idWiringAccessoriesItem = mechanismOptionParameter.IdWiringAccessoriesItem;
                // The association is looked up by its id in the room's autonomous associations;
                // _plateFunctionItem is left null here.
                IRoom room = _navigationParameterService.GetAndRemoveParameter<IRoom>(mechanismOptionParameter.IdRoom);
                _wiringAccessoriesItemMechanismAssociation = room.AutonomousWiringAccessoriesItemMechanismAssociations.FirstOrDefault(association => association.IdWiringAccessoriesItemMechanismAssociation == mechanismOptionParameter.IdWiringAccessoriesItemMechanismAssociation);
            }
            else
            {
                _idWiringAccessoriesItem = mechanismOptionParameter.IdWiringAccessoriesItem;
                _plateFunctionItem = _navigationParameterService.GetAndRemoveParameter<IPlateFunctionItem>(mechanismOptionParameter.IdPlateFunctionItem);
                _wiringAccessoriesItemMechanismAssociation = _plateFunctionItem.WiringAccessoriesItemMechanismAssociations.FirstOrDefault(association => association.IdWiringAccessoriesItemMechanismAssociation == mechanismOptionParameter.IdWiringAccessoriesItemMechanismAssociation);
            }
        }
        
        public override void ViewAppeared()
        {
            base.ViewAppeared();

            // A view that has already closed sends no analytics event.
            if (IsClosed) return;
            AnalyticsService.TrackEvent("MechanismList");
        }

        protected override void SetupCommands()
        {
            // Both commands use the base CanExecute.
            ValidateCommand = new MvxAsyncCommand(OnValidateAsync, CanExecute);
            ItemSelectedCommand = new MvxAsyncCommand<MvxNotifyPropertyChanged>(OnItemSelectedAsync, CanExecute);

            base.SetupCommands();
        }
        
        private async Task OnValidateAsync()
        {
            try
            {
                // The option with IsSelected set is taken as the choice; if there is none,
                // newMechanismFunction becomes null.
                MechanismOptionsItemViewModel selectedItem = Items.OfType<MechanismOptionsItemViewModel>().FirstOrDefault(genericRadioItemViewModel => genericRadioItemViewModel.IsSelected);
                IMechanismFunction newMechanismFunction = selectedItem?.WiringAccessoriesItemMechanismFunction?.MechanismFunction;
                // Read before any assignment below, so it holds the function the slot had when the
                // screen opened and the size comparison sees the old size.
                IMechanismFunction currentMechanismFunction = _mechanismFunctionRepository.FindById(_wiringAccessoriesItemMechanismAssociation.IdMechanismFunction);

                if (_plateFunctionItem == null)
                {
                    // Autonomous mode stores the new id directly, with no size, plate or texture
                    // checks.
                    _wiringAccessoriesItemMechanismAssociation.IdMechanismFunction = newMechanismFunction.Id;

                    // The result holds the chosen id.
                    MechanismOptionsResult result = new MechanismOptionsResult { IdMechanismFunction = _wiringAccessoriesItemMechanismAssociation.IdMechanismFunction };

                    // The result goes back to the caller when the view closes, and the project is
                    // saved after that.
                    await NavigationService.Close(this, result);
                    await _projectService.SaveProjectAsync(_projectStateService.Project);
                    return;
                }

                // A size or plate change is checked only when both functions resolve and the plate
                // has an association list; otherwise the plate path goes straight to the rocker
                // check and the association keeps its id.
                if (currentMechanismFunction != null && newMechanismFunction != null && _plateFunctionItem.WiringAccessoriesItemMechanismAssociations != null)
                {
                    // When the sizes match, the current plate still fits, so only the id changes.
                    if (currentMechanismFunction.Size != newMechanismFunction.Size)
                    {
                        IPlateFunction currentPlateFunction = _plateFunctionRepository.FindById(_plateFunctionItem.IdPlateFunction);

                        if (currentPlateFunction != null)
                        {
                            // currentCapacity is read but the search below compares candidates
                            // only with newMechanismsSize.
                            int currentCapacity = currentPlateFunction.Capacity;
                            int newMechanismsSize = 0;

                            // Sums the sizes the plate would hold after the change. Example: two
                            // slots of size 1, and the edited one becomes size 2, gives 1 + 2 = 3.
                            foreach (IWiringAccessoriesItemMechanismAssociation mechanism in _plateFunctionItem.WiringAccessoriesItemMechanismAssociations)
                            {
                                // A reference comparison picks out the edited slot, which counts
                                // with its new size instead of its stored one.
                                if (mechanism == _wiringAccessoriesItemMechanismAssociation)
                                {
                                    newMechanismsSize += newMechanismFunction.Size;
                                }
                                else
                                {
                                    IMechanismFunction plateFunctionMechanismFunction = _mechanismFunctionRepository.FindById(mechanism.IdMechanismFunction);
                                    // An association whose function cannot be found counts as size
                                    // 0.
                                    newMechanismsSize += plateFunctionMechanismFunction?.Size ?? 0;
                                }
                            }

                            // A candidate plate in the same range must keep the current
                            // orientation and layout, and its capacity must be at least the new
                            // total. Its center distance passes if the candidate has none, or if
                            // the current plate has none and the candidate uses the service
                            // default, or if the two are equal (&& binds tighter than ||).
                            IEnumerable<IPlateFunction> availablePlateFunctions = _plateRangeRepository.GetPlateFunctionsForRange(_plateFunctionItem.IdWiringAccessoriesRange).Where(plateFunction =>
                            {
                                return plateFunction.PlateOrientationType == currentPlateFunction.PlateOrientationType && plateFunction.PlateLayoutType == currentPlateFunction.PlateLayoutType && (plateFunction.CenterDistance == null || currentPlateFunction.CenterDistance == null && plateFunction.CenterDistance == _wiringAccessoriesService.DefaultPlateCenterDistance || plateFunction.CenterDistance == currentPlateFunction.CenterDistance) && plateFunction.Capacity >= newMechanismsSize;
                            });
                            // The smallest fitting capacity wins. Example: with a total of 3 and
                            // candidates of capacity 3 and 4, capacity 3 is taken.
                            IPlateFunction firstPlateFunction = availablePlateFunctions.OrderBy(plateFunction => plateFunction.Capacity).FirstOrDefault();

                            // The swap needs the plate's current texture to exist for the new
                            // plate function; only then are both the plate function and the
                            // mechanism id changed together.
                            if (firstPlateFunction != null && _wiringAccessoriesService.IsPlateTextureAvailable(_plateFunctionItem.IdWiringAccessoriesRange, _plateFunctionItem.IdPlateTexture, firstPlateFunction.Id))
                            {
                                _plateFunctionItem.IdPlateFunction = firstPlateFunction.Id;
                                _wiringAccessoriesItemMechanismAssociation.IdMechanismFunction = newMechanismFunction.Id;
                            }
                            else
                            {
                                // When no plate fits or the texture is missing, only the alert is
                                // shown; the plate and the slot keep their ids and the method goes
                                // on to the rocker check and closes.
                                await UserDialogs.AlertAsync(AppResources.MechanismOptionsAlertUnavailablePlateMessage, AppResources.MechanismOptionsAlertUnavailablePlateTitle);
                            }
                        }
                    }
                    else
                    {
                        _wiringAccessoriesItemMechanismAssociation.IdMechanismFunction = newMechanismFunction.Id;
                    }
                }

                // Runs on every plate-path validation, whether or not the size changed. If the
                // chosen function does not support the current rocker texture, the range's default
                // rocker texture replaces it before the alert.
                if (!_wiringAccessoriesService.IsRockerTextureAvailable(_plateFunctionItem.IdWiringAccessoriesRange, _plateFunctionItem.IdRockerTexture, newMechanismFunction.Id))
                {
                    IWiringAccessoriesRange wiringAccessoriesRange = _wiringAccessoriesRangeRepository.FindById(_plateFunctionItem.IdWiringAccessoriesRange);
                    _plateFunctionItem.IdRockerTexture = wiringAccessoriesRange.IdTextureRockerDefault;
                    await UserDialogs.AlertAsync(AppResources.MechanismOptionsAlertUncompatibilityGangColorMessage, AppResources.MechanismOptionsAlertUncompatibilityGangColorTitle);
                }

                // On the plate path the result carries both the plate function id and the
                // mechanism id, so the caller sees any plate swap.
                MechanismOptionsResult mechanismOptionsResult = new MechanismOptionsResult { IdPlateFunction = _plateFunctionItem.IdPlateFunction, IdMechanismFunction = _wiringAccessoriesItemMechanismAssociation.IdMechanismFunction };

                await NavigationService.Close(this, mechanismOptionsResult);

                await _projectService.SaveProjectAsync(_projectStateService.Project);
            }
            catch (Exception exception)
            {
                // Any exception is logged with an empty message, and the view then stays open
                // without a result or a save.
                Logger.AddError(exception, "");
            }
        }

        /// <summary>
        /// Keeps a single selection. A tap on an item that is already selected or is disabled does
        /// nothing.
        /// </summary>
        private async Task OnItemSelectedAsync(MvxNotifyPropertyChanged selectedItem)
        {
            if (selectedItem is GenericCheckImageDetailItemViewModel item && !item.IsSelected && item.IsEnabled)
            {
                GenericCheckImageDetailItemViewModel previousSelectedItem = Items.OfType<GenericCheckImageDetailItemViewModel>().FirstOrDefault(itemViewModel => itemViewModel.IsSelected);

                // IsInformationVisible marks a discharged option, which LoadItems shows only
                // because it was the current choice.
                if (previousSelectedItem?.IsInformationVisible == true)
                {
                    bool isConfirmed = await UserDialogs.ConfirmAsync(AppResources.MechanismOptionsScreenObsoleteMessage, AppResources.MechanismOptionsScreenObsoleteProduct, AppResources.GlobalConfirm, AppResources.GlobalCancel);

                    if (isConfirmed)
                    {
                        // On confirm the discharged option leaves the list, so it cannot be chosen
                        // again on this screen; on cancel the old selection stays.
                        Items.Remove(previousSelectedItem);
                    }
                    else
                    {
                        return;
                    }
                }

                if (previousSelectedItem != null)
                {
                    previousSelectedItem.IsSelected = false;
                }
                item.IsSelected = true;
            }
        }

        /// <summary>
        /// Rebuilds Items from scratch; it runs once from Initialize.
        /// </summary>
        private void LoadItems()
        {
            Items = new ObservableCollection<MvxNotifyPropertyChanged>();

            bool checkCapacityAndType = false;
            IPlateFunction selectedPlateFunction = null;
            IEnumerable<IWiringAccessoriesItemMechanismFunction> wiringAccessoriesItemMechanismFunctions;

            // Plate mode lists the functions allowed for this item, range and relation type and
            // turns on the capacity and discharge-by-range checks; autonomous mode lists the
            // item's autonomous mechanisms.
            if (_plateFunctionItem != null)
            {
                selectedPlateFunction = _plateFunctionRepository.FindById(_plateFunctionItem.IdPlateFunction);
                wiringAccessoriesItemMechanismFunctions = _wiringAccessoriesService.GetMechanismFunctionsForWiringAccesoriesAndRelationType(_idWiringAccessoriesItem, _plateFunctionItem.IdWiringAccessoriesRange, _wiringAccessoriesItemMechanismAssociation.MechanismItemRelationType);
                checkCapacityAndType = true;
            }
            else
            {
                wiringAccessoriesItemMechanismFunctions = _wiringAccessoriesItemMechanismFunctionRepository.GetWiringAccessoriesAutonomousMechanisms(_idWiringAccessoriesItem);
            }

            if (wiringAccessoriesItemMechanismFunctions != null)
            {
                // Options appear in ascending Order.
                wiringAccessoriesItemMechanismFunctions = wiringAccessoriesItemMechanismFunctions.OrderBy(item => item.Order);

                foreach (IWiringAccessoriesItemMechanismFunction wiringAccessoriesItemMechanismFunction in wiringAccessoriesItemMechanismFunctions)
                {
                    IMechanismFunction mechanismFunction = wiringAccessoriesItemMechanismFunction.MechanismFunction;

                    // Reduces to: disabled only on a plate with capacity above 2 when the function
                    // is FourWays. Example: capacity 3 and FourWays gives false; capacity 2 and
                    // FourWays gives true; autonomous mode always gives true.
                    bool isEnabled = !checkCapacityAndType || selectedPlateFunction.Capacity > 2 && mechanismFunction.MechanismFunctionType != MechanismFunctionType.FourWays || !(selectedPlateFunction.Capacity > 2);
                    bool isDischarged;

                    if (checkCapacityAndType)
                    {
                        IMechanismRange mechanismRange = _mechanismRangeRepository.GetMechanismRangeByMechanismFunctionAndRange(mechanismFunction.Id, _plateFunctionItem.IdWiringAccessoriesRange);
                        // On a plate an option counts as discharged if its mechanism range in this
                        // wiring range is discharged, or if the function itself is.
                        isDischarged = mechanismRange != null && mechanismRange.WiringAccessoriesState == DataLayer.Portable.Catalog.WiringAccessoriesState.Discharged || mechanismFunction.WiringAccessoriesState == DataLayer.Portable.Catalog.WiringAccessoriesState.Discharged;
                    }
                    else
                    {
                        isDischarged = mechanismFunction.WiringAccessoriesState == DataLayer.Portable.Catalog.WiringAccessoriesState.Discharged;
                    }

                    bool isSelected = mechanismFunction.Id == _wiringAccessoriesItemMechanismAssociation.IdMechanismFunction;

                    // Discharged options are hidden unless they are the current choice; then they
                    // stay, with IsInformationVisible set so that selecting another option asks
                    // for confirmation.
                    if (!isDischarged || isSelected)
                    {
                        Items.Add(new MechanismOptionsItemViewModel { FirstLabel = mechanismFunction.Title, SecondLabel = mechanismFunction.Description, FirstImageFilePath = GetLocalImagePath(mechanismFunction.ImageFileName), IsSelected = isSelected, IsEnabled = isEnabled, WiringAccessoriesItemMechanismFunction = wiringAccessoriesItemMechanismFunction, IsInformationVisible = isDischarged });
                    }
                }
            }
        }

        /// <summary>
        /// Every ".jpg" in the name becomes ".svg", so "switch.jpg" is fetched as "switch.svg"
        /// through the cache from the mechanism image location.
        /// </summary>
        private string GetLocalImagePath(string imageFilePath)
        {
            return _localImageService.GetFileContentWithCache(imageFilePath.Replace(".jpg", ".svg"), _localImageService.WiringAccessoriesMechanism);
        }
    }
}
