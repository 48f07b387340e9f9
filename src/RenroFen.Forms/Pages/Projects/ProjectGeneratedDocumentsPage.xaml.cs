/*
 * Code-behind for a page whose markup is compiled at build time and built by its constructor.
 */
using Xamarin.Forms.Xaml;

namespace RenroFen.Forms.Pages.Projects
{
    [XamlCompilation (XamlCompilationOptions.Compile)]
    public partial class ProjectGeneratedDocumentsPage
    {
        public ProjectGeneratedDocumentsPage ()
        {
            // Builds the XAML-defined content, so named elements exist only after this call.
            InitializeComponent ();
        }
    }
}
