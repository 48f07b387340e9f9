/*
 * Gives the pictures list its templates in code: items use a template selector from the page
 * resources, and each group header is a transparent layout holding a styled label bound to the
 * group's Name, with the view model's group header command attached through TapHelper.
 */
using DataLayer.Valvovan.Device;
using RenroFen.Forms.Effects;
using RenroFen.Forms.Helpers;
using RenroFen.Forms.Messages.Navigation;
using RenroFen.ViewModels.Projects;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenroFen.Forms.Pages.Projects
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProjectPicturesPage : BasePage<ProjectPicturesViewModel>
    {
        #region Overrides of BasePage

        protected override void _defineResources()
        {
            // Item and header templates are assigned here, so they replace any templates declared
            // in XAML. Pictures take the page's full picture cell and placeholders stay empty.
            ProjectPicturesListView.ItemTemplate = (DataTemplate)Resources["ProjectPictureDataTemplateSelector"];

            ProjectPicturesListView.GroupHeaderTemplate= new DataTemplate(() =>
            {
                var headerLayout =new StackLayout
                {
                    BackgroundColor = Color.Transparent
                };

                // The header's own binding context is its group, so the command is reached by
                // climbing to the enclosing CollectionView and reading its BindingContext.
                headerLayout.SetBinding(TapHelper.CommandProperty,
                    new Binding{Source = new RelativeBindingSource(RelativeBindingSourceMode.FindAncestor,typeof(CollectionView)),Path = "BindingContext.GroupHeaderPicturesCommand"});

                var label = new Label
                {
                    HeightRequest = 30,
                    Margin = new Thickness(16, 16, 16, 16),
                    Style = (Style) Application.Current.Resources["BigBlueLabelStyle"],
                    
                };
                // Name is read from each group object that the list is grouped by.
                label.SetBinding(Label.TextProperty,new Binding("Name"));

                headerLayout.Children.Add(label);

                return headerLayout;
            });
        }

        #endregion
    }
}
