/*
 * Lets the user pick a plate material from grouped textures and hands the chosen texture id back
 * to the screen that opened it. Prepare loads the groups, marks the incoming texture as selected,
 * prunes obsolete entries and empty groups, and then routes that first selection through
 * OnSelectMaterialAsync. Later picks arrive either from SelectPlateMaterialCommand or from
 * messenger messages sent by group items, and both go through the same method, which updates the
 * IsSelected flags and SelectedPlateMaterial. If the previous choice was obsolete, the user must
 * confirm, and it is then removed from its group. ValidatePlateMaterialCommand closes the screen
 * with the selected id.
 */
using MvvmCross.Commands;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using Acr.UserDialogs;
using Message.Portable.Resources;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using DataLayer.Portable.Catalog;
using DataLayer.Portable.Infrastructure;
using RenroFen.Messages;
using RenroFen.Models;
using RenroFen.Parameters;
using RenroFen.Results;
using RenroFen.Services;
using RenroFen.ViewModels.Items;

namespace RenroFen.ViewModels.Projects.WiringAccessories
{
    public class InventoryPlateMaterialModificationViewModel : BaseNavigationViewModel<PlateMaterialModificationParameter, PlateMaterialModificationResult>
    {
        private readonly IMvxMessenger _messenger;
        private readonly IWiringAccessoriesTextureService _wiringAccessoriesTextureService;
        private readonly IWiringAccessoriesRangeRepository _wiringAccessoriesRangeRepository;
        private readonly IPlateFunctionRepository _plateFunctionRepository;
        private readonly ITextureRepository _textureRepository;
        private readonly ILocalImageService _localImageService;


        /// <summary>
        /// Holds TextureGroupItemViewModel instances under their base type; OnSelectMaterialAsync
        /// uses OfType, so it skips any other item type placed here.
        /// </summary>
        private ObservableCollection<MvxNotifyPropertyChanged> _textureGroups;
        public ObservableCollection<MvxNotifyPropertyChanged> TextureGroups
        {
            get => _textureGroups;
            set => SetProperty(ref _textureGroups, value);
        }

        private string _wiringAccessoriesRangeLabel;
        public string WiringAccessoriesRangeLabel
        {
            get => _wiringAccessoriesRangeLabel;
            set => SetProperty(ref _wiringAccessoriesRangeLabel, value);
        }

        /// <summary>
        /// Always one of the material instances inside TextureGroups, so the reference check in
        /// OnSelectMaterialAsync can tell that the same material was picked again.
        /// </summary>
        private WiringAccessoriesMaterialModel _selectedPlateMaterial;
        public WiringAccessoriesMaterialModel SelectedPlateMaterial
        {
            get => _selectedPlateMaterial;
            set => SetProperty(ref _selectedPlateMaterial, value);
        }

        private string _rockerTextureFilePath;
        public string RockerTextureFilePath
        {
            get => _rockerTextureFilePath;
            set => SetProperty(ref _rockerTextureFilePath, value);
        }

        private ICommand _selectPlateMaterialCommand;
        public ICommand SelectPlateMaterialCommand
        {
            get => _selectPlateMaterialCommand;
            set => SetProperty(ref _selectPlateMaterialCommand, value);
        }

        private ICommand _validatePlateMaterialCommand;
        public ICommand ValidatePlateMaterialCommand
        {
            get => _validatePlateMaterialCommand;
            set => SetProperty(ref _validatePlateMaterialCommand, value);
        }

        /// <summary>
        /// Kept so ViewDestroy can unsubscribe from the same subscription.
        /// </summary>
        MvxSubscriptionToken _wiringAccessoriesMaterialSelectedSubscriptionToken;

        /// <summary>
        /// Set only in Prepare; it chooses between loading all of the range's plates and loading
        /// plates filtered by plate function.
        /// </summary>
        bool _isRoomLevel;

