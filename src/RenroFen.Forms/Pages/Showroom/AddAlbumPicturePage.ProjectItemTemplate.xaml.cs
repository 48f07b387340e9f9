/*
 * Builds, in code, the item template for the page's project list. Each row is a fixed-height grid:
 * a name label and a date label sit between two stretching spacers, with a thin separator at the
 * bottom. The labels bind to each item's formatted name and modification date. Tapping a row runs
 * the page view model's project-pictures command, with the row's item as the parameter.
 */
using RenroFen.Forms.Helpers;
using RenroFen.ViewModels.Showroom;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenroFen.Forms.Pages.Showroom
{
    public partial class AddAlbumPicturePage : BasePage<AddAlbumPictureViewModel>
    {
        #region constructors

        public AddAlbumPicturePage()
        {
            // The template is set after InitializeComponent, which loads the XAML that provides
            // projectsCollectionView.
            InitializeComponent();
            projectsCollectionView.ItemTemplate = new DataTemplate(() =>
            {
                // The top and bottom spacers take the two star rows and split the height left over
                // by the Auto rows. For example, with 80 high, name 20, date 15 and separator 1,
                // each spacer gets 22, which centres the labels.
                var topSpacer = new BoxView
                {
                    Margin = new Thickness(16, 0, 0, 0)
                };
                Grid.SetRow(topSpacer, 0);

                var nameLabel = new Label
                {
                    Margin = new Thickness(16, 0, 16, 0),
                    TextColor = (Color)Application.Current.Resources["DarkGreyColor"],
                    FontSize = 16
                };
                Grid.SetRow(nameLabel, 1);
                // This binds FormattedText rather than Text, so FormattedName must supply a
                // FormattedString.
                nameLabel.SetBinding(Label.FormattedTextProperty, "FormattedName");

                var dateLabel = new Label
                {
                    Margin = new Thickness(16, 0, 16, 0),
                    TextColor = (Color)Application.Current.Resources["MediumGreyColor"],
                    FontSize = 12
                };
                Grid.SetRow(dateLabel, 2);
                dateLabel.SetBinding(Label.TextProperty, "ModificationDateString");

                var bottomSpacer = new BoxView
                {
                    Margin = new Thickness(16, 0, 0, 0)
                };
                Grid.SetRow(bottomSpacer, 3);

                var separator = new BoxView
                {
                    Margin = new Thickness(16, 0, 16, 0),
                    Color = (Color)Application.Current.Resources["SmokeGreyColor"],
                    HeightRequest = 1
                };
                Grid.SetRow(separator, 4);

                var view = new Grid
                {
                    HeightRequest = 80,
                    RowSpacing = 0,
                    RowDefinitions = {
                                new RowDefinition { Height = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("*") },
                                new RowDefinition { Height = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("Auto") },
                                new RowDefinition { Height = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("Auto") },
                                new RowDefinition { Height = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("*") },
                                new RowDefinition { Height = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("Auto") },
                            },
                    Children =
                    {
                        topSpacer,
                        nameLabel,
                        dateLabel,
                        bottomSpacer,
                        separator
                    }
                };
                // A row's own BindingContext is its item, so the command is reached through the
                // collection view's BindingContext instead.
                view.SetBinding(TapHelper.CommandProperty, new Binding("BindingContext.LoadProjectPicturesCommand", source: projectsCollectionView));
                // The "." path passes the whole bound item as the command parameter.
                view.SetBinding(TapHelper.CommandParameterProperty, new Binding("."));

                return view;
            });
        }
        #endregion
    }
}
