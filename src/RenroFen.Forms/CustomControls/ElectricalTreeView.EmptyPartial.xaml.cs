using RenroFen.Forms.Events;
using RenroFen.Forms.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenroFen.Forms.CustomControls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ElectricalTreeView : ContentView
    {
    }
}
