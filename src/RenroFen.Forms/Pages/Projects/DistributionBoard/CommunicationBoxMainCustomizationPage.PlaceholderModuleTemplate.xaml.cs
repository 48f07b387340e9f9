/*
 * Builds a data template that draws each placeholder module as a light grey bar with its order
 * number centred over it. Colours come from resources by key. Each template instance gets its own
 * grid, box and label.
 */
using RenroFen.Models;
using RenroFen.ViewModels.Projects.DistributionBoard;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenroFen.Forms.Pages.Projects.DistributionBoard
{
    public partial class CommunicationBoxMainCustomizationPage : BaseRailedBoardMainPage<CommunicationBoxMainCustomizationViewModel>
    {
        public CommunicationBoxMainCustomizationPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Each read of this property creates a new template. The 45-wide box sits centred in a
        /// 60-wide grid, leaving 7.5 on each side.
        /// </summary>
        private DataTemplate PlaceholderModuleTemplate => new DataTemplate(() =>
        {
            var grid = new Grid { WidthRequest = 60d };

            var placeholderBox = new BoxView
            {
                HeightRequest = 90d,
                WidthRequest = 45d,
                BackgroundColor = GetResourceColor("LightGreyColor"),
                HorizontalOptions = LayoutOptions.Center
            };
            grid.Children.Add(placeholderBox);

            var orderLabel = new Label
            {
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                FontSize = 16d,
                TextColor = GetResourceColor("SmokeGreyColor")
            };
            // Binds by property name to Order on whatever item becomes the grid's binding context.
            orderLabel.SetBinding(Label.TextProperty, nameof(PlaceholderModule.Order));
            grid.Children.Add(orderLabel);

            return grid;
        });

        private Color GetResourceColor(string key)
        {
            // Page resources are checked first, so a page key overrides the application one. If
            // the key is missing from both, the application lookup throws.
            if (Resources != null && Resources.TryGetValue(key, out var value))
            {
                return (Color)value;
            }

            return (Color)Application.Current.Resources[key];
        }
    }
}
