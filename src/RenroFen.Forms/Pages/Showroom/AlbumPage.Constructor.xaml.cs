/*
 * Constructs the album page, typed on AlbumViewModel, whose layout comes from compiled XAML.
 */
using MvvmCross.Forms.Views;
using RenroFen.Core.Local.Extensions;
using RenroFen.ViewModels.Items;
using RenroFen.ViewModels.Showroom;
using Telerik.XamarinForms.PdfViewer;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenroFen.Forms.Pages.Showroom
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AlbumPage : BasePage<AlbumViewModel>
    {
        public AlbumPage()
        {
            // Builds the controls declared in XAML; named elements stay null until this runs.
            InitializeComponent();
        }
    }
}
