/*
 * Builds the showroom tab page on BasePage for ShowroomTabViewModel, with its XAML compiled at
 * build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenroFen.Forms.Pages.Showroom
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ShowroomTabPage : BasePage<RenroFen.ViewModels.Showroom.ShowroomTabViewModel>
    {
        public ShowroomTabPage() :base()
        {
            // Runs before InitializeComponent, so whatever it sets is ready when the XAML elements
            // are created.
            this.InjectProperties<ShowroomTabPage>();
            InitializeComponent();
        }
    }
}
