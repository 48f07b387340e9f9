/*
 * Code-behind for a XAML view whose markup is compiled at build time; construction only loads that
 * markup.
 */
using System.Runtime.CompilerServices;
using RenroFen.ViewModels.Projects.MeterBoard;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenroFen.Forms.Pages.Projects.MeterBoard
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SelectMeterPage
    {
        public SelectMeterPage()
        {
            // Builds the markup-declared elements, so named elements stay null until this returns.
            InitializeComponent();
        }
    }
}
