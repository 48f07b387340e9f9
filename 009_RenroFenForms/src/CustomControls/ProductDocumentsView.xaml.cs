using System.Runtime.CompilerServices;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenroFen.Forms.CustomControls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProductDocumentsView : ContentView
    {
        /// <summary>
        /// Code-behind only builds the XAML tree; all data comes from the inherited binding
        /// context.
        /// </summary>
        public ProductDocumentsView()
        {
            InitializeComponent();
        }
    }
}
