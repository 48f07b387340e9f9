/*
 * Builds in code a two-column grid for one product feature, binding its texts to the feature's
 * name and value and taking its colours from entries in this resource dictionary.
 */
namespace RenroFen.Forms.ResourceDictionaries
{
    [global::Xamarin.Forms.Xaml.XamlCompilation(global::Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    [global::Xamarin.Forms.Xaml.XamlFilePath("ResourceDictionaries/GlobalResourceDictionary.xaml")]
    public partial class GlobalResourceDictionary : global::Xamarin.Forms.ResourceDictionary
    {
        // Row showing one product feature: name on the left, value on the right, separator below.
        private global::Xamarin.Forms.View CreateProductFeatureView()
        {
            // Each call returns a new grid. RowSpacing 0 keeps the separator row directly under
            // the text row.
            var grid = new global::Xamarin.Forms.Grid
            {
                RowSpacing = 0d,
                ColumnSpacing = 16d,
                Padding = new global::Xamarin.Forms.Thickness(16d, 0d, 16d, 0d)
            };
            // Row 0 holds both labels and sizes to the taller one; row 1 holds only the separator,
            // so it is one unit tall.
            grid.RowDefinitions.Add(new global::Xamarin.Forms.RowDefinition { Height = global::Xamarin.Forms.GridLength.Auto });
            grid.RowDefinitions.Add(new global::Xamarin.Forms.RowDefinition { Height = global::Xamarin.Forms.GridLength.Auto });
            // Two Star columns split the width left after the 16-unit side padding and 16-unit gap
            // equally.
            grid.ColumnDefinitions.Add(new global::Xamarin.Forms.ColumnDefinition { Width = global::Xamarin.Forms.GridLength.Star });
            grid.ColumnDefinitions.Add(new global::Xamarin.Forms.ColumnDefinition { Width = global::Xamarin.Forms.GridLength.Star });

            var nameLabel = new global::Xamarin.Forms.Label
            {
                // Top and bottom margins of 18 make the row 36 units taller than the text; Start
                // alignment keeps the name at the top when the value wraps.
                VerticalOptions = global::Xamarin.Forms.LayoutOptions.Start,
                Margin = new global::Xamarin.Forms.Thickness(0d, 18d, 0d, 18d),
                TextColor = (global::Xamarin.Forms.Color)this["MediumGreyColor"],
                FontSize = 16d
            };
            // nameof keeps this path in step with the ProductFeature property if it is renamed.
            nameLabel.SetBinding(global::Xamarin.Forms.Label.TextProperty, nameof(global::DataLayer.Valvovan.Catalog.ProductFeature.FeatureName));
            global::Xamarin.Forms.Grid.SetRow(nameLabel, 0);
            global::Xamarin.Forms.Grid.SetColumn(nameLabel, 0);
            grid.Children.Add(nameLabel);

            var valueLabel = new global::RenroFen.Forms.CustomControls.SelectableLabel
            {
                // Same margins and alignment as the name, so both first lines align.
                VerticalOptions = global::Xamarin.Forms.LayoutOptions.Start,
                Margin = new global::Xamarin.Forms.Thickness(0d, 18d, 0d, 18d),
                TextColor = (global::Xamarin.Forms.Color)this["DarkGreyColor"],
                FontSize = 16d
            };
            valueLabel.SetBinding(global::Xamarin.Forms.Label.TextProperty, nameof(global::DataLayer.Valvovan.Catalog.ProductFeature.FeatureValue));
            global::Xamarin.Forms.Grid.SetRow(valueLabel, 0);
            global::Xamarin.Forms.Grid.SetColumn(valueLabel, 1);
            grid.Children.Add(valueLabel);

            var separator = new global::Xamarin.Forms.BoxView
            {
                // TranslationY shifts the line down one unit when drawn, without changing the row
                // height.
                TranslationY = 1d,
                HeightRequest = 1d,
                Color = (global::Xamarin.Forms.Color)this["SmokeGreyColor"]
            };
            global::Xamarin.Forms.Grid.SetRow(separator, 1);
            global::Xamarin.Forms.Grid.SetColumn(separator, 0);
            // Spanning both columns runs the line under name and value, inside the padding.
            global::Xamarin.Forms.Grid.SetColumnSpan(separator, 2);
            grid.Children.Add(separator);

            return grid;
        }
    }
}
