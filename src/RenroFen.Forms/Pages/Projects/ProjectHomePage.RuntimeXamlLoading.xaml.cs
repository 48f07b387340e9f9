/*
 * Builds the project home page from its XAML markup at runtime, then stores the header view looked
 * up by name in a field.
 */
using RenroFen.ViewModels.Projects;
using Xamarin.Forms.Xaml;

namespace RenroFen.Forms.Pages.Projects
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    [XamlFilePath("Pages/Projects/ProjectHomePage.xaml")]
    public partial class ProjectHomePage : BasePage<ProjectHomeViewModel>
    {
        private global::RenroFen.Forms.CustomControls.GeneralHeaderView header;

        private void __InitComponentRuntime()
        {
            global::Xamarin.Forms.Xaml.Extensions.LoadFromXaml ((global::Xamarin.Forms.BindableObject)this, typeof(global::RenroFen.Forms.Pages.Projects.ProjectHomePage));
            // The lookup must follow LoadFromXaml, because the "header" name only exists once the
            // markup has been loaded.
            header = this.FindByName<global::RenroFen.Forms.CustomControls.GeneralHeaderView> ("header");
        }
    }
}
