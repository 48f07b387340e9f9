/*
 * Declares market-dependent formatting of prices and currency, asynchronous image lookup by
 * product id, and obsolescence and price-visibility checks with their messages.
 */
using DataLayer.Valvovan.Catalog;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace RenroFen.Services
{
    public interface IValvovanProductService
    {
        string GetThePriceAccordingToMarket(decimal price);

        string GetTheCurrencyAccordingToMarket();

        string GetTheCurrencyIsoAccordingToMarket();

        Task<string> GetImageAsync(int productId);

        Task<List<string>> GetImagesAsync(int productId);

        Task<bool> IsObsoleteAsync(string marketStatus);

        Task<bool> IsPriceVisibleDeepAsync();

        /// <summary>
        /// The visibility check takes the obsolete state and the price value as inputs, where the
        /// Deep variant takes none.
        /// </summary>
        Task<bool> IsPriceVisibleAsync(bool isObsolete, string priceValue);

        /// <summary>
        /// withUnitText is false when omitted, and the price text comes back from the task.
        /// </summary>
        Task<string> GetPriceValue(ValvovanProduct valvovanProduct, bool withUnitText = false);

        string GetProductObsoleteMessage(string marketStatus);

        string GetPriceOnDemandMessage(string marketStatus);
    }
}
