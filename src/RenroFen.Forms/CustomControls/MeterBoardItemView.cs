/*
 * Stacks, inside padding of 16, a fixed sequence of labels and buttons that BoardItemViews builds
 * from the names passed in. The view declares no properties or handlers of its own, so what each
 * child shows and runs depends on those names and on what BoardItemViews does with them.
 */
using Xamarin.Forms;

namespace RenroFen.Forms.CustomControls
{
    /// <summary>
    /// A meter board card: its name, heights, meters, modular rails and products, and the button
    /// that completes or modifies it.
    /// </summary>
    public class MeterBoardItemView : ContentView
    {
        public MeterBoardItemView()
        {
            // Children order is display order: the bold name first, then the detail labels, then
            // the complete-or-modify button and the four translated buttons.
            Content = new StackLayout
            {
                Padding = 16,
                Children =
                {
                    BoardItemViews.Label("Name", FontAttributes.Bold),
                    BoardItemViews.Label("HeightFields"),
                    BoardItemViews.Label("MetersSmcbSpd"),
                    BoardItemViews.Label("ModularRails"),
                    BoardItemViews.Label("ModularProducts"),
                    BoardItemViews.Label("EnergyManagementSystemDescription"),
                    BoardItemViews.Button("CompleteOrModifyButtonText", "CompleteMeterBoardCommand"),
                    BoardItemViews.TranslatedButton("MeterboardSummaryScreenTitle", "ZoomCommand"),
                    BoardItemViews.TranslatedButton("ProductSizeScreenTitle", "ResizeMeterBoadCommand"),
                    BoardItemViews.TranslatedButton("ComplianceReportScreenTitle", "GoToComplianceReportCommand"),
                    BoardItemViews.TranslatedButton("GlobalMore", "ThreeDotsMenuCommand")
                }
            };
        }
    }
}
