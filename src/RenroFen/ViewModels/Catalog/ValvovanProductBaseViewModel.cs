/*
 * Loads one catalogue product for a detail page and exposes its data, visibility flags, quantity
 * text, images and preview lists as bindable properties. Prepare stores the Id or reference from
 * the navigation parameter. Initialize then resolves the product and fills every property in a
 * fixed order: price visibility needs PriceValue and the obsolete state, and replacement data
 * needs the obsolete state. The HasDeepValvovan market feature selects one of two modes. Deep
 * markets use mandatory and optional accessories, product flags and relation texts; other markets
 * use one combined accessory list and the market status. Commands open other pages, and negative
 * Ids in the preview lists route "see all" entries back through GoToProductPageAsync.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows.Input;
using DataLayer.Valvovan.Catalog;
using DataLayer.Valvovan.Repository;
using Message.Portable.Resources;
using Acr.UserDialogs;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using Newtonsoft.Json;
using RenroFen.Parameters;
using RenroFen.Results;
using RenroFen.ViewModels.Items;
using static RenroFen.Extensions.ValvovanProductExtensions;

namespace RenroFen.ViewModels.Catalog
{
    /// <summary>
    /// Base for the product detail page. The generic parameters choose the concrete pages to open
    /// for features, documents, product lists and another product, so each platform variant can
    /// plug in its own pages.
    /// </summary>
    public abstract class ValvovanProductBaseViewModel<TResult, TTechnicalFeaturesViewModel, TProductDocumentsViewModel, TProductsViewModel, TValvovanProductViewModel> :
        BaseNavigationViewModel<ValvovanProductParameter, TResult>
        where TResult : class
        where TTechnicalFeaturesViewModel : IMvxViewModel<TechnicalFeaturesParameter, EmptyResult>
        where TProductDocumentsViewModel : IMvxViewModel<ProductDocumentParameter, EmptyResult>
        where TProductsViewModel : IMvxViewModel<ProductsParameter>
        where TValvovanProductViewModel : IMvxViewModel<ValvovanProductParameter>
    {
        /// <summary>
        /// GetTotalUnitsText compares these names against the lower-cased BaseUnit, so they must
        /// stay in lower case to match.
        /// </summary>
        private const string ConstantProductBaseUnitPart = "part";
        private const string ConstantProductBaseUnitSet = "set";
        private const string ConstantProductBaseUnitMeter = "meter";
        private const string ConstantProductBaseUnitPair = "pair";
        /// <summary>
        /// Placeholders within relation texts, removed before display.
        /// </summary>
        private const string ConstantSimilarArticles = "<similararticles>";
        /// <summary>
        /// SetSimilarDataAsync looks only for the similar placeholder and SetReplacementDataAsync
        /// looks only for the follow-up one, so a placeholder of the other kind stays in the
        /// displayed text.
        /// </summary>
        private const string ConstantFollowUpArticles = "<followuparticles>";
        /// <summary>
        /// Size of each preview list shown before the "see all" entry.
        /// </summary>
        private const int ConstantNumberOfProductsToDisplay = 5;
        /// <summary>
        /// These bounds are exposed as MinimumQuantity and MaximumQuantity for the view. In this
        /// class the minimum is the reset value for ProductQuantity and the maximum only feeds
        /// MaximumQuantityText; no setter here limits ProductQuantity to this range.
        /// </summary>
        private const int ConstantMinimumQuantity = 1;
        private const int ConstantMaximumQuantity = 99;
        /// <summary>
        /// Negative sentinel Ids for "see all" entries; they must stay distinct and never collide
        /// with real product Ids.
        /// </summary>
        private const int ConstantDefaultIdSeeAllAccessories = -1;
        private const int ConstantDefaultIdSeeAllRelatedProducts = -2;
        private const int ConstantDefaultIdSeeAllMandatoryAccessories = -3;
        private const int ConstantDefaultIdSeeAllOptionalAccessories = -4;
        /// <summary>
        /// These are compared with RelationText.Type using exact, case-sensitive equality, one
        /// value for each branch of SetupProductReplacementOrForExpansionAsync.
        /// </summary>
        private const string ConstantRelationTextSimilar = "similar";
        private const string ConstantRelationTextFollowup = "followup";
        private const string ConstantRelationTextNothing = "nothing";
        /// <summary>
        /// The dependencies are assigned once in the constructor and then read by Initialize, the
        /// setup helpers and the command handlers.
        /// </summary>
        private readonly IValvovanProductRepository _valvovanProductRepository;
        private readonly IProductDocumentRepository _productDocumentsRepository;
        private readonly IMarketRuleRepository _marketRuleRepository;
        private readonly IAccessoryRepository _accessoryRepository;
        private readonly Services.IValvovanProductService _valvovanProductService;
        private readonly Services.IValvovanProductFlagService _valvovanProductFlagService;
        private readonly IProductFeatureRepository _productFeatureRepository;
        private readonly Services.IMarketFeatureService _marketFeatureService;
        private readonly ISapRuleRepository _sapRuleRepository;
        private readonly IRelationTextRepository _relationTextRepository;
        private readonly Services.IOpenLinkService _openLinkService;
        private ICommand _addToProjectCommand;
        private ICommand _goToProductPageCommand;
        private ICommand _goToProductDocumentsCommand;
        private ICommand _goToTechnicalFeaturesCommand;
        private ICommand _goToProductReplacementCommand;
        private ICommand _goToLinkCommand;
        private ICommand _openImageCommand;
        private ICommand _quantityChangedCommand;
        /// <summary>
        /// Loaded in Initialize before SetupObsoletePropertiesAsync runs, because that method reads
        /// HidePriceGroup from it.
        /// </summary>
        private MarketRule _marketRule;
        /// <summary>
        /// Raw accessory rows loaded in Initialize. Depending on HasDeepValvovan, either this
        /// combined list or the mandatory and optional pair is filled, and the other set stays
        /// null.
        /// </summary>
        private List<Accessory> _productAccessories;
        private List<Accessory> _productMandatoryAccessories;
        private List<Accessory> _productOptionalAccessories;
        private ObservableCollection<CatalogProductItemViewModel> _accessories;
        private ObservableCollection<CatalogProductItemViewModel> _mandatoryAccessories;
        private ObservableCollection<CatalogProductItemViewModel> _optionalAccessories;
        private ObservableCollection<CatalogProductItemViewModel> _relatedProducts;
        private ObservableCollection<string> _images;
        private string _productReference;
        private string _productDescription;
        private string _eanValue;
        private string _brandValue;
        private string _eNumberValue;
        private string _conditioningValue;
        private string _priceValue;
        private string _priceGroup;
        private string _totalUnitsText;
        private string _valvovanProductObsoleteMessage;
        private string _replacementDescription;
        private string _productReplacement;
        private string _flagText;
        private bool _isBrandVisible;
        private bool _isENumberVisible;
        private bool _isPriceGroupVisible;
        private bool _isPriceVisible;
        private bool _isProductDocumentsButtonVisible;
        private bool _hasTechnicalFeatures;
        private bool _isObsolete;
        private bool _isImageOpened;
        private bool _hasObsoleteMessage;
        private bool _hasDeepValvovan;
        private bool _hasReplacementOrExpansion;
        /// <summary>
        /// Taken from the navigation parameter. A null value makes Initialize look the product up
        /// by ProductReference instead.
        /// </summary>
        private int? _productId;
        private int _productQuantity;
        /// <summary>
        /// Backing field for the carousel start index. It is sent to the full-screen carousel and
        /// replaced by the index that the carousel returns.
        /// </summary>
        private int _imagePosition;
        private int _packQuantity;
        private int _totalUnits;
        /// <summary>
        /// The product that GoToProductReplacementCommand opens. It is written only when a similar
        /// or follow-up text contains its placeholder; otherwise it stays at the int default of 0.
        /// </summary>
        private int _productReplacementId;
        private ValvovanProductFlagType _flagType;

        /// <summary>
        /// The constructor only stores dependencies. No data is loaded until Initialize runs, so
        /// every bound property stays at its default value until then.
        /// </summary>
        protected ValvovanProductBaseViewModel(
            IMvxLogProvider logProvider,
            IMvxNavigationService navigationService,
            IUserDialogs userDialogs,
            Services.IAnalyticsService analyticsService,
            IValvovanProductRepository valvovanProductRepository,
            IProductDocumentRepository productDocumentsRepository,
            IMarketRuleRepository marketRuleRepository,
            IAccessoryRepository accessoryRepository,
            Services.IValvovanProductService valvovanProductService,
            Services.IValvovanProductFlagService valvovanProductFlagService,
            IProductFeatureRepository productFeatureRepository,
            Services.IMarketFeatureService marketFeatureService,
            ISapRuleRepository sapRuleRepository,
            IRelationTextRepository relationTextRepository,
            Services.IOpenLinkService openLinkService)
            : base(logProvider, navigationService, userDialogs, analyticsService)
        {
            _valvovanProductRepository = valvovanProductRepository;
            _productDocumentsRepository = productDocumentsRepository;
            _marketRuleRepository = marketRuleRepository;
            _accessoryRepository = accessoryRepository;
            _valvovanProductService = valvovanProductService;
            _valvovanProductFlagService = valvovanProductFlagService;
            _productFeatureRepository = productFeatureRepository;
            _marketFeatureService = marketFeatureService;
            _sapRuleRepository = sapRuleRepository;
            _relationTextRepository = relationTextRepository;
            _openLinkService = openLinkService;
        }

        /// <summary>
        /// Formats the maximum into the resource text. For example, a resource containing "{0}"
        /// yields "99".
        /// </summary>
        public string MaximumQuantityText =>
            string.Format(AppResources.ValvovanProductMaxQuantity, ConstantMaximumQuantity);

        public ObservableCollection<string> Images
        {
            get => _images;
            set => SetProperty(ref _images, value);
        }

        public bool IsBrandVisible
        {
            get => _isBrandVisible;
            set => SetProperty(ref _isBrandVisible, value);
        }

        public bool IsPriceVisible
        {
            get => _isPriceVisible;
            set => SetProperty(ref _isPriceVisible, value);
        }

        public bool IsPriceGroupVisible
        {
            get => _isPriceGroupVisible;
            set => SetProperty(ref _isPriceGroupVisible, value);
        }

        public bool IsENumberVisible
        {
            get => _isENumberVisible;
            set => SetProperty(ref _isENumberVisible, value);
        }

        public bool HasTechnicalFeatures
        {
            get => _hasTechnicalFeatures;
            set => SetProperty(ref _hasTechnicalFeatures, value);
        }

        public bool IsObsolete
        {
            get => _isObsolete;
            set => SetProperty(ref _isObsolete, value);
        }

        public ICommand AddToProjectCommand
        {
            get => _addToProjectCommand;
            set => SetProperty(ref _addToProjectCommand, value);
        }

        public ICommand GoToProductDocumentsCommand
        {
            get => _goToProductDocumentsCommand;
            set => SetProperty(ref _goToProductDocumentsCommand, value);
        }

        public ICommand GoToTechnicalFeaturesCommand
        {
            get => _goToTechnicalFeaturesCommand;
            set => SetProperty(ref _goToTechnicalFeaturesCommand, value);
        }

        public ICommand GoToProductPageCommand
        {
            get => _goToProductPageCommand;
            set => SetProperty(ref _goToProductPageCommand, value);
        }

        public ICommand OpenImageCommand
        {
            get => _openImageCommand;
            set => SetProperty(ref _openImageCommand, value);
        }

        public ICommand GoToProductReplacementCommand
        {
            get => _goToProductReplacementCommand;
            set => SetProperty(ref _goToProductReplacementCommand, value);
        }

        public ICommand GoToLinkCommand
        {
            get => _goToLinkCommand;
            set => SetProperty(ref _goToLinkCommand, value);
        }

        public ICommand QuantityChangedCommand
        {
            get => _quantityChangedCommand;
            set => SetProperty(ref _quantityChangedCommand, value);
        }

        public string ProductReference
        {
            get => _productReference;
            set => SetProperty(ref _productReference, value);
        }

        public string ProductDescription
        {
            get => _productDescription;
            set => SetProperty(ref _productDescription, value);
        }

        public string EanValue
        {
            get => _eanValue;
            set => SetProperty(ref _eanValue, value);
        }

        public string BrandValue
        {
            get => _brandValue;
            set => SetProperty(ref _brandValue, value);
        }

        public string ConditioningValue
        {
            get => _conditioningValue;
            set => SetProperty(ref _conditioningValue, value);
        }

        public int PackQuantity
        {
            get => _packQuantity;
            set => SetProperty(ref _packQuantity, value);
        }

        public string EnumberValue
        {
            get => _eNumberValue;
            set => SetProperty(ref _eNumberValue, value);
        }

        public string PriceValue
        {
            get => _priceValue;
            set => SetProperty(ref _priceValue, value);
        }

        public string PriceGroup
        {
            get => _priceGroup;
            set => SetProperty(ref _priceGroup, value);
        }

        public string TotalUnitsText
        {
            get => _totalUnitsText;
            set => SetProperty(ref _totalUnitsText, value);
        }

        public string ReplacementDescription
        {
            get => _replacementDescription;
            set => SetProperty(ref _replacementDescription, value);
        }

        public string ProductReplacement
        {
            get => _productReplacement;
            set => SetProperty(ref _productReplacement, value);
        }

        public string ValvovanProductObsoleteMessage
        {
            get => _valvovanProductObsoleteMessage;
            set => SetProperty(ref _valvovanProductObsoleteMessage, value);
        }

        public string FlagText
        {
            get => _flagText;
            set => SetProperty(ref _flagText, value);
        }

        public int ImagePosition
        {
            get => _imagePosition;
            set => SetProperty(ref _imagePosition, value);
        }

        public int MinimumQuantity => ConstantMinimumQuantity;

        public int MaximumQuantity => ConstantMaximumQuantity;

        public int ProductQuantity
        {
            get => _productQuantity;
            // The units text is recomputed on every set, even when the value did not change.
            set
            {
                // SetProperty runs first so that ChangeQuantity reads the new value through the
                // getter. If the two calls were swapped, the units text would describe the old
                // quantity.
                SetProperty(ref _productQuantity, value);
                ChangeQuantity();
            }
        }

        public int TotalUnits
        {
            get => _totalUnits;
            set => SetProperty(ref _totalUnits, value);
        }

        public bool HasObsoleteMessage
        {
            get => _hasObsoleteMessage;
            set => SetProperty(ref _hasObsoleteMessage, value);
        }

        public bool HasDeepValvovan
        {
            get => _hasDeepValvovan;
            set => SetProperty(ref _hasDeepValvovan, value);
        }

        public bool HasReplacementOrExpansion
        {
            get => _hasReplacementOrExpansion;
            set => SetProperty(ref _hasReplacementOrExpansion, value);
        }

        public bool IsProductDocumentsButtonVisible
        {
            get => _isProductDocumentsButtonVisible;
            set => SetProperty(ref _isProductDocumentsButtonVisible, value);
        }

        public ObservableCollection<CatalogProductItemViewModel> Accessories
        {
            get => _accessories;
            set => SetProperty(ref _accessories, value);
        }

        public ObservableCollection<CatalogProductItemViewModel> MandatoryAccessories
        {
            get => _mandatoryAccessories;
            set => SetProperty(ref _mandatoryAccessories, value);
        }

        public ObservableCollection<CatalogProductItemViewModel> OptionalAccessories
        {
            get => _optionalAccessories;
            set => SetProperty(ref _optionalAccessories, value);
        }

        public ObservableCollection<CatalogProductItemViewModel> RelatedProducts
        {
            get => _relatedProducts;
            set => SetProperty(ref _relatedProducts, value);
        }

        public ValvovanProductFlagType FlagType
        {
            get => _flagType;
            set => SetProperty(ref _flagType, value);
        }

        /// <summary>
        /// Derived classes set this around project selection. ViewAppearing reads it so that
        /// returning from that selection keeps the chosen quantity.
        /// </summary>
        protected bool IsProjectSelectionOpened { get; set; }

        /// <summary>
        /// Null until Initialize finds a product. The command handlers read its Id and Reference
        /// without a null check, so they rely on a product having been loaded.
        /// </summary>
        protected ValvovanProduct CurrentProduct { get; private set; }

        /// <summary>
        /// GoToProductPageAsync sets this to true when it handled a "see all" sentinel and to false
        /// otherwise. Derived overrides can check it after calling the base method.
        /// </summary>
        protected bool HasNavigated { get; private set; }

        /// <summary>
        /// Runs before Initialize. It only stores the lookup keys. ProductReference is set early so
        /// that a lookup by reference can use it, and Initialize later replaces it with the loaded
        /// product's own reference.
        /// </summary>
        public override void Prepare(ValvovanProductParameter parameter)
        {
            _productId = parameter.Id;
            ProductReference = parameter.Reference;
        }

        public override async Task Initialize()
        {
            await base.Initialize();

            // An Id takes precedence over the reference given in the parameter.
            if (_productId.HasValue)
                CurrentProduct = await _valvovanProductRepository.FindByIdAsync(_productId.Value);
            else
                CurrentProduct = await _valvovanProductRepository.FindByReferenceAsync(ProductReference);

            // With no product found the screen stays empty; every later step dereferences
            // CurrentProduct.
            if (CurrentProduct is null)
                return;

            // This value is read once here, and every later mode check in this class uses the
            // HasDeepValvovan property. It must therefore be set before the accessory loading,
            // SetupFlagIfNeeded and SetupObsoletePropertiesAsync.
            HasDeepValvovan = _marketFeatureService.HasDeepValvovan;

            _marketRule = _marketRuleRepository.GetMarketRule();

            // These accessory lookups are synchronous. Only the rows are read here;
            // GetProductAccessoriesAsync turns them into display items further down.
            if (HasDeepValvovan)
            {
                _productMandatoryAccessories = _accessoryRepository.GetMandatoryProductAccessories(CurrentProduct.Id);
                _productOptionalAccessories = _accessoryRepository.GetOptionalProductAccessories(CurrentProduct.Id);
            }
            else
            {
                _productAccessories = _accessoryRepository.GetProductAccessories(CurrentProduct.Id);
            }

            // Setup Images
            var images = await _valvovanProductService.GetImagesAsync(CurrentProduct.Id);
            // A new collection replaces the previous one, so the view rebinds through the property
            // change notice rather than through collection change events.
            Images = new ObservableCollection<string>(images);

            // Called after HasDeepValvovan is set, because it returns early outside deep markets.
            SetupFlagIfNeeded();

            // Setting ProductQuantity also recomputes the units text. At this point CurrentProduct
            // is already loaded, so the text reflects the base unit.
            ProductQuantity = ConstantMinimumQuantity;

            // Convert.ToInt32 rounds a fractional pack quantity to the nearest even integer and
            // throws when the value is out of the Int32 range.
            PackQuantity = Convert.ToInt32(CurrentProduct.PackQuantity);

            // Setup ViewModel properties
            var documents = await _productDocumentsRepository.GetAllDocumentsAsync(CurrentProduct.Id);

            // The documents button is shown only when at least one document exists for this
            // product.
            IsProductDocumentsButtonVisible = documents.Any();
            // Overwrites the reference from the parameter, so a product opened by Id still shows
            // its reference.
            ProductReference = CurrentProduct.Reference;
            // Only an exactly empty Description falls back to ShortDescription; a null or
            // whitespace Description is shown as it is.
            ProductDescription = CurrentProduct.Description != string.Empty ? CurrentProduct.Description : CurrentProduct.ShortDescription;
            EanValue = CurrentProduct.EAN;
            BrandValue = CurrentProduct.Brand;
            EnumberValue = CurrentProduct.ENumber;
            PriceValue = await _valvovanProductService.GetPriceValue(CurrentProduct, true);
            PriceGroup = CurrentProduct.PriceGroup;

            // Must run after PriceValue is set, because the non-deep price visibility check takes
            // PriceValue as input.
            await SetupObsoletePropertiesAsync();
            
            // Brand and E-number visibility come straight from the market rule and do not depend
            // on the obsolete state.
            IsBrandVisible = _marketRule.ShowBrand;
            IsENumberVisible = _marketRule.DisplayENumber;
            // Builds a preview of up to five related products plus an optional "see all" entry;
            // see GetRelatedProducts.
            RelatedProducts = await GetRelatedProducts(CurrentProduct.Id);

            // Deep catalogue markets show separate mandatory and optional lists. The other mode
            // shows one combined list. The unused lists are set to empty rather than null so
            // bindings always have a collection.
            if (HasDeepValvovan)
            {
                Accessories = new ObservableCollection<CatalogProductItemViewModel>();
                MandatoryAccessories = await GetProductAccessoriesAsync(_productMandatoryAccessories, ValvovanProductType.MandatoryAccessory);
                OptionalAccessories = await GetProductAccessoriesAsync(_productOptionalAccessories, ValvovanProductType.OptionalAccessory);
            }
            else
            {
                Accessories = await GetProductAccessoriesAsync(_productAccessories, ValvovanProductType.Accessory);
                MandatoryAccessories = new ObservableCollection<CatalogProductItemViewModel>();
                OptionalAccessories = new ObservableCollection<CatalogProductItemViewModel>();
            }
            

            // The features are used here only to decide whether the features button applies. The
            // features page loads its own data from the product Id.
            var productFeatures = await _productFeatureRepository.GetProductFeaturesForProductAsync(CurrentProduct.Id);
            // Technical features count only when at least one has both a name and a value; a null
            // result gives false.
            HasTechnicalFeatures = productFeatures?.Any(productFeature => !string.IsNullOrWhiteSpace(productFeature.FeatureName) && !string.IsNullOrWhiteSpace(productFeature.FeatureValue)) == true;

            // Reached only when a product was found, because of the early return above, so the
            // derived class always receives an existing Id.
            UpdateLastVisitedProducts(CurrentProduct.Id);

            // The conditioning text is computed from the loaded product as the last step of
            // initialization.
            ConditioningValue = CurrentProduct.GetConditioningText();
        }

        /// <summary>
        /// Runs each time the view shows, including the first time after Initialize. The reset
        /// below also recomputes TotalUnits and TotalUnitsText through the ProductQuantity setter.
        /// </summary>
        public override void ViewAppearing()
        {
            base.ViewAppearing();
            
            // The quantity resets to the minimum only when returning from another page, not from
            // the full-screen carousel or project selection, so a chosen quantity survives those
            // round trips. The two flags are not cleared here: they stay as they are until set
            // again elsewhere.
            if (!_isImageOpened && !IsProjectSelectionOpened)
            {
                ProductQuantity = ConstantMinimumQuantity;
                _isImageOpened = false;
                IsProjectSelectionOpened = false;
            }
        }

        /// <summary>
        /// Each command uses the base class's CanExecute. base.SetupCommands is called after these
        /// assignments, so commands defined by the base are set up last.
        /// </summary>
        protected override void SetupCommands()
        {
            // The view passes the tapped item's Id, which can be a real product Id or one of the
            // negative "see all" sentinels.
            GoToProductPageCommand = new MvxAsyncCommand<int>(GoToProductPageAsync, CanExecute);
            GoToProductDocumentsCommand = new MvxAsyncCommand(GoToProductDocumentsAsync, CanExecute);
            GoToTechnicalFeaturesCommand = new MvxAsyncCommand(OnGoToTechnicalFeaturesCommandAsync, CanExecute);
            GoToProductReplacementCommand = new MvxAsyncCommand(GoToProductReplacementPageAsync, CanExecute);
            GoToLinkCommand = new MvxAsyncCommand<string>(GoToLinkAsync, CanExecute);
            OpenImageCommand = new MvxAsyncCommand(OpenImageAsync, CanExecute);
            // This command recomputes the totals from the current ProductQuantity without changing
            // the quantity. It is the only synchronous command here.
            QuantityChangedCommand = new MvxCommand(ChangeQuantity, CanExecute);
            AddToProjectCommand = new MvxAsyncCommand(AddToProjectAsync, CanExecute);

            base.SetupCommands();
        }

        /// <summary>
        /// Supplied by the derived page. It is bound through AddToProjectCommand and is the natural
        /// place to set IsProjectSelectionOpened.
        /// </summary>
        protected abstract Task AddToProjectAsync();

        /// <summary>
        /// Called once per successful Initialize with the loaded product's Id.
        /// </summary>
        protected abstract void UpdateLastVisitedProducts(int currentProductId);

        /// <summary>
        /// Maps each sentinel Id to a products page for the current product and one list type. For
        /// example, -3 opens the MandatoryAccessory list for CurrentProduct.Id. Overrides can call
        /// this method and then check HasNavigated to handle real product Ids themselves.
        /// </summary>
        protected virtual async Task GoToProductPageAsync(int productId)
        {
            switch (productId)
            {
                case ConstantDefaultIdSeeAllAccessories:
                    // HasNavigated is set before the navigation is awaited, so it is already true
                    // while that page is open.
                    HasNavigated = true;
                    await NavigationService.Navigate<TProductsViewModel, ProductsParameter>(new ProductsParameter { ProductId = CurrentProduct.Id, ValvovanProductType = ValvovanProductType.Accessory });
                    break;

                case ConstantDefaultIdSeeAllRelatedProducts:
                    HasNavigated = true;
                    await NavigationService.Navigate<TProductsViewModel, ProductsParameter>(new ProductsParameter { ProductId = CurrentProduct.Id, ValvovanProductType = ValvovanProductType.RelatedProduct });
                    break;

                case ConstantDefaultIdSeeAllMandatoryAccessories:
                    HasNavigated = true;
                    await NavigationService.Navigate<TProductsViewModel, ProductsParameter>(new ProductsParameter { ProductId = CurrentProduct.Id, ValvovanProductType = ValvovanProductType.MandatoryAccessory });
                    break;

                case ConstantDefaultIdSeeAllOptionalAccessories:
                    HasNavigated = true;
                    await NavigationService.Navigate<TProductsViewModel, ProductsParameter>(new ProductsParameter { ProductId = CurrentProduct.Id, ValvovanProductType = ValvovanProductType.OptionalAccessory });
                    break;

                default:
                    // A positive Id is a real product and is not navigated here; HasNavigated
                    // stays false so a derived class can handle it.
                    HasNavigated = false;
                    break;
            }
        }

        /// <summary>
        /// The features page receives only the product Id.
        /// </summary>
        private Task OnGoToTechnicalFeaturesCommandAsync() =>
            NavigationService.Navigate<TTechnicalFeaturesViewModel, TechnicalFeaturesParameter, EmptyResult>(new TechnicalFeaturesParameter { ValvovanProductId = CurrentProduct.Id });

        /// <summary>
        /// The documents page receives both the Id and the reference of the loaded product.
        /// </summary>
        private Task GoToProductDocumentsAsync()
        {
            var productDocumentParameter = new ProductDocumentParameter { Id = CurrentProduct.Id, ProductReference = CurrentProduct.Reference };
            return NavigationService.Navigate<TProductDocumentsViewModel, ProductDocumentParameter, EmptyResult>(productDocumentParameter);
        }

        private async Task OpenImageAsync()
        {
            // Tells ViewAppearing not to reset the quantity when the carousel closes.
            _isImageOpened = true;

            // The carousel gets the same Images collection and the current position, with the
            // product reference as its title.
            var parameter = new FullscreenCarouselParameter
            {
                Title = ProductReference,
                ImageFileNames = Images,
                ImagePosition = ImagePosition,
            };
            var result = await NavigationService.Navigate<FullscreenCarouselViewModel, FullscreenCarouselParameter, SelectedImageResult>(parameter);
            // A null result, such as a back navigation with no selection, resets the carousel to
            // the first image.
            ImagePosition = result?.Index ?? 0;
        }
        
        /// <summary>
        /// Sets the obsolete state, price and price group visibility, and the obsolete message, in
        /// that order, and then builds the replacement information. Initialize calls it only after
        /// PriceValue and _marketRule are loaded.
        /// </summary>
        private async Task SetupObsoletePropertiesAsync()
        {
            if (HasDeepValvovan)
            {
                // In the deep catalogue, obsolescence comes from the product flag and counts only
                // inside its validity window. Otherwise it comes from MarketStatus.
                var isFlagObsolete = CurrentProduct.FlagType == ValvovanProductFlagType.Obsolete && _valvovanProductFlagService.IsFlagValid(CurrentProduct.FlagValidFrom, CurrentProduct.FlagValidUntil);

                IsObsolete = isFlagObsolete;

                // Because && short-circuits, IsPriceVisibleDeepAsync is not called for a
                // flag-obsolete product, and the price stays hidden.
                IsPriceVisible = !isFlagObsolete && await _valvovanProductService.IsPriceVisibleDeepAsync();
            }
            else
            {
                IsObsolete = await _valvovanProductService.IsObsoleteAsync(CurrentProduct.MarketStatus);

                // This reads the field that was set through IsObsolete just above, so it must
                // follow that assignment.
                IsPriceVisible = await _valvovanProductService.IsPriceVisibleAsync(_isObsolete, PriceValue);
            }
                

            // Needs IsObsolete to be set first, so it comes after both branches.
            IsPriceGroupVisible = !_marketRule.HidePriceGroup && !_isObsolete;

            // The message is always derived from MarketStatus, even in deep markets where
            // IsObsolete came from the product flag.
            if (IsObsolete)
                ValvovanProductObsoleteMessage = _valvovanProductService.GetProductObsoleteMessage(CurrentProduct.MarketStatus);

            // ValvovanProductObsoleteMessage is set only for obsolete products; for others it keeps
            // its previous value, which is normally null.
            HasObsoleteMessage = !string.IsNullOrWhiteSpace(ValvovanProductObsoleteMessage);

            // Runs last because it checks IsObsolete and HasDeepValvovan, which are both final at
            // this point.
            await SetupProductReplacementOrForExpansionAsync();
        }

        /// <summary>
        /// Chooses one relation text for an obsolete deep-catalogue product. The choice depends on
        /// whether the product has a similar accessory, a replacement accessory or neither, and the
        /// chosen text fills ReplacementDescription and ProductReplacement.
        /// </summary>
        private async Task SetupProductReplacementOrForExpansionAsync()
        {
            // Replacement and expansion information is built only for deep catalogue markets and
            // obsolete products; in other cases HasReplacementOrExpansion keeps its previous
            // value.
            if (HasDeepValvovan && IsObsolete)
            {
                // Reset first, so an obsolete product whose matching text is missing or inactive
                // ends with the section hidden.
                HasReplacementOrExpansion = false;

                // Both relation lists are read synchronously, and each is reduced to its first
                // row, or null when the list is empty.
                var similarProductAccessories = _accessoryRepository.GetSimilarProductAccessories(CurrentProduct.Id).FirstOrDefault();

                var replacementProductAccessories = _accessoryRepository.GetReplacementProductAccessories(CurrentProduct.Id).FirstOrDefault();

                // Only the first similar and the first replacement accessory are used. A similar
                // one takes priority: when it exists but has no active "similar" text, the
                // follow-up branch is not tried and nothing is shown.
                if (similarProductAccessories is object)
                {
                    // The relation texts are fetched for the product's MarketStatus, and the first
                    // active entry of the "similar" type is used.
                    var similarRelationText = _relationTextRepository.GetRelationTexts(CurrentProduct.MarketStatus).FirstOrDefault(relationText => relationText.Type == ConstantRelationTextSimilar && relationText.IsActive);

                    if (similarRelationText is object)
                    {
                        HasReplacementOrExpansion = true;

                        await SetSimilarDataAsync(similarRelationText.Text, similarProductAccessories.ReferencedProductId);
                    }
                }
                else if (replacementProductAccessories is object)
                {
                    var followupRelationText = _relationTextRepository.GetRelationTexts(CurrentProduct.MarketStatus).FirstOrDefault(relationText => relationText.Type == ConstantRelationTextFollowup && relationText.IsActive);

                    if (followupRelationText is object)
                    {
                        HasReplacementOrExpansion = true;

                        await SetReplacementDataAsync(followupRelationText.Text, replacementProductAccessories.ReferencedProductId);
                    }
                }
                else
                {
                    // This Where followed by FirstOrDefault picks the same entry as FirstOrDefault
                    // with the same predicate in the other branches: the first active "nothing"
                    // text.
                    var nothingRelationText = _relationTextRepository.GetRelationTexts(CurrentProduct.MarketStatus).Where(relationText => relationText.Type == ConstantRelationTextNothing && relationText.IsActive).FirstOrDefault();

                    if (nothingRelationText is object)
                    {
                        HasReplacementOrExpansion = true;

                        // In this case only the description is shown. ProductReplacement is
                        // cleared, and _productReplacementId is left unchanged.
                        SetNothingDataAsync(nothingRelationText.Text);
                    }

                }
            }
        }

        /// <summary>
        /// Runs synchronously despite its name; it shows the text with no linked product.
        /// </summary>
        private void SetNothingDataAsync(string relationText)
        {
            ReplacementDescription = relationText;
            ProductReplacement = string.Empty;
        }

        /// <summary>
        /// For example, with the text "Use &lt;similararticles&gt; instead", the description
        /// becomes "Use  instead", and the reference of the referenced product fills
        /// ProductReplacement.
        /// </summary>
        private async Task SetSimilarDataAsync(string relationText, int referencedProductId)
        {
            // The placeholder marks where the replacement reference belongs. It is removed from
            // the description and the reference is shown separately. Without the placeholder, no
            // product is linked and _productReplacementId keeps its previous value.
            if (relationText.Contains(ConstantSimilarArticles))
            {
                _productReplacementId = referencedProductId; 
                ReplacementDescription = relationText.Replace(ConstantSimilarArticles, string.Empty);
                // If the referenced product is not found, ProductReplacement becomes empty, but
                // _productReplacementId keeps the referenced Id for the replacement command.
                var replacement = await _valvovanProductRepository.FindByIdAsync(_productReplacementId);
                ProductReplacement = replacement?.Reference ?? string.Empty;
            }
            else
            {
                ReplacementDescription = relationText;
                ProductReplacement = string.Empty;
            }
        }

        /// <summary>
        /// Follows the same steps as SetSimilarDataAsync, but uses the follow-up placeholder. It is
        /// reached only when no similar accessory exists.
        /// </summary>
        private async Task SetReplacementDataAsync(string relationText, int referencedProductId)
        {
            if (relationText.Contains(ConstantFollowUpArticles))
            {
                _productReplacementId = referencedProductId;
                ReplacementDescription = relationText.Replace(ConstantFollowUpArticles, string.Empty);
                var replacement = await _valvovanProductRepository.FindByIdAsync(_productReplacementId);
                ProductReplacement = replacement?.Reference ?? string.Empty;
            }
            else
            {
                ReplacementDescription = relationText;
                ProductReplacement = string.Empty;
            }
        }


        /// <summary>
        /// Called from the ProductQuantity setter and from QuantityChangedCommand. It keeps
        /// TotalUnits and TotalUnitsText in step with the current quantity.
        /// </summary>
        private void ChangeQuantity()
        {
            // Total units currently equal the chosen quantity; PackQuantity is not applied.
            TotalUnits = ProductQuantity;
            TotalUnitsText = GetTotalUnitsText(ProductQuantity);
        }

        /// <summary>
        /// Before a product is loaded, this returns an empty string. For example, a BaseUnit of
        /// "Meter" lowers to "meter", so a quantity of 3 gives the multiple-meters text and a
        /// quantity of 1 gives the one-meter text.
        /// </summary>
        private string GetTotalUnitsText(int quantity)
        {
            if (CurrentProduct is object)
            {
                // BaseUnit is compared case-insensitively. An unknown unit gives an empty text,
                // and a null BaseUnit throws.
                switch (CurrentProduct.BaseUnit.ToLower())
                {
                    case ConstantProductBaseUnitPart:
                        // Exactly 1 takes the singular text; any other value, including 0, takes
                        // the plural.
                        return quantity == 1 ?
                            AppResources.ValvovanProductOnePart :
                            AppResources.ValvovanProductMultipleParts;
                    
                    case ConstantProductBaseUnitSet:
                        return quantity == 1 ?
                            AppResources.ValvovanProductOneSet :
                            AppResources.ValvovanProductMultipleSets;
                    
                    case ConstantProductBaseUnitMeter:
                        return quantity == 1 ?
                            AppResources.ValvovanProductOneMeter :
                            AppResources.ValvovanProductMultipleMeters;
                    
                    case ConstantProductBaseUnitPair:
                        return quantity == 1 ?
                            AppResources.ValvovanProductOnePair :
                            AppResources.ValvovanProductMultiplePairs;
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Resolves the accessory rows to products with one batch lookup by ReferencedProductId,
        /// then builds the preview list for the given list type. The type only matters for the Id
        /// of the "see all" entry.
        /// </summary>
        private async Task<ObservableCollection<CatalogProductItemViewModel>> GetProductAccessoriesAsync(IEnumerable<Accessory> accessories, ValvovanProductType valvovanProductType)
        {
            var productItemViewModel = new ObservableCollection<CatalogProductItemViewModel>();

            var valvovanProducts = await _valvovanProductRepository.GetProductsForMultipleIdAsync(accessories.Select(accessory => accessory.ReferencedProductId));

            // Products are deduplicated by Reference, keeping the first of each group, so two
            // accessory rows that point to the same reference show once. The count in the "see
            // all" item is the deduplicated count.
            var filteredProducts = valvovanProducts.GroupBy(product => product.Reference).Select(product => product.First()).ToList();

            // At most ConstantNumberOfProductsToDisplay items are shown. When more exist, one
            // extra "see all" item follows with a negative Id, so with 8 distinct products the
            // list holds 6 entries and reads "8 ...".
            foreach(var product in filteredProducts.ToList().Take(ConstantNumberOfProductsToDisplay))
            {
                // Items are built one at a time, each awaiting its image URL, so the displayed
                // order follows the grouped product order.
                productItemViewModel.Add(await GetCatalogItemFromValvovanProduct(product));
            }

            if (filteredProducts.Count() > ConstantNumberOfProductsToDisplay)
            {
                // The negative Id can never match a real product Id; GoToProductPageAsync maps it
                // back to the list type to open.
                productItemViewModel.Add(new CatalogProductItemViewModel
                {
                    Id = GetDefaultIdForSeeAllItem(valvovanProductType),
                    Reference = AppResources.SeeAllProductAccessories,
                    Description = filteredProducts.Count().ToString() + " " + AppResources.ValvovanProductsText
                });
            }

            return productItemViewModel;
        }

        /// <summary>
        /// Builds the list in the same way as GetProductAccessoriesAsync, but the products come
        /// from the related-products lookup and the "see all" entry always uses the
        /// related-products sentinel.
        /// </summary>
        private async Task<ObservableCollection<CatalogProductItemViewModel>> GetRelatedProducts(int productId)
        {
            var productItemViewModel = new ObservableCollection<CatalogProductItemViewModel>();

            var valvovanProducts = await _valvovanProductRepository.GetRelatedProductsAsync(productId);

            // Duplicates are removed by Reference, keeping the first product of each group, so the
            // count in the "see all" entry is the deduplicated count.
            var filteredProducts = valvovanProducts.GroupBy(product => product.Reference).Select(product => product.First()).ToList();

            foreach (var product in filteredProducts.ToList().Take(ConstantNumberOfProductsToDisplay))
            {
                productItemViewModel.Add(await GetCatalogItemFromValvovanProduct(product));
            }

            if (filteredProducts.Count() > ConstantNumberOfProductsToDisplay)
            {
                productItemViewModel.Add(new CatalogProductItemViewModel
                {
                    Id = ConstantDefaultIdSeeAllRelatedProducts,
                    Reference = AppResources.SeeAllProductAccessories,
                    Description = filteredProducts.Count().ToString() + " " + AppResources.ValvovanProductsText
                });
            }

            return productItemViewModel;
        }

        /// <summary>
        /// Only the mandatory and optional types have their own sentinel. Accessory, and any other
        /// type passed in, maps to the general accessories Id of -1.
        /// </summary>
        private int GetDefaultIdForSeeAllItem(ValvovanProductType valvovanProductType)
        {
            switch (valvovanProductType)
            {
                case ValvovanProductType.MandatoryAccessory:
                    return ConstantDefaultIdSeeAllMandatoryAccessories;
                case ValvovanProductType.OptionalAccessory:
                    return ConstantDefaultIdSeeAllOptionalAccessories;
                default:
                    return ConstantDefaultIdSeeAllAccessories;
            }
        }

        /// <summary>
        /// The preference here is the reverse of the detail page: ShortDescription is used first,
        /// and Description is used when ShortDescription is null or empty.
        /// </summary>
        private async Task<CatalogProductItemViewModel> GetCatalogItemFromValvovanProduct(ValvovanProduct valvovanProduct)
        {
            return new CatalogProductItemViewModel
            {
                Id = valvovanProduct.Id,
                Reference = valvovanProduct.Reference,
                Description = string.IsNullOrEmpty(valvovanProduct.ShortDescription)? valvovanProduct.Description : valvovanProduct.ShortDescription,
                ImageUrl = await _valvovanProductService.GetImageAsync(valvovanProduct.Id)
            };
        }

        /// <summary>
        /// Opens another product page of the configured type for the replacement, passing only an
        /// Id, so that page looks the product up by Id in its own Initialize.
        /// </summary>
        private async Task GoToProductReplacementPageAsync()
        {
            // Uses the Id set by the similar or follow-up setup. If neither ran, it is still 0.
            await NavigationService.Navigate<TValvovanProductViewModel, ValvovanProductParameter>(new ValvovanProductParameter { Id = _productReplacementId });
        }

        /// <summary>
        /// Opens the link inside the app's web view page rather than through an external browser.
        /// </summary>
        private async Task GoToLinkAsync(string link)
        {
            // An empty or null link does nothing.
            if (!string.IsNullOrEmpty(link))
            {
                await NavigationService.Navigate<WebViewViewModel, WebBrowserUrlParameter, EmptyResult>(new WebBrowserUrlParameter { Url = link });
            }
        }

        /// <summary>
        /// Sets FlagType and FlagText for deep-catalogue markets. Outside those markets both keep
        /// their defaults.
        /// </summary>
        private void SetupFlagIfNeeded()
        {
            // Flags exist only in deep catalogue markets. An out-of-window flag keeps its type but
            // shows no text.
            if (!HasDeepValvovan) return;

            FlagType = CurrentProduct.FlagType;

            // The validity window is checked with the product's FlagValidFrom and FlagValidUntil,
            // the same check that SetupObsoletePropertiesAsync uses for obsolete flags.
            FlagText = _valvovanProductFlagService.IsFlagValid(CurrentProduct.FlagValidFrom, CurrentProduct.FlagValidUntil) ? _valvovanProductFlagService.GetFlagText(FlagType) : string.Empty;
        }
    }
}
