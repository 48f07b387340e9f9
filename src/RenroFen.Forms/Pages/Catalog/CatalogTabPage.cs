/*
 * Builds the catalog tab's list views in code rather than XAML. A vertical layout is bound to
 * ExpandableCategoryContentList, and each of its items is a title row with an arrow; a separate
 * factory builds a category tile with an image and a title. Each item binds its title to Name and
 * its tap to GoToCategoryPageCommand, passing the item as the parameter. Images are resolved by
 * calling ImageExtension directly.
 */
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.Xaml.Internals;
using RenroFen.Forms.CustomControls;
using RenroFen.Forms.Helpers;
using RenroFen.Forms.MarkupExtensions;

namespace RenroFen.Forms.Pages.Catalog
{
    public partial class CatalogTabPage : BasePage<RenroFen.ViewModels.Catalog.CatalogTabViewModel>
    {
        private StackLayout CreateExpandableCategoryContentLayout()
        {
            var layout = new StackLayout
            {
                Spacing = 0d
            };
            layout.SetBinding(BindableLayout.ItemsSourceProperty, new Binding("ExpandableCategoryContentList"));
            layout.Orientation = StackOrientation.Vertical;
            // The template calls the factory once per bound item, so each row gets its own view
            // instance.
            BindableLayout.SetItemTemplate(layout, new DataTemplate(CreateCategoryContentView));
            return layout;
        }

        private object CreateCategoryContentView()
        {
            var view = new GenericTitleValueView();
            view.SetBinding(GenericTitleValueView.TitleProperty, new Binding("Name"));
            view.Source = (ImageSource)ProvideImage("ArrowGoRight", view, GenericTitleValueView.SourceProperty);
            view.SetValue(GenericTitleValueView.ImageWidthRequestProperty, 8d);
            view.SetValue(GenericTitleValueView.ImageHeightRequestProperty, 19d);
            // Inside a template the BindingContext is the list item, so the command is read from
            // the BindingContext of the element named stackLayout, found when each view is
            // created.
            view.SetBinding(TapHelper.CommandProperty, new Binding("BindingContext.GoToCategoryPageCommand", source: FindByName("stackLayout")));
            // The "." path passes the whole list item as the command parameter.
            view.SetBinding(TapHelper.CommandParameterProperty, new Binding("."));
            return view;
        }

        private object CreateCategoryView()
        {
            var view = new GenericImageTitleView();
            view.SetBinding(GenericImageTitleView.TitleProperty, new Binding("Name"));
            // Only the file name is kept, so the cast throws if the extension returns any image
            // source other than FileImageSource.
            view.ImageSource = ((FileImageSource)ProvideImage("CategoryImagePlaceholder", view, GenericImageTitleView.ImageSourceProperty)).File;
            view.SetValue(GenericImageTitleView.ImageWidthRequestProperty, 32d);
            view.SetValue(GenericImageTitleView.ImageHeightRequestProperty, 32d);
            view.SetBinding(TapHelper.CommandProperty, new Binding("BindingContext.GoToCategoryPageCommand", source: FindByName("stackLayout")));
            view.SetBinding(TapHelper.CommandParameterProperty, new Binding("."));
            return view;
        }

        private static object ProvideImage(string imageName, BindableObject target, BindableProperty property)
        {
            var extension = new ImageExtension
            {
                ImageName = imageName
            };
            var services = new XamlServiceProvider();
            // Supplies the target object and property that XAML parsing would normally give the
            // markup extension.
            services.Add(typeof(IProvideValueTarget), new SimpleValueTargetProvider(new object[] { target }, property, new NameScope()));
            return ((IMarkupExtension)extension).ProvideValue(services);
        }
    }
}
