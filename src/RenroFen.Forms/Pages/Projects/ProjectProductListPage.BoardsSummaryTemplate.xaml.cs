/*
 * Builds a data template for a board-summary row, stacking a bold title, a button and a one-unit
 * separator line vertically. The title and button text bind to each item's Text and ButtonText,
 * while the button's command comes from the page's view model through mainGrid. Colors and styles
 * come from GetStaticResource, which checks the page's resources first and then the application's.
 */
using FFImageLoading;
using FFImageLoading.Transformations;
using FFImageLoading.Work;
using RenroFen.Forms.CustomControls;
using RenroFen.Forms.CustomControls.SkeletonItems;
using RenroFen.Models;
using RenroFen.ViewModels.Projects;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenroFen.Forms.Pages.Projects {
    public partial class ProjectProductListPage : BasePage<ProjectProductListViewModel> {

        private DataTemplate CreateBoardsSummaryTemplate() {
            // The factory lambda runs for each item the template creates, so every row gets its
            // own controls and bindings.
            return new DataTemplate(() => {
                var layout = new StackLayout();

                var titleLabel = new Label();
                titleLabel.SetBinding(Label.TextProperty, "Text");
                titleLabel.Margin = new Thickness(16, 16, 16, 0);
                titleLabel.FontSize = 24;
                titleLabel.FontAttributes = FontAttributes.Bold;
                titleLabel.TextColor = (Color)GetStaticResource("DarkBlueColor");
                layout.Children.Add(titleLabel);

                var summaryButton = new Button();
                summaryButton.Style = (Style)GetStaticResource("WhiteOrangeButtonStyle");
                summaryButton.Margin = new Thickness(16);
                summaryButton.SetBinding(Button.TextProperty, "ButtonText");
                // Binding with mainGrid as the source reaches the page's view model command rather
                // than the row's own binding context.
                summaryButton.SetBinding(Button.CommandProperty, new Binding("BindingContext.GoToBoardsSummaryCommand", source: mainGrid));
                layout.Children.Add(summaryButton);

                var separator = new BoxView();
                separator.Margin = new Thickness(16, 0, 16, 0);
                separator.HeightRequest = 1;
                separator.BackgroundColor = (Color)GetStaticResource("SmokeGreyColor");
                layout.Children.Add(separator);

                return layout;
            });
        }

        /// <summary>
        /// Page resources win when present; otherwise the application dictionary's indexer is used,
        /// which throws if the key is missing there too.
        /// </summary>
        private object GetStaticResource(string key) {
            if (Resources != null && Resources.TryGetValue(key, out var value)) {
                return value;
            }
            return Application.Current.Resources[key];
        }
    }
}
