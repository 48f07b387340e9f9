/*
 * Declares the overview operations: export to PDF with or without references, build a board
 * vignette, render an SKPicture, and clear.
 */
using RenroFen.ViewModels.Items;
using SkiaSharp;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace RenroFen.Services
{
    public interface IDistributionOverviewService
    {
        string ExportOverviewAsPdf();

        string ExportOverviewAsPdfWithReferences();

        /// <summary>
        /// fields is null when omitted.
        /// </summary>
        Task CreateDistributionBoardVignetteAsync(IEnumerable<FieldItemViewModel> fields = null);

        /// <summary>
        /// fieldOrder is -1 when omitted, which no real field order is likely to use.
        /// </summary>
        SKPicture CreateSvgPicture(int fieldOrder = -1);

        void Clear();
    }
}
