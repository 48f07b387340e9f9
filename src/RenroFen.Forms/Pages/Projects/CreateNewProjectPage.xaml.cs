/*
 * XAML page typed to CreateNewProjectViewModel through BasePage that focuses NameEntryView each
 * time it appears and calls its RemoveEventHandlers when it disappears.
 */
using RenroFen.Forms.ResourceDictionaries;
using RenroFen.ViewModels.Projects;
using Xamarin.Forms.Xaml;

namespace RenroFen.Forms.Pages.Projects
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CreateNewProjectPage : BasePage<CreateNewProjectViewModel>
    {
        public CreateNewProjectPage()
        {
            // Builds the compiled XAML tree, which creates NameEntryView before the lifecycle
            // overrides below use it.
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            NameEntryView.SetFocus();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            NameEntryView.RemoveEventHandlers();
        }
    }
}
