/*
 * Shows the details of the single consumer-unit product that reaches this step: its picture,
 * reference and long label, and, when allowed, its EAN, conditioning and price from the catalogue.
 * LoadDataAsync runs the base load first and then fills the bound properties. The price is shown
 * or hidden by the market rule, by the deep-catalogue feature flag, and by whether the product is
 * found in the catalogue and is not obsolete. ClearData resets every displayed field.
 * OpenImageCommand opens the current picture in a full-screen carousel.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using DataLayer.Valvovan.Repository;
using DataLayer.Portable.Catalog;
using DataLayer.Portable.Infrastructure;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using RenroFen.Extensions;
using RenroFen.Parameters;
using RenroFen.Results;
using RenroFen.Services;

namespace RenroFen.ViewModels.Projects.ConsumerUnit
{
    /// <summary>
    /// Detail step for the one board left after the filters, with an optional full-screen picture.
    /// </summary>
    public class ConsumerUnitSolutionViewModel : StepBaseViewModel
    {
        #region Constants

        /// <summary>
        /// Text that GetImageAsync returns in place of an image; it is compared with an exact
        /// string match.
        /// </summary>
        private const string ConstantNotFoundImage = "not found";

        #endregion

        #region Fields

        private readonly ILocalImageService _imageService;

        private readonly IValvovanProductService _valvovanProductService;

        private readonly IValvovanProductRepository _valvovanProductRepository;

        private readonly IMarketRuleRepository _marketRuleRepository;

        private readonly IMvxNavigationService _navigationService;

        private readonly IMarketFeatureService _marketFeatureService;

        /// <summary>
        /// Holds either the local photo file name or the catalogue image, and is null after a "not
        /// found" reply or ClearData.
        /// </summary>
        private string _imageSource;

        private string _name;

        private string _description;

        private string _eanValue;

        private string _conditioningValue;

        private string _priceValue;

        private bool _isPriceVisible;

        private ICommand _openImageCommand;

        #endregion

        #region Constructors

        /// <summary>
        /// Only stores the injected services; no data is loaded until LoadDataAsync is called.
        /// </summary>
        public ConsumerUnitSolutionViewModel(ILocalImageService imageService, IValvovanProductService valvovanProductService, IValvovanProductRepository valvovanProductRepository, IMarketRuleRepository marketRuleRepository, IMvxNavigationService navigationService, IMarketFeatureService marketFeatureService)
        {
            _imageService = imageService;
            _valvovanProductService = valvovanProductService;
            _valvovanProductRepository = valvovanProductRepository;
            _marketRuleRepository = marketRuleRepository;
            _navigationService = navigationService;
            _marketFeatureService = marketFeatureService;
        }

        #endregion

        #region Properties

        public string ImageSource
        {
            get => _imageSource;
            set => SetProperty(ref _imageSource, value);
        }

        public string Name
        {
            get => _name;
            set => SetProperty(ref _name, value);
        }

        public string Description
        {
            get => _description;
            set => SetProperty(ref _description, value);
        }

        public string EanValue
        {
            get => _eanValue;
            set => SetProperty(ref _eanValue, value);
        }

        public string ConditioningValue
        {
            get => _conditioningValue;
            set => SetProperty(ref _conditioningValue, value);
        }

        public string PriceValue
        {
            get => _priceValue;
            set => SetProperty(ref _priceValue, value);
        }

        public bool IsPriceVisible
        {
            get => _isPriceVisible;
            set => SetProperty(ref _isPriceVisible, value);
        }

        /// <summary>
        /// Built on first access and then cached, so every binding gets the same command instance.
        /// </summary>
        public ICommand OpenImageCommand => _openImageCommand ?? (_openImageCommand = new MvxAsyncCommand(OpenImageAsync));

        #endregion

        #region Methods

        /// <summary>
        /// HasSelectSolution is the only step flag turned on here; Next, search and the solution
        /// list stay off for this last detail step.
        /// </summary>
        public override void Initialize()
        {
            Title = Message.Portable.Resources.AppResources.ConsumerUnitSolutionTitle;
            HasNext = false;
            HasSearch = false;
            HasSolutions = false;
            HasSelectSolution = true;
        }

        public override async Task LoadDataAsync(List<IConsumerUnitProduct> filteredSolutions, Action<int> updateSolutions)
        {
            // The rest of the method reads FilteredSolutions from the base class, so the base load
            // is awaited first.
            await base.LoadDataAsync(filteredSolutions, updateSolutions);

            // The filter from the previous step leaves at most one product; with none, the fields
            // keep their cleared values.
            var solution = FilteredSolutions.FirstOrDefault();
            if (solution == null)
            {
                return;
            }

            // The local photo is the fallback; a catalogue image replaces it, and the "not found"
            // text clears it to null.
            ImageSource = _imageService.GetFileName(solution.Product.Photo, _imageService.ProductPhoto);
            Name = solution.Product.Reference;
            Description = solution.Product.LongLabel;

            // The catalogue is searched by the product reference. A null result leaves the local
            // photo in place and leads both price branches below to hide the price.
            var valvovanProduct = await _valvovanProductRepository.FindByReferenceAsync(solution.Product.Reference);
            if ((valvovanProduct != null))
            {
                var image = await _valvovanProductService.GetImageAsync(valvovanProduct.Id);
                ImageSource = image == ConstantNotFoundImage ? null : image;
            }

            // A missing market rule hides the price. In deep mode this is overridden below by the
            // catalogue's own visibility check.
            IsPriceVisible = !(_marketRuleRepository.GetMarketRule()?.HidePrice ?? true);

            // Deep mode ignores the market-rule value just computed. A rule with HidePrice true
            // can still end with the price shown when the product exists and
            // IsPriceVisibleDeepAsync returns true. With no product, the price is hidden even if
            // the rule allowed it.
            if (_marketFeatureService.HasDeepValvovan)
            {
                if ((valvovanProduct != null) && await _valvovanProductService.IsPriceVisibleDeepAsync())
                {
                    IsPriceVisible = true;
                    EanValue = valvovanProduct.EAN;
                    ConditioningValue = valvovanProduct.GetConditioningText();
                    PriceValue = await _valvovanProductService.GetPriceValue(valvovanProduct, false);
                }
                else
                {
                    // EanValue, ConditioningValue and PriceValue are not assigned on this path, so
                    // they keep the values they already held.
                    IsPriceVisible = false;
                }
            }
            else if (IsPriceVisible)
            {
                // Outside deep mode, the rule must first allow the price. The product must then be
                // in the catalogue and its MarketStatus must not be obsolete. Example: no rule
                // gives null ?? true, which is negated to false, so this block is skipped and
                // nothing more is loaded.
                if ((valvovanProduct != null) && !await _valvovanProductService.IsObsoleteAsync(valvovanProduct.MarketStatus))
                {
                    EanValue = valvovanProduct.EAN;
                    ConditioningValue = valvovanProduct.GetConditioningText();
                    PriceValue = await _valvovanProductService.GetPriceValue(valvovanProduct, false);
                }
                else
                {
                    // The EAN, conditioning and price fields are left untouched here as well, only
                    // hidden.
                    IsPriceVisible = false;
                }
            }
        }

        /// <summary>
        /// Called so a different board picked later never shows stale values.
        /// </summary>
        public override void ClearData()
        {
            ImageSource = null;
            Name = null;
            Description = null;
            EanValue = null;
            ConditioningValue = null;
            PriceValue = null;
            IsPriceVisible = false;
        }

        /// <summary>
        /// Builds a one-image carousel titled with the product reference, using whatever
        /// ImageSource holds when the command runs.
        /// </summary>
        private async Task OpenImageAsync()
        {
            var parameter = new FullscreenCarouselParameter()
            {
                Title = Name,
                ImageFileNames = new List<string>() { ImageSource }
            };

            // The SelectedImageResult the carousel returns is awaited but not used, so closing the
            // carousel changes nothing on this step.
            await _navigationService.Navigate<FullscreenCarouselViewModel, FullscreenCarouselParameter, SelectedImageResult>(parameter);
        }

        #endregion
    }
}
