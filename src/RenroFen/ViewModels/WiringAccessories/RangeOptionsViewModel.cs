/*
 * Lets the user choose a wiring-accessories range and returns the chosen range's id to the caller.
 * Prepare copies the current range and its plate and rocker texture ids from the parameter.
 * Initialize then builds one item per range, leaving out any range whose available product types
 * include Window. The current range shows the caller's textures and a combined label, while the
 * other ranges show their default textures. Only one item can be selected at a time, and
 * validation closes the page with that item's id, or does nothing when none is selected.
 */
using Acr.UserDialogs;
using DataLayer.Portable.Catalog;
using DataLayer.Portable.Infrastructure;
using MvvmCross.Commands;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using RenroFen.Extensions;
using RenroFen.Parameters;
using RenroFen.Results;
using RenroFen.Services;
using RenroFen.ViewModels.Items;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;

namespace RenroFen.ViewModels.WiringAccessories
{
    public class RangeOptionsViewModel : BaseNavigationViewModel<RangesParameter, RangesResult>
    {
        private readonly IWiringAccessoriesRangeRepository _wiringAccessoriesRangeRepository;
        private readonly ITextureRepository _textureRepository;
        private readonly ILocalImageService _localImageService;

        /// <summary>
        /// These three keep their default of zero when Prepare receives a null parameter.
        /// </summary>
        private int _idSelectedWiringAccesoriesRange;
        private int _idPlateTexture;
        private int _idRockerTexture;

        private ObservableCollection<RangeItemViewModel> _items;
        private ICommand _itemSelectedCommand;
        private ICommand _validateCommand;

        public RangeOptionsViewModel(
            IMvxLogProvider logProvider,
            IMvxNavigationService navigationService,
            IUserDialogs userDialogs,
            IAnalyticsService analyticsService,
            IWiringAccessoriesRangeRepository wiringAccessoriesRangeRepository,
            ITextureRepository textureRepository,
            ILocalImageService localImageService)
            : base(logProvider, navigationService, userDialogs, analyticsService)
        {
            _wiringAccessoriesRangeRepository = wiringAccessoriesRangeRepository;
            _textureRepository = textureRepository;
            _localImageService = localImageService;
        }

        public ObservableCollection<RangeItemViewModel> Items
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
        /// MvvmCross runs Prepare before Initialize, so these fields already hold the caller's
        /// selection when the items are built.
        /// </summary>
        public override async Task Initialize()
        {
            IList<RangeItemViewModel> items = new List<RangeItemViewModel>();

            // HasFlag excludes a range whenever Window is among its flags, even when it is
            // combined with other product types.
            var ranges = (await _wiringAccessoriesRangeRepository.GetAllAsync())
                .Where(wiringAccessoriesRange => !wiringAccessoriesRange.AvailableProductTypes.HasFlag(WiringAccessoriesProductType.Window));

            foreach (var range in ranges)
            {
                ITexture texturePlate = null;
                ITexture textureRocker = null;

                // Only the current range uses the caller's texture ids, so the page shows the
                // existing customisation; every other range uses its own defaults.
                if (range.Id == _idSelectedWiringAccesoriesRange)
                {
                    texturePlate = _textureRepository.FindById(_idPlateTexture);
                    textureRocker = _textureRepository.FindById(_idRockerTexture);
                }
                else
                {
                    texturePlate = _textureRepository.FindById(range.IdTexturePlateDefault);
                    textureRocker = _textureRepository.FindById(range.IdTextureRockerDefault);
                }

                // Only the selected item gets a second label, built as the plate texture label, a
                // slash, then the rocker texture label. The image paths come from the plate
                // texture's plate photo and the rocker texture's rocker photo, both resolved
                // through the local image service with WiringAccessoriesTexture.
                items.Add(new RangeItemViewModel
                {
                    IdWiringAccessoriesRange = range.Id,
                    IsSelected = range.Id == _idSelectedWiringAccesoriesRange,
                    FirstLabel = range.Label,
                    SecondLabel = range.Id == _idSelectedWiringAccesoriesRange ? $"{texturePlate.Label} / {textureRocker.Label}" : null,
                    FirstImageFilePath = _localImageService.GetFileName(texturePlate.PlatePhotoFileName, _localImageService.WiringAccessoriesTexture),
                    SecondImageFilePath = _localImageService.GetFileName(textureRocker.RockerPhotoFileName, _localImageService.WiringAccessoriesTexture)
                });
            }

            // Assigned once at the end so the view receives one complete collection.
            Items = new ObservableCollection<RangeItemViewModel>(items);
        }

        public override void Prepare(RangesParameter parameter)
        {
            if (parameter == null)
            {
                return;
            }

            _idSelectedWiringAccesoriesRange = parameter.IdSelectedWiringAccessoriesRange;
            _idPlateTexture = parameter.IdPlateTexture;
            _idRockerTexture = parameter.IdRockerTexture;
        }

        protected override void SetupCommands()
        {
            ValidateCommand = new MvxAsyncCommand(OnValidateAsync, CanExecute);
            ItemSelectedCommand = new MvxCommand<RangeItemViewModel>(OnItemSelected, CanExecute);

            base.SetupCommands();
        }

        private void OnItemSelected(RangeItemViewModel item)
        {
            // Tapping the already-selected item does nothing, so the selection can never be
            // cleared.
            if (item.IsSelected)
            {
                return;
            }

            // Clears every item before ticking the tapped one, which keeps at most one item
            // selected.
            Items.ForEach(rangeItem => rangeItem.IsSelected = false);

            item.IsSelected = true;
        }

        private async Task OnValidateAsync()
        {
            // The null-conditional covers validation before Initialize has set Items; with nothing
            // selected the page stays open.
            var idSelectedRange = Items?.FirstOrDefault(item => item.IsSelected);
            if (idSelectedRange == null)
            {
                return;
            }

            var result = new RangesResult { IdWiringAccessoriesRange = idSelectedRange.IdWiringAccessoriesRange };
            // Closing hands the RangesResult back to whatever navigated here and is awaiting it.
            await NavigationService.Close(this, result);
        }
    }
}
