/*
 * Drives a lighting details screen that edits a result object seeded from the navigation parameter
 * and returns it on close. Prepare copies the light counts and loads the parent wiring accessories
 * item. The first ViewAppearing builds one flat list: area radio items, point and spot counters,
 * then switch choices grouped under family headers, and preselected entries are copied into the
 * result. The selection command keeps one area and one switch selected and writes their ids and
 * labels into the result. Counter changes arrive over the messenger, and validation finalises the
 * control point count before closing with the result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Collections.ObjectModel;
using System.Windows.Input;
using MvvmCross.Commands;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using Acr.UserDialogs;
using DataLayer.Portable.Catalog;
using RenroFen.Parameters;
using RenroFen.Results;
using RenroFen.ViewModels.Items;
using Message.Portable.Resources;
using MvvmCross.Plugin.Messenger;
using RenroFen.Messages;
using RenroFen.Extensions;
using RenroFen.Services;

namespace RenroFen.ViewModels.Projects.WiringAccessories
{
    public class LightingApplianceDetailsViewModel : BaseNavigationViewModel<LightingAreaDetailsParameter, LightingAreaDetailsResult>
    {
        /// <summary>
        /// Quantity range (1 to 9) offered for control points on a switch whose catalog entry has a
        /// default control point count.
        /// </summary>
        private const int ConstantMinimumCommandCount = 1;

        private const int ConstantMaximumCommandCount = 9;
        /// <summary>
        /// Upper bounds for the two light counters; each minimum applies only while the other
        /// counter is zero, so the two cannot both reach zero.
        /// </summary>
        private const int ConstantMinimumPointCount = 1;
        private const int ConstantMaximumPointCount = 99;

        private const int ConstantMinimumSpotCount = 1;
        private const int ConstantMaximumSpotCount = 99;

        private readonly ILocationLightingAreaRepository _locationLightingAreaRepository;
        private readonly IWiringAccessoriesItemRepository _wiringAccessoriesItemRepository;
        private readonly IWiringAccessoriesItemChildrenRepository _wiringAccessoriesItemChildrenRepository;

        private readonly IMvxMessenger _messenger;

        private ObservableCollection<MvxNotifyPropertyChanged> _items;
        private ICommand _validateCommand;
        private ICommand _selectionChangedCommand;
        /// <summary>
        /// Kept for the life of the view model so the subscription stays active and ViewDestroy can
        /// remove it.
        /// </summary>
        private MvxSubscriptionToken _token;

        /// <summary>
        /// Loaded in Prepare; when it is null, AddSwitches adds no switch sections.
        /// </summary>
        private IWiringAccessoriesItem _wiringAccessoriesItem;
        private LightingAreaDetailsParameter _parameter;
        /// <summary>
        /// Created in the constructor because Prepare writes to it before the list exists;
        /// LoadItems, the selection command and the message handler each fill parts of it.
        /// </summary>
        private LightingAreaDetailsResult _result;


        /// <summary>
        /// The selected switch that carries a quantity; OnValidateAsync reads its final quantity,
        /// and null means a plain switch or no switch is selected.
        /// </summary>
        private SwitchWithQuantityItemViewModel _selectedSwitchQuantityItemViewModel;
        /// <summary>
        /// Compared by reference in the message handler to tell the points counter from the spots
        /// counter.
        /// </summary>
        private GenericQuantityItemViewModel _numberOfPointsItemViewModel;
        private GenericQuantityItemViewModel _numberOfSpotsItemViewModel;

        public LightingApplianceDetailsViewModel(IMvxLogProvider logProvider, IMvxNavigationService navigationService,
            ILocationLightingAreaRepository locationLightingAreaRepository,
            IWiringAccessoriesItemRepository wiringAccessoriesItemRepository,
            IWiringAccessoriesItemChildrenRepository wiringAccessoriesItemChildrenRepository, IUserDialogs userDialogs,
            IMvxMessenger messenger, IAnalyticsService analyticsService) :
            base(logProvider, navigationService, userDialogs, analyticsService)
        {
            _locationLightingAreaRepository = locationLightingAreaRepository;
            _wiringAccessoriesItemRepository = wiringAccessoriesItemRepository;
            _wiringAccessoriesItemChildrenRepository = wiringAccessoriesItemChildrenRepository;
            _messenger = messenger;
            // Messages from every GenericQuantityItemViewModel sharing this messenger arrive here,
            // including the switch quantity items; the handler filters them by reference.
            _token = _messenger.Subscribe<GenericQuantityItemQuantityChangedMessage>(OnGenericQuantityItemQuantityChangedMessage);
	        _result = new LightingAreaDetailsResult();
        }

        public ObservableCollection<MvxNotifyPropertyChanged> Items
        {
            get => _items;
            set => SetProperty(ref _items, value);
        }

        public ICommand ValidateCommand
        {
            get => _validateCommand;
            set => SetProperty(ref _validateCommand, value);
        }

        public ICommand SelectionChangedCommand
        {
            get => _selectionChangedCommand;
            set => SetProperty(ref _selectionChangedCommand, value);
        }
		
        /// <summary>
        /// Seeds the light counts because the message handler only updates them when a counter
        /// changes; the area and switch fields are filled later by LoadItems.
        /// </summary>
        public override void Prepare(LightingAreaDetailsParameter parameter)
        {
            _parameter = parameter;
			
	        _result.LightingPointCount = _parameter.LightingPointCount;
	        _result.LightingSpotCount = _parameter.LightingSpotCount;
	        _wiringAccessoriesItem = _wiringAccessoriesItemRepository.FindById(parameter.IdWiringAccsessoriesItem);
        }

		protected override void SetupCommands()
        {
			// Both commands share the base CanExecute guard.
			ValidateCommand = new MvxAsyncCommand(OnValidateAsync, CanExecute);
            SelectionChangedCommand = new MvxAsyncCommand<MvxNotifyPropertyChanged>(OnItemSelectedAsync, CanExecute);
            base.SetupCommands();
        }

        public override void ViewAppearing()
        {
	        if (IsClosed)
	        {
		        return;
	        }

	        // The list is built on the first appearance only, so edited counts and selections are kept.
	        // Only the latest ones are matched in the message handler.
	        if (Items == null)
	        {
		        LoadItems();
	        }
	        base.ViewAppearing();
        }

        public override void ViewAppeared()
        {
			if (IsClosed)
			{
				return;
			}

			base.ViewAppeared();
            AnalyticsService.TrackEvent("LightingAreaDetails");
        }

        public override void ViewDestroy(bool viewFinishing = true)
        {
            base.ViewDestroy(viewFinishing);
            // Only a finishing destroy unsubscribes, so a view torn down without finishing keeps
            // receiving counter changes.
            if (viewFinishing && _token != null)
            {
                _messenger.Unsubscribe<GenericQuantityItemQuantityChangedMessage>(_token);
            }
        }

        /// <summary>
        /// Cases are tested top to bottom, so a SwitchWithQuantityItemViewModel is matched before
        /// the SwitchItemViewModel case. Tapping an item that is already selected changes nothing.
        /// </summary>
        private async Task OnItemSelectedAsync(MvxNotifyPropertyChanged item)
        {
            switch (item)
            {
                case ApplianceAreaItemViewModel selectedApplianceAreaItemViewModel:
                    if (selectedApplianceAreaItemViewModel.IsSelected == false)
                    {
                        Items.OfType<ApplianceAreaItemViewModel>().ForEach(applianceAreaItemViewModel => applianceAreaItemViewModel.IsSelected = false);
                        selectedApplianceAreaItemViewModel.IsSelected = true;
                        _result.IdLightingArea = selectedApplianceAreaItemViewModel.IdAreaItem;
                        _result.LocationLabel = selectedApplianceAreaItemViewModel.Label;
                    }

                    break;
                case SwitchWithQuantityItemViewModel selectedSwitchWithQuantityItemViewModel:
                    // CheckObsoleteAsync may ask the user to confirm dropping an obsolete selected
                    // switch; cancelling leaves the current selection and result unchanged.
                    if (selectedSwitchWithQuantityItemViewModel.IsSelected == false && await CheckObsoleteAsync())
                    {
                        _selectedSwitchQuantityItemViewModel = selectedSwitchWithQuantityItemViewModel;
                        // Both switch kinds are cleared because all families form one radio group
                        // across the whole list.
                        Items.OfType<SwitchItemViewModel>().ForEach(switchItemViewModel => switchItemViewModel.IsSelected = false);
                        Items.OfType<SwitchWithQuantityItemViewModel>().ForEach(switchWithQuantityItemViewModel => switchWithQuantityItemViewModel.IsSelected = false);
                        selectedSwitchWithQuantityItemViewModel.IsSelected = true;
                        _result.HasControlPoint = true;
                        // Quantity at selection time; OnValidateAsync re-reads it later because
                        // the user can still change it.
                        _result.ControlPointCount = selectedSwitchWithQuantityItemViewModel.Quantity;
                        _result.IdWiringAccessoriesCommand = selectedSwitchWithQuantityItemViewModel.IdWiringAccsessoriesItem;
                        _result.CommandLabel = selectedSwitchWithQuantityItemViewModel.Label;
                    }
                    break;
                case SwitchItemViewModel selectedSwitchItemViewModel:
                    if (selectedSwitchItemViewModel.IsSelected == false && await CheckObsoleteAsync())
                    {
                        // Cleared so OnValidateAsync writes zero control points for a plain
                        // switch.
                        _selectedSwitchQuantityItemViewModel = null;
                        Items.OfType<SwitchItemViewModel>().ForEach(switchItemViewModel => switchItemViewModel.IsSelected = false);
                        Items.OfType<SwitchWithQuantityItemViewModel>().ForEach(switchWithQuantityItemViewModel => switchWithQuantityItemViewModel.IsSelected = false);
                        selectedSwitchItemViewModel.IsSelected = true;
                        _result.HasControlPoint = false;
                        _result.ControlPointCount =0 ;
                        _result.IdWiringAccessoriesCommand = selectedSwitchItemViewModel.IdWiringAccsessoriesItem;
                        _result.CommandLabel = selectedSwitchItemViewModel.Label;
                    }
                    break;
            }
        }

        /// <summary>
        /// Returns true when no obsolete switch is selected. Only items built from a
        /// CommandObsolete switch have IsInformationVisible set, and AddSwitches lists those only
        /// when they were the preselected command. After confirmation, the obsolete item is removed
        /// from the list so it cannot be picked again; cancelling returns false.
        /// </summary>
        private async Task<bool> CheckObsoleteAsync()
        {
            var previousObsoleteCommandItem = Items.FirstOrDefault(switchItem => (switchItem is SwitchWithQuantityItemViewModel || switchItem is SwitchItemViewModel) && (switchItem as GenericRadioItemViewModel).IsInformationVisible && (switchItem as GenericRadioItemViewModel).IsSelected);
            if (previousObsoleteCommandItem != null)
            {
                if (await UserDialogs.ConfirmAsync(AppResources.LightingApplianceDetailsScreenObsoleteMessage, AppResources.LightingApplianceDetailsScreenObsoleteProduct,
                    AppResources.GlobalConfirm, AppResources.GlobalCancel) == false)
                {
                    return false;
                }

                // Removed before the caller changes the selection, so the caller's clearing loops
                // no longer see it.
                Items.Remove((GenericRadioItemViewModel) previousObsoleteCommandItem);
            }

            return true;
        }

        /// <summary>
        /// Section order here is the display order: areas, light counts, then switch families.
        /// </summary>
        private void LoadItems()
        {
            Items = new ObservableCollection<MvxNotifyPropertyChanged>();

            AddAreas();
            AddLightPoints();
            AddSwitches();
        }

        private void AddAreas()
        {
            Items.Add(new GenericSectionItemViewModel {Title = AppResources.LightingApplianceDetailsAreas});

            // The area whose id matches the parameter is preselected and copied into the result;
            // if none matches, the area fields stay unset until the user taps one.
            foreach (var lightingArea in _locationLightingAreaRepository.GetLightingAreasForLocation(_parameter.IdLocation))
            {
                // Only the area whose id equals the parameter's IdLightingArea starts selected.
                var isSelected = lightingArea.Id == _parameter.IdLightingArea;
                if (isSelected)
                {
                    _result.LocationLabel = lightingArea.Label;
                    _result.IdLightingArea = lightingArea.Id;
                }

                this.Items.Add(new ApplianceAreaItemViewModel {Label = lightingArea.Label, IsSelected = isSelected, IdAreaItem = lightingArea.Id});
            }
        }


        private void AddLightPoints()
        {
            Items.Add(new GenericSectionItemViewModel {Title = AppResources.LightingApplianceDetailsLightPointCount});

            // Minimum is zero only when spots are present. For example, parameter points 3 and
            // spots 0 give points a minimum of 1 and spots a minimum of 0.
            _numberOfPointsItemViewModel = new GenericQuantityItemViewModel(_messenger)
            {
                Label = AppResources.LightingApplianceDetailsPointCount,
                MinimumQuantity = _parameter.LightingSpotCount > 0 ? 0 : ConstantMinimumPointCount,
                MaximumQuantity = ConstantMaximumPointCount
            };

            // The result already holds this count from Prepare, so the starting value needs no
            // update through the message handler.
            _numberOfPointsItemViewModel.SetQuantitySilently(_parameter.LightingPointCount);
            
            _numberOfSpotsItemViewModel = new GenericQuantityItemViewModel(_messenger)
            {
                Label = AppResources.LightingApplianceDetailsSpotCount,
                MinimumQuantity = _parameter.LightingPointCount > 0 ? 0 : ConstantMinimumSpotCount,
                MaximumQuantity = ConstantMaximumSpotCount
            };

            _numberOfSpotsItemViewModel.SetQuantitySilently(_parameter.LightingSpotCount);
            
            // Both counters are added after both are configured, keeping points above spots.
            Items.Add(_numberOfPointsItemViewModel);
            Items.Add(_numberOfSpotsItemViewModel);
        }

        private void AddSwitches()
        {
            if (_wiringAccessoriesItem != null)
            {
                var idParameterWiringAccessory = _wiringAccessoriesItem.Id;
                // Two-level tree: children of the parameter item are families shown as headers,
                // and their children are the selectable switches.
                foreach (var wiringAccessoriesToggleSwitchFamily in _wiringAccessoriesItemChildrenRepository.GetAllChildrenOf(idParameterWiringAccessory))
                {
                    Items.Add(new GenericSectionItemViewModel {Title = wiringAccessoriesToggleSwitchFamily.Label});
                    foreach (var wiringAccessoriesToggleSwitch in _wiringAccessoriesItemChildrenRepository.GetAllChildrenOf(wiringAccessoriesToggleSwitchFamily.Id))
                    {
                        // The switch matching the parameter's command is copied into the result;
                        // HasControlPoint is true only when that switch has a default control
                        // point count.
                        var isSelected = wiringAccessoriesToggleSwitch.Id == _parameter.IdWiringAccessoriesCommand;
                        if (isSelected)
                        {
                            _result.CommandLabel = wiringAccessoriesToggleSwitch.Label;
                            _result.IdWiringAccessoriesCommand = wiringAccessoriesToggleSwitch.Id;
                            _result.ControlPointCount = _parameter.ControlPointCount;
                            _result.HasControlPoint = wiringAccessoriesToggleSwitch.DefaultControlPointCount.HasValue;
                        }

                        // Obsolete switches are hidden unless they are the current selection; a
                        // kept obsolete switch is flagged through IsInformationVisible.
                        if (wiringAccessoriesToggleSwitch.WiringAccessoriesState != WiringAccessoriesState.CommandObsolete || isSelected)
                        {
                            // Entries whose input type is not Command get no list item, even
                            // though a matching one has already filled the result above.
                            if (wiringAccessoriesToggleSwitch.InputType == WiringAccessoriesItemInputType.Command)
                            {
                                if (wiringAccessoriesToggleSwitch.DefaultControlPointCount.HasValue)
                                {
                                    // Starting quantity is the parameter's ControlPointCount when
                                    // this switch is preselected, otherwise the switch's default;
                                    // for example, an unselected switch with default 2 starts at
                                    // 2.
                                    var switchWithQuantity = new SwitchWithQuantityItemViewModel
                                    {
                                        Label = wiringAccessoriesToggleSwitch.Label,
                                        SecondLabel = AppResources.LightingApplianceDetailsCommandPoints,
                                        IdWiringAccsessoriesItem = wiringAccessoriesToggleSwitch.Id,
                                        MaximumQuantity = ConstantMaximumCommandCount,
                                        MinimumQuantity = ConstantMinimumCommandCount,
                                        IsSelected = isSelected,
                                        Quantity = isSelected ? _parameter.ControlPointCount.Value : wiringAccessoriesToggleSwitch.DefaultControlPointCount.Value,
                                        IsInformationVisible = wiringAccessoriesToggleSwitch.WiringAccessoriesState == WiringAccessoriesState.CommandObsolete
                                    };
                                    
                                    Items.Add(switchWithQuantity);

                                    if (isSelected)
                                    {
                                        // Tracked so OnValidateAsync reads any later quantity
                                        // edits on the preselected switch.
                                        _selectedSwitchQuantityItemViewModel = switchWithQuantity;
                                    }
                                }
                                else
                                {
                                    // Plain switch without a quantity; selecting it sets
                                    // HasControlPoint to false and zero control points.
                                    Items.Add(new SwitchItemViewModel
                                    {
                                        Label = wiringAccessoriesToggleSwitch.Label,
                                        IdWiringAccsessoriesItem = wiringAccessoriesToggleSwitch.Id,
                                        IsSelected = isSelected,
                                        IsInformationVisible = wiringAccessoriesToggleSwitch.WiringAccessoriesState == WiringAccessoriesState.CommandObsolete
                                    });
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Example: with spots at 2, points dropping from 1 to 0 store 0 and raise the spots
        /// minimum to 1; points rising back to 1 lower it to 0 again.
        /// </summary>
        private void OnGenericQuantityItemQuantityChangedMessage(GenericQuantityItemQuantityChangedMessage message)
        {
            // Senders that are not GenericQuantityItemViewModel instances, and a null message, are
            // ignored.
            var genericQuantityItem = message?.Sender as GenericQuantityItemViewModel;
            if (genericQuantityItem != null)
            {
                // Reference checks skip quantity items other than the two light counters.
                if (genericQuantityItem == _numberOfPointsItemViewModel)
                {
                    _result.LightingPointCount = message.CurrentQuantity;
                    _numberOfSpotsItemViewModel.MinimumQuantity = message.CurrentQuantity > 0 ? 0 : ConstantMinimumSpotCount;
                }
                else if (genericQuantityItem == _numberOfSpotsItemViewModel)
                {
                    _result.LightingSpotCount = message.CurrentQuantity;
                    _numberOfPointsItemViewModel.MinimumQuantity = message.CurrentQuantity > 0 ? 0 : ConstantMinimumPointCount;
                }
            }
        }
       
        /// <summary>
        /// Completes the control point fields before closing. A tracked quantity switch supplies
        /// its current quantity; otherwise the count is zero and HasControlPoint is false, then the
        /// screen closes with the result.
        /// </summary>
        private async Task OnValidateAsync()
        {
            if (_selectedSwitchQuantityItemViewModel != null)
            {
                _result.ControlPointCount = _selectedSwitchQuantityItemViewModel.Quantity;
            }
            else
            {
	            _result.ControlPointCount = 0;
	            _result.HasControlPoint = false;
            }
            
            await NavigationService.Close(this, _result);
        }
    }
}
