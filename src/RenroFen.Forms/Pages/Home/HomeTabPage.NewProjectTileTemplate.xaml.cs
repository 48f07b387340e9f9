/*
 * Builds in code the tile for starting a new project: a white grid 160 wide, with an add icon in
 * its first row and a bold translated caption in its second. A tap goes through TapHelper attached
 * properties bound to a command on the page, with the tile's own data as parameter. LookupResource
 * resolves style values by key.
 */
using FFImageLoading.Svg.Forms;
using RenroFen.Forms.Helpers;
using RenroFen.Forms.MarkupExtensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenroFen.Forms.Pages.Home
{
    public partial class HomeTabPage : BasePage<RenroFen.ViewModels.Home.HomeTabViewModel>
    {
        private View LoadCreateNewProjectTemplate()
        {
            var grid = new Grid
            {
                StyleId = "grid",
                RowSpacing = 0d,
                ColumnSpacing = 0d,
                BackgroundColor = Color.White,
                WidthRequest = 160d,
            };
            // Gives the tile its own name scope and registers the grid as "grid", so that name
            // resolves inside this generated tree.
            var nameScope = new Xamarin.Forms.Internals.NameScope();
            Xamarin.Forms.Internals.NameScope.SetNameScope(grid, nameScope);
            ((Xamarin.Forms.Internals.INameScope)nameScope).RegisterName("grid", grid);

            // The source is projectsStackLayout, not the tile, so the command comes from the
            // page's view model even when the tile's BindingContext is a list item.
            grid.SetBinding(TapHelper.CommandProperty, new Binding("BindingContext.CreateNewProjectCommand", source: projectsStackLayout));
            // Path "." passes the tile's own BindingContext as the command parameter.
            grid.SetBinding(TapHelper.CommandParameterProperty, new Binding("."));
            grid.RowDefinitions = new RowDefinitionCollection
            {
                new RowDefinition { Height = GridLength.Auto },
                new RowDefinition { Height = GridLength.Auto },
            };

            var imageGrid = new Grid
            {
                WidthRequest = ConstantTilePictureWidth,
                HeightRequest = 160d,
            };
            Grid.SetRow(imageGrid, 0);

            var addImage = new SvgCachedImage
            {
                Source = (ImageSource)((IMarkupExtension)new ImageExtension { ImageName = "Add" }).ProvideValue(null),
                WidthRequest = 32d,
                HeightRequest = 32d,
                VerticalOptions = LayoutOptions.CenterAndExpand,
            };
            imageGrid.Children.Add(addImage);
            grid.Children.Add(imageGrid);

            var createProjectLabel = new Label
            {
                Margin = new Thickness(16d, 0d, 16d, 16d),
                FontSize = 16d,
                FontAttributes = FontAttributes.Bold,
                VerticalTextAlignment = TextAlignment.Start,
                TextColor = (Color)LookupResource("DarkOrangeColor"),
                MaxLines = 2,
                LineBreakMode = LineBreakMode.TailTruncation,
                AutomationId = "homeTabCreateProjectLabel",
            };
            Grid.SetRow(createProjectLabel, 1);
            // The translate extension yields a binding rather than a string, so the caption is set
            // through SetBinding.
            createProjectLabel.SetBinding(Label.TextProperty,
                ((IMarkupExtension<BindingBase>)new TranslateExtension { Text = "HomeTabScreenCreateNewProject" }).ProvideValue(null));
            grid.Children.Add(createProjectLabel);

            return grid;
        }

        /// <summary>
        /// Checks the page's resources first, then the application's, and returns null when neither
        /// has the key.
        /// </summary>
        private object LookupResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;
            if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
                return value;
            return null;
        }
    }
}
