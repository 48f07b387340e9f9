/*
 * Presents the details of one plate range: the plate function title, an info text, and an image
 * path resolved through ILocalImageService. All three are computed on each read from PlateRange
 * and AreMultipleMechanismsUsed, so those two setters announce the derived properties that depend
 * on them. InfosLabel switches from the plate function's description to a fixed grouped-mechanisms
 * text once multiple mechanisms are used.
 */
namespace RenroFen.ViewModels.Items
{
    using DataLayer.Portable.Catalog;
    using DataLayer.Portable.Infrastructure;
    using Message.Portable.Resources;
    using MvvmCross.ViewModels;

    public class PlateInfoDetailsItemViewModel : MvxNotifyPropertyChanged
    {
        private ILocalImageService _localImageService;

        private IPlateRange _plateRange;
        private bool _areMultipleMechanismsUsed;
        
        public PlateInfoDetailsItemViewModel(ILocalImageService localImageService)
        {
            _localImageService = localImageService;
        }
        
        public bool AreMultipleMechanismsUsed
        {
            get => _areMultipleMechanismsUsed;
            
            set
            {
                // InfosLabel is refreshed only when the flag actually changed.
                if (SetProperty(ref _areMultipleMechanismsUsed, value))
                {
                    RaisePropertyChanged(() => InfosLabel);
                }
            }
        }

        public string PlateTypeLabel => PlateRange?.PlateFunction?.Title;

        public string InfosLabel
        {
            get
            {
                if (!AreMultipleMechanismsUsed)
                {
                    return PlateRange?.PlateFunction?.Description;
                }

                return AppResources.PlateOptionsGroupedMechanisms;
            }
        }

        public string ImagePath
        {
            get
            {
                // A missing range or a range without an image file name yields null, and the image
                // service is not asked to resolve anything.
                if (PlateRange?.ImageFileName == null)
                {
                    return null;
                }

                // Resolves the range's file name against the service's WiringAccessoriesPlate
                // value.
                return _localImageService.GetFileName(PlateRange.ImageFileName,
                    _localImageService.WiringAccessoriesPlate);
            }
        }

        public IPlateRange PlateRange
        {
            get => _plateRange;

            set
            {
                // Null is ignored, so once a range is set it cannot be cleared, and the derived
                // labels keep showing the last range.
                if (value == null)
                {
                    return;
                }

                // The three derived properties are announced only when the stored range actually
                // changed.
                if (SetProperty(ref _plateRange, value))
                {
                    RaisePropertyChanged(() => PlateTypeLabel);
                    RaisePropertyChanged(() => InfosLabel);
                    RaisePropertyChanged(() => ImagePath);
                }
            }
        }
    }
}
