/*
 * Shows one cabinet product with image, name, description and a lazily loaded price. While _price
 * is null, reading Price starts AddPrice without waiting and returns null. When the lookup ends,
 * the Price setter stores the result and raises a change, so bound views read it again. If
 * hidePrice was true at construction, Price always reads empty and no lookup starts.
 */
using DataLayer.Valvovan.Repository;
using MvvmCross.ViewModels;
using RenroFen.Services;
using System.IO;

namespace RenroFen.ViewModels.Items
{
    public class VisionCabinetProductItemViewModel : MvxNotifyPropertyChanged
    {
        private readonly IValvovanProductRepository _valvovanProductRepository;
        private readonly IValvovanProductService _valvovanProductService;
        private readonly IMarketFeatureService _marketFeatureService;

        public VisionCabinetProductItemViewModel(IValvovanProductService valvovanProductService, IValvovanProductRepository valvovanProductRepository, IMarketFeatureService marketFeatureService, bool hidePrice)
        {
            _valvovanProductRepository = valvovanProductRepository;
            _valvovanProductService = valvovanProductService;
            _marketFeatureService = marketFeatureService;
            _hidePrice = hidePrice;
        }

        private int _idProduct;

        public int IdProduct
        {
            get => _idProduct;
            set => SetProperty(ref _idProduct, value);
        }

        private string _imageSource;

        public string ImageSource
        {
            get => _imageSource;

            set
            {
                // A path that File.Exists rejects, null included, is stored as null, so the view
                // gets no image source.
                if (!File.Exists(value))
                {
                    value = null;
                }

                SetProperty(ref _imageSource, value);
            }
        }

        private string _name;

        public string Name
        {
            get => _name;
            set => SetProperty(ref _name, value);
        }

        private string _description;

        public string Description
        {
            get => _description;
            set => SetProperty(ref _description, value);
        }

        private string _price;

        public string Price
        {
            get
            {
                if (_hidePrice)
                    return string.Empty;

                // Each read while _price is still null starts a lookup; the value arrives later
                // through the setter.
                if (_price == null)
                    AddPrice();

                return _price;
            }
            set => SetProperty(ref _price, value);
        }

        private bool _hidePrice;

        private async void AddPrice()
        {
            try
            {
                // Name is used as the reference to search for, so it needs to be set before Price
                // is first read.
                var valvovanProduct = await _valvovanProductRepository.FindByReferenceAsync(Name);

                // With the deep market feature, IsPriceVisibleDeepAsync decides visibility and
                // GetPriceValue gives the value. Otherwise an obsolete market status hides the
                // price, and the market-specific price is used. Both branches give empty when no
                // product is found.
                if (_marketFeatureService.HasDeepValvovan)
                {
                    if (valvovanProduct != null && await _valvovanProductService.IsPriceVisibleDeepAsync())
                        Price = await _valvovanProductService.GetPriceValue(valvovanProduct, false);
                    else
                        Price = string.Empty;
                }
                else
                {
                    if (valvovanProduct != null && !await _valvovanProductService.IsObsoleteAsync(valvovanProduct.MarketStatus))
                        Price = _valvovanProductService.GetThePriceAccordingToMarket(valvovanProduct.Price);
                    else
                        Price = string.Empty;
                }
            }
            catch (System.Exception)
            {
                // Failures leave an empty string rather than null, so later reads of Price do not
                // start another lookup.
                Price = string.Empty;
            }
        }
    }
}
