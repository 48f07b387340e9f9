/*
 * Sets the home page's item templates once the XAML is loaded, with separate project tile
 * factories for regular projects and for the create-new tile.
 */
using RenroFen.ViewModels.Home;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using RenroFen.ViewModels.Items;
using FFImageLoading.Forms;
using RenroFen.Forms.Helpers;

namespace RenroFen.Forms.Pages.Home
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HomeTabPage : BasePage<HomeTabViewModel>
    {
        private const double ConstantTilePictureWidth = CoreConstants.TILE_PICTURE_WIDTH;

        public HomeTabPage()
        {
            InitializeComponent();
            // Each tile gets a fresh ProjectTileTemplate whose only parent is this page, so its
            // name and resource lookups search the page.
            projectsTemplateSelector.RegularProjectItemDataTemplate = new DataTemplate(() => new ProjectTileTemplate { parentValues = new object[] { this } }.LoadDataTemplate());
            projectsTemplateSelector.StartNewProjectItemDataTemplate = new DataTemplate(LoadCreateNewProjectTemplate);
            documentsCollectionView.ItemTemplate = LoadDataTemplate();
        }
    }
}
