/*
 * Code-behind for a compiled XAML page whose view model type, ProjectCompanyInformationViewModel,
 * is fixed by the BasePage generic argument.
 */
using FluentValidation;
using MvvmCross;
using RenroFen.Forms.CustomControls;
using RenroFen.ViewModels.Projects;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenroFen.Forms.Pages.Settings
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProjectCompanyInformationPage : BasePage<ProjectCompanyInformationViewModel>
    {
        public ProjectCompanyInformationPage()
        {
            // Builds the XAML-declared controls, which stay null until this call runs.
            InitializeComponent();
        }
    }
}
