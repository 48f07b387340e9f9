/*
 * Builds, in code, the visual tree for one shopping-list row, bound to whatever item the row's
 * binding context holds. A three-by-three Grid holds four parts: a square check box built from
 * border lines, a fill and a glyph; a stack of title and description labels; an arrow; and a
 * separator. Data triggers on the item's IsEnabled, IsEditable, IsChecked, IsEmphasized and
 * IsSelection values restyle these parts when those values change. Colours and converters come
 * from FindStaticResource, which searches the parentValues entries first and then the current
 * Application's resources.
 */
#pragma warning disable 1591

namespace RenroFen.Forms.ResourceDictionaries {
    public partial class GlobalResourceDictionary : global::Xamarin.Forms.ResourceDictionary {
        private sealed partial class ShoppingListItemLoader {
            /// <summary>
            /// Each call creates a new, separate element tree, so rows never share views. The
            /// tree's bindings resolve against whatever binding context the caller later assigns.
            /// The return type is object, but the value is always the root Grid.
            /// </summary>
            internal object LoadDataTemplate() {
                // Zero spacing makes neighbouring cells touch exactly, so the margins set on the
                // children alone decide the gaps.
                var orderedMainView = new global::Xamarin.Forms.Grid {
                    RowSpacing = 0d,
                    ColumnSpacing = 0d
                };
                // TapHelper attached properties tie a tap on the whole row to the item's
                // SelectedCommand.
                orderedMainView.SetBinding(global::RenroFen.Forms.Helpers.TapHelper.CommandProperty, new global::Xamarin.Forms.Binding("SelectedCommand"));
                // The path "." binds to the binding context itself, so the command receives the
                // whole item as its parameter.
                orderedMainView.SetBinding(global::RenroFen.Forms.Helpers.TapHelper.CommandParameterProperty, new global::Xamarin.Forms.Binding("."));
                orderedMainView.RowDefinitions.Add(new global::Xamarin.Forms.RowDefinition { Height = global::Xamarin.Forms.GridLength.Auto });
                // This is the grid's only star row, so it takes all the height the two Auto rows
                // leave. The weight 60 would only matter next to another star row.
                orderedMainView.RowDefinitions.Add(new global::Xamarin.Forms.RowDefinition { Height = new global::Xamarin.Forms.GridLength(60d, global::Xamarin.Forms.GridUnitType.Star) });
                orderedMainView.RowDefinitions.Add(new global::Xamarin.Forms.RowDefinition { Height = global::Xamarin.Forms.GridLength.Auto });
                // Columns are Auto, Star, Auto: the check box on the left, the text in the middle
                // taking the remaining width, and the arrow on the right.
                orderedMainView.ColumnDefinitions.Add(new global::Xamarin.Forms.ColumnDefinition { Width = global::Xamarin.Forms.GridLength.Auto });
                orderedMainView.ColumnDefinitions.Add(new global::Xamarin.Forms.ColumnDefinition { Width = global::Xamarin.Forms.GridLength.Star });
                orderedMainView.ColumnDefinitions.Add(new global::Xamarin.Forms.ColumnDefinition { Width = global::Xamarin.Forms.GridLength.Auto });

