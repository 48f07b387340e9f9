/*
 * Builds in code the visual tree for one document row: an icon, the name, an optional description,
 * file type and size, a status area with one indicator per download state, a chevron and a
 * separator line. Text and state bindings use the row's own item as source. The two tap commands
 * instead come from the binding context of the element named "collectionView", which is found
 * through the name scopes of parentValues. Resources are looked up in parentValues before the
 * application, so parentValues should be set before LoadDataTemplate runs.
 */
using FFImageLoading.Svg.Forms;
using Lottie.Forms;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;
using RenroFen.Forms.Helpers;
using RenroFen.Forms.MarkupExtensions;
using RenroFen.Services;

namespace RenroFen.Forms.CustomControls {
    public partial class ProductDocumentsView : ContentView {
        private sealed partial class DocumentTemplate {
            /// <summary>
            /// Objects searched in array order for resources and named elements. When null,
            /// resources come only from the application and every named lookup gives null.
            /// </summary>
            internal object[] parentValues;

            internal object LoadDataTemplate() {
                var rowGrid = new Grid();
                // Gives each generated row its own, empty name scope instead of sharing an
                // enclosing one.
                NameScope.SetNameScope(rowGrid, new NameScope());
                rowGrid.RowSpacing = 0d;
                rowGrid.ColumnSpacing = 16d;
                // Tapping the row runs OpenDocumentCommand from the collection view's binding
                // context, not from the row's item. The item itself, bound with ".", is passed as
                // the parameter.
                rowGrid.SetBinding(TapHelper.CommandProperty, new Binding("BindingContext.OpenDocumentCommand", source: FindReference("collectionView")));
                rowGrid.SetBinding(TapHelper.CommandParameterProperty, new Binding("."));
                // Five Auto rows hold the name, description, file info, status and separator. The
                // three columns are the icon, the flexible text area and a fixed 36-unit column
                // for the arrow.
                rowGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                rowGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                rowGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                rowGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                rowGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                rowGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
                rowGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                rowGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(36d) });

                var documentIcon = new SvgCachedImage();
                Grid.SetColumn(documentIcon, 0);
                Grid.SetRow(documentIcon, 0);
                // Spans rows 0 to 3, so the icon sits beside the text block but stops above the
                // separator in row 4.
                Grid.SetRowSpan(documentIcon, 4);
                documentIcon.Source = LoadImage("DocumentIcon");
                documentIcon.Margin = new Thickness(0, 12, 0, 0);
                documentIcon.VerticalOptions = LayoutOptions.StartAndExpand;
                documentIcon.WidthRequest = 56d;
                documentIcon.HeightRequest = 80d;
                documentIcon.Aspect = Aspect.AspectFill;
                // Shown in place of the document icon if that source cannot be loaded.
                documentIcon.ErrorPlaceholder = LoadImage("NoImageFound");
                rowGrid.Children.Add(documentIcon);

                var nameLabel = new Label();
                Grid.SetRow(nameLabel, 0);
                Grid.SetColumn(nameLabel, 1);
                nameLabel.Margin = new Thickness(0, 12, 0, 0);
                nameLabel.SetBinding(Label.TextProperty, new Binding("Name"));
                nameLabel.TextColor = (Color)FindResource("DarkGreyColor");
                nameLabel.FontSize = 16d;
                nameLabel.FontAttributes = FontAttributes.Bold;
                rowGrid.Children.Add(nameLabel);

                var descriptionLabel = new Label();
                // Visibility is derived from whether Description is null, through the converter
                // with parameter "true".
                descriptionLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("Description", converter: (IValueConverter)FindResource("ObjectNullityToBoolConverter"), converterParameter: "true"));
                Grid.SetRow(descriptionLabel, 1);
                Grid.SetColumn(descriptionLabel, 1);
                descriptionLabel.SetBinding(Label.TextProperty, new Binding("Description"));
                descriptionLabel.Margin = new Thickness(0, 6, 0, 0);
                descriptionLabel.TextColor = (Color)FindResource("DarkGreyColor");
                descriptionLabel.FontSize = 16d;
                rowGrid.Children.Add(descriptionLabel);

