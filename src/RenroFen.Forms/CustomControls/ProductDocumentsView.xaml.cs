using System.Runtime.CompilerServices;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenroFen.Forms.CustomControls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProductDocumentsView : ContentView
    {
        /// <summary>
        /// Builds the XAML tree and gives the list the row template of
        /// ProductDocumentsView.DocumentTemplate.xaml.cs; all data comes from the inherited binding context.
        /// </summary>
        public ProductDocumentsView()
        {
            InitializeComponent();
            collectionView.ItemTemplate = new DataTemplate(new DocumentTemplate { parentValues = new object[] { this } }.LoadDataTemplate);
        }
    }
}