                // Checkbox
                var checkButton = new global::Xamarin.Forms.Grid {
                    RowSpacing = 0d,
                    ColumnSpacing = 0d,
                    Margin = new global::Xamarin.Forms.Thickness(16d, 0d),
                    VerticalOptions = global::Xamarin.Forms.LayoutOptions.CenterAndExpand
                };
                // The check box sits in the middle row, left column. Thickness(16, 0) puts 16
                // units on its left and right and none above or below.
                global::Xamarin.Forms.Grid.SetRow(checkButton, 1);
                global::Xamarin.Forms.Grid.SetColumn(checkButton, 0);
                // The check box has its own tap command, CheckedCommand, which also gets the item
                // as its parameter, apart from the row's SelectedCommand.
                checkButton.SetBinding(global::RenroFen.Forms.Helpers.TapHelper.CommandProperty, new global::Xamarin.Forms.Binding("CheckedCommand"));
                checkButton.SetBinding(global::RenroFen.Forms.Helpers.TapHelper.CommandParameterProperty, new global::Xamarin.Forms.Binding("."));
                // The rows and columns are 1 + 24 + 1, making a 26 by 26 square. The outer
                // one-unit cells hold the border lines and the 24-unit centre cell holds the fill
                // and glyph.
                checkButton.RowDefinitions.Add(new global::Xamarin.Forms.RowDefinition { Height = new global::Xamarin.Forms.GridLength(1d) });
                checkButton.RowDefinitions.Add(new global::Xamarin.Forms.RowDefinition { Height = new global::Xamarin.Forms.GridLength(24d) });
                checkButton.RowDefinitions.Add(new global::Xamarin.Forms.RowDefinition { Height = new global::Xamarin.Forms.GridLength(1d) });
                checkButton.ColumnDefinitions.Add(new global::Xamarin.Forms.ColumnDefinition { Width = new global::Xamarin.Forms.GridLength(1d) });
                checkButton.ColumnDefinitions.Add(new global::Xamarin.Forms.ColumnDefinition { Width = new global::Xamarin.Forms.GridLength(24d) });
                checkButton.ColumnDefinitions.Add(new global::Xamarin.Forms.ColumnDefinition { Width = new global::Xamarin.Forms.GridLength(1d) });

                // The top border fills row 0 across all three columns. The one-unit row height
                // gives the line its thickness.
                var topBorder = new global::Xamarin.Forms.BoxView {
                    HeightRequest = 1d,
                    Color = (global::Xamarin.Forms.Color)FindStaticResource("MediumGreyColor")
                };
                global::Xamarin.Forms.Grid.SetColumn(topBorder, 0);
                global::Xamarin.Forms.Grid.SetRow(topBorder, 0);
                global::Xamarin.Forms.Grid.SetColumnSpan(topBorder, 3);
                checkButton.Children.Add(topBorder);

                // The left border spans all three rows in the one-unit column 0, so the column
                // width sets its thickness.
                var leftBorder = new global::Xamarin.Forms.BoxView {
                    HeightRequest = 1d,
                    Color = (global::Xamarin.Forms.Color)FindStaticResource("MediumGreyColor")
                };
                global::Xamarin.Forms.Grid.SetRow(leftBorder, 0);
                global::Xamarin.Forms.Grid.SetRowSpan(leftBorder, 3);
                global::Xamarin.Forms.Grid.SetColumn(leftBorder, 0);
                checkButton.Children.Add(leftBorder);

                // The bottom border mirrors the top border, in row 2.
                var bottomBorder = new global::Xamarin.Forms.BoxView {
                    HeightRequest = 1d,
                    Color = (global::Xamarin.Forms.Color)FindStaticResource("MediumGreyColor")
                };
                global::Xamarin.Forms.Grid.SetColumn(bottomBorder, 0);
                global::Xamarin.Forms.Grid.SetRow(bottomBorder, 2);
                global::Xamarin.Forms.Grid.SetColumnSpan(bottomBorder, 3);
                checkButton.Children.Add(bottomBorder);

                // The right border mirrors the left border, in column 2. With the other three
                // lines it closes the square frame.
                var rightBorder = new global::Xamarin.Forms.BoxView {
                    HeightRequest = 1d,
                    Color = (global::Xamarin.Forms.Color)FindStaticResource("MediumGreyColor")
                };
                global::Xamarin.Forms.Grid.SetRow(rightBorder, 0);
                global::Xamarin.Forms.Grid.SetRowSpan(rightBorder, 3);
                global::Xamarin.Forms.Grid.SetColumn(rightBorder, 2);
                checkButton.Children.Add(rightBorder);

                // The fill is 18 by 14 inside the 24-unit centre cell, light blue by default. The
                // triggers below change its colour. It is shown only while the item's IsEnabled
                // binding is true.
                var checkBox = new global::Xamarin.Forms.BoxView {
                    WidthRequest = 18d,
                    HeightRequest = 14d,
                    BackgroundColor = (global::Xamarin.Forms.Color)FindStaticResource("LightBlueColor")
                };
                global::Xamarin.Forms.Grid.SetRow(checkBox, 1);
                global::Xamarin.Forms.Grid.SetColumn(checkBox, 1);
                checkBox.SetBinding(global::Xamarin.Forms.VisualElement.IsVisibleProperty, new global::Xamarin.Forms.Binding("IsEnabled"));