                var fileInfoLayout = new StackLayout();
                fileInfoLayout.Margin = new Thickness(0, 6, 0, 0);
                Grid.SetRow(fileInfoLayout, 2);
                Grid.SetColumn(fileInfoLayout, 1);
                fileInfoLayout.Orientation = StackOrientation.Horizontal;

                var fileTypeLabel = new Label();
                // The translate extension's result is used as the binding, so every row shows the
                // same translated file type and nothing from its item.
                fileTypeLabel.SetBinding(Label.TextProperty, new TranslateExtension { Text = "ReportFileTypePDF" }.ProvideValue(null));
                fileTypeLabel.TextColor = (Color)FindResource("MediumGreyColor");
                fileTypeLabel.FontSize = 16d;
                fileInfoLayout.Children.Add(fileTypeLabel);

                var fileSizeLabel = new Label();
                // The converter turns the raw FileSize value into display text.
                fileSizeLabel.SetBinding(Label.TextProperty, new Binding("FileSize", converter: (IValueConverter)FindResource("ByteSizeValueConverter")));
                fileSizeLabel.TextColor = (Color)FindResource("MediumGreyColor");
                fileSizeLabel.FontSize = 16d;
                fileInfoLayout.Children.Add(fileSizeLabel);
                rowGrid.Children.Add(fileInfoLayout);

                var statusGrid = new Grid();
                Grid.SetRow(statusGrid, 3);
                Grid.SetColumn(statusGrid, 1);
                // Spans the text and arrow columns, so the status line may run under the arrow.
                Grid.SetColumnSpan(statusGrid, 2);
                statusGrid.Margin = new Thickness(0, 4, 0, 12);
                statusGrid.ColumnSpacing = 12d;
                // A tap on the status area runs DownloadDocumentCommand from the collection view's
                // context, with the row's item as the parameter.
                statusGrid.SetBinding(TapHelper.CommandProperty, new Binding("BindingContext.DownloadDocumentCommand", source: FindReference("collectionView")));
                statusGrid.SetBinding(TapHelper.CommandParameterProperty, new Binding("."));
                statusGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
                statusGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

                // None of the six indicators sets a column, so all of them share column 0 of the
                // status grid. Which ones appear depends only on each one's status binding.
                statusGrid.Children.Add(CreateStatusImage("ProjectDownload", "NotDownloaded"));
                statusGrid.Children.Add(CreateStatusImage("Stop", "Queued"));
                statusGrid.Children.Add(CreateStatusImage("Delete", "Downloaded"));
                statusGrid.Children.Add(CreateStatusImage("Retry", "Error"));
                // The animation's Progress is bound to the item's Progress, so its frame follows
                // the download.
                statusGrid.Children.Add(CreateStatusAnimation("Pause.json", "Downloading"));
                statusGrid.Children.Add(CreateStatusAnimation("Play.json", "Paused"));

                var statusLabel = new Label();
                Grid.SetColumn(statusLabel, 1);
                statusLabel.TextColor = (Color)FindResource("DarkOrangeColor");
                statusLabel.FontSize = 16d;
                statusLabel.SetBinding(Label.TextProperty, new Binding("StatusLabel"));
                // While DownloadStatus equals DownloadStatus.Error, the trigger replaces the
                // orange text colour with DarkRedColor. When the status changes, the orange colour
                // is restored.
                var errorTrigger = new DataTrigger(typeof(Label)) {
                    Binding = new Binding("DownloadStatus"),
                    Value = DownloadStatus.Error,
                };
                errorTrigger.Setters.Add(new Setter {
                    Property = Label.TextColorProperty,
                    Value = FindResource("DarkRedColor"),
                });
                statusLabel.Triggers.Add(errorTrigger);
                statusGrid.Children.Add(statusLabel);
                rowGrid.Children.Add(statusGrid);

