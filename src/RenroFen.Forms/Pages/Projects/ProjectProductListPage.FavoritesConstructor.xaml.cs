/*
 * Constructs the project product list page, loading its XAML layout before handing the favorites
 * picker key to the view model and then starting subscriptions.
 */
using Message.Sdk.Models;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using RenroFen.Core.Extensions;
using RenroFen.Core.Messages;
using RenroFen.Core.Models;
using RenroFen.ViewModels.Items;
using RenroFen.ViewModels.Projects;
using RenroFen.ViewModels.Projects.ProductList;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenroFen.Forms.Pages.Projects
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ProjectProductListPage : BasePage<ProjectProductListViewModel>
	{
		public ProjectProductListPage()
		{
			InitializeComponent();
            ViewModel.VerifyFavoriteGuid(Constants.ProjectFavoritesPickerGuid);
            // Called last, after the view model has received the favorites key.
            RiseSubscriptions();
		}
	}
}