                // A MultiTrigger applies its setter only while all of its conditions hold. Here
                // that is an enabled, unchecked item, whose fill turns white.
                var uncheckedTrigger = new global::Xamarin.Forms.MultiTrigger(typeof(global::Xamarin.Forms.BoxView));
                uncheckedTrigger.Conditions.Add(new global::Xamarin.Forms.BindingCondition {
                    Binding = new global::Xamarin.Forms.Binding("IsEnabled"),
                    Value = "True"
                });
                uncheckedTrigger.Conditions.Add(new global::Xamarin.Forms.BindingCondition {
                    Binding = new global::Xamarin.Forms.Binding("IsChecked"),
                    Value = "False"
                });
                uncheckedTrigger.Setters.Add(new global::Xamarin.Forms.Setter {
                    Property = global::Xamarin.Forms.VisualElement.BackgroundColorProperty,
                    Value = global::Xamarin.Forms.Color.White
                });
                checkBox.Triggers.Add(uncheckedTrigger);

                // While IsEnabled is false the fill turns SmokeGreyColor. This trigger and the one
                // above can never both apply, because they test opposite IsEnabled values.
                var disabledTrigger = new global::Xamarin.Forms.DataTrigger(typeof(global::Xamarin.Forms.BoxView)) {
                    Binding = new global::Xamarin.Forms.Binding("IsEnabled"),
                    Value = "False"
                };
                disabledTrigger.Setters.Add(new global::Xamarin.Forms.Setter {
                    Property = global::Xamarin.Forms.VisualElement.BackgroundColorProperty,
                    Value = FindStaticResource("SmokeGreyColor")
                });
                checkBox.Triggers.Add(disabledTrigger);

                // A non-editable item gets the same SmokeGreyColor fill as a disabled one. This
                // can hold at the same time as the unchecked trigger, and then both set the same
                // property.
                var notEditableTrigger = new global::Xamarin.Forms.DataTrigger(typeof(global::Xamarin.Forms.BoxView)) {
                    Binding = new global::Xamarin.Forms.Binding("IsEditable"),
                    Value = "False"
                };
                notEditableTrigger.Setters.Add(new global::Xamarin.Forms.Setter {
                    Property = global::Xamarin.Forms.VisualElement.BackgroundColorProperty,
                    Value = FindStaticResource("SmokeGreyColor")
                });
                checkBox.Triggers.Add(notEditableTrigger);
                checkButton.Children.Add(checkBox);

                // The glyph sits over the fill in the same centre cell. It starts with the
                // MinusWhite image; the IsChecked triggers below swap or clear that source.
                var checkedImage = new global::FFImageLoading.Svg.Forms.SvgCachedImage {
                    HorizontalOptions = global::Xamarin.Forms.LayoutOptions.Center,
                    VerticalOptions = global::Xamarin.Forms.LayoutOptions.Center,
                    WidthRequest = 18d,
                    HeightRequest = 14d,
                    Source = (global::Xamarin.Forms.ImageSource)((global::Xamarin.Forms.Xaml.IMarkupExtension)new global::RenroFen.Forms.MarkupExtensions.ImageExtension { ImageName = "MinusWhite" }).ProvideValue(null)
                };
                global::Xamarin.Forms.Grid.SetRow(checkedImage, 1);
                global::Xamarin.Forms.Grid.SetColumn(checkedImage, 1);

                // When IsChecked is false the source is set to null, so no glyph is drawn over the
                // white fill.
                var notCheckedTrigger = new global::Xamarin.Forms.DataTrigger(typeof(global::FFImageLoading.Svg.Forms.SvgCachedImage)) {
                    Binding = new global::Xamarin.Forms.Binding("IsChecked"),
                    Value = "False"
                };
                notCheckedTrigger.Setters.Add(new global::Xamarin.Forms.Setter {
                    Property = global::FFImageLoading.Forms.CachedImage.SourceProperty,
                    Value = null
                });
                notCheckedTrigger.Setters.Add(new global::Xamarin.Forms.Setter {
                    Property = global::Xamarin.Forms.VisualElement.IsVisibleProperty,
                    Value = true
                });
                checkedImage.Triggers.Add(notCheckedTrigger);

