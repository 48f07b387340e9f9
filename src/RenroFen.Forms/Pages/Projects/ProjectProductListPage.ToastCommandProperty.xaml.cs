/*
 * Registers a bindable ICommand property on the product list page so XAML can bind a toast command
 * to it.
 */
using System.Windows.Input;
using Xamarin.Forms;
using RenroFen.ViewModels.Projects;

namespace RenroFen.Forms.Pages.Projects
{
    public partial class ProjectProductListPage : BasePage<ProjectProductListViewModel>
    {
        /// <summary>
        /// No default value is given, so it stays null until a binding or setter supplies a
        /// command.
        /// </summary>
        public static readonly BindableProperty ToastCommandProperty = BindableProperty.Create("ToastCommand", typeof(ICommand), typeof(ProjectProductListPage));

    }
}
