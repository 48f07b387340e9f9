/*
 * Checks that VisionOptionsViewModel drops an earlier single-phase RCBO choice when a later
 * three-phase choice conflicts with it, and that the solutions count reported back through
 * LoadDataAsync's callback then matches the selection that is left.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using DataLayer.Portable.Catalog;
using DataLayer.Storage.Catalog;
using RenroFen.ViewModels.Projects.VisionConfigurator;
using Xunit;

namespace RenroFen.Tests.Core
{
    public class VisionOptionsTests
    {
        [Fact]
        public async Task TheSolutionsCountFollowsTheSelectionLeftAfterAnEarlierChoiceIsDropped()
        {
            var options = new VisionOptionsViewModel();
            options.Initialize();
            // Starts at -1 so that the final assertion fails if the callback is never called; each
            // call overwrites it, so only the last reported count is checked.
            var count = -1;
            // There are two cabinets, one with an extra 2-pole RCBO and one with an extra 4-pole
            // RCBO, so each RCBO choice leaves at most one of them.
            await options.LoadDataAsync(new List<IVisionCabinetProduct> { new VisionCabinetProduct { Extra2PoleRCBO = 1 }, new VisionCabinetProduct { Extra4PoleRCBO = 1 } }, solutions => count = solutions);
            options.SelectNumberRCBOs1PNCommand.Execute(options.NumberRCBOs1PNList[1]);

            // One 4-pole RCBO rules out the 2-pole one chosen first, which is dropped: one cabinet is left.
            options.SelectNumberRCBOs3PNCommand.Execute(options.NumberRCBOs3PNList[1]);
            Assert.False(options.NumberRCBOs1PNList[1].IsSelected);
            Assert.Equal(1, count);
        }
    }
}
