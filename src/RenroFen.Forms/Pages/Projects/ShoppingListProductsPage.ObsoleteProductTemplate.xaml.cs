/*
 * Builds, in code rather than XAML, the cell template for a shopping-list product shown as
 * obsolete: an image on the left, and beside it an orange info banner, the product reference, the
 * description and a price, closed by a thin separator line. Each cell binds to its own item for
 * ImageUrl, Reference, Description and TotalPriceValue, while price visibility is read from the
 * page's element named "collectionView". Colors are read from Application.Current.Resources, so
 * those keys must exist when a cell is built.
 */
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using RenroFen.ViewModels.Items;
using RenroFen.Forms.Pages;
using RenroFen.ViewModels.Projects;
using RenroFen.Models;

namespace RenroFen.Forms.Pages.Projects
{
    /// <summary>
    /// List products inside a shopping list
    /// </summary>
    public partial class ShoppingListProductsPage : BasePage<ShoppingListProductsViewModel>
	{
    /// <summary>
    /// Returns a new template on each call; the layout code in the lambda runs once for each cell
    /// built from the template, not when this method runs.
    /// </summary>
    public DataTemplate LoadObsoleteProductDataTemplate()
    {
      return new DataTemplate (() => 
      {
        // Rows hold the banner, the reference, the description (which takes the remaining height)
        // and a 1-unit separator; columns size to their content.
        Grid grid = new Grid()
        {
          RowSpacing = 0,
          ColumnSpacing = 0,

            //rows
          RowDefinitions  = 
          {
            new RowDefinition { Height = GridLength.Auto },
            new RowDefinition { Height = GridLength.Auto },
            new RowDefinition { Height = GridLength.Star },
            new RowDefinition { Height = 1 },            
          },
            //columns
            ColumnDefinitions =
          {
            new ColumnDefinition { Width = GridLength.Auto},
            new ColumnDefinition { Width = GridLength.Auto},            
          },
        };


        FFImageLoading.Svg.Forms.SvgCachedImage prodImage = new FFImageLoading.Svg.Forms.SvgCachedImage()
        {
          Margin = new Thickness(56, 16, 16, 0),
          VerticalOptions = LayoutOptions.StartAndExpand,
          IsEnabled = false,
        };
        // Spanning rows 0 to 2 keeps the image beside the banner, reference and description, so
        // the image and the text share the height of those three rows.
        Grid.SetRow(prodImage, 0);
        Grid.SetColumn(prodImage, 0);
        Grid.SetRowSpan(prodImage, 3);


        prodImage.SetBinding(FFImageLoading.Forms.CachedImage.SourceProperty, new Binding("ImageUrl"));
        // If the bound ImageUrl fails to load, the "NoImageFound" image is shown instead;
        // ProvideValue gets no service provider here.
        prodImage.ErrorPlaceholder = (ImageSource)((IMarkupExtension)new MarkupExtensions.ImageExtension() { ImageName = "NoImageFound" }).ProvideValue(null);
        prodImage.WidthRequest = 82;
        prodImage.HeightRequest = 82;
        // Adding
        grid.Children.Add(prodImage);

        // Banner
        StackLayout bannerStack = new StackLayout()
        {
          Orientation = StackOrientation.Horizontal,
          // Styling
          Spacing = 0,
          BackgroundColor = (Color)Application.Current.Resources["DarkOrangeColor"],
          Margin = new Thickness(0, 16, 0, 0),
          HorizontalOptions = LayoutOptions.Start,
        };
        Grid.SetRow(bannerStack, 0);
        Grid.SetColumn(bannerStack, 1);

        FFImageLoading.Svg.Forms.SvgCachedImage Image = new FFImageLoading.Svg.Forms.SvgCachedImage
        {
          Source = (ImageSource)((IMarkupExtension)new MarkupExtensions.ImageExtension { ImageName = "InfoBanner" }).ProvideValue(null),
          Margin = new Thickness(8),

        };
        Image.WidthRequest = 18;
        Image.HeightRequest = 18;
        // Adding
        bannerStack.Children.Add(Image);

        Label labelOnlyNot = new Label
        {
          Margin = new Thickness(0, 8, 8, 8),
          TextColor = Color.White,
          FontSize = 14,
          VerticalOptions = LayoutOptions.CenterAndExpand
        };
        // The translate extension yields a binding rather than a plain string, so the banner text
        // comes from whatever that binding resolves for its key.
        labelOnlyNot.SetBinding(Label.TextProperty, ((IMarkupExtension<BindingBase>)new MarkupExtensions.TranslateExtension { Text = "ProjectShoppingListObsoleteProductInfo" }).ProvideValue(null));
        // Adding
        bannerStack.Children.Add(labelOnlyNot);

        // Adding
        grid.Children.Add(bannerStack);

        Label reference = new Label
        {
          TextColor = (Color)Application.Current.Resources["MediumGreyColor"],
          FontSize = 16,
          FontAttributes = FontAttributes.Bold,
          Margin = new Thickness(0, 8, 16, 0),
        };
        Grid.SetRow(reference, 1);
        Grid.SetColumn(reference, 1);
        reference.SetBinding(Label.TextProperty, new Binding("Reference"));
        // Adding
        grid.Children.Add(reference);

        // Description
        Label description = new Label
        {
          TextColor = (Color)Application.Current.Resources["SmokeGreyColor"],
          FontSize = 12,
          Margin = new Thickness(0, 0, 16, 16),
        };
        Grid.SetRow(description, 2);
        Grid.SetColumn(description, 1);
        description.SetBinding(Label.TextProperty, new Binding("Description"));
        // Adding
        grid.Children.Add(description);

        // The fixed 96-unit width with end-aligned text keeps prices right-aligned in a block of
        // the same size on every row.
        Label price = new Label
        {                  
          TextColor = (Color)Application.Current.Resources["DarkGreyColor"],
          FontAttributes = FontAttributes.Bold,
          HorizontalTextAlignment = TextAlignment.End,
          Margin = new Thickness(16, 0, 16, 0),
          WidthRequest = 96,
          HorizontalOptions = LayoutOptions.EndAndExpand,
        };
        Grid.SetRow(price, 2);
        Grid.SetColumn(price, 2);
        // FindByName runs each time a cell is built, so an element named "collectionView" must be
        // in this page's name scope by then; IsPriceVisible on that element's BindingContext acts
        // as one page-level switch for every row's price.
        price.SetBinding(Label.IsVisibleProperty, new Binding("BindingContext.IsPriceVisible", source: FindByName("collectionView")));
        price.SetBinding(Label.TextProperty, new Binding("TotalPriceValue"));
        // Adding
        grid.Children.Add(price);

        // Line
        BoxView line = new BoxView
        {
          HeightRequest = 1,
          BackgroundColor = (Color)Application.Current.Resources["SmokeGreyColor"],
        };
            // Row 3 is the 1-unit row; the column span stretches the separator across the cell,
            // and its margin insets it by 16 on the left and right.
            Grid.SetRow(line, 3);
            Grid.SetColumn(line, 0);
            Grid.SetColumnSpan(line, 3);
          line.Margin = new Thickness(16, 0);
        // Adding
        grid.Children.Add(line);

        // This grid is the root view of each cell made from the template.
        return grid;
      });
    }
	}

}
