/*
 * Builds a semicolon-separated shopping-list CSV from product references and quantities, then
 * writes it to local storage and opens it. BuildExportedFileContentAsync writes the header row and
 * collects one CsvContent per reference through AddShoppingListProductsInCSVAsync and
 * GenerateProductsInShoppingListAsync. It then emits the rows sorted case-insensitively by
 * reference. Prices appear only when the caller allows them and the catalog product is found and
 * not obsolete. SaveAndOpenFile takes the finished builder, retries the write once under a changed
 * name, and shows an alert if writing or opening fails.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Acr.UserDialogs;
using DataLayer.Valvovan.Catalog;
using DataLayer.Valvovan.Repository;
using DataLayer.Portable.Catalog;
using DataLayer.Portable.Infrastructure;
using Message.Portable.Resources;

namespace RenroFen.Services.Implementation.Projects
{
    public class ShoppingListExportService : IShoppingListExportService
    {
        private const string ConstantCsvSeparator = ";";
        private const string ConstantCSVMimeType = "text/csv";

        private readonly IDataFolderPath _dataFolderPath;
        private readonly IUserDialogs _userDialogs;
        private readonly IFileOpenService _fileOpenService;

        private readonly IValvovanProductRepository _valvovanProductRepository;
        private readonly IValvovanProductService _valvovanProductService;
        private readonly IProductRepository _productRepository;

        public ShoppingListExportService(IDataFolderPath dataFolderPath, IUserDialogs userDialogs, IFileOpenService fileOpenService, IValvovanProductService valvovanProductService, IValvovanProductRepository valvovanProductRepository, IProductRepository productRepository)
        {
            _dataFolderPath = dataFolderPath;
            _userDialogs = userDialogs;
            _fileOpenService = fileOpenService;

            _valvovanProductRepository = valvovanProductRepository;
            _valvovanProductService = valvovanProductService;

            _productRepository = productRepository;
        }

        /// <summary>
        /// The canShowPrices flag must be the same for the header and the rows, because it decides
        /// whether each line has three or five cells.
        /// </summary>
        public async Task<StringBuilder> BuildExportedFileContentAsync(Dictionary<string, int> shoppingList, bool canShowPrices = false)
        {
            StringBuilder exportedFileContent = new StringBuilder();
            exportedFileContent
                .Append(AppResources.ShoppingListExportCsvQuantity).Append(ConstantCsvSeparator)
                .Append(AppResources.ShoppingListExportCsvReference).Append(ConstantCsvSeparator);

            if (canShowPrices)
            {
                string currency = _valvovanProductService.GetTheCurrencyAccordingToMarket();
                exportedFileContent
                    .Append(AppResources.ProjectExportCsvDescription).Append(ConstantCsvSeparator)
                    .Append(string.Format(AppResources.ShoppingListExportCsvUnitPrice, currency)).Append(ConstantCsvSeparator)
                    .Append(string.Format(AppResources.ShoppingListExportCsvTotalPrice, currency)).AppendLine();
            }
            else
            {
                exportedFileContent
                    .Append(AppResources.ProjectExportCsvDescription).Append(ConstantCsvSeparator)
                    .AppendLine();
            }

            // The map is keyed by product reference and filled by the helper methods; the sorted
            // loop below is what fixes the row order.
            Dictionary<string, CsvContent> materialsInProject = new Dictionary<string, CsvContent>();

            await AddShoppingListProductsInCSVAsync(shoppingList, materialsInProject, canShowPrices)
                .ConfigureAwait(continueOnCapturedContext: false);

            // Sorting on the upper-invariant key gives case-insensitive order, so "abc" comes
            // before "ABD".
            foreach (var keyValuePair in materialsInProject.ToList().OrderBy(tuple => tuple.Key.ToUpperInvariant()))
            {
                // Quantities come from whole numbers, so "0.##" prints 3 as "3" with no decimals.
                exportedFileContent.Append(keyValuePair.Value.Quantity.ToString("0.##")).Append(ConstantCsvSeparator)
                    .Append(keyValuePair.Key).Append(ConstantCsvSeparator);
                if (canShowPrices)
                {
                    // A null price leaves an empty cell, which keeps the column count steady for
                    // rows shown without a price.
                    exportedFileContent.Append(keyValuePair.Value.SearchLabel).Append(ConstantCsvSeparator)
                        .Append(keyValuePair.Value.UnitPrice?.ToString("#.00") ?? string.Empty).Append(ConstantCsvSeparator)
                        .Append(keyValuePair.Value.TotalPrice?.ToString("#0.00") ?? string.Empty).AppendLine();
                }
                else
                {
                    exportedFileContent.Append(keyValuePair.Value.SearchLabel).Append(ConstantCsvSeparator)
                        .AppendLine();
                }
            }

            return exportedFileContent;
        }

        /// <summary>
        /// Both writes use UTF-8 and replace any existing file with the same name.
        /// </summary>
        public void SaveAndOpenFile(StringBuilder exportedFileContent, string fileName)
        {
            string filePath = Path.Combine(_dataFolderPath.LocalStorageFolderPath, fileName);
            bool fileCreated = true;

            try
            {
                File.WriteAllText(filePath, exportedFileContent.ToString(), Encoding.UTF8);
            }
            catch (Exception ex)
            {
                Logger.AddError(ex, $"file corrupted");
                fileCreated = false;
            }

            if (!fileCreated)
            {
                var nameWithoutExtention = Path.GetFileNameWithoutExtension(fileName);
                var extention = Path.GetExtension(fileName);

                // The interpolated {1} inserts the digit 1 before the extension, so "list.csv" is
                // retried as "list1.csv".
                fileName = $"{nameWithoutExtention}{1}{extention}";

                filePath = Path.Combine(_dataFolderPath.LocalStorageFolderPath, fileName);

                try
                {
                    File.WriteAllText(filePath, exportedFileContent.ToString(), Encoding.UTF8);
                }
                catch (Exception ex)
                {
                    // After the second failure the method returns without trying to open anything.
                    _userDialogs.Alert(AppResources.DistributionBoardCSVFileOpenError);
                    Logger.AddError(ex, $"file corrupted after second try");
                    return;
                }
            }

            try
            {
                // The file is opened under the text/csv MIME type so the platform can choose a
                // suitable app.
                _fileOpenService.Open(filePath, ConstantCSVMimeType);
            }
            catch (Exception ex)
            {
                _userDialogs.Alert(AppResources.DistributionBoardCSVFileOpenError);
                Logger.AddError(ex, "");
            }
        }

        /// <summary>
        /// A null list adds no rows, so the export then holds only the header.
        /// </summary>
        private async Task AddShoppingListProductsInCSVAsync(Dictionary<string, int> shoppingList, Dictionary<string, CsvContent> materialsInProject, bool canShowPrices = false)
        {
            if (shoppingList == null)
            {
                return;
            }
            foreach (var keyValuePair in shoppingList)
            {
                // Each entry is awaited in turn, so catalog lookups run one after another in
                // dictionary enumeration order.
                await GenerateProductsInShoppingListAsync(
                    materialsInProject,
                    Convert.ToDecimal(keyValuePair.Value),
                    keyValuePair.Key,
                    canShowPrices);
            }
        }

        /// <summary>
        /// Merges one reference into the map. If the reference is already present, the quantities
        /// are added; otherwise a new entry is created with or without prices.
        /// </summary>
        private async Task GenerateProductsInShoppingListAsync(Dictionary<string, CsvContent> materialsInProject, decimal quantity, string reference, bool canShowPrices = false)
        {
            // Zero quantities are skipped, so those references never appear in the CSV; negative
            // quantities are not skipped.
            if (quantity == 0)
            {
                return;
            }

            var valvovanProduct = await _valvovanProductRepository.FindByReferenceAsync(reference).ConfigureAwait(false);
            // A price is shown only when three things hold: the catalog product exists, the caller
            // allows prices, and the product's market status is not obsolete.
            var displayValvovanProductPrice = valvovanProduct != null && canShowPrices && !await _valvovanProductService.IsObsoleteAsync(valvovanProduct.MarketStatus);

            if (materialsInProject.TryGetValue(reference, out var existingMaterialInProject))
            {
                materialsInProject[reference].Quantity = existingMaterialInProject.Quantity + quantity;

                if (displayValvovanProductPrice)
                {
                    // The total is recomputed from the merged quantity; for example, 2 then 3 at a
                    // price of 4.00 gives 5 × 4.00 = 20.00.
                    materialsInProject[reference].TotalPrice = materialsInProject[reference].Quantity * valvovanProduct.Price;
                }
            }
            else
            {
                if (displayValvovanProductPrice)
                {
                    materialsInProject.Add(reference, new CsvContent
                    {
                        Quantity = quantity,
                        SearchLabel = valvovanProduct.ShortDescription,
                        UnitPrice = valvovanProduct.Price,
                        TotalPrice = (quantity * valvovanProduct.Price)
                    });
                }
                else
                {
                    // This entry has no prices. Its label is the catalog short description when
                    // the product was found, otherwise the general product repository's search
                    // label, which may be null when neither repository knows the reference.
                    materialsInProject.Add(reference, new CsvContent
                    {
                        Quantity = quantity,
                        SearchLabel = valvovanProduct == null ? _productRepository.FindByReference(reference)?.SearchLabel : valvovanProduct.ShortDescription,
                    });
                }
            }
        }
    }
}
