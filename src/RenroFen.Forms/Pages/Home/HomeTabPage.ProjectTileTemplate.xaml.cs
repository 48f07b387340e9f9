/*
 * Builds the visual tree for one project tile in code: a white grid 160 wide whose top four-fifths
 * (row heights 4* and 1*) shows either the project picture under a white fade or a placeholder
 * icon, depending on the bound HasProjectPicture flag, with a bold title laid over both rows.
 * Tapping the tile runs the open-project command found through the element named
 * "projectsStackLayout" and passes the tile's own item. Named elements and resources are looked up
 * through parentValues, which must be set before LoadDataTemplate runs, because both lookups
 * enumerate it.
 */
using FFImageLoading.Forms;
using FFImageLoading.Svg.Forms;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;
using RenroFen.Forms.Helpers;
using RenroFen.Forms.MarkupExtensions;
using RenroFen.ViewModels.Home;

namespace RenroFen.Forms.Pages.Home
{
	public partial class HomeTabPage : BasePage<HomeTabViewModel>
    {
        private sealed partial class ProjectTileTemplate
        {
            /// <summary>
            /// Containers searched in array order by both lookups; the first match wins.
            /// </summary>
            internal object[] parentValues;

            internal object LoadDataTemplate()
            {
                var grid = new Grid
                {
                    RowSpacing = 0,
                    ColumnSpacing = 0,
                    BackgroundColor = Color.White,
                    WidthRequest = 160,
                    RowDefinitions =
                    {
                        new RowDefinition { Height = new GridLength(4, GridUnitType.Star) },
                        new RowDefinition { Height = new GridLength(1, GridUnitType.Star) }
                    }
                };
                // Each call creates a fresh scope, so registering "grid" again for every tile
                // never collides with another tile's name.
                var nameScope = new NameScope();
                NameScope.SetNameScope(grid, nameScope);
                ((INameScope)nameScope).RegisterName("grid", grid);
                if (grid.StyleId == null)
                {
                    grid.StyleId = "grid";
                }

                // The source is the named element rather than the tile's own context, because the
                // tile's context is the project item while the command is read from that element's
                // BindingContext.
                grid.SetBinding(TapHelper.CommandProperty, new Binding("BindingContext.OpenProjectCommand", source: FindByReference("projectsStackLayout")));
                // "." passes the whole bound item as the command parameter.
                grid.SetBinding(TapHelper.CommandParameterProperty, new Binding("."));

                var pictureGrid = new Grid();
                // This grid and noPictureGrid both sit in row 0 and read the same flag, the second
                // one through InverseBoolConverter.
                pictureGrid.SetBinding(VisualElement.IsVisibleProperty, "HasProjectPicture");
                Grid.SetRow(pictureGrid, 0);

                var projectImage = new SvgCachedImage
                {
                    Aspect = Aspect.AspectFill
                };
                projectImage.SetBinding(CachedImage.SourceProperty, "ImageUrl");
                pictureGrid.Children.Add(projectImage);

                // Start (1,0) and end (1,1) share x, so the gradient is vertical: transparent
                // white up to 10% of the height, blending to opaque white at the bottom.
                var fadeFrame = new Frame
                {
                    CornerRadius = 0,
                    HasShadow = false,
                    Background = new LinearGradientBrush
                    {
                        StartPoint = new Point(1, 0),
                        EndPoint = new Point(1, 1),
                        GradientStops =
                        {
                            new GradientStop(new Color(1d, 1d, 1d, 0d), 0.1f),
                            new GradientStop(Color.White, 1f)
                        }
                    }
                };
                pictureGrid.Children.Add(fadeFrame);
                grid.Children.Add(pictureGrid);

                var noPictureGrid = new Grid();
                noPictureGrid.SetBinding(VisualElement.IsVisibleProperty, new Binding("HasProjectPicture", converter: (IValueConverter)FindResource("InverseBoolConverter")));
                Grid.SetRow(noPictureGrid, 0);

                var noPictureImage = new SvgCachedImage
                {
                    Source = (ImageSource)((IMarkupExtension)new ImageExtension { ImageName = "NoPictureFoundProjects" }).ProvideValue(null),
                    WidthRequest = 40,
                    HeightRequest = 40,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    HorizontalOptions = LayoutOptions.CenterAndExpand
                };
                noPictureGrid.Children.Add(noPictureImage);
                grid.Children.Add(noPictureGrid);

                // The label spans both rows, so the top margin of 162 is what places the text
                // below the picture area.
                var label = new Label
                {
                    Margin = new Thickness(16, 162, 16, 16),
                    FontSize = 16,
                    FontAttributes = FontAttributes.Bold,
                    TextColor = (Color)FindResource("DarkGreyColor"),
                    MaxLines = 2,
                    LineBreakMode = LineBreakMode.TailTruncation,
                    AutomationId = "homeTabRegularProjectLabel"
                };
                Grid.SetRowSpan(label, 2);
                label.SetBinding(Label.TextProperty, "TextLabel");
                grid.Children.Add(label);

                return grid;
            }

            /// <summary>
            /// Returns the first non-null match from any BindableObject's name scope, or null when
            /// no container has one or the name is unregistered.
            /// </summary>
            private object FindByReference(string name)
            {
                foreach (var parent in parentValues)
                {
                    if (parent is BindableObject bindable)
                    {
                        var value = NameScope.GetNameScope(bindable)?.FindByName(name);
                        if (value != null)
                        {
                            return value;
                        }
                    }
                }
                return null;
            }

            /// <summary>
            /// Checks the local Resources of each VisualElement first, so a page-level entry
            /// overrides the application-wide one used as the fallback.
            /// </summary>
            private object FindResource(string key)
            {
                foreach (var parent in parentValues)
                {
                    if (parent is VisualElement element && element.Resources.TryGetValue(key, out var value))
                    {
                        return value;
                    }
                }
                return Application.Current.Resources[key];
            }
        }
    }
}
