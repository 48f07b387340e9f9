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
            internal object[] parentValues;

            /// <summary>
            /// Builds one list row in code: a five-row, three-column grid whose tap opens the
            /// document, with a nested status grid whose tap drives the download command. Each call
            /// returns a new tree, so no element is shared between rows.
            /// </summary>
            internal object LoadDataTemplate() {
                var grid0 = new Grid();
                // A fresh name scope per row keeps named lookups inside one item from clashing
                // with other rows built from the same template.
                NameScope.SetNameScope(grid0, new NameScope());
                grid0.RowSpacing = 0d;
                grid0.ColumnSpacing = 16d;
                // The command lives on the collection view's binding context, not the item, so the
                // source is the element found by name; if no "collectionView" is found, the source
                // is null and the tap has no command.
                grid0.SetBinding(TapHelper.CommandProperty, new Binding("BindingContext.OpenDocumentCommand", source: FindReference("collectionView")));
                // "." passes the whole item as the parameter, so the command receives the document
                // itself.
                grid0.SetBinding(TapHelper.CommandParameterProperty, new Binding("."));
                grid0.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                grid0.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                grid0.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                grid0.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                grid0.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                grid0.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
                grid0.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                // The fixed 36-unit third column holds the arrow; the status row spans into it so
                // the status text can use that width.
                grid0.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(36d) });

                var cachedimage0 = new SvgCachedImage();
                Grid.SetColumn(cachedimage0, 0);
                Grid.SetRow(cachedimage0, 0);
                // Spanning four rows keeps the icon beside name, description, size and status, but
                // not the separator in row 4.
                Grid.SetRowSpan(cachedimage0, 4);
                cachedimage0.Source = LoadImage("DocumentIcon");
                cachedimage0.Margin = new Thickness(0, 12, 0, 0);
                cachedimage0.VerticalOptions = LayoutOptions.StartAndExpand;
                cachedimage0.WidthRequest = 56d;
                cachedimage0.HeightRequest = 80d;
                cachedimage0.Aspect = Aspect.AspectFill;
                cachedimage0.ErrorPlaceholder = LoadImage("NoImageFound");
                grid0.Children.Add(cachedimage0);

                var label0 = new Label();
                Grid.SetRow(label0, 0);
                Grid.SetColumn(label0, 1);
                label0.Margin = new Thickness(0, 12, 0, 0);
                label0.SetBinding(Label.TextProperty, new Binding("Name"));
                label0.TextColor = (Color)FindResource("DarkGreyColor");
                label0.FontSize = 16d;
                label0.FontAttributes = FontAttributes.Bold;
                grid0.Children.Add(label0);

                var label1 = new Label();
                // Hides the description row when the value is null; the "true" parameter is passed
                // to the converter, which decides the visible result.
                label1.SetBinding(VisualElement.IsVisibleProperty, new Binding("Description", converter: (IValueConverter)FindResource("ObjectNullityToBoolConverter"), converterParameter: "true"));
                Grid.SetRow(label1, 1);
                Grid.SetColumn(label1, 1);
                label1.SetBinding(Label.TextProperty, new Binding("Description"));
                label1.Margin = new Thickness(0, 6, 0, 0);
                label1.TextColor = (Color)FindResource("DarkGreyColor");
                label1.FontSize = 16d;
                grid0.Children.Add(label1);

                var stacklayout0 = new StackLayout();
                stacklayout0.Margin = new Thickness(0, 6, 0, 0);
                Grid.SetRow(stacklayout0, 2);
                Grid.SetColumn(stacklayout0, 1);
                stacklayout0.Orientation = StackOrientation.Horizontal;

                var label2 = new Label();
                // The file type text is always the translated PDF label, whatever the item holds.
                label2.SetBinding(Label.TextProperty, ((IMarkupExtension<BindingBase>)new TranslateExtension { Text = "ReportFileTypePDF" }).ProvideValue(null));
                label2.TextColor = (Color)FindResource("MediumGreyColor");
                label2.FontSize = 16d;
                stacklayout0.Children.Add(label2);

                var label3 = new Label();
                label3.SetBinding(Label.TextProperty, new Binding("FileSize", converter: (IValueConverter)FindResource("ByteSizeValueConverter")));
                label3.TextColor = (Color)FindResource("MediumGreyColor");
                label3.FontSize = 16d;
                stacklayout0.Children.Add(label3);
                grid0.Children.Add(stacklayout0);

                var grid1 = new Grid();
                Grid.SetRow(grid1, 3);
                Grid.SetColumn(grid1, 1);
                Grid.SetColumnSpan(grid1, 2);
                grid1.Margin = new Thickness(0, 4, 0, 12);
                grid1.ColumnSpacing = 12d;
                // This inner grid takes its own tap, so a tap on the status row runs the download
                // command instead of opening the document.
                grid1.SetBinding(TapHelper.CommandProperty, new Binding("BindingContext.DownloadDocumentCommand", source: FindReference("collectionView")));
                grid1.SetBinding(TapHelper.CommandParameterProperty, new Binding("."));
                grid1.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
                grid1.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

                // All six indicators share column 0 of the status grid; each is visible only for
                // its own status, so one is meant to show at a time.
                grid1.Children.Add(CreateStatusImage("ProjectDownload", "NotDownloaded"));
                grid1.Children.Add(CreateStatusImage("Stop", "Queued"));
                grid1.Children.Add(CreateStatusImage("Delete", "Downloaded"));
                grid1.Children.Add(CreateStatusImage("Retry", "Error"));
                grid1.Children.Add(CreateStatusAnimation("Pause.json", "Downloading"));
                grid1.Children.Add(CreateStatusAnimation("Play.json", "Paused"));

                var label4 = new Label();
                Grid.SetColumn(label4, 1);
                label4.TextColor = (Color)FindResource("DarkOrangeColor");
                label4.FontSize = 16d;
                label4.SetBinding(Label.TextProperty, new Binding("StatusLabel"));
                // Status text is orange by default and switches to red only while DownloadStatus
                // equals Error; the trigger resets the colour when the status changes away.
                var datatrigger0 = new DataTrigger(typeof(Label)) {
                    Binding = new Binding("DownloadStatus"),
                    Value = DownloadStatus.Error,
                };
                datatrigger0.Setters.Add(new Setter {
                    Property = Label.TextColorProperty,
                    Value = FindResource("DarkRedColor"),
                });
                label4.Triggers.Add(datatrigger0);
                grid1.Children.Add(label4);
                grid0.Children.Add(grid1);

                var cachedimage5 = new SvgCachedImage();
                Grid.SetRow(cachedimage5, 0);
                // Spanning all five rows centres the arrow over the whole row, separator included.
                Grid.SetRowSpan(cachedimage5, 5);
                Grid.SetColumn(cachedimage5, 2);
                cachedimage5.Source = LoadImage("ArrowGoRight");
                cachedimage5.Margin = new Thickness(0, 0, 4, 0);
                cachedimage5.HorizontalOptions = LayoutOptions.EndAndExpand;
                cachedimage5.WidthRequest = 9d;
                cachedimage5.HeightRequest = 15d;
                // The arrow shows only once the document is downloaded, matching the rows that can
                // be opened.
                cachedimage5.SetBinding(VisualElement.IsVisibleProperty, CreateStatusBinding("Downloaded"));
                grid0.Children.Add(cachedimage5);

                var boxview0 = new BoxView();
                Grid.SetRow(boxview0, 4);
                Grid.SetColumn(boxview0, 0);
                Grid.SetColumnSpan(boxview0, 3);
                boxview0.Color = (Color)FindResource("SmokeGreyColor");
                boxview0.HeightRequest = 1d;
                grid0.Children.Add(boxview0);
                return grid0;
            }

            private SvgCachedImage CreateStatusImage(string imageName, string status) {
                var image = new SvgCachedImage();
                image.Style = (Style)FindResource("ImageStyle");
                image.Source = LoadImage(imageName);
                image.SetBinding(VisualElement.IsVisibleProperty, CreateStatusBinding(status));
                return image;
            }

            /// <summary>
            /// Both animations bind their progress to the item's Progress, so pause and play
            /// reflect the same value.
            /// </summary>
            private AnimationView CreateStatusAnimation(string animation, string status) {
                var animationView = new AnimationView();
                animationView.Style = (Style)FindResource("AnimationStyle");
                animationView.SetValue(AnimationView.AnimationProperty, animation);
                animationView.SetBinding(AnimationView.ProgressProperty, new Binding("Progress"));
                animationView.SetBinding(VisualElement.IsVisibleProperty, CreateStatusBinding(status));
                return animationView;
            }

            /// <summary>
            /// The converter compares DownloadStatus with the given status name; the name must
            /// match the value the converter expects, or the element never shows.
            /// </summary>
            private Binding CreateStatusBinding(string status) {
                return new Binding("DownloadStatus", converter: (IValueConverter)FindResource("DownloadStatusToBoolConverter"), converterParameter: status);
            }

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
                        if (parent is VisualElement element && element.Resources.TryGetValue(key, out var value))
                            return value;
                    }
                }
                return Application.Current.Resources[key];
            }

            /// <summary>
            /// Walks the parents for the first name scope that knows the name; returns null when
            /// none does, and callers pass that on as a binding source.
            /// </summary>
            private object FindReference(string name) {
                if (parentValues != null) {
                    foreach (var parent in parentValues) {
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