                // A trigger whose Value is null matches when IsChecked is null, a third state
                // apart from true and false. That state shows the minus image.
                var partlyCheckedTrigger = new global::Xamarin.Forms.DataTrigger(typeof(global::FFImageLoading.Svg.Forms.SvgCachedImage)) {
                    Binding = new global::Xamarin.Forms.Binding("IsChecked"),
                    Value = null
                };
                partlyCheckedTrigger.Setters.Add(new global::Xamarin.Forms.Setter {
                    Property = global::FFImageLoading.Forms.CachedImage.SourceProperty,
                    Value = ((global::Xamarin.Forms.Xaml.IMarkupExtension)new global::RenroFen.Forms.MarkupExtensions.ImageExtension { ImageName = "MinusWhite" }).ProvideValue(null)
                });
                partlyCheckedTrigger.Setters.Add(new global::Xamarin.Forms.Setter {
                    Property = global::Xamarin.Forms.VisualElement.IsVisibleProperty,
                    Value = true
                });
                checkedImage.Triggers.Add(partlyCheckedTrigger);

                // When IsChecked is true the glyph becomes the WhiteCheck image over the light
                // blue fill.
                var isCheckedTrigger = new global::Xamarin.Forms.DataTrigger(typeof(global::FFImageLoading.Svg.Forms.SvgCachedImage)) {
                    Binding = new global::Xamarin.Forms.Binding("IsChecked"),
                    Value = "True"
                };
                isCheckedTrigger.Setters.Add(new global::Xamarin.Forms.Setter {
                    Property = global::FFImageLoading.Forms.CachedImage.SourceProperty,
                    Value = ((global::Xamarin.Forms.Xaml.IMarkupExtension)new global::RenroFen.Forms.MarkupExtensions.ImageExtension { ImageName = "WhiteCheck" }).ProvideValue(null)
                });
                isCheckedTrigger.Setters.Add(new global::Xamarin.Forms.Setter {
                    Property = global::Xamarin.Forms.VisualElement.IsVisibleProperty,
                    Value = true
                });
                checkedImage.Triggers.Add(isCheckedTrigger);
                // The glyph is added after the fill, and later Grid children are drawn on top, so
                // it appears above the fill.
                checkButton.Children.Add(checkedImage);
                orderedMainView.Children.Add(checkButton);

                // Texts
                var headerView = new global::Xamarin.Forms.StackLayout {
                    // The left margin is 0 because the check box already has 16 units on its
                    // right. Top and bottom are 13 and right is 16, keeping the text clear of the
                    // arrow column.
                    Orientation = global::Xamarin.Forms.StackOrientation.Vertical,
                    Margin = new global::Xamarin.Forms.Thickness(0d, 13d, 16d, 13d),
                    Spacing = 0d,
                    BackgroundColor = global::Xamarin.Forms.Color.White
                };
                global::Xamarin.Forms.Grid.SetRow(headerView, 1);
                global::Xamarin.Forms.Grid.SetColumn(headerView, 1);

                // The title wraps to at most two lines, and longer text is cut at the end with an
                // ellipsis.
                var headerLabel = new global::Xamarin.Forms.Label {
                    FontSize = 16d,
                    MaxLines = 2,
                    LineBreakMode = global::Xamarin.Forms.LineBreakMode.TailTruncation,
                    VerticalOptions = global::Xamarin.Forms.LayoutOptions.CenterAndExpand
                };
                headerLabel.SetBinding(global::Xamarin.Forms.Label.TextProperty, new global::Xamarin.Forms.Binding("Title"));

                // An emphasized item's title is drawn bold. This is separate from the colour
                // triggers that follow.
                var emphasizedTrigger = new global::Xamarin.Forms.DataTrigger(typeof(global::Xamarin.Forms.Label)) {
                    Binding = new global::Xamarin.Forms.Binding("IsEmphasized"),
                    Value = "True"
                };
                emphasizedTrigger.Setters.Add(new global::Xamarin.Forms.Setter {
                    Property = global::Xamarin.Forms.Label.FontAttributesProperty,
                    Value = global::Xamarin.Forms.FontAttributes.Bold
                });
                headerLabel.Triggers.Add(emphasizedTrigger);

