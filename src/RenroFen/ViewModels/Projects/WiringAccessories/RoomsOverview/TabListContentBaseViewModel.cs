/*
 * Base for room tabs that show a list of items, one of which can be a summary card for the room's
 * wiring accessories range and its plate and rocker textures. AddWiringAccessoriesRange creates
 * the card, fills it and appends it to Items. Selecting the card opens the customization screen
 * for the room and refreshes the card when that navigation returns. OnRoomTexturesChanged
 * refreshes the same card from the room's current ids. Items must exist before the card is added,
 * and the card must exist before any refresh, since both are used without null checks.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Input;
using Acr.UserDialogs;
using DataLayer.Portable.Catalog;
using DataLayer.Portable.Infrastructure;
using DataLayer.Portable.Installation;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using RenroFen.Extensions;
using RenroFen.Parameters;
using RenroFen.Results;
using RenroFen.Services;
using RenroFen.ViewModels.Items;

namespace RenroFen.ViewModels.Projects.WiringAccessories.RoomsOverview
{
    public abstract class TabListContentBaseViewModel : TabContentBaseViewModel
    {
        #region Variables
        private readonly IWiringAccessoriesRangeRepository _wiringAccessoriesRangeRepository;
        private readonly ITextureRepository _textureRepository;
        private readonly ILocalImageService _localImageService;
        private readonly INavigationParameterService _navigationParameterService;

        private ObservableCollection<MvxNotifyPropertyChanged> _items;
        private ICommand _itemSelectedCommand;
        /// <summary>
        /// The one summary card this tab owns; it is replaced each time AddWiringAccessoriesRange
        /// runs.
        /// </summary>
        private GenericImageDetailsItemViewModel _genericImageDetailsItemViewModel;
        #endregion
        #region Constructors

        public TabListContentBaseViewModel(
            IMvxNavigationService navigationService,
            IUserDialogs userDialogs,
            IWiringAccessoriesRangeRepository wiringAccessoriesRangeRepository,
            ITextureRepository textureRepository,
            ILocalImageService localImageService,
            INavigationParameterService navigationParameterService,
            IAnalyticsService analyticsService
        ) : base(
            navigationService,
            userDialogs,
            analyticsService            
        )
        {
            _wiringAccessoriesRangeRepository = wiringAccessoriesRangeRepository;
            _textureRepository = textureRepository;
            _localImageService = localImageService;
            _navigationParameterService = navigationParameterService;
        }

        #endregion

        #region Properties
        public ObservableCollection<MvxNotifyPropertyChanged> Items
        {
            get => _items;
            set => SetProperty(ref _items, value);
        }

        /// <summary>
        /// Created on first read and reused after that.
        /// </summary>
        public ICommand ItemSelectedCommand => _itemSelectedCommand ?? (_itemSelectedCommand = new MvxAsyncCommand<MvxNotifyPropertyChanged>(OnItemSelectedAsync));

        #endregion

        #region Methods
        public virtual void OnRoomTexturesChanged()
        {
            UpdateGenericImageDetailsItemViewModel();
        }

        protected void AddWiringAccessoriesRange()
        {
            _genericImageDetailsItemViewModel = new GenericImageDetailsItemViewModel();
            UpdateGenericImageDetailsItemViewModel();
            Items.Add(_genericImageDetailsItemViewModel);
        }

        protected async Task GoToWiringAccessoriesCustomizationAsync()
        {
            // The room itself is stored in the parameter service, and only its Guid travels in the
            // navigation parameter.
            Guid navigationParameterId = _navigationParameterService.AddParameter(Room);

            WiringAccessoriesCustomizationParameter parameter = new WiringAccessoriesCustomizationParameter
            {
                IsRoomLevel = true,
                IdRoom = navigationParameterId
            };

            // Waits for the customization screen to return; its result is not read.
            await NavigationService.Navigate<InventoryCustomizationViewModel, WiringAccessoriesCustomizationParameter, WiringAccessoriesCustomizationResult>(parameter);

            // Refreshes the card whatever the result, so changes made on the customization screen
            // show up.
            OnRoomTexturesChanged();
        }
        protected virtual async Task OnItemSelectedAsync(MvxNotifyPropertyChanged item)
        {
            // Only the summary card is handled here; overrides can handle other item types.
            if (item is GenericImageDetailsItemViewModel)
                await GoToWiringAccessoriesCustomizationAsync();
        }
        private void UpdateGenericImageDetailsItemViewModel()
        {
            // The range and both textures are looked up from the room's ids, and any lookup may
            // return null.
            IWiringAccessoriesRange wiringAccessoriesRange = _wiringAccessoriesRangeRepository.FindById(Room.IdWiringAccessoriesRange);

            ITexture plateTexture = _textureRepository.FindById(Room.IdPlateTexture);
            ITexture rockerTexture = _textureRepository.FindById(Room.IdRockerTexture);

            // True only when the range offers both Flush and Square mounting and both Standard and
            // Relay product types.
            bool availableBoth = wiringAccessoriesRange != null && wiringAccessoriesRange.AvailableMountingTypes.HasFlag(MountingType.Flush) && wiringAccessoriesRange.AvailableMountingTypes.HasFlag(MountingType.Square) &&
                wiringAccessoriesRange.AvailableProductTypes.HasFlag(WiringAccessoriesProductType.Standard) && wiringAccessoriesRange.AvailableProductTypes.HasFlag(WiringAccessoriesProductType.Relay);

            // If any of the three lookups fails, the card keeps its previous values, or stays
            // empty if it is new.
            if (wiringAccessoriesRange != null && plateTexture != null && rockerTexture != null)
            {
                _genericImageDetailsItemViewModel.FirstLabel = wiringAccessoriesRange.Label;

                // When the range offers both options, the second label reads mounting type /
                // product type / rocker label; otherwise it reads plate label / rocker label.
                _genericImageDetailsItemViewModel.SecondLabel = availableBoth ? Room.MountingType.ToText() + " / " + Room.ProductType.ToText() + " / " + rockerTexture.Label : plateTexture.Label + " / " + rockerTexture.Label;


                _genericImageDetailsItemViewModel.FirstImageFilePath = _localImageService.GetFileName(plateTexture.PlatePhotoFileName, _localImageService.WiringAccessoriesTexture);
                _genericImageDetailsItemViewModel.SecondImageFilePath = _localImageService.GetFileName(rockerTexture.RockerPhotoFileName, _localImageService.WiringAccessoriesTexture);

                // The info sign shows when either texture is obsolete.
                _genericImageDetailsItemViewModel.HasInfoSign = plateTexture.WiringAccessoriesState == WiringAccessoriesState.Obsolete || rockerTexture.WiringAccessoriesState == WiringAccessoriesState.Obsolete;
            }
        }

        #endregion
    }
}