        public InventoryPlateMaterialModificationViewModel(IMvxLogProvider logProvider, IUserDialogs userDialogs, IMvxNavigationService navigationService, IMvxMessenger messenger, IWiringAccessoriesTextureService wiringAccessoriesTextureService, IWiringAccessoriesRangeRepository wiringAccessoriesRangeRepository, IPlateFunctionRepository plateFunctionRepository, ITextureRepository textureRepository, ILocalImageService localImageService, IAnalyticsService analyticsService) : base(logProvider, navigationService, userDialogs, analyticsService)
        {
            _messenger = messenger;
            _wiringAccessoriesTextureService = wiringAccessoriesTextureService;
            _wiringAccessoriesRangeRepository = wiringAccessoriesRangeRepository;
            _plateFunctionRepository = plateFunctionRepository;
            _textureRepository = textureRepository;
            _localImageService = localImageService;

            // Only messages whose Sender is a TextureGroupItemViewModel change the selection;
            // messages from any other sender are ignored.
            _wiringAccessoriesMaterialSelectedSubscriptionToken = _messenger.Subscribe<WiringAccessoriesMaterialSelectedMessage>(async (message) =>
            {
                if (message.Sender is TextureGroupItemViewModel)
                {
                    await OnSelectMaterialAsync(message.SelectedMaterial);
                }
            });
        }

        public override void ViewAppeared()
        {
            // Once the screen is closed, neither the base handling nor the analytics event runs.
            if (IsClosed)
            {
                return;
            }

            base.ViewAppeared();
            var eventData = new Dictionary<string, string>();
            // The event is sent with no extra properties.
            AnalyticsService.TrackEvent(AnalyticsService.PlateTextureSelectionKey, eventData);
        }

        public override void ViewDestroy(bool viewFinishing = true)
        {
            base.ViewDestroy(viewFinishing);
            // Drops the messenger subscription when the view is finishing, so a destroyed screen
            // no longer reacts to selections.
            if (viewFinishing)
                _messenger.Unsubscribe<WiringAccessoriesMaterialSelectedMessage>(_wiringAccessoriesMaterialSelectedSubscriptionToken);
        }

        /// <summary>
        /// Because the method is async void, Prepare returns before the loads finish; the bound
        /// properties fill in later and notify the view through SetProperty.
        /// </summary>
        public async override void Prepare(PlateMaterialModificationParameter plateMaterialModificationParameter)
        {
            _isRoomLevel = plateMaterialModificationParameter.IsRoomLevel;

            List<TextureGroupItemViewModel> textures = null;

            // At room level every plate group of the range is offered; otherwise groups are
            // filtered by the plate function's capacity, center distance, orientation and layout.
            if (_isRoomLevel)
            {
                textures = (await _wiringAccessoriesTextureService.GetAllPlateGroupItemsByRangeAsync(plateMaterialModificationParameter.IdWiringAccessoriesRange)).ToList();
            }
            else
            {
                var plateFunction = _plateFunctionRepository.FindById(plateMaterialModificationParameter.IdPlateFunction);
                var plateFunctionItem = plateMaterialModificationParameter.IdPlateFunctionItem;

                textures = (await _wiringAccessoriesTextureService.GetPlateGroupItemsByFiltersAsync(
                plateMaterialModificationParameter.IdWiringAccessoriesRange,
                plateFunction.Capacity,
                plateFunction.CenterDistance,
                plateFunction.PlateOrientationType,
                plateFunction.PlateLayoutType)
            .ConfigureAwait(false)).ToList();
            }

            WiringAccessoriesMaterialModel selectPlateMaterial = null;

            var wiringAccessoriesRange = _wiringAccessoriesRangeRepository.FindById(plateMaterialModificationParameter.IdWiringAccessoriesRange);
            WiringAccessoriesRangeLabel = wiringAccessoriesRange?.Label;

            // The break stops only the inner loop, so scanning continues in later groups; if a
            // later group also holds the incoming id, its instance is marked too and replaces
            // selectPlateMaterial.
            foreach (var item in textures)
            {
                foreach (var material in item.AvailableMaterials)
                {
                    if (material.Id == plateMaterialModificationParameter.IdPlateTexture)
                    {
                        material.IsSelected = true;
                        selectPlateMaterial = material;
                        break;
                    }
                }

                // Obsolete materials are hidden unless they are the current choice. Example: a
                // group with A (obsolete, selected), B (obsolete) and C keeps A and C and drops B.
                var materialsToRemove = item.AvailableMaterials.Where(availableMaterial => availableMaterial.IsObsolete && availableMaterial != selectPlateMaterial).ToList();

                foreach (var material in materialsToRemove)
                {
                    item.AvailableMaterials.Remove(material);
                }
            }

            // Groups left with no materials after pruning are not shown.
            textures.RemoveAll(item => !item.AvailableMaterials.Any());

            var texture = _textureRepository.FindById(plateMaterialModificationParameter.IdRockerTexture);
            // The rocker image comes from a separate texture id and is resolved to a file in the
            // local wiring-accessories texture images.
            RockerTextureFilePath = _localImageService.GetFileName(texture.RockerPhotoFileName, _localImageService.WiringAccessoriesTexture);

            // The whole collection is assigned at once, so the view receives a single property
            // change.
            TextureGroups = new ObservableCollection<MvxNotifyPropertyChanged>(textures);

            // SelectedPlateMaterial is still null here, so no obsolete confirmation is asked; when
            // no material matched the incoming id, null is passed and nothing ends up selected.
            await OnSelectMaterialAsync(selectPlateMaterial);
        }

