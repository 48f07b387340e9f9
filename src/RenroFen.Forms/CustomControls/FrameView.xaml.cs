/*
 * Code-behind for a view whose XAML is compiled at build time.
 */
using Xamarin.Forms.Xaml;

namespace RenroFen.Forms.CustomControls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FrameView
    {
        public FrameView()
        {
            // Creates the elements declared in the XAML.
            InitializeComponent();
        }
    }
}
