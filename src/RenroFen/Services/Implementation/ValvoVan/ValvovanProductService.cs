/*
 * Formats prices and currency for the market's data culture, and builds product image URLs. It
 * also decides whether products are obsolete and whether prices show. Most methods branch on the
 * market feature flags. With HasDeepValvovan set, status rules come from the product repository;
 * without it, a fixed list of status codes and the market rule are used. The image methods
 * additionally need HasDeepFeature and, without internet access, return a "not found" marker
 * instead of calling any repository.
 */
using DataLayer.Valvovan.Catalog;
using DataLayer.Valvovan.Repository;
using Message.Portable.Resources;
using RenroFen.Extensions;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace RenroFen.Services.Implementation.ValvoVan
{
    public class ValvovanProductService : IValvovanProductService
    {
        /// <summary>
        /// Appended to image names only on the non-deep path of GetImagesAsync.
        /// </summary>
        private const string ConstantExtensionBigImage = ".jpg";
        /// <summary>
        /// "%s" is replaced by the image name on the non-deep path of GetImageAsync.
        /// </summary>
        private const string ConstantProductImageUrl = "https://mobilemid.example/valvovan-Test/api/../imgs/%s.webp";
        /// <summary>
        /// Returned in place of a URL when offline or when no image is found.
        /// </summary>
        private const string ConstantNotFoundImage = "not found";

        private readonly IPImageRepository _pImageRepository;
        private readonly IMarketRuleRepository _marketRuleRepository;
        private readonly IOptionService _optionService;
        private readonly IMarketFeatureService _marketFeatureService;
        private readonly IValvovanProductRepository _valvovanProductRepository;

        public ValvovanProductService(IPImageRepository pImageRepository,
            IMarketRuleRepository marketRuleRepository,
            IOptionService optionService,
            IMarketFeatureService marketFeatureService,
            IValvovanProductRepository valvovanProductRepository)
        {
            _pImageRepository = pImageRepository;
            _marketRuleRepository = marketRuleRepository;
            _optionService = optionService;
            _marketFeatureService = marketFeatureService;
            _valvovanProductRepository = valvovanProductRepository;
        }

        public string GetThePriceAccordingToMarket(decimal price)
        {
            var culture = CultureInfo.CurrentCulture;
            try
            {
                // The culture name comes from DataCultureInfo.ToString(); if no culture can be
                // built from it, the error is logged and the current culture is kept.
                culture = new CultureInfo(_optionService.DataCultureInfo.ToString());
            }
            catch (Exception e)
            {
                Logger.AddError(e, "Get The Price According To Market");
            }

            // "C2" formats currency with two decimals, e.g. 12.5 under en-US gives "$12.50".
            return price.ToString("C2", culture);
        }

        public string GetTheCurrencyAccordingToMarket()
        {
            var culture = CultureInfo.CurrentCulture;
            try
            {
                culture = new CultureInfo(_optionService.DataCultureInfo.ToString());
            }
            catch (Exception e)
            {
                Logger.AddError(e, "Get The Currency According To Market");
            }

            // The symbol alone, e.g. "$" for en-US, using the same fallback to the current culture
            // as the price formatting.
            return culture.NumberFormat.CurrencySymbol;
        }

        public string GetTheCurrencyIsoAccordingToMarket()
        {
            var region = RegionInfo.CurrentRegion;
            try
            {
                // The region comes from the culture's name; any failure is logged under the
                // currency message, and the current region's ISO code is returned instead.
                region = new RegionInfo(new CultureInfo(_optionService.DataCultureInfo.ToString()).Name);
            }
            catch (Exception e)
            {
                Logger.AddError(e, "Get The Currency According To Market");
            }

            return region.ISOCurrencySymbol;
        }

        public async Task<string> GetImageAsync(int productId)
        {
            if (Connectivity.NetworkAccess != NetworkAccess.Internet)
            {
                return ConstantNotFoundImage;
            }

            // Both flags must be set to use deep images; HasDeepValvovan alone still takes the
            // built-in image URL path.
            if (_marketFeatureService.HasDeepFeature && _marketFeatureService.HasDeepValvovan)
            {
                var images = await _pImageRepository.GetImageFromDeepAsync(productId);
                if (images is not null)
                {
                    // Deep image URLs are the market rule's ImageBaseUrl followed by the image
                    // name, with no extension added.
                    var markerRule = _marketRuleRepository.GetMarketRule();
                    return markerRule.ImageBaseUrl + images.Name;
                }
            }
            else
            {
                var image = await _pImageRepository.GetImageAsync(productId);
                if (image is not null)
                {
                    return ConstantProductImageUrl.Replace("%s", image.Name);
                }
            }
            return ConstantNotFoundImage;
        }

        public async Task<List<string>> GetImagesAsync(int productId)
        {
            if (Connectivity.NetworkAccess != NetworkAccess.Internet)
            {
                return new List<string> { ConstantNotFoundImage };
            }

            // Fetched once for both paths; with no market rule, the null-conditional makes the
            // base empty, so the URLs are bare image names.
            var markerRule = _marketRuleRepository.GetMarketRule();

            if (_marketFeatureService.HasDeepFeature && _marketFeatureService.HasDeepValvovan)
            {
                var productImage = await _pImageRepository.GetImagesFromDeepAsync(productId);
                // Distinct drops duplicate URLs when several images share a name.
                return productImage.Select(image => $"{markerRule?.ImageBaseUrl}{image.Name}").Distinct().ToList();
            }

            var productImages = await _pImageRepository.GetImagesAsync(productId);
            // The non-deep path appends ".jpg": base "B/" and name "A1" give "B/A1.jpg".
            return productImages.Select(image => $"{markerRule?.ImageBaseUrl}{image.Name}{ConstantExtensionBigImage}").Distinct().ToList();
        }

        public async Task<bool> IsObsoleteAsync(string marketStatus)
        {
            // Deep mode here tests only HasDeepValvovan, not HasDeepFeature, and leaves the
            // decision to the repository.
            if (_marketFeatureService.HasDeepValvovan)
            {
                return await _valvovanProductRepository.IsObsoleteDeepAsync(marketStatus);
            }

            // Fixed obsolete status codes; GetProductObsoleteMessage switches on the same list, so
            // the two must change together.
            switch (marketStatus)
            {
                case "3D":
                case "3R":
                case "5A":
                case "5B":
                case "5C":
                case "5D":
                case "5F":
                case "5S":
                case "5V":
                case "7A":
                    return true;
                default:
                    return false;
            }
        }

        public async Task<bool> IsPriceVisibleDeepAsync()
        {
            // An "ALL" entry hides prices for every product; a null list, or a list without that
            // entry, keeps prices visible.
            var hidePriceStatus = await _valvovanProductRepository.GetHidePriceStatusRulesAsync();
            if (hidePriceStatus is not null && hidePriceStatus.Contains("ALL"))
            {
                return false;
            }

            return true;
        }

        public async Task<bool> IsPriceVisibleAsync(bool isObsolete, string priceValue)
        {
            // Deep mode ignores isObsolete: the price shows only when priceValue is non-empty and
            // no "ALL" rule exists.
            if (_marketFeatureService.HasDeepValvovan)
            {
                if (string.IsNullOrEmpty(priceValue))
                {
                    return false;
                }
                var hidePriceStatus = await _valvovanProductRepository.GetHidePriceStatusRulesAsync();
                if (hidePriceStatus is not null && hidePriceStatus.Contains("ALL"))
                {
                    return false;
                }

                return true;
            }
            // Without deep mode, prices show when there is no market rule; otherwise they show
            // only if the rule does not hide prices and the product is not obsolete.
            return _marketRuleRepository.GetMarketRule() is null || (!_marketRuleRepository.GetMarketRule().HidePrice && !isObsolete);
        }

        public async Task<string> GetPriceValue(ValvovanProduct valvovanProduct, bool withUnitText = false)
        {
            if (_marketFeatureService.HasDeepValvovan)
            {
                var statutsList = new List<string>();
                statutsList = await _valvovanProductRepository.GetHidePriceStatusRulesAsync();
                // In deep mode, a product whose MarketStatus appears in the hide list gets its
                // price-on-demand message instead of a price.
                if (statutsList.Any() && statutsList.Contains(valvovanProduct.MarketStatus))
                {
                    return GetPriceOnDemandMessage(valvovanProduct.MarketStatus);
                }

                else
                {
                    var tempPrice = GetThePriceAccordingToMarket(valvovanProduct.Price);
                    if (withUnitText)
                    {
                        // With the unit text, the result reads like "$12.50 / " followed by the
                        // product's unit text.
                        tempPrice = $"{tempPrice} / {valvovanProduct.GetUnitText()}";
                    }

                    return tempPrice;
                }
            }
            // Without deep mode, no status rules apply and the price is always formatted.
            var price = GetThePriceAccordingToMarket(valvovanProduct.Price);
            if (withUnitText)
            {
                price = $"{price} / {valvovanProduct.GetUnitText()}";
            }

            return price;
        }

        public string GetProductObsoleteMessage(string marketStatus)
        {
            if (_marketFeatureService.HasDeepValvovan)
            {
                // The resource key is built from the status, e.g. "5A" gives
                // "ValvovanProductObsolete5A"; in deep mode any status is looked up.
                return AppResources.ResourceManager.GetString($"ValvovanProductObsolete{marketStatus}", AppResources.Culture);
            }

            // Without deep mode, only the listed statuses get a message and every other status
            // gets an empty string.
            switch (marketStatus)
            {
                case "3D":
                case "3R":
                case "5A":
                case "5B":
                case "5C":
                case "5D":
                case "5F":
                case "5S":
                case "5V":
                case "7A":
                    return AppResources.ResourceManager.GetString($"ValvovanProductObsolete{marketStatus}", AppResources.Culture);
                default:
                    return string.Empty;
            }
        }

        public string GetPriceOnDemandMessage(string marketStatus)
        {
            // The key is "ValvovanProductPriceOnDemand" plus the status, e.g. "5A" gives
            // "ValvovanProductPriceOnDemand5A"; ResourceManager.GetString returns null when no
            // resource has that key.
            return AppResources.ResourceManager.GetString($"ValvovanProductPriceOnDemand{marketStatus}", AppResources.Culture);
        }
    }
}
