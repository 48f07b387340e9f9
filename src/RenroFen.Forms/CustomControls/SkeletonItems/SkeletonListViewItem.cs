/*
 * Builds a grey loading placeholder: a vertical stack of identical blocks, each a one-column grid
 * of three bars of different widths with a thin line under each. The constructor builds the
 * content once, and a later RepeatCount change rebuilds it through UpdateViewState. The colour
 * comes from a GlobalResourceDictionary this control creates itself, and if the key is missing the
 * content is left as it was. Nothing here animates: each bar binds to this control's IsBlinking,
 * so setting that one property switches every bound bar.
 */
using System.Runtime.CompilerServices;
using RenroFen.Forms.ResourceDictionaries;
using Xamarin.Forms;

namespace RenroFen.Forms.CustomControls.SkeletonItems
{
    public class SkeletonListViewItem : ContentView
    {
        /// <summary>
        /// The binding finds the source property by this name, so it must stay equal to the
        /// IsBlinking property's name; renaming one without the other breaks the binding without
        /// any exception.
        /// </summary>
        private const string ConstantIsBlinkingBindingPath = "IsBlinking";
        /// <summary>
        /// Created once per control in the constructor and only read in UpdateViewState to look up
        /// the colour.
        /// </summary>
        private readonly GlobalResourceDictionary _globalResourceDictionary;

        /// <summary>
        /// Registered with SkeletonProductListViewItem as the declaring type, not this class.
        /// </summary>
        public static readonly BindableProperty IsBlinkingProperty = BindableProperty.Create("IsBlinking", typeof(bool), typeof(SkeletonProductListViewItem), false, BindingMode.TwoWay);
        /// <summary>
        /// The constructor rebuilds before any value can be assigned, so a new control first shows
        /// one block from this default of 1.
        /// </summary>
        public static readonly BindableProperty RepeatCountProperty = BindableProperty.Create("RepeatCount", typeof(int), typeof(SkeletonListViewItem), 1, BindingMode.TwoWay);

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

        public SkeletonListViewItem()
        {
            _globalResourceDictionary = new GlobalResourceDictionary();
            // RepeatCount still holds its default here, so the first content has one block. A
            // value set later by a binding or initializer comes through OnPropertyChanged and
            // replaces it.
            UpdateViewState();
        }

        protected override void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);

