/*
 * Fades the search view as the page scrolls, listening to scrolling only while the page is shown.
 */
using RenroFen.Forms.CustomControls;
using RenroFen.ViewModels.Projects;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenroFen.Forms.Pages.Projects
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AddProductToProjectPage : BasePage<AddProductToProjectViewModel>
    {
        public AddProductToProjectPage()
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Removed again in OnDisappearing, so a page that reappears does not stack handlers.
            scrollView.Scrolled += ScrollView_Scrolled;
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            scrollView.Scrolled -= ScrollView_Scrolled;
        }

        private void ScrollView_Scrolled(object sender, ScrolledEventArgs e)
        {
            // Beyond half the header height no fade starts, so the last opacity stays.
            if (e.ScrollY <= headerView.Height / 2)
                AnimateSearchBarViewAsync(e.ScrollY, searchView);
        }

        private async void AnimateSearchBarViewAsync(double position, ContentView name)
        {
            // Linear over half the view's height: height 100, offset 25 gives 1 - 25/50 = 0.5.
            var opacity = 1 - 1 / (name.Height / 2) * position;
            await name.FadeTo(opacity, 30, Easing.SinOut);
        }
    }
}