                // The title colour follows IsEnabled: DarkGreyColor when true and MediumGreyColor
                // when false, as set by the next trigger.
                var enabledTrigger = new global::Xamarin.Forms.DataTrigger(typeof(global::Xamarin.Forms.Label)) {
                    Binding = new global::Xamarin.Forms.Binding("IsEnabled"),
                    Value = "True"
                };
                enabledTrigger.Setters.Add(new global::Xamarin.Forms.Setter {
                    Property = global::Xamarin.Forms.Label.TextColorProperty,
                    Value = FindStaticResource("DarkGreyColor")
                });
                headerLabel.Triggers.Add(enabledTrigger);

                var headerDisabledTrigger = new global::Xamarin.Forms.DataTrigger(typeof(global::Xamarin.Forms.Label)) {
                    Binding = new global::Xamarin.Forms.Binding("IsEnabled"),
                    Value = "False"
                };
                headerDisabledTrigger.Setters.Add(new global::Xamarin.Forms.Setter {
                    Property = global::Xamarin.Forms.Label.TextColorProperty,
                    Value = FindStaticResource("MediumGreyColor")
                });
                headerLabel.Triggers.Add(headerDisabledTrigger);

                // When IsSelection is true the title turns DarkOrangeColor. This can hold together
                // with an enabled item, and then two triggers set TextColor at once.
                var selectionTrigger = new global::Xamarin.Forms.DataTrigger(typeof(global::Xamarin.Forms.Label)) {
                    Binding = new global::Xamarin.Forms.Binding("IsSelection"),
                    Value = "True"
                };
                selectionTrigger.Setters.Add(new global::Xamarin.Forms.Setter {
                    Property = global::Xamarin.Forms.Label.TextColorProperty,
                    Value = FindStaticResource("DarkOrangeColor")
                });
                headerLabel.Triggers.Add(selectionTrigger);
                headerView.Children.Add(headerLabel);

                // The description is one line, smaller and grey, and cut at the end when too long.
                var descriptionLabel = new global::Xamarin.Forms.Label {
                    FontSize = 12d,
                    TextColor = (global::Xamarin.Forms.Color)FindStaticResource("MediumGreyColor"),
                    MaxLines = 1,
                    LineBreakMode = global::Xamarin.Forms.LineBreakMode.TailTruncation
                };
                descriptionLabel.SetBinding(global::Xamarin.Forms.Label.TextProperty, new global::Xamarin.Forms.Binding("Description"));
                // Visibility is taken from Description itself, passed through
                // ObjectNullityToBoolConverter with the parameter "True". If that key is found in
                // no dictionary, the cast gives null and the binding runs without a converter.
                descriptionLabel.SetBinding(global::Xamarin.Forms.VisualElement.IsVisibleProperty, new global::Xamarin.Forms.Binding(
                    "Description",
                    converter: (global::Xamarin.Forms.IValueConverter)FindStaticResource("ObjectNullityToBoolConverter"),
                    converterParameter: "True"));
                headerView.Children.Add(descriptionLabel);

                // The obsolete description uses the same layout as the description, in
                // DarkOrangeColor. Its visibility is bound the same way, to ObsoleteDescription.
                var obsoleteDescriptionLabel = new global::Xamarin.Forms.Label {
                    FontSize = 12d,
                    TextColor = (global::Xamarin.Forms.Color)FindStaticResource("DarkOrangeColor"),
                    MaxLines = 1,
                    LineBreakMode = global::Xamarin.Forms.LineBreakMode.TailTruncation
                };
                obsoleteDescriptionLabel.SetBinding(global::Xamarin.Forms.Label.TextProperty, new global::Xamarin.Forms.Binding("ObsoleteDescription"));
                obsoleteDescriptionLabel.SetBinding(global::Xamarin.Forms.VisualElement.IsVisibleProperty, new global::Xamarin.Forms.Binding(
                    "ObsoleteDescription",
                    converter: (global::Xamarin.Forms.IValueConverter)FindStaticResource("ObjectNullityToBoolConverter"),
                    converterParameter: "True"));
                headerView.Children.Add(obsoleteDescriptionLabel);
                orderedMainView.Children.Add(headerView);