            // After construction, only a RepeatCount change rebuilds the content.
            if (propertyName == RepeatCountProperty.PropertyName)
            {
                UpdateViewState();
            }
        }
        
        /// <summary>
        /// Rebuilds the whole placeholder; nothing is drawn unless the dictionary holds
        /// "SmokeGreyColor".
        /// </summary>
        private void UpdateViewState()
        {
            if (_globalResourceDictionary.TryGetValue("SmokeGreyColor", out var value))
            {
                // This is an unboxing cast, so a stored value that is not a Color throws
                // InvalidCastException.
                var color = (Color)value;
                // The count is copied to a local so it can be clamped without writing back to
                // RepeatCount. A write back would raise OnPropertyChanged and start another
                // rebuild.
                var repeatCount = RepeatCount;
                // A negative count falls back to a single block; zero leaves an empty StackLayout.
                if (repeatCount < 0) repeatCount = 1;
                var stackLayout = new StackLayout
                {
                    Spacing = 0,
                };
                // Each pass adds one independent grid, so RepeatCount 3 gives three blocks, about
                // 549 units tall in total.
                for (var i = 0; i < repeatCount; i++)
                {
                    // Three 60-unit text rows, each followed by an auto-sized row for a 1-unit
                    // separator, so a block is about 183 units tall.
                    var grid = new Grid
                    {
                        HorizontalOptions = LayoutOptions.Start,
                        VerticalOptions = LayoutOptions.FillAndExpand,
                        RowSpacing = 0,
                        RowDefinitions =
                        {
                            new RowDefinition { Height = 60 },
                            new RowDefinition { Height = new GridLength(0, GridUnitType.Auto) },
                            new RowDefinition { Height = 60 },
                            new RowDefinition { Height = new GridLength(0, GridUnitType.Auto) },
                            new RowDefinition { Height = 60 },
                            new RowDefinition { Height = new GridLength(0, GridUnitType.Auto) }
                        },
                        ColumnDefinitions =
                        {
                            new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }
                        }
                    };

                    // The 15-unit bar is centred in its 60-unit row. Its 16-unit left margin lines
                    // it up with the separators' 16-unit inset.
                    var firstLine = new SkeletonItem
                    {
                        HorizontalOptions = LayoutOptions.Start,
                        Margin = new Thickness(16, 0, 10.0, 0),
                        VerticalOptions = LayoutOptions.Center,
                        BackgroundColor = color,
                        WidthRequest = 180,
                        HeightRequest = 15
                    };
                    // The binding ties each bar's blinking to this control's IsBlinking, so one
                    // flag drives every bar in every block.
                    firstLine.SetBinding(SkeletonItem.IsBlinkingProperty, new Binding { Path = ConstantIsBlinkingBindingPath, Source = this });
                    // Children.Add(view, column, row) places the view at column 0, row 0. Bars go
                    // in rows 0, 2 and 4, and separators in the Auto rows 1, 3 and 5.
                    grid.Children.Add(firstLine, 0, 0);

                    // This first separator blinks with the bars, while the two later separators
                    // are plain BoxViews that stay still.
                    var firstSeparator = new SkeletonItem
                    {
                        Margin = new Thickness(16, 0, 16, 0),
                        Color = color,
                        HeightRequest = 1.0
                    };
                    firstSeparator.SetBinding(SkeletonItem.IsBlinkingProperty, new Binding { Path = ConstantIsBlinkingBindingPath, Source = this });
                    grid.Children.Add(firstSeparator, 0, 1);

                    // At 350 units wide this bar is the longest of the three, after the first at
                    // 180 and before the last at 250.
                    var secondLine = new SkeletonItem
                    {
                        HorizontalOptions = LayoutOptions.Start,
                        Margin = new Thickness(16, 0, 10, 0),
                        VerticalOptions = LayoutOptions.Center,
                        BackgroundColor = color,
                        WidthRequest = 350,
                        HeightRequest = 15
                    };
                    secondLine.SetBinding(SkeletonItem.IsBlinkingProperty, new Binding { Path = ConstantIsBlinkingBindingPath, Source = this });
                    grid.Children.Add(secondLine, 0, 2);

                    // A plain BoxView has no IsBlinking property, so it gets no binding and only
                    // takes the colour.
                    grid.Children.Add(new BoxView
                    {
                        Margin = new Thickness(16, 0, 16, 0),
                        Color = color,
                        HeightRequest = 1.0
                    }, 0, 3);

                    var thirdLine = new SkeletonItem
                    {
                        HorizontalOptions = LayoutOptions.Start,
                        Margin = new Thickness(16, 0, 10.0, 0),
                        VerticalOptions = LayoutOptions.Center,
                        BackgroundColor = color,
                        WidthRequest = 250,
                        HeightRequest = 15
                    };
                    thirdLine.SetBinding(SkeletonItem.IsBlinkingProperty, new Binding { Path = ConstantIsBlinkingBindingPath, Source = this });
                    grid.Children.Add(thirdLine, 0, 4);

                    grid.Children.Add(new BoxView
                    {
                        Margin = new Thickness(16, 0, 16, 0),
                        Color = color,
                        HeightRequest = 1.0
                    }, 0, 5);

                    // The StackLayout has zero spacing, so blocks sit flush and each block's last
                    // line is the only divider before the next block.
                    stackLayout.Children.Add(grid);
                }
                // The new StackLayout replaces any earlier content, so a count change discards the
                // old blocks and their bindings.
                Content = stackLayout;
            }
        }
    }
}