        protected override void SetupCommands()
        {
            SelectPlateMaterialCommand = new MvxAsyncCommand<WiringAccessoriesMaterialModel>(OnSelectMaterialAsync, CanExecute);

            ValidatePlateMaterialCommand = new MvxAsyncCommand(OnValidateMaterialAsync, CanExecute);

            base.SetupCommands();
        }

        /// <summary>
        /// Returns without doing anything for null or for the material that is already selected;
        /// otherwise it switches the selection and may remove the previous obsolete material.
        /// </summary>
        async Task OnSelectMaterialAsync(WiringAccessoriesMaterialModel material)
        {
            if (material == null || material == SelectedPlateMaterial)
            {
                return;
            }

            TextureGroupItemViewModel groupToRemove = null;

            WiringAccessoriesMaterialModel obsoleteMaterial = null;
            // Leaving an obsolete material needs the user's confirmation, because afterwards it is
            // removed and cannot be picked again; Cancel leaves the selection as it was.
            if (SelectedPlateMaterial?.IsObsolete ?? false)
            {
                if (!await UserDialogs.ConfirmAsync(AppResources.WiringAccessoriesCustomizationReplaceObsoliteMessage, AppResources.WiringAccessoriesCustomizationReplaceObsoliteTitle, AppResources.GlobalConfirm, AppResources.GlobalCancel))
                {
                    return;
                }

                obsoleteMaterial = SelectedPlateMaterial;
            }

            // Matching is by Id, not by reference: every material with the picked id is flagged
            // selected and all others are cleared, and SelectedPlateMaterial ends up as the last
            // match.
            foreach (var item in TextureGroups.OfType<TextureGroupItemViewModel>())
            {
                foreach (var itemMaterial in item.AvailableMaterials)
                {
                    // Records the group holding the obsolete material; if several groups hold that
                    // id, the last one wins.
                    if (obsoleteMaterial?.Id == itemMaterial.Id)
                    {
                        groupToRemove = item;
                    }

                    if (itemMaterial.Id == material.Id)
                    {
                        itemMaterial.IsSelected = true;
                        SelectedPlateMaterial = itemMaterial;
                    }
                    else
                    {
                        itemMaterial.IsSelected = false;
                    }
                }
            }

            if (obsoleteMaterial != null && groupToRemove != null)
            {
                // obsoleteMaterial is the instance taken from the group, so Remove finds it, and
                // an emptied group disappears from the list.
                groupToRemove.AvailableMaterials.Remove(obsoleteMaterial);
                if (!groupToRemove.AvailableMaterials.Any())
                {
                    TextureGroups.Remove(groupToRemove);
                }
            }
        }

        async Task OnValidateMaterialAsync()
        {
            // With nothing selected the command does nothing and the screen stays open.
            if (SelectedPlateMaterial != null)
            {
                var plateTexture = new PlateMaterialModificationResult()
                {
                    IdPlateTexture = SelectedPlateMaterial.Id
                };

                // The result carries only the texture id back to the caller waiting on this
                // navigation.
                await NavigationService.Close(this, plateTexture);
            }
        }
    }
}
