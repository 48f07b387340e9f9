/*
 * A content view whose constructor builds its layout from XAML that is compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenroFen.Forms.CustomControls.MyAccount
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DownloadsView : ContentView
    {
        public DownloadsView()
        {
            // Without this call, the view's XAML-declared elements are never created.
            InitializeComponent();
        }
    }
}
