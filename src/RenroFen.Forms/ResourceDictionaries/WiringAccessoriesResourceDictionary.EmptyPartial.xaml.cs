using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenroFen.Forms.ResourceDictionaries
{
    [XamlCompilation( XamlCompilationOptions.Compile )]
    public partial class WiringAccessoriesResourceDictionary : ResourceDictionary
    {
    }
}
