/*
 * Builds a loading placeholder for a product list as a vertical stack of RepeatCount identical
 * rows. Each row is a grid of SkeletonItem boxes shaped like an image, a title and a description,
 * with a thin separator line under them. The stack is built once in the constructor and rebuilt
 * from scratch in OnPropertyChanged whenever RepeatCount changes; an IsBlinking change triggers no
 * rebuild. Each box binds its own IsBlinking to this control's IsBlinking, so setting it here
 * starts or stops every box together.
 */
using System.Runtime.CompilerServices;
using Xamarin.Forms;
using RenroFen.Forms.ResourceDictionaries;

namespace RenroFen.Forms.CustomControls.SkeletonItems
{
    public class SkeletonProductListViewItem : ContentView
    {
        private const string ConstantIsBlinkingBindingPath = "IsBlinking";
        /// <summary>
        /// Assigned in the constructor before the first build and used only to look up the
        /// placeholder colour.
        /// </summary>
        private readonly GlobalResourceDictionary _globalResourceDictionary;

        public static readonly BindableProperty IsBlinkingProperty = BindableProperty.Create("IsBlinking", typeof(bool), typeof(SkeletonProductListViewItem), false, BindingMode.TwoWay);
        /// <summary>
        /// The default of 1 means the constructor's first build yields a single row.
        /// </summary>
        public static readonly BindableProperty RepeatCountProperty = BindableProperty.Create("RepeatCount", typeof(int), typeof(SkeletonProductListViewItem), 1, BindingMode.TwoWay);

        public bool IsBlinking
        {
            get => (bool)GetValue(IsBlinkingProperty);
            set => SetValue(IsBlinkingProperty, value);
        }

        public int RepeatCount
        {
            get => (int)GetValue(RepeatCountProperty);
            set => SetValue(RepeatCountProperty, value);
        }

        public SkeletonProductListViewItem()
        {
            // Must be assigned before UpdateViewState runs, because that method reads the colour
            // from it.
            _globalResourceDictionary = new GlobalResourceDictionary();
            UpdateViewState();
        }

        protected override void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);
            
            // Content is built at construction and rebuilt whenever RepeatCount changes.
            if (propertyName == RepeatCountProperty.PropertyName)
            {
                UpdateViewState();
            }
        }

        private void UpdateViewState()
        {
            // If the colour key is not found, nothing is built and Content is left as it was.
            if (_globalResourceDictionary.TryGetValue("SmokeGreyColor", out var value))
            {
                var color = (Color)value;
                var repeatCount = RepeatCount;
                // A negative count falls back to one row, while zero is kept and produces an empty
                // stack.
                if (repeatCount < 0) repeatCount = 1;

                // Spacing 0 keeps the repeated rows flush, so only each grid's own margins and
                // separator divide them.
                var stackLayout = new StackLayout
                {
                    Spacing = 0,
                };

                for (var i = 0; i < repeatCount; i++)
                {
                    // Three auto-height rows hold the text boxes beside the image, and the fixed
                    // fourth row of height 1 holds the separator. Column 0 sizes to the image and
                    // column 1 takes the remaining width.
                    var grid = new Grid
                    {
                        HorizontalOptions = LayoutOptions.Start,
                        VerticalOptions = LayoutOptions.FillAndExpand,
                        RowSpacing = 0,
                        RowDefinitions =
                        {
                            new RowDefinition { Height = new GridLength(0, GridUnitType.Auto) },
                            new RowDefinition { Height = new GridLength(0, GridUnitType.Auto) },
                            new RowDefinition { Height = new GridLength(0, GridUnitType.Auto) },
                            new RowDefinition { Height = 1.0 }
                        },
                        ColumnDefinitions =
                        {
                            new ColumnDefinition { Width = new GridLength(0, GridUnitType.Auto) },
                            new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }
                        }
                    };

                    var imageItem = new SkeletonItem
                    {
                        Margin = new Thickness(16),
                        BackgroundColor = color,
                        WidthRequest = 120,
                        HeightRequest = 120
                    };
                    // The binding source is this control, so its IsBlinking value reaches the box,
                    // whose change callback then starts or stops the fade.
                    imageItem.SetBinding(SkeletonItem.IsBlinkingProperty, new Binding { Path = ConstantIsBlinkingBindingPath, Source = this });
                    // The right and bottom bounds are exclusive, so the box covers column 0 and
                    // rows 0 through 2, putting the 120-unit square to the left of all three text
                    // rows.
                    grid.Children.Add(imageItem,
                    0, 1, 0, 3);

                    var titleItem = new SkeletonItem
                    {
                        HorizontalOptions = LayoutOptions.Start,
                        Margin = new Thickness(16, 16, 16, 0),
                        BackgroundColor = color,
                        WidthRequest = 100,
                        HeightRequest = 15
                    };
                    titleItem.SetBinding(SkeletonItem.IsBlinkingProperty, new Binding { Path = ConstantIsBlinkingBindingPath, Source = this });
                    // Goes in column 1, row 0; row 2 holds nothing but the image's span.
                    grid.Children.Add(titleItem, 1, 0);

                    var descriptionItem = new SkeletonItem
                    {
                        HorizontalOptions = LayoutOptions.Start,
                        Margin = new Thickness(16, 16, 16, 0),
                        BackgroundColor = color,
                        WidthRequest = 200,
                        HeightRequest = 15
                    };
                    descriptionItem.SetBinding(SkeletonItem.IsBlinkingProperty, new Binding { Path = ConstantIsBlinkingBindingPath, Source = this });
                    grid.Children.Add(descriptionItem, 1, 1);

                    var bottomBoxView = new BoxView
                    {
                        Margin = new Thickness(16, 0, 16, 0),
                        Color = color,
                        HeightRequest = 1.0
                    };
                    grid.Children.Add(bottomBoxView);
                    // Added first, then moved to row 3 and spanned across both columns, so the
                    // line runs under both the image and the text.
                    Grid.SetRow(bottomBoxView, 3);
                    Grid.SetColumnSpan(bottomBoxView, 2);

                    stackLayout.Children.Add(grid);
                }

                // Replaces the previous stack as a whole. For example, RepeatCount 3 shows three
                // grids stacked with no gap.
                Content = stackLayout;
            }
        }
    }
}
