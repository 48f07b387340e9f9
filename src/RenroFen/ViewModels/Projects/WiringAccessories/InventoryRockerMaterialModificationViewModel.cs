/*
 * Lets the user pick a rocker material for a wiring accessories range, plus a mounting type and a
 * product type where the range offers both, and returns the choice to the calling screen. Prepare
 * loads texture groups either for the whole range or filtered by the mechanism functions of a
 * plate function item, marks the incoming texture as selected, and drops obsolete materials other
 * than that one. Selections arrive through SelectRockerMaterialCommand or through messenger
 * messages from TextureGroupItemViewModel, and both run OnSelectMaterialAsync. Validating closes
 * the screen with a RockerMaterialModificationResult built from the current selections, falling
 * back to the incoming parameter values.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Acr.UserDialogs;
using DataLayer.Portable.Catalog;
using DataLayer.Portable.Infrastructure;
using DataLayer.Portable.Installation.WiringAccessoriesItems;
using Message.Portable.Resources;
using MvvmCross.Commands;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using RenroFen.Extensions;
using RenroFen.Messages;
using RenroFen.Models;
using RenroFen.Parameters;
using RenroFen.Results;
using RenroFen.Services;
using RenroFen.ViewModels.Items;

namespace RenroFen.ViewModels.Projects.WiringAccessories
{
    /// <summary>
    /// Receives a RockerMaterialModificationParameter in Prepare and hands a
    /// RockerMaterialModificationResult back through NavigationService.Close.
    /// </summary>
    public class InventoryRockerMaterialModificationViewModel :
        BaseNavigationViewModel<RockerMaterialModificationParameter, RockerMaterialModificationResult>
    {
        private readonly IMvxMessenger _messenger;
        private readonly ITextureRepository _textureRepository;
        private readonly ILocalImageService _localImageService;
        private readonly INavigationParameterService _navigationParameterService;
        private readonly IWiringAccessoriesRangeRepository _wiringAccessoriesRangeRepository;
        private readonly IWiringAccessoriesTextureService _wiringAccessoriesTextureService;

        /// <summary>
        /// Declared as MvxNotifyPropertyChanged items, but only TextureGroupItemViewModel entries
        /// are read back, through OfType in OnSelectMaterialAsync.
        /// </summary>
        private ObservableCollection<MvxNotifyPropertyChanged> _textureGroups;

        /// <summary>
        /// Kept after Prepare because OnValidateMaterialAsync falls back to its MountingType and
        /// ProductType when no radio option is selected.
        /// </summary>
        private RockerMaterialModificationParameter _rockerMaterialModificationParameter;

        private string _wiringAccessoriesRangeLabel;
        private WiringAccessoriesMaterialModel _selectedRockerMaterial;
        private string _plateTextureFilePath;

        private ICommand _selectRockerMaterialCommand;
        private ICommand _selectMountingTypeCommand;
        private ICommand _selectProductTypeCommand;
        private ICommand _validateRockerMaterialCommand;
        /// <summary>
        /// Held so that ViewDestroy can remove the same subscription that the constructor created.
        /// </summary>
        private MvxSubscriptionToken _wiringAccessoriesMaterialSelectedSubscriptionToken;
        /// <summary>
        /// Decides in Prepare whether texture groups come from the whole range or are filtered by
        /// the plate function item's mechanism functions.
        /// </summary>
        private bool _isRoomLevel;
        /// <summary>
        /// Only assigned when the screen is not at room level.
        /// </summary>
        private IPlateFunctionItem _plateFunctionItem;
        private ObservableCollection<GenericRadioItemViewModel<MountingType>> _mountingTypeOptionsList;
        private ObservableCollection<GenericRadioItemViewModel<WiringAccessoriesProductType>> _productTypeOptionsList;
        private bool _isMountingTypesAvailable;
        private bool _isProductTypesAvailable;

        public InventoryRockerMaterialModificationViewModel(IMvxLogProvider logProvider,
            IUserDialogs userDialogs,
            IMvxNavigationService navigationService,
            IMvxMessenger messenger,
            ITextureRepository textureRepository,
            ILocalImageService localImageService,
            INavigationParameterService navigationParameterService,
            IWiringAccessoriesRangeRepository wiringAccessoriesRangeRepository,
            IWiringAccessoriesTextureService wiringAccessoriesTextureService,
            IAnalyticsService analyticsService) : base(logProvider, navigationService, userDialogs, analyticsService)
        {
            _messenger = messenger;
            _textureRepository = textureRepository;
            _localImageService = localImageService;
            _navigationParameterService = navigationParameterService;
            _wiringAccessoriesRangeRepository = wiringAccessoriesRangeRepository;
            _wiringAccessoriesTextureService = wiringAccessoriesTextureService;

            // Messages sent by any other kind of sender are ignored, so only material picks made
            // inside a texture group item change the selection here.
            _wiringAccessoriesMaterialSelectedSubscriptionToken = _messenger.Subscribe<WiringAccessoriesMaterialSelectedMessage>(async message =>
            {
                if (message.Sender is TextureGroupItemViewModel)
                {
                    await OnSelectMaterialAsync(message.SelectedMaterial);
                }
            });
        }

        public ObservableCollection<MvxNotifyPropertyChanged> TextureGroups
        {
            get => _textureGroups;
            set => SetProperty(ref _textureGroups, value);
        }

        public string WiringAccessoriesRangeLabel
        {
            get => _wiringAccessoriesRangeLabel;
            set => SetProperty(ref _wiringAccessoriesRangeLabel, value);
        }

        public WiringAccessoriesMaterialModel SelectedRockerMaterial
        {
            get => _selectedRockerMaterial;
            set => SetProperty(ref _selectedRockerMaterial, value);
        }

        public string PlateTextureFilePath
        {
            get => _plateTextureFilePath;
            set => SetProperty(ref _plateTextureFilePath, value);
        }

        public ObservableCollection<GenericRadioItemViewModel<MountingType>> MountingTypeOptionsList
        {
            get => _mountingTypeOptionsList;
            set => SetProperty(ref _mountingTypeOptionsList, value);
        }

        public ObservableCollection<GenericRadioItemViewModel<WiringAccessoriesProductType>> ProductTypeOptionsList
        {
            get => _productTypeOptionsList;
            set => SetProperty(ref _productTypeOptionsList, value);
        }

        public bool IsMountingTypesAvailable
        {
            get => _isMountingTypesAvailable;
            set => SetProperty(ref _isMountingTypesAvailable, value);
        }

        public bool IsProductTypesAvailable
        {
            get => _isProductTypesAvailable;
            set => SetProperty(ref _isProductTypesAvailable, value);
        }

        public ICommand SelectRockerMaterialCommand
        {
            get => _selectRockerMaterialCommand;
            set => SetProperty(ref _selectRockerMaterialCommand, value);
        }

        public ICommand SelectMountingTypeCommand
        {
            get => _selectMountingTypeCommand;
            set => SetProperty(ref _selectMountingTypeCommand, value);
        }

        public ICommand SelectProductTypeCommand
        {
            get => _selectProductTypeCommand;
            set => SetProperty(ref _selectProductTypeCommand, value);
        }

        public ICommand ValidateRockerMaterialCommand
        {
            get => _validateRockerMaterialCommand;
            set => SetProperty(ref _validateRockerMaterialCommand, value);
        }

        public override void ViewAppeared()
        {
            // A screen that is already closed skips both the base handling and the analytics
            // event.
            if (IsClosed)
                return;

            base.ViewAppeared();

            AnalyticsService.TrackEvent("RockerTexture");
        }

        public override void ViewDestroy(bool viewFinishing = true)
        {
            base.ViewDestroy(viewFinishing);

            // Unsubscribing when the view is finishing stops a destroyed screen from still reacting
            // to material selections.
            if (viewFinishing)
                _messenger.Unsubscribe<WiringAccessoriesMaterialSelectedMessage>(_wiringAccessoriesMaterialSelectedSubscriptionToken);
        }

        /// <summary>
        /// Fills the screen from the parameter, and the order of steps matters: the groups are
        /// filtered first, the radio options are built next, and TextureGroups is assigned before
        /// the final call to OnSelectMaterialAsync, which walks it.
        /// </summary>
        public override async void Prepare(RockerMaterialModificationParameter rockerMaterialModificationParameter)
        {
            _rockerMaterialModificationParameter = rockerMaterialModificationParameter;
            _isRoomLevel = _rockerMaterialModificationParameter.IsRoomLevel;

            List<TextureGroupItemViewModel> textureGroups;

            int idWiringAccessoriesRange = _rockerMaterialModificationParameter.IdWiringAccessoriesRange;

            if (_isRoomLevel)
            {
                // At room level there is no plate function item, so every rocker group of the
                // range is loaded without a function filter.
                textureGroups = (await _wiringAccessoriesTextureService
                    .GetAllRockerGroupItemsByRangeAsync(idWiringAccessoriesRange)).ToList();
            }
            else
            {
                _plateFunctionItem = _navigationParameterService
                    .GetAndRemoveParameter<IPlateFunctionItem>(_rockerMaterialModificationParameter.IdPlateFunctionItem);
                // Each function id is sent only once, for example associations with function ids
                // 3, 3 and 7 become the filter 3, 7.
                IEnumerable<int> filterFunctionIds = _plateFunctionItem.WiringAccessoriesItemMechanismAssociations
                    .Select(association => association.IdMechanismFunction)
                    .Distinct();

                textureGroups = (await _wiringAccessoriesTextureService
                    .GetRockerGroupItemsByFiltersAsync(idWiringAccessoriesRange, filterFunctionIds))
                    .ToList();
            }

            WiringAccessoriesMaterialModel selectRockerMaterial = null;

            IWiringAccessoriesRange wiringAccessoriesRange =
                _wiringAccessoriesRangeRepository.FindById(idWiringAccessoriesRange);
            // A range id that is not found leaves the label null and, further down, hides both
            // radio choices.
            WiringAccessoriesRangeLabel = wiringAccessoriesRange?.Label;

            // The inner break stops at the first match within a group, but the outer loop still
            // visits later groups, so a later group holding the same id would also be marked and
            // would become selectRockerMaterial.
            foreach (TextureGroupItemViewModel textureGroup in textureGroups)
            {
                foreach (WiringAccessoriesMaterialModel material in textureGroup.AvailableMaterials)
                {
                    if (material.Id == _rockerMaterialModificationParameter.IdRockerTexture)
                    {
                        material.IsSelected = true;
                        selectRockerMaterial = material;

                        break;
                    }
                }

                // Obsolete materials are hidden unless they are the current texture, so an
                // existing obsolete choice stays visible. ToList takes a snapshot because removing
                // items from the collection being enumerated would throw.
                foreach (WiringAccessoriesMaterialModel material
                    in textureGroup.AvailableMaterials.Where(item => item.IsObsolete && item != selectRockerMaterial).ToList())
                {
                    textureGroup.AvailableMaterials.Remove(material);
                }
            }

            // Groups emptied by the obsolete filter are dropped so that no empty header is shown.
            textureGroups.RemoveAll(item => !item.AvailableMaterials.Any());

            MountingTypeOptionsList = new ObservableCollection<GenericRadioItemViewModel<MountingType>>();

            // The radio choice is offered only when AvailableMountingTypes contains every bit of
            // MountingType.Both. Otherwise the list stays empty and OnValidateMaterialAsync
            // returns the parameter's mounting type unchanged.
            if (wiringAccessoriesRange != null &&
                wiringAccessoriesRange.AvailableMountingTypes.HasFlag(MountingType.Both))
            {
                IsMountingTypesAvailable = true;
                MountingTypeOptionsList = new ObservableCollection<GenericRadioItemViewModel<MountingType>>(
                    new List<GenericRadioItemViewModel<MountingType>>()
                    {
                        new GenericRadioItemViewModel<MountingType>
                        {
                            Tag = MountingType.Flush,
                            Label = MountingType.Flush.ToText()
                        },
                        new GenericRadioItemViewModel<MountingType>
                        {
                            Tag = MountingType.Surface,
                            Label = MountingType.Surface.ToText()
                        }
                    });

                MountingType selectedType = _rockerMaterialModificationParameter.MountingType;
                // If the parameter's mounting type matches neither option, FirstOrDefault returns
                // null and OnSelectMountingType leaves every option unselected.
                OnSelectMountingType(MountingTypeOptionsList.FirstOrDefault(item => item.Tag == selectedType));
            }

            ProductTypeOptionsList = new ObservableCollection<GenericRadioItemViewModel<WiringAccessoriesProductType>>();

            // Same rule as the mounting types: both product options are shown only when
            // AvailableProductTypes contains every bit of WiringAccessoriesProductType.Both.
            if (wiringAccessoriesRange != null &&
                wiringAccessoriesRange.AvailableProductTypes.HasFlag(WiringAccessoriesProductType.Both))
            {
                IsProductTypesAvailable = true;
                ProductTypeOptionsList = new ObservableCollection<GenericRadioItemViewModel<WiringAccessoriesProductType>>(
                    new List<GenericRadioItemViewModel<WiringAccessoriesProductType>>()
                    {
                        new GenericRadioItemViewModel<WiringAccessoriesProductType>
                        {
                            Tag = WiringAccessoriesProductType.Manumatic,
                            Label = WiringAccessoriesProductType.Manumatic.ToText()
                        },
                        new GenericRadioItemViewModel<WiringAccessoriesProductType>
                        {
                            Tag = WiringAccessoriesProductType.Opus1,
                            Label = WiringAccessoriesProductType.Opus1.ToText()
                        }
                    });

                WiringAccessoriesProductType selectedType = _rockerMaterialModificationParameter.ProductType;
                OnSelectProductType(ProductTypeOptionsList.FirstOrDefault(item => item.Tag == selectedType));
            }

            ITexture plateTexture = _textureRepository.FindById(_rockerMaterialModificationParameter.IdPlateTexture);
            // Resolves the plate texture's photo file name to a local path under the wiring
            // accessories texture images.
            PlateTextureFilePath =
                _localImageService.GetFileName(plateTexture.PlatePhotoFileName, _localImageService.WiringAccessoriesTexture);

            TextureGroups =
                new ObservableCollection<MvxNotifyPropertyChanged>(textureGroups);
            // SelectedRockerMaterial is still unset on first entry, so the equality guard does not
            // stop this call, and no obsolete confirmation is asked. When no material matched,
            // selectRockerMaterial is null and the call returns at once.
            await OnSelectMaterialAsync(selectRockerMaterial);
        }

        protected override void SetupCommands()
        {
            // All four commands share the base class's CanExecute.
            SelectRockerMaterialCommand = new MvxAsyncCommand<WiringAccessoriesMaterialModel>(
                OnSelectMaterialAsync, CanExecute);

            SelectMountingTypeCommand = new MvxCommand<GenericRadioItemViewModel<MountingType>>(
                OnSelectMountingType, CanExecute);

            SelectProductTypeCommand = new MvxCommand<GenericRadioItemViewModel<WiringAccessoriesProductType>>(
                OnSelectProductType, CanExecute);

            ValidateRockerMaterialCommand = new MvxAsyncCommand(OnValidateMaterialAsync, CanExecute);

            base.SetupCommands();
        }

        /// <summary>
        /// Keeps the radio list single-select by clearing every option before marking the chosen
        /// one. A null option is ignored.
        /// </summary>
        private void OnSelectMountingType(GenericRadioItemViewModel<MountingType> mountingType)
        {
            if (mountingType == null)
                return;

            //Clear single selection
            foreach (GenericRadioItemViewModel<MountingType> item in MountingTypeOptionsList)
            {
                item.IsSelected = false;
            }

            mountingType.IsSelected = true;
        }

        private void OnSelectProductType(GenericRadioItemViewModel<WiringAccessoriesProductType> productType)
        {
            if (productType == null)
                return;

            //Clear single selection
            foreach (GenericRadioItemViewModel<WiringAccessoriesProductType> item in ProductTypeOptionsList)
            {
                item.IsSelected = false;
            }

            productType.IsSelected = true;
        }

        /// <summary>
        /// Switches the selection to a material. When the current selection is obsolete, it first
        /// asks for confirmation, and Cancel keeps everything as it was. Otherwise every material
        /// in every group is marked selected when its Id matches and unselected when it does not.
        /// The old obsolete material is then removed, together with its group if the group becomes
        /// empty. For example, with obsolete A and B in group G and C alone in group H, picking C
        /// and confirming leaves G holding only B and selects C.
        /// </summary>
        private async Task OnSelectMaterialAsync(WiringAccessoriesMaterialModel material)
        {
            // Picking the material that is already selected (compared with ==), or passing null,
            // does nothing and does not ask for confirmation.
            if (material == null || material == SelectedRockerMaterial)
                return;

            TextureGroupItemViewModel groupToRemove = null;
            WiringAccessoriesMaterialModel materialToRemove = null;

            //Ask confirmation
            if (SelectedRockerMaterial?.IsObsolete == true)
            {
                bool result = await UserDialogs.ConfirmAsync(
                    AppResources.WiringAccessoriesCustomizationReplaceObsoliteMessage,
                    AppResources.WiringAccessoriesCustomizationReplaceObsoliteTitle,
                    AppResources.GlobalConfirm,
                    AppResources.GlobalCancel);

                if (!result)
                    return;

                // Remembered only after the user confirms, so the obsolete material disappears
                // once the user leaves it and cannot be chosen again.
                materialToRemove = SelectedRockerMaterial;
            }

            foreach (TextureGroupItemViewModel textureGroup in TextureGroups.OfType<TextureGroupItemViewModel>())
            {
                foreach (WiringAccessoriesMaterialModel item in textureGroup.AvailableMaterials)
                {
                    // Records the group that holds the old obsolete material's Id. If the Id
                    // occurs in several groups, the last one visited wins.
                    if (materialToRemove?.Id == item.Id)
                        groupToRemove = textureGroup;

                    if (item.Id == material.Id)
                    {
                        item.IsSelected = true;
                        // The instance found in the groups is stored, not the argument, so later
                        // == checks compare against the shown item.
                        SelectedRockerMaterial = item;
                    }
                    else
                    {
                        item.IsSelected = false;
                    }
                }
            }

            // When the confirmation was skipped, materialToRemove is null and nothing is removed.
            if (materialToRemove != null && 
                groupToRemove != null)
            {
                groupToRemove.AvailableMaterials.Remove(materialToRemove);

                if (!groupToRemove.AvailableMaterials.Any())
                    TextureGroups.Remove(groupToRemove);
            }
        }

        private async Task OnValidateMaterialAsync()
        {
            // Without a selected material the command does nothing and the screen stays open.
            if (SelectedRockerMaterial != null)
            {
                var rockerMaterialModificationResult = new RockerMaterialModificationResult
                {
                    IdRockerTexture = SelectedRockerMaterial.Id,
                    MountingType =
                        MountingTypeOptionsList.FirstOrDefault(item => item.IsSelected)?.Tag ??
                        _rockerMaterialModificationParameter.MountingType,
                    ProductType =
                        ProductTypeOptionsList.FirstOrDefault(item => item.IsSelected)?.Tag ??
                        _rockerMaterialModificationParameter.ProductType
                };

                // Closing with the result hands the chosen texture id, mounting type and product
                // type back to the screen that opened this one.
                await NavigationService.Close(this, rockerMaterialModificationResult);
            }
        }
    }
}
