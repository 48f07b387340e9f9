namespace RenroFen.Forms.ResourceDictionaries
{
    using Xamarin.Forms;
    using Xamarin.Forms.Internals;
    using Xamarin.Forms.StyleSheets;
    using Xamarin.Forms.Xaml;
    using Xamarin.Forms.Xaml.Diagnostics;

    [XamlFilePath("ResourceDictionaries/GlobalResourceDictionary.xaml")]
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GlobalResourceDictionary : ResourceDictionary
    {
    }
}