                var arrowImage = new SvgCachedImage();
                Grid.SetRow(arrowImage, 0);
                // Spans all five rows in the last column and is visible only for the "Downloaded"
                // state.
                Grid.SetRowSpan(arrowImage, 5);
                Grid.SetColumn(arrowImage, 2);
                arrowImage.Source = LoadImage("ArrowGoRight");
                arrowImage.Margin = new Thickness(0, 0, 4, 0);
                arrowImage.HorizontalOptions = LayoutOptions.EndAndExpand;
                arrowImage.WidthRequest = 9d;
                arrowImage.HeightRequest = 15d;
                arrowImage.SetBinding(VisualElement.IsVisibleProperty, CreateStatusBinding("Downloaded"));
                rowGrid.Children.Add(arrowImage);

                var separator = new BoxView();
                // Runs the full width of the row in the last row, beneath the icon as well.
                Grid.SetRow(separator, 4);
                Grid.SetColumn(separator, 0);
                Grid.SetColumnSpan(separator, 3);
                separator.Color = (Color)FindResource("SmokeGreyColor");
                separator.HeightRequest = 1d;
                rowGrid.Children.Add(separator);
                return rowGrid;
            }

            /// <summary>
            /// Each static status icon gets the shared "ImageStyle" and is shown only while the
            /// item's state matches the given status name.
            /// </summary>
            private SvgCachedImage CreateStatusImage(string imageName, string status) {
                var image = new SvgCachedImage();
                image.Style = (Style)FindResource("ImageStyle");
                image.Source = LoadImage(imageName);
                image.SetBinding(VisualElement.IsVisibleProperty, CreateStatusBinding(status));
                return image;
            }

            private AnimationView CreateStatusAnimation(string animation, string status) {
                var animationView = new AnimationView();
                animationView.Style = (Style)FindResource("AnimationStyle");
                // The animation is given as its file name string, for example "Pause.json".
                animationView.SetValue(AnimationView.AnimationProperty, animation);
                animationView.SetBinding(AnimationView.ProgressProperty, new Binding("Progress"));
                animationView.SetBinding(VisualElement.IsVisibleProperty, CreateStatusBinding(status));
                return animationView;
            }

            /// <summary>
            /// Every indicator passes its own state name as the converter parameter, so one
            /// converter drives all seven visibility bindings.
            /// </summary>
            private Binding CreateStatusBinding(string status) {
                return new Binding("DownloadStatus", converter: (IValueConverter)FindResource("DownloadStatusToBoolConverter"), converterParameter: status);
            }

            /// <summary>
            /// Static because it needs no parent lookup. The image extension is called with a null
            /// service provider.
            /// </summary>
            private static ImageSource LoadImage(string imageName) {
                return (ImageSource)((IMarkupExtension)new ImageExtension { ImageName = imageName }).ProvideValue(null);
            }

            /// <summary>
            /// Resources are looked up first in the parents' dictionaries in order, then in the
            /// application. A
            /// key found nowhere fails in the application lookup rather than returning null.
            /// </summary>
            private object FindResource(string key) {
                if (parentValues != null) {
                    foreach (var parent in parentValues) {
                        // Only VisualElement parents are searched, and the first one holding the
                        // key wins, so earlier entries override later ones. Callers cast the
                        // result directly, so a value of the wrong type throws there.
                        if (parent is VisualElement element && element.Resources.TryGetValue(key, out var value))
                            return value;
                    }
                }
                return Application.Current.Resources[key];
            }

            private object FindReference(string name) {
                if (parentValues != null) {
                    foreach (var parent in parentValues) {
                        // Only bindable parents that carry a name scope are searched. The first
                        // non-null match is returned, and if no scope knows the name the result is
                        // null rather than an exception.
                        if (parent is BindableObject bindable && NameScope.GetNameScope(bindable) is INameScope scope) {
                            var found = scope.FindByName(name);
                            if (found != null)
                                return found;
                        }
                    }
                }
                return null;
            }
        }
    }
}
