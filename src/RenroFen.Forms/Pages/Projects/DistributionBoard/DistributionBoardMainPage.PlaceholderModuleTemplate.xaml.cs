/*
 * Builds the template for a placeholder module slot on the board rail: a fixed-width grid holding
 * a grey box with the placeholder's order number centred over it. Colours come from a lookup that
 * tries the page's resources before the application's.
 */
using System;
using RenroFen.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenroFen.Forms.Pages.Projects.DistributionBoard
{
	public partial class DistributionBoardMainPage : BaseRailedBoardMainPage<ViewModels.Projects.DistributionBoard.DistributionBoardMainViewModel>
	{        
        
        private DataTemplate CreatePlaceholderModuleTemplate()
        {
            // The factory builds a new grid and label each time the template is instantiated, so
            // colour lookups and their possible exception happen then, not when this method runs.
            return new DataTemplate(() =>
            {
                var grid = new Grid { WidthRequest = 60 };

                grid.Children.Add(new BoxView
                {
                    HeightRequest = 90,
                    WidthRequest = 45,
                    BackgroundColor = (Color)FindStaticResource("LightGreyColor"),
                    HorizontalOptions = LayoutOptions.Center
                });

                var orderLabel = new Label
                {
                    AutomationId = "ItemOnRail",
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.Center,
                    FontSize = 16,
                    TextColor = (Color)FindStaticResource("SmokeGreyColor")
                };
                // The path is resolved against each item's binding context, so Order is read from
                // the bound placeholder.
                orderLabel.SetBinding(Label.TextProperty, nameof(PlaceholderModule.Order));
                grid.Children.Add(orderLabel);

                return grid;
            });
        }

        /// <summary>
        /// A key in the page's resources shadows the same key in the application's resources;
        /// callers cast the object, so a non-Color value under a colour key fails at that cast.
        /// </summary>
        private object FindStaticResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;

            if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
                return value;

            // Reached when neither dictionary exists or has the key.
            throw new ArgumentException($"StaticResource not found for key {key}");
        }
	}
}
