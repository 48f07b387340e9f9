using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenroFen.Forms.ResourceDictionaries
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GlobalResourceDictionary : ResourceDictionary
    {
    }
}
