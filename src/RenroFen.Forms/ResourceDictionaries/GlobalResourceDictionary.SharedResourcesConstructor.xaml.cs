/*
 * Builds the shared resource dictionary, loading its XAML-defined resources at construction time.
 */
using FFImageLoading.Transformations;
using RenroFen.Forms.Cells;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenroFen.Forms.ResourceDictionaries
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GlobalResourceDictionary : ResourceDictionary
    {
        public GlobalResourceDictionary()
        {
            // Loads the resources declared in this dictionary's compiled XAML into this instance.
            InitializeComponent();
        }
    }
}
