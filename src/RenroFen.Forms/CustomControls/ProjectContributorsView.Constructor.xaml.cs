/*
 * Constructs the contributors view by loading its compiled XAML layout.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenroFen.Forms.CustomControls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProjectContributorsView : ContentView
    {
        public ProjectContributorsView()
        {
            // Named XAML elements stay null until this call runs.
            InitializeComponent();
        }
    }
}
