/*
 * A Xamarin.Forms content view whose constructor only loads its XAML-declared layout and adds no
 * behavior.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using MvvmCross;
using MvvmCross.Commands;

using Xamarin.Essentials;
using static Xamarin.Essentials.Permissions;
using RenroFen.Forms.Data;

namespace RenroFen.Forms.CustomControls.MyAccount
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class DownloadsView : ContentView
    {

        public DownloadsView()
        {
            // Builds the controls declared in this partial class's XAML; without this call the
            // view shows nothing.
            InitializeComponent();
        }
    }

}
