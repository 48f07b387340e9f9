/*
 * Builds list-picker choices for the current board's cable cross-section and its main incoming
 * device rating, marks the entry that matches the board's present value, then opens the list
 * picker and returns its result. Both methods read the current board from the project service, so
 * that board must have a cable and a main incoming device before either method is called. Neither
 * method writes the chosen value back to the board.
 */
using System.Linq;
using System.Threading.Tasks;
using RenroFen.Models;
using RenroFen.Parameters;
using RenroFen.Results;
using DataLayer.Portable.Catalog;
using MvvmCross.Navigation;
using RenroFen.Services;

namespace RenroFen.ViewModels.Projects.DistributionBoard.Wizard
{
    /// <summary>
    /// Opens list pickers for board settings, preselecting the value currently held by the board.
    /// </summary>
    public class BoardTools
    {
        /// <summary>
        /// Wire counts per network type: 3 for single phase, 5 for three phase with neutral.
        /// </summary>
        public const int ConstantNumberWireSinglePhase = 3;
        public const int ConstantNumberWireThreePhaseWithNeutral = 5;

        public static async Task<ListPickerResult> SelectBoardSectionsAsync(IMvxNavigationService navigationService, ICurrentProjectService currentProjectService, ICableRepository cableRepository, PowerNetworkType powerNetworkType)
        {
            // currentSection is not used below.
            var currentSection = currentProjectService.CurrentBoard.Cable.CrossSectionLine;
            // Selection is matched on the cable id. Only the first cable of each cross-section is
            // listed, so if the board uses another cable with the same section, no entry shows as
            // selected.
            var previouslySelectedValue = currentProjectService.CurrentBoard.Cable.Id;
            // Any network type other than single phase is treated as three phase with neutral.
            var numberOfWiresPerNetworkType = (powerNetworkType == PowerNetworkType.SinglePhase) ? ConstantNumberWireSinglePhase : ConstantNumberWireThreePhaseWithNeutral;

            // Keeps cables with the wire count for the network, for example 5 wires for three
            // phase. It lists one cable per cross-section, sorted from smallest to largest. The
            // query is deferred, so it runs when the picker enumerates it.
            var availableValues = (await cableRepository.GetAllAsync())
                    .Where(cable => cable.NumberWire == numberOfWiresPerNetworkType)
                    .GroupBy(cable => cable.CrossSectionLine)
                    .Select(cable => cable.FirstOrDefault())
                    .OrderBy(cable => cable.CrossSectionLine)
                    .Select(cable => new ListPickerValueModel()
                    {
                        Value = cable.Id,
                        Label = string.Format("{0} mm²", cable.CrossSectionLine),
                        IsSelected = cable.Id == previouslySelectedValue
                    });

            var parameter = new ListPickerParameter
            {
                AvailableValues = availableValues,
                Title = Message.Portable.Resources.AppResources.PowerSourceScreenLabelConnections
            };
            return await navigationService.Navigate<RenroFen.ViewModels.Options.ListPickerViewModel, ListPickerParameter, ListPickerResult>(parameter);
        }

        public static async Task<ListPickerResult> SelectBoardMainIncomingDeviceCalibersAsync(IMvxNavigationService navigationService, ICurrentProjectService currentProjectService, IProductRepository productRepository, int numberPole)
        {
            // Ratings are compared as truncated ints, so 2.5 and 2 would both count as selected
            // for a stored 2.
            int previouslySelectedValue = (int)currentProjectService.CurrentBoard.MainIncomingDevice.Caliber;

            // Lists only main incoming switches with the requested pole count, sorted by rating.
            // Value and selection use the truncated integer rating, while the label shows the full
            // decimal, for example 63A.
            var availableValues = (await productRepository.GetAllIncomingDevicesAsync())
                    .Where(device => device.IsMainIncomingSwitch)
                    .Where(device => device.NumberPole == numberPole)
                    .OrderBy(device => device.Caliber)
                    .Select(device => new ListPickerValueModel()
                    {
                        Value = (int)device.Caliber,
                        Label = string.Format("{0}A", device.Caliber),
                        IsSelected = (int)device.Caliber == previouslySelectedValue
                    });

            var parameter = new ListPickerParameter
            {
                AvailableValues = availableValues,
                Title = Message.Portable.Resources.AppResources.BoardWizardMainProtectiveDevice
            };
            // The picked Value is an integer rating, not a product id, so the caller must map it
            // back to a device.
            return await navigationService.Navigate<RenroFen.ViewModels.Options.ListPickerViewModel, ListPickerParameter, ListPickerResult>(parameter);
        }
    }
}
