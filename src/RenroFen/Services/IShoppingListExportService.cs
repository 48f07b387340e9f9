/*
 * Turns a shopping list of names mapped to quantities into export content, then saves and opens
 * it.
 */
using System.Collections.Generic;
using System.Text;
using System.Threading.Tasks;

namespace RenroFen.Services
{
    public interface IShoppingListExportService
    {
        /// <summary>
        /// canShowPrices defaults to false unless the caller asks for prices.
        /// </summary>
        Task<StringBuilder> BuildExportedFileContentAsync(Dictionary<string, int> shoppingList, bool canShowPrices = false);

        void SaveAndOpenFile(StringBuilder exportedFileContent, string fileName);
    }
}
