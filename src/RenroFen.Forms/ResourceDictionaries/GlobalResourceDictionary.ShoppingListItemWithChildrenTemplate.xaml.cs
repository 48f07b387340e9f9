/*
 * Builds in code the view for a shopping-list row that can hold nested rows. The row is a
 * three-column grid holding a checkbox, a title and a separator, followed by an indented stack
 * that repeats a data template for each child item. Every visual state, such as IsChecked,
 * IsEnabled, IsEmphasized and IsSelection, comes from bindings to the item's BindingContext
 * through triggers, so this code never reads those values itself. Helper methods draw the
 * checkbox's one-pixel borders, bundle setters into DataTriggers and resolve resource keys from
 * this dictionary or the running application.
 */
using System;
using FFImageLoading.Forms;
using FFImageLoading.Svg.Forms;
using RenroFen.Forms.Helpers;
using RenroFen.Forms.MarkupExtensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenroFen.Forms.ResourceDictionaries
{
    public partial class GlobalResourceDictionary : ResourceDictionary
    {
        /// <summary>
        /// Each call creates a new view tree and returns its root StackLayout as object, so every
        /// row gets its own controls and triggers.
        /// </summary>
        internal object LoadShoppingListItemWithChildrenTemplate()
        {
            var root = new StackLayout { Spacing = 0 };

            var itemGrid = new Grid { RowSpacing = 0, ColumnSpacing = 0 };
            itemGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            // This is the only star row, so it takes all the height left after the two Auto rows;
            // the weight of 60 only matters against other star rows.
            itemGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(60, GridUnitType.Star) });
            itemGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            itemGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            itemGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            itemGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

            // The checkbox sits in the middle row of the first column, centered vertically, with
            // 16 units of space on its left and right.
            var checkBoxGrid = new Grid
            {
                RowSpacing = 0,
                ColumnSpacing = 0,
                Margin = new Thickness(16, 0),
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            Grid.SetRow(checkBoxGrid, 1);
            Grid.SetColumn(checkBoxGrid, 0);
            // The item's CheckedCommand is attached through TapHelper's attached property on the
            // whole checkbox grid, not on the mark alone.
            checkBoxGrid.SetBinding(TapHelper.CommandProperty, "CheckedCommand");
            // The sizes 1 + 24 + 1 make a 26-unit square: the one-unit outer ring holds the
            // borders, and the 24-unit center cell holds the fill and the mark.
            checkBoxGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1) });
            checkBoxGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(24) });
            checkBoxGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1) });
            checkBoxGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1) });
            checkBoxGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(24) });
            checkBoxGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1) });

            // The arguments are row, column, rowSpan and columnSpan. (0,0,1,3) is the top edge,
            // (0,0,3,1) the left edge, (2,0,1,3) the bottom edge and (0,2,3,1) the right edge.
            AddCheckBoxBorder(checkBoxGrid, 0, 0, 1, 3);
            AddCheckBoxBorder(checkBoxGrid, 0, 0, 3, 1);
            AddCheckBoxBorder(checkBoxGrid, 2, 0, 1, 3);
            AddCheckBoxBorder(checkBoxGrid, 0, 2, 3, 1);

            var checkBoxBackground = new BoxView
            {
                WidthRequest = 18,
                HeightRequest = 14,
                BackgroundColor = (Color)GetResource("LightBlueColor")
            };
            Grid.SetRow(checkBoxBackground, 1);
            Grid.SetColumn(checkBoxBackground, 1);
            // The fill is only visible while IsEnabled is true.
            checkBoxBackground.SetBinding(VisualElement.IsVisibleProperty, "IsEnabled");

            // A MultiTrigger applies its setter only while all of its conditions hold, so white is
            // used only when the item is enabled and unchecked at once.
            var uncheckedTrigger = new MultiTrigger(typeof(BoxView));
            uncheckedTrigger.Conditions.Add(new BindingCondition { Binding = new Binding("IsEnabled"), Value = "True" });
            uncheckedTrigger.Conditions.Add(new BindingCondition { Binding = new Binding("IsChecked"), Value = "False" });
            uncheckedTrigger.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = Color.White });

            // Both IsEnabled triggers are added before the unchecked MultiTrigger, so when two
            // triggers set BackgroundColor the later one applies. An enabled, unchecked row
            // therefore shows white, not LightBlueColor.
            checkBoxBackground.Triggers.Add(CreateDataTrigger(typeof(BoxView), "IsEnabled", "False",
                new Setter { Property = VisualElement.BackgroundColorProperty, Value = GetResource("SmokeGreyColor") }));
            checkBoxBackground.Triggers.Add(CreateDataTrigger(typeof(BoxView), "IsEnabled", "True",
                new Setter { Property = VisualElement.BackgroundColorProperty, Value = GetResource("LightBlueColor") }));
            checkBoxBackground.Triggers.Add(uncheckedTrigger);
            checkBoxGrid.Children.Add(checkBoxBackground);

            var checkMark = new SvgCachedImage
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                WidthRequest = 18,
                HeightRequest = 14,
                Source = (ImageSource)ProvideImage("MinusWhite")
            };
            Grid.SetRow(checkMark, 1);
            Grid.SetColumn(checkMark, 1);

            // The mark has three states. IsChecked false hides it, a null IsChecked shows the
            // MinusWhite image, and a match on "true" shows the WhiteCheck image.
            checkMark.Triggers.Add(CreateDataTrigger(typeof(SvgCachedImage), "IsChecked", "False",
                new Setter { Property = VisualElement.IsVisibleProperty, Value = false }));
            checkMark.Triggers.Add(CreateDataTrigger(typeof(SvgCachedImage), "IsChecked", null,
                new Setter { Property = CachedImage.SourceProperty, Value = ProvideImage("MinusWhite") },
                new Setter { Property = VisualElement.IsVisibleProperty, Value = true }));
            checkMark.Triggers.Add(CreateDataTrigger(typeof(SvgCachedImage), "IsChecked", "true",
                new Setter { Property = CachedImage.SourceProperty, Value = ProvideImage("WhiteCheck") },
                new Setter { Property = VisualElement.IsVisibleProperty, Value = true }));
            checkBoxGrid.Children.Add(checkMark);

            itemGrid.Children.Add(checkBoxGrid);

            var titleLayout = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                Margin = new Thickness(0, 13, 16, 13),
                Spacing = 0,
                BackgroundColor = Color.White
            };
            Grid.SetRow(titleLayout, 1);
            Grid.SetColumn(titleLayout, 1);

            var titleLabel = new Label
            {
                FontSize = 16,
                MaxLines = 2,
                LineBreakMode = LineBreakMode.TailTruncation,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            titleLabel.SetBinding(Label.TextProperty, "Title");
            // The IsSelection trigger is added after both IsEnabled triggers, so a selected,
            // enabled item shows DarkOrangeColor rather than DarkGreyColor.
            titleLabel.Triggers.Add(CreateDataTrigger(typeof(Label), "IsEmphasized", "True",
                new Setter { Property = Label.FontAttributesProperty, Value = FontAttributes.Bold }));
            titleLabel.Triggers.Add(CreateDataTrigger(typeof(Label), "IsEnabled", "True",
                new Setter { Property = Label.TextColorProperty, Value = GetResource("DarkGreyColor") }));
            titleLabel.Triggers.Add(CreateDataTrigger(typeof(Label), "IsEnabled", "False",
                new Setter { Property = Label.TextColorProperty, Value = GetResource("MediumGreyColor") }));
            titleLabel.Triggers.Add(CreateDataTrigger(typeof(Label), "IsSelection", "True",
                new Setter { Property = Label.TextColorProperty, Value = GetResource("DarkOrangeColor") }));
            titleLayout.Children.Add(titleLabel);

            itemGrid.Children.Add(titleLayout);

            // The separator sits in the last row and spans all three columns, inset by 16 units on
            // each side.
            var separator = new BoxView
            {
                TranslationY = 0,
                HeightRequest = 1,
                Margin = new Thickness(16, 0),
                Color = (Color)GetResource("SmokeGreyColor")
            };
            Grid.SetRow(separator, 2);
            Grid.SetColumnSpan(separator, 3);
            Grid.SetColumn(separator, 0);
            itemGrid.Children.Add(separator);

            root.Children.Add(itemGrid);

            var childrenLayout = new StackLayout
            {
                Spacing = 0,
                Padding = new Thickness(16, 0, 0, 0),
                Orientation = StackOrientation.Vertical
            };
            // BindableLayout builds one child view per element of ChildrenSource, using the
            // template found under ShoppingListMainItemDataTemplate. The left padding of 16
            // indents children under their parent.
            childrenLayout.SetBinding(BindableLayout.ItemsSourceProperty, "ChildrenSource");
            childrenLayout.SetValue(BindableLayout.ItemTemplateProperty, GetResource("ShoppingListMainItemDataTemplate"));
            root.Children.Add(childrenLayout);

            return root;
        }

        /// <summary>
        /// HeightRequest of 1 keeps the horizontal edges thin. The vertical edges get their width
        /// from the one-unit outer columns they are placed in.
        /// </summary>
        private void AddCheckBoxBorder(Grid grid, int row, int column, int rowSpan, int columnSpan)
        {
            var border = new BoxView
            {
                HeightRequest = 1,
                Color = (Color)GetResource("MediumGreyColor")
            };
            Grid.SetRow(border, row);
            Grid.SetColumn(border, column);
            Grid.SetRowSpan(border, rowSpan);
            Grid.SetColumnSpan(border, columnSpan);
            grid.Children.Add(border);
        }

        /// <summary>
        /// The binding path is resolved against the target element's BindingContext. Every setter
        /// passed in applies while the bound value matches value.
        /// </summary>
        private static DataTrigger CreateDataTrigger(Type targetType, string path, object value, params Setter[] setters)
        {
            var trigger = new DataTrigger(targetType)
            {
                Binding = new Binding(path),
                Value = value
            };
            foreach (var setter in setters)
                trigger.Setters.Add(setter);
            return trigger;
        }

        /// <summary>
        /// A key is looked up in this dictionary first and then in the application's resources. The
        /// result is null when no Application exists, and the application dictionary's indexer
        /// throws when the key is missing there.
        /// </summary>
        private object GetResource(string key)
        {
            if (TryGetValue(key, out var value))
                return value;
            return Application.Current?.Resources[key];
        }
    }
}
