/*
 * Code-behind for a Xamarin.Forms view whose content comes from its compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenroFen.Forms.CustomControls.MyAccount
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PrivacyView : ContentView
    {
        public PrivacyView()
        {
            // Builds the XAML-declared children, so run it before touching any named elements.
            InitializeComponent();
        }
    }
}
