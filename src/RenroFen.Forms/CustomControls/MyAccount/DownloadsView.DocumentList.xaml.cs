/*
 * Code-behind for a Xamarin.Forms view whose XAML layout is compiled at build time; the
 * constructor only loads that layout.
 */
using MvvmCross.Binding.BindingContext;
using MvvmCross.Forms.Views;
using RenroFen.ViewModels;
using RenroFen.ViewModels.Items;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenroFen.Forms.CustomControls.MyAccount
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DownloadsView : ContentView
    {
        public DownloadsView()
        {
            // Builds the child elements declared in the XAML; named elements are null until this
            // call runs.
            InitializeComponent();
        }
    }
}
