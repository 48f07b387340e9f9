using Xamarin.Forms.Xaml;

namespace RenroFen.Forms.Pages.Projects
{
    using ViewModels.Projects.VisionConfigurator;

    /// <summary>
    /// The vision configurator page.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class VisionConfiguratorPage : BasePage<VisionConfiguratorViewModel>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="VisionConfiguratorPage"/> class.
        /// </summary>
        public VisionConfiguratorPage()
        {
            // Loads the XAML, which XamlCompilation compiles at build time, so bindings to the
            // view model resolve only after this call.
            InitializeComponent();
        }
    }
}