                // Arrow
                var arrowView = new global::Xamarin.Forms.StackLayout();
                // The arrow fills the right column across all three rows, so it stays centred
                // against the full row height.
                global::Xamarin.Forms.Grid.SetColumn(arrowView, 2);
                global::Xamarin.Forms.Grid.SetRowSpan(arrowView, 3);
                // The arrow's visibility is IsSelection passed through InverseBoolConverter.
                arrowView.SetBinding(global::Xamarin.Forms.VisualElement.IsVisibleProperty, new global::Xamarin.Forms.Binding(
                    "IsSelection",
                    converter: (global::Xamarin.Forms.IValueConverter)FindStaticResource("InverseBoolConverter")));

                // The 8 by 19 arrow has 16 units on each side, and CenterAndExpand centres it
                // vertically in the stack.
                var arrowImage = new global::FFImageLoading.Svg.Forms.SvgCachedImage {
                    Margin = new global::Xamarin.Forms.Thickness(16d, 0d, 16d, 0d),
                    BackgroundColor = global::Xamarin.Forms.Color.Transparent,
                    VerticalOptions = global::Xamarin.Forms.LayoutOptions.CenterAndExpand,
                    Source = (global::Xamarin.Forms.ImageSource)((global::Xamarin.Forms.Xaml.IMarkupExtension)new global::RenroFen.Forms.MarkupExtensions.ImageExtension { ImageName = "ArrowGoRight" }).ProvideValue(null),
                    WidthRequest = 8d,
                    HeightRequest = 19d
                };
                arrowView.Children.Add(arrowImage);
                orderedMainView.Children.Add(arrowView);

                // Separator
                var separator = new global::Xamarin.Forms.BoxView {
                    // The separator is a one-unit line in the bottom Auto row, spanning all three
                    // columns. The 16-unit margins inset it at both ends.
                    TranslationY = 0d,
                    HeightRequest = 1d,
                    Margin = new global::Xamarin.Forms.Thickness(16d, 0d),
                    Color = (global::Xamarin.Forms.Color)FindStaticResource("SmokeGreyColor")
                };
                global::Xamarin.Forms.Grid.SetRow(separator, 2);
                global::Xamarin.Forms.Grid.SetColumnSpan(separator, 3);
                orderedMainView.Children.Add(separator);

                // Returning the root hands the whole tree, with its bindings and triggers, to the
                // caller.
                return orderedMainView;
            }

            /// <summary>
            /// Returns the first value stored under key, or null if no dictionary has it. Callers
            /// that cast the result to the Color struct would throw on null, because unboxing a
            /// null reference fails.
            /// </summary>
            private object FindStaticResource(string key) {
                // parentValues is searched before the application resources, so its entries can
                // override application-wide keys.
                if (parentValues != null) {
                    foreach (var parent in parentValues) {
                        // Each entry is used as a ResourceDictionary directly, else through its
                        // Resources as a VisualElement or an Application. Entries of other types
                        // yield null and are skipped.
                        var dictionary = parent as global::Xamarin.Forms.ResourceDictionary
                            ?? (parent as global::Xamarin.Forms.VisualElement)?.Resources
                            ?? (parent as global::Xamarin.Forms.Application)?.Resources;
                        // Entries are searched in order, and the first dictionary that holds the
                        // key wins, so later entries with the same key are never read.
                        if (dictionary != null && dictionary.TryGetValue(key, out var value))
                            return value;
                    }
                }
                // The fallback is the current Application's resources. This also covers the case
                // where parentValues is null or none of its entries holds the key.
                var application = global::Xamarin.Forms.Application.Current;
                if (application != null && application.Resources != null && application.Resources.TryGetValue(key, out var applicationValue))
                    return applicationValue;
                // A key found in no dictionary yields null. This reaches setters and converters
                // unchanged, and makes the casts to Color throw.
                return null;
            }
        }
    }
}
