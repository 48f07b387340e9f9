/*
 * Shows the single solution left at the end of the configurator. After the base load, it takes the
 * first filtered solution and fills in its image path, reference and long label. It then looks the
 * reference up in the Valvovan product repository. Price, EAN and conditioning are shown under one
 * of two rules: the deep Valvovan service when the market feature is on, or the market rule plus
 * an obsolescence check otherwise. ClearData resets every displayed field, and OpenImageCommand
 * opens the current image in a fullscreen carousel.
 */
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;

using DataLayer.Valvovan.Repository;
using DataLayer.Portable.Catalog;
using DataLayer.Portable.Infrastructure;

using MvvmCross.Commands;
using MvvmCross.Navigation;

using RenroFen.Parameters;
using RenroFen.Results;
using RenroFen.Services;
using RenroFen.Extensions;
using System.IO;
using System.Collections.Generic;
using System;

namespace RenroFen.ViewModels.Projects.VisionConfigurator
{
    public class VisionSolutionViewModel : StepBaseViewModel
    {
        private readonly ILocalImageService _imageService;
        private readonly IValvovanProductService _valvovanProductService;
        private readonly IValvovanProductRepository _valvovanProductRepository;
        private readonly IMarketRuleRepository _marketRuleRepository;
        private readonly IMvxNavigationService _navigationService;
        private readonly IMarketFeatureService _marketFeatureService;
        private string _imageSource;
        private string _name;
        private string _description;
        private string _eanValue;
        private string _conditioningValue;
        private string _priceValue;
        private bool _isPriceVisible;
        private ICommand _openImageCommand;

        public VisionSolutionViewModel(
            ILocalImageService imageService,
            IValvovanProductService valvovanProductService,
            IValvovanProductRepository valvovanProductRepository,
            IMarketRuleRepository marketRuleRepository,
            IMvxNavigationService navigationService,
            IMarketFeatureService marketFeatureService)
        {
            _imageService = imageService;
            _valvovanProductService = valvovanProductService;
            _valvovanProductRepository = valvovanProductRepository;
            _marketRuleRepository = marketRuleRepository;
            _navigationService = navigationService;
            _marketFeatureService = marketFeatureService;
        }

        public string ImageSource
        {
            get => _imageSource;
            set
            {
                // A path that does not exist on disk is stored as null, so the view never receives
                // a dangling file name. File.Exists returns false for null, so assigning null also
                // ends here as null.
                if (!System.IO.File.Exists(value))
                {
                    value = null;
                }

                SetProperty(ref _imageSource, value);
            }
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
        /// The command is built on first access and the same instance is returned afterwards.
        /// </summary>
        public ICommand OpenImageCommand => _openImageCommand ??= new MvxAsyncCommand(OpenImageAsync);

        /// <summary>
        /// Sets the base step flags: this step has a title and a select-solution action, but no
        /// next action and no solutions counter.
        /// </summary>
        public override void Initialize()
        {
            Title = Message.Portable.Resources.AppResources.VisionConfigurationSolutionTitle;
            HasNext = false;
            HasSolutions = false;
            HasSelectSolution = true;
        }

        /// <summary>
        /// Runs the base load first and only then reads FilteredSolutions. When that list is empty,
        /// the method returns before touching any property, so whatever was displayed before stays
        /// as it was.
        /// </summary>
        public override async Task LoadDataAsync(List<IVisionCabinetProduct> filteredSolutions, Action<int> updateSolutions)
        {
            await base.LoadDataAsync(filteredSolutions, updateSolutions);

            var solution = FilteredSolutions.FirstOrDefault();

            if (solution == null)
            {
                return;
            }

            ImageSource = _imageService.GetFileName(solution.Product.Photo, _imageService.ProductPhoto);
            Name = solution.Product.Reference;
            Description = solution.Product.LongLabel;

            // A null result means the reference is not in the Valvovan catalog. Both branches
            // below test for that before dereferencing.
            var valvovanProduct =  await _valvovanProductRepository.FindByReferenceAsync(solution.Product.Reference);
            // This is the default visibility from the market rule; a missing rule hides the price.
            // The deep catalog branch below may switch it on; the other branch can only switch it off.
            IsPriceVisible = !(_marketRuleRepository.GetMarketRule()?.HidePrice ?? true);

            // With the deep feature, the market rule value computed above is overridden either
            // way. For example, with HidePrice true but a catalog product and deep price
            // visibility true, the price is still shown.
            if (_marketFeatureService.HasDeepValvovan)
            {
                if (valvovanProduct != null && await _valvovanProductService.IsPriceVisibleDeepAsync())
                {
                    IsPriceVisible = true;
                    EanValue = valvovanProduct.EAN;
                    ConditioningValue = valvovanProduct.GetConditioningText();
                    PriceValue = await _valvovanProductService.GetPriceValue(valvovanProduct, false);
                }
                else
                {
                    IsPriceVisible = false;
                }
            }
            else
            {
                // The && short-circuits, so IsObsoleteAsync is only awaited when the market rule
                // allows prices and the product exists. A non-obsolete product found with
                // HidePrice false fills all three fields and keeps the price visible.
                if (IsPriceVisible && valvovanProduct != null && !await _valvovanProductService.IsObsoleteAsync(valvovanProduct.MarketStatus))
                {
                    EanValue = valvovanProduct.EAN;
                    ConditioningValue = valvovanProduct.GetConditioningText();
                    PriceValue = await _valvovanProductService.GetPriceValue(valvovanProduct, false);
                }
                else
                {
                    IsPriceVisible = false;
                }
            }
        }

        /// <summary>
        /// Setting ImageSource to null goes through the File.Exists check in its setter and stays
        /// null. IsPriceVisible is forced false rather than recomputed from the market rule.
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
        /// The carousel receives a one-item list holding the current ImageSource, which may be null
        /// when the photo file was missing. The SelectedImageResult returned by navigation is
        /// awaited but not used.
        /// </summary>
        private async Task OpenImageAsync()
        {
            var carouselParameter = new FullscreenCarouselParameter()
            {
                Title = Name,
                ImageFileNames = new List<string>() { ImageSource }
            };

            await _navigationService.Navigate<FullscreenCarouselViewModel, FullscreenCarouselParameter, SelectedImageResult>(carouselParameter);
        }
    }
}
