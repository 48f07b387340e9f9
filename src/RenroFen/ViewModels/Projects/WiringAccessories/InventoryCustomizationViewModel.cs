/*
 * Lets the user choose the range, plate and rocker textures, mounting type and product type,
 * either for a whole room or for a single plate function item, and then applies that choice.
 * Prepare takes the room or item out of the navigation parameter service and copies its values
 * into private working fields. Initialize then builds the range, texture and type labels from
 * those fields, so it relies on Prepare having run first, as MvvmCross does. Each command opens a
 * sub-screen and folds its result back into the working fields. Validation checks compatibility,
 * may ask the user, applies the values, saves the project and closes with a result.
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
using DataLayer.Portable.Installation.WiringAccessoriesItems;
using DataLayer.Portable.Infrastructure;
using MvvmCross.Commands;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using Message.Portable.Resources;
using RenroFen.Extensions;
using RenroFen.Parameters;
using RenroFen.Results;
using RenroFen.Services;
using RenroFen.ViewModels.Items;
using RenroFen.ViewModels.WiringAccessories;

namespace RenroFen.ViewModels.Projects.WiringAccessories
{
    /// <summary>
    /// Works in one of two modes, chosen by IsRoomLevel in Prepare: room level uses _room, and item
    /// level uses _plateFunctionItem.
    /// </summary>
    public class InventoryCustomizationViewModel : BaseNavigationViewModel<WiringAccessoriesCustomizationParameter,
        WiringAccessoriesCustomizationResult>
    {
        private readonly INavigationParameterService _navigationParameterService;
        private readonly ITextureRepository _textureRepository;
        private readonly ILocalImageService _localImageService;
        private readonly IWiringAccessoriesRangeRepository _wiringAccessoriesRangeRepository;
        private readonly IProjectService _projectService;
        private readonly IProjectStateService _projectStateService;
        private readonly ILocationRepository _locationRepository;
        private readonly IWiringAccessoriesService _wiringAccessoriesService;
        private readonly IProjectRoomService _projectRoomService;

        private ICommand _goToPlateMaterialModificationCommand;
        private ICommand _goToRockerMaterialModificationCommand;
        private ICommand _validateWiringAccessoryProductCommand;
        private ICommand _selectPlateOptionCommand;
        private ICommand _applyToOtherRoomsCommand;
        private ICommand _goToRangeSelectionCommand;

        /// <summary>
        /// Assigned only in room-level mode and left null at item level.
        /// </summary>
        private IRoom _room;
        /// <summary>
        /// Assigned only in item-level mode. Validation and the result build treat a null value
        /// here as room level.
        /// </summary>
        private IPlateFunctionItem _plateFunctionItem;
        /// <summary>
        /// Copied from the parameter's IdNewPlateFunction rather than from the item, and passed
        /// only to the plate material screen.
        /// </summary>
        private int _idPlateFunction;
        /// <summary>
        /// Working copies of the chosen ids. Sub-screens edit them, and they are written to the
        /// model only by ApplyTexturesForRooms during validation.
        /// </summary>
        private int _idPlateTexture;
        private int _idRockerTexture;
        private int _idWiringAccessoriesRange;
        /// <summary>
        /// Starts empty. Room level seeds it with _room, and the rooms screen can replace it.
        /// </summary>
        private IEnumerable<IRoom> _applyToRooms = new List<IRoom>();
        private bool _hasCompleteProductType;
        private bool _isPlateWithAloneMechanism;
        private bool _canApplyTexturesOnlyForVisiblePlates;
        private bool _areTexturesAppliedOnlyForVisiblePlates;
        private bool _isRoomLevel;
        private bool _canGoToRangeSelection;
        private bool _isRockerObsolete;
        private bool _isPlateObsolete;
        private string _plateTextureLabel;
        private string _rockerTextureLabel;
        private string _mountingTypeLabel;
        private string _productTypeLabel;
        private string _plateTextureFilePath;
        private string _rockerTextureFilePath;
        private string _wiringAccessoriesRangeLabel;
        private MountingType _mountingType;
        private WiringAccessoriesProductType _productType;

        /// <summary>
        /// Holds two radio items: Tag 1 means all plates and Tag 2 means visible plates only.
        /// SelectedPlateOptions relies on these tags.
        /// </summary>
        private ObservableCollection<GenericRadioItemViewModel<int>> _plateOptionsList;

        public InventoryCustomizationViewModel(IMvxLogProvider logProvider,
            IUserDialogs userDialogs,
            IMvxNavigationService navigationService,
            INavigationParameterService navigationParameterService,
            ITextureRepository textureRepository,
            ILocalImageService localImageService,
            IWiringAccessoriesRangeRepository wiringAccessoriesRangeRepository,
            IProjectService projectService,
            IProjectStateService projectStateService,
            IAnalyticsService analyticsService,
            ILocationRepository locationRepository,
            IWiringAccessoriesService wiringAccessoriesService,
            IProjectRoomService projectRoomService)
            : base(logProvider, navigationService, userDialogs, analyticsService)
        {
            _navigationParameterService = navigationParameterService;
            _textureRepository = textureRepository;
            _localImageService = localImageService;
            _wiringAccessoriesRangeRepository = wiringAccessoriesRangeRepository;
            _projectService = projectService;
            _projectStateService = projectStateService;
            _locationRepository = locationRepository;
            _wiringAccessoriesService = wiringAccessoriesService;
            _projectRoomService = projectRoomService;
        }

        /// <summary>
        /// Room level always names the current room first and counts the rest; for example, with a
        /// room named Kitchen and three rooms in the list it returns "Kitchen + 2". Item level with
        /// no rooms picked shows the "this element" text; otherwise it shows the first picked room,
        /// plus a count of the others.
        /// </summary>
        public string ApplyToDescription
        {
            get
            {
                // Count() enumerates _applyToRooms on every read, because it may be any
                // IEnumerable returned by the rooms screen.
                var count = _applyToRooms.Count();
                if (IsRoomLevel)
                {
                    if (count <= 1)
                    {
                        return _room.Name;
                    }

                    return $"{_room.Name} + {count - 1}";
                }

                switch (count)
                {
                    case 0:
                        return AppResources.WiringAccessoriesCustomizationThisElement;
                    case 1:
                        return _applyToRooms.First().Name;
                    default:
                        return $"{_applyToRooms.First().Name} + {count - 1}";
                }
            }
        }

        public bool IsRoomLevel
        {
            get => _isRoomLevel;
            set => this.SetProperty(ref _isRoomLevel, value);
        }
        
        public bool CanApplyTexturesOnlyForVisiblePlates
        {
            get => _canApplyTexturesOnlyForVisiblePlates;
            set => this.SetProperty(ref _canApplyTexturesOnlyForVisiblePlates, value);
        }

        public bool AreTexturesAppliedOnlyForVisiblePlates
        {
            get => _areTexturesAppliedOnlyForVisiblePlates;
            set => this.SetProperty(ref _areTexturesAppliedOnlyForVisiblePlates, value);
        }

        public string PlateTextureLabel
        {
            get => _plateTextureLabel;
            set => SetProperty(ref _plateTextureLabel, value);
        }

        public string RockerTextureLabel
        {
            get => _rockerTextureLabel;
            set => SetProperty(ref _rockerTextureLabel, value);
        }

        public string MountingTypeLabel
        {
            get => _mountingTypeLabel;
            set => SetProperty(ref _mountingTypeLabel, value);
        }

        public string ProductTypeLabel
        {
            get => _productTypeLabel;
            set => SetProperty(ref _productTypeLabel, value);
        }

        public string PlateTextureFilePath
        {
            get => _plateTextureFilePath;
            set => SetProperty(ref _plateTextureFilePath, value);
        }

        public string RockerTextureFilePath
        {
            get => _rockerTextureFilePath;
            set => SetProperty(ref _rockerTextureFilePath, value);
        }

        public string WiringAccessoriesRangeLabel
        {
            get => _wiringAccessoriesRangeLabel;
            set => SetProperty(ref _wiringAccessoriesRangeLabel, value);
        }

        /// <summary>
        /// CanGoToPlateMaterialModification is derived from this flag, so the setter also raises a
        /// change for it.
        /// </summary>
        public bool HasCompleteProductType
        {
            get => _hasCompleteProductType;
            set
            {
                SetProperty(ref _hasCompleteProductType, value);
                RaisePropertyChanged(() => CanGoToPlateMaterialModification);
            }
        }

        /// <summary>
        /// Raises CanGoToPlateMaterialModification for the same reason as HasCompleteProductType.
        /// </summary>
        public bool IsPlateWithAloneMechanism
        {
            get => _isPlateWithAloneMechanism;
            set
            {
                SetProperty(ref _isPlateWithAloneMechanism, value);
                RaisePropertyChanged(() => CanGoToPlateMaterialModification);
            }
        }

        public bool CanGoToRangeSelection
        {
            get => _canGoToRangeSelection;
            set => SetProperty(ref _canGoToRangeSelection, value);
        }

        /// <summary>
        /// The plate screen is offered only when the plate has no alone mechanism and the range
        /// offers no complete product type. If either flag is true, this is false.
        /// </summary>
        public bool CanGoToPlateMaterialModification => !IsPlateWithAloneMechanism && !HasCompleteProductType;
        
        public bool IsPlateObsolete
        {
            get => _isPlateObsolete;
            set => SetProperty(ref _isPlateObsolete, value);
        }

        public bool IsRockerObsolete
        {
            get => _isRockerObsolete;
            set => SetProperty(ref _isRockerObsolete, value);
        }

        public ObservableCollection<GenericRadioItemViewModel<int>> PlateOptionsList
        {
            get => _plateOptionsList;
            set => SetProperty(ref _plateOptionsList, value);
        }

        public ICommand GoToPlateMaterialModificationCommand
        {
            get => _goToPlateMaterialModificationCommand;
            set => SetProperty(ref _goToPlateMaterialModificationCommand, value);
        }

        public ICommand GoToRockerMaterialModificationCommand
        {
            get => _goToRockerMaterialModificationCommand;
            set => SetProperty(ref _goToRockerMaterialModificationCommand, value);
        }

        public ICommand ValidateWiringAccessoryProductCommand
        {
            get => _validateWiringAccessoryProductCommand;
            set => SetProperty(ref _validateWiringAccessoryProductCommand, value);
        }

        public ICommand ApplyToOtherRoomsCommand
        {
            get => _applyToOtherRoomsCommand;
            set => SetProperty(ref _applyToOtherRoomsCommand, value);
        }

        public ICommand GoToRangeSelectionCommand
        {
            get => _goToRangeSelectionCommand;
            set => SetProperty(ref _goToRangeSelectionCommand, value);
        }

        public ICommand SelectPlateOptionCommand
        {
            get => _selectPlateOptionCommand;
            set => SetProperty(ref _selectPlateOptionCommand, value);
        }

        /// <summary>
        /// GetAndRemoveParameter takes the stored object out of the service, so the ids in the
        /// parameter can be resolved only once.
        /// </summary>
        public override void Prepare(WiringAccessoriesCustomizationParameter wiringAccessoriesCustomizationParameter)
        {
            IsRoomLevel = wiringAccessoriesCustomizationParameter.IsRoomLevel;

            if(IsRoomLevel)
            {
                _room = _navigationParameterService.GetAndRemoveParameter<IRoom>(wiringAccessoriesCustomizationParameter.IdRoom);
                _idPlateTexture = _room.IdPlateTexture;
                _idRockerTexture = _room.IdRockerTexture;
                _idWiringAccessoriesRange = _room.IdWiringAccessoriesRange;
                _mountingType = _room.MountingType;
                _productType = _room.ProductType;
                // The visible-plates option applies only to rooms whose location is a shaft.
                // Elsewhere AreTexturesAppliedOnlyForVisiblePlates keeps its default of false.
                var location = _locationRepository.FindById(_room.IdLocation);
                CanApplyTexturesOnlyForVisiblePlates = location.LocationType == LocationType.Shaft;
                if (CanApplyTexturesOnlyForVisiblePlates)
                {
                    AreTexturesAppliedOnlyForVisiblePlates = _room.AreTexturesAppliedOnlyForVisiblePlates;
                }

                // A room is never treated as an alone-mechanism plate, so in room mode only
                // HasCompleteProductType can block the plate screen.
                IsPlateWithAloneMechanism = false;
                // The current room is always the first target at room level, which matches how
                // ApplyToDescription names it.
                _applyToRooms = new[] { _room };

            } else
            {
                _plateFunctionItem = _navigationParameterService.GetAndRemoveParameter<IPlateFunctionItem>(wiringAccessoriesCustomizationParameter.IdPlateFunctionItem);
                _idPlateFunction = wiringAccessoriesCustomizationParameter.IdNewPlateFunction;
                _idPlateTexture = _plateFunctionItem.IdPlateTexture;
                _idRockerTexture = _plateFunctionItem.IdRockerTexture;
                _idWiringAccessoriesRange = _plateFunctionItem.IdWiringAccessoriesRange;
                _mountingType = _plateFunctionItem.MountingType;
                _productType = _plateFunctionItem.ProductType;
                // The service decides this from the item. A true value hides the plate material
                // option.
                IsPlateWithAloneMechanism = _wiringAccessoriesService.HasAloneMechanism(_plateFunctionItem);
            }
        }

        public override async Task Initialize()
        {
            // The range list is used only to decide whether range selection is offered: it is
            // offered only when more than one range exists. A null or single-entry list disables
            // it.
            var range = await _wiringAccessoriesRangeRepository.GetAllAsync();
            CanGoToRangeSelection = range != null && range.Count() > 1;
            
            // Called without the range-changed flag, so the textures and types taken from the room
            // or item are kept rather than reset to the range defaults.
            LoadWiringAccessoriesRange();

            // Exactly one option starts selected, mirroring AreTexturesAppliedOnlyForVisiblePlates
            // as set in Prepare.
            PlateOptionsList = new ObservableCollection<GenericRadioItemViewModel<int>>( 
                new List<GenericRadioItemViewModel<int>>
                {
                    new GenericRadioItemViewModel<int>
                    {
                        Label = AppResources.WiringAccessoriesCustomizationForAll, Tag = 1, IsSelected = !AreTexturesAppliedOnlyForVisiblePlates
                    },
                    new GenericRadioItemViewModel<int>
                    {
                        Label = AppResources.WiringAccessoriesCustomizationForVisible, Tag = 2, IsSelected = AreTexturesAppliedOnlyForVisiblePlates
                    }
                });

            // Raised explicitly because ApplyToDescription is computed and _applyToRooms was set
            // in Prepare without any notification.
            await RaisePropertyChanged(() => ApplyToDescription);
        }
        
        public override void ViewAppeared()
        {
            // A closed screen skips both the base handling and the analytics event.
            if (IsClosed)
            {
                return;
            }

            base.ViewAppeared();
            
            AnalyticsService.TrackEvent("TextureScreen");
        }

        public override void ViewDestroy(bool viewFinishing = true)
        {
            // The base always receives false, whatever value the caller passes.
            base.ViewDestroy(false);
        }

        /// <summary>
        /// Every command uses the same CanExecute guard from the base class. The base setup runs
        /// after these assignments.
        /// </summary>
        protected override void SetupCommands()
        {
            GoToPlateMaterialModificationCommand = new MvxAsyncCommand(GoToPlateMaterialModificationAsync, CanExecute);
            GoToRockerMaterialModificationCommand = new MvxAsyncCommand(GoToRockerMaterialModificationAsync, CanExecute);
            ValidateWiringAccessoryProductCommand = new MvxAsyncCommand(OnValidateWiringAccessoryProductAsync, CanExecute);
            ApplyToOtherRoomsCommand = new MvxAsyncCommand(OnApplyToOtherRoomsAsync, CanExecute);
            GoToRangeSelectionCommand = new MvxAsyncCommand(OnGoToRangeSelectionCommandAsync, CanExecute);
            // The handler always reads the current PlateOptionsList, so it sees the list that
            // Initialize builds.
            SelectPlateOptionCommand = new MvxCommand<GenericRadioItemViewModel<int>>((viewModel) => SelectedPlateOptions(viewModel, PlateOptionsList), CanExecute);
            base.SetupCommands();
        }

        private void SelectedPlateOptions(GenericRadioItemViewModel<int> viewModel, IEnumerable<GenericRadioItemViewModel<int>> list )
        {
            // Tapping the option that is already selected does nothing, which keeps exactly one
            // option selected.
            if (viewModel.IsSelected)
            {
                return;
            }

            list.ForEach(item =>
            {
                item.IsSelected = false;
            });
            viewModel.IsSelected = true;

            // Tags other than 1 and 2 would only move the selection without changing the flag.
            if(viewModel.Tag == 1)
            {
                SelectAllPlates();
            }
            else if (viewModel.Tag == 2)
            {
                SelectVisiblePlates();
            }
        }

        /// <summary>
        /// The flag is written to _room straight away, not during validation, so the room already
        /// carries it if the user leaves without validating.
        /// </summary>
        private void SelectAllPlates()
        {
            AreTexturesAppliedOnlyForVisiblePlates = false;
            _room.AreTexturesAppliedOnlyForVisiblePlates = AreTexturesAppliedOnlyForVisiblePlates;
        }

        private void SelectVisiblePlates()
        {
            AreTexturesAppliedOnlyForVisiblePlates = true;
            _room.AreTexturesAppliedOnlyForVisiblePlates = AreTexturesAppliedOnlyForVisiblePlates;
        }

        /// <summary>
        /// At item level the current room is found by searching the project's rooms for the one
        /// whose PlateFunctionItems contains this item. If no room matches, the value is null.
        /// </summary>
        private async Task OnApplyToOtherRoomsAsync()
        {
            var currentRoom = IsRoomLevel ? _room : _projectRoomService.GetRooms(_projectStateService.Project).FirstOrDefault(room => room.PlateFunctionItems.Contains(_plateFunctionItem));
            var idCurrentRoom = _navigationParameterService.AddParameter(currentRoom);
            // Both the current room and the current selection travel to the rooms screen as ids in
            // the parameter service, not as direct references.
            var idSelectedRooms = _navigationParameterService.AddParameter(_applyToRooms);

            var parameter = new RoomsTexturesParameter()
            {
                IsRoomLevel = IsRoomLevel,
                IdCurrentRoom = idCurrentRoom,
                IdSelectedRooms = idSelectedRooms
            };

            var result = await NavigationService.Navigate<InventoryRoomsTexturesViewModel, RoomsTexturesParameter, RoomsTexturesResult>(parameter);
            // A null result, or a null room list, leaves the previous selection and description
            // unchanged.
            if (result != null)
            {
                var rooms = _navigationParameterService.GetAndRemoveParameter<IEnumerable<IRoom>>(result.IdSelectedRooms);
                if (rooms != null)
                {
                    _applyToRooms = rooms;

                    await RaisePropertyChanged(() => ApplyToDescription);
                }
            }
        }

        /// <summary>
        /// The room or item is handed over through the parameter service, depending on the mode.
        /// Only the plate texture id is read back from the result.
        /// </summary>
        private async Task GoToPlateMaterialModificationAsync()
        {
            var parameter = new PlateMaterialModificationParameter()
            {
                IsRoomLevel = IsRoomLevel,
                IdPlateFunction = _idPlateFunction,
                IdWiringAccessoriesRange = _idWiringAccessoriesRange,
                IdPlateTexture = _idPlateTexture,
                IdRockerTexture = _idRockerTexture
            };

            if (IsRoomLevel)
            {
                parameter.IdRoom = _navigationParameterService.AddParameter(_room);
            } else
            {
                parameter.IdPlateFunctionItem = _navigationParameterService.AddParameter(_plateFunctionItem);
            }

            var result = await NavigationService.Navigate<InventoryPlateMaterialModificationViewModel, PlateMaterialModificationParameter, PlateMaterialModificationResult>(parameter);

            // A null result means the user left without choosing, so nothing changes.
            if (result != null)
            {
                _idPlateTexture = result.IdPlateTexture;
                LoadPlateTextureData();
            }
        }

        /// <summary>
        /// Unlike the plate screen, room level sends no room id here; only item level attaches the
        /// plate function item.
        /// </summary>
        private async Task GoToRockerMaterialModificationAsync()
        {
            var parameter = new RockerMaterialModificationParameter()
            {
                IsRoomLevel = IsRoomLevel,
                IdWiringAccessoriesRange = _idWiringAccessoriesRange,
                IdPlateTexture = _idPlateTexture,
                IdRockerTexture = _idRockerTexture,
                MountingType = _mountingType,
                ProductType = _productType
            };

            if (!IsRoomLevel)
            {
                var idPlateFunctionItem = _navigationParameterService.AddParameter(_plateFunctionItem);
                parameter.IdPlateFunctionItem = idPlateFunctionItem;
            }

            var result = await NavigationService.Navigate<InventoryRockerMaterialModificationViewModel, RockerMaterialModificationParameter,RockerMaterialModificationResult>(parameter);

            // The rocker screen can change the rocker texture, the mounting type and the product
            // type together, so all their labels are reloaded.
            if (result != null)
            {
                _idRockerTexture = result.IdRockerTexture;
                _mountingType = result.MountingType;
                _productType = result.ProductType;
                // HasCompleteProductType reflects whether the range offers complete products, not
                // the chosen product type. Whenever it is true, the plate texture follows the
                // rocker texture and reloads before the rocker labels do.
                if(HasCompleteProductType)
                {
                    _idPlateTexture = _idRockerTexture;
                    LoadPlateTextureData();
                }
                LoadRockerTextureData();
                LoadMountingTypeData();
                LoadProductTypeData();
            }
        }

        private async Task OnValidateWiringAccessoryProductAsync()
        {
            // Compatibility is checked against every target room, or against the single item,
            // using the working ids before anything is written.
            var textureCompatibility = _wiringAccessoriesService.CheckIfTexturesCanBeAppliedForRoomsOrPlate(_applyToRooms, _plateFunctionItem, _idWiringAccessoriesRange, _idPlateTexture, _idRockerTexture);

            if (textureCompatibility != TextureCompatibility.Compatible)
            {
                // This is true only when target rooms exist and no plate function item is set,
                // which means only at room level, and it selects the wording of the dialog.
                var isApplyToOtherRoomsDialog = _applyToRooms?.Any() == true && _plateFunctionItem == null;
                var (title, message, isConfirmDialog) = textureCompatibility.ToDialogInfo(isApplyToOtherRoomsDialog);

                // A confirm dialog can stop the process when the user answers No. An alert only
                // informs the user, and the apply step still runs afterwards.
                if (isConfirmDialog)
                {
                    var confirmResult = await UserDialogs.ConfirmAsync(message: message, title: title, okText: AppResources.GlobalYes, cancelText: AppResources.GlobalNo);

                    if (!confirmResult)
                    {
                        return;
                    }
                }
                else
                {
                    await UserDialogs.AlertAsync(title: title, message: message);
                }
            }

            // The model is changed only here. The project is saved afterwards so that the applied
            // textures are saved too.
            _wiringAccessoriesService.ApplyTexturesForRooms(_applyToRooms, _plateFunctionItem, _idWiringAccessoriesRange, _idPlateTexture, _idRockerTexture, _mountingType, _productType);
            await _projectService.SaveProjectAsync(_projectStateService.Project);
            
            // At item level the result reads back the item's values after the apply step. At room
            // level, where the item is null, each ?? falls back to the working fields.
            var result = new WiringAccessoriesCustomizationResult
            {
                IdPlateTexture = _plateFunctionItem?.IdPlateTexture ?? _idPlateTexture,
                IdRockerTexture = _plateFunctionItem?.IdRockerTexture ?? _idRockerTexture,
                IdWiringAccessoriesRange = _plateFunctionItem?.IdWiringAccessoriesRange ?? _idWiringAccessoriesRange,
                ProductType = _plateFunctionItem?.ProductType ?? _productType,
                MountingType = _plateFunctionItem?.MountingType ?? _mountingType
            };

            // Closing with the result hands the final values back to the screen that opened this
            // one.
            await NavigationService.Close(this, result);
        }

        private async Task OnGoToRangeSelectionCommandAsync()
        {
            var parameter = new RangesParameter()
            {
                IdSelectedWiringAccessoriesRange = _idWiringAccessoriesRange,
                IdPlateTexture = _idPlateTexture,
                IdRockerTexture = _idRockerTexture
            };
            var result = await NavigationService.Navigate<RangeOptionsViewModel, RangesParameter, RangesResult>(parameter);

            // Picking the same range again, or cancelling, keeps the current textures. Only a
            // different range triggers the reset.
            if (result != null && result.IdWiringAccessoriesRange != _idWiringAccessoriesRange)
            {
                _idWiringAccessoriesRange = result.IdWiringAccessoriesRange;
                LoadWiringAccessoriesRange(true);
            }
        }
        /// <summary>
        /// Loads the label, the obsolete flag and the image path for the current plate texture id,
        /// using the plate photo from the texture repository.
        /// </summary>
        private void LoadPlateTextureData()
        {
            var texture = _textureRepository.FindById(_idPlateTexture);

            IsPlateObsolete = texture.WiringAccessoriesState == WiringAccessoriesState.Obsolete;
            PlateTextureLabel = texture.Label;
            // The photo name is resolved by the local image service under its
            // WiringAccessoriesTexture setting.
            PlateTextureFilePath = _localImageService.GetFileName(texture.PlatePhotoFileName, _localImageService.WiringAccessoriesTexture);
        }

        /// <summary>
        /// Does the same as LoadPlateTextureData for the rocker texture, using the rocker photo
        /// instead of the plate photo.
        /// </summary>
        private void LoadRockerTextureData()
        {
            var texture = _textureRepository.FindById(_idRockerTexture);
            IsRockerObsolete = texture.WiringAccessoriesState == WiringAccessoriesState.Obsolete;
            RockerTextureLabel = texture.Label;
            RockerTextureFilePath = _localImageService.GetFileName(texture.RockerPhotoFileName, _localImageService.WiringAccessoriesTexture);
        }

        private void LoadMountingTypeData()
        {
            // ToText is applied to the enum value, so the label follows _mountingType whenever it
            // is reloaded.
            MountingTypeLabel = _mountingType.ToText();
        }

        private void LoadProductTypeData()
        {
            ProductTypeLabel = _productType.ToText();
        }

        /// <summary>
        /// Loads the range for the current id and refreshes every label. When isFromRangeChanged is
        /// true, it first resets the textures and types to values the new range accepts.
        /// </summary>
        private void LoadWiringAccessoriesRange(bool isFromRangeChanged = false)
        {
            var wiringAccessoriesRange = _wiringAccessoriesRangeRepository.FindById(_idWiringAccessoriesRange);
            // The label becomes null when the id matches no range. HasCompleteProductType is then
            // false through the == true comparison.
            WiringAccessoriesRangeLabel = wiringAccessoriesRange?.Label;

            if (isFromRangeChanged)
            {
                // A new range always replaces both textures with its defaults, discarding whatever
                // was chosen before.
                _idPlateTexture = wiringAccessoriesRange.IdTexturePlateDefault;
                _idRockerTexture = wiringAccessoriesRange.IdTextureRockerDefault;
                // HasFlag treats AvailableMountingTypes as a set of flags. For example, if the
                // range offers only Recessed and the current value is Surface, the check fails and
                // Surface is not available, so Recessed is picked.
                if (!wiringAccessoriesRange.AvailableMountingTypes.HasFlag(_mountingType))
                {
                    _mountingType = wiringAccessoriesRange.AvailableMountingTypes.HasFlag(MountingType.Surface) ? MountingType.Surface : MountingType.Recessed;
                }

                // The same rule applies to product types: the current type is kept if offered,
                // otherwise Modules is used when available, and Complete when it is not.
                if (!wiringAccessoriesRange.AvailableProductTypes.HasFlag(_productType))
                {
                    _productType = wiringAccessoriesRange.AvailableProductTypes.HasFlag(WiringAccessoriesProductType.Modules) ? WiringAccessoriesProductType.Modules : WiringAccessoriesProductType.Complete;
                }
            }

            // This is computed after any reset and before the labels reload, so
            // CanGoToPlateMaterialModification is current for the new range.
            HasCompleteProductType = wiringAccessoriesRange?.AvailableProductTypes.HasFlag(WiringAccessoriesProductType.Complete) == true;
            // The four loaders read the working fields, so they must run after the reset block
            // above.
            LoadPlateTextureData();
            LoadRockerTextureData();
            LoadMountingTypeData();
            LoadProductTypeData();
        }
    }
}
