/*
 * View model for a document web view. On Prepare it takes DocumentUrl from the Title of the list
 * picker parameter, and changes raise property notifications for binding.
 */
using Acr.UserDialogs;
using MvvmCross.Navigation;
using RenroFen.Parameters;
using RenroFen.Services;

namespace RenroFen.ViewModels
{
	public class WebViewDocumentViewModel : BaseViewModel<ListPickerParameter>
	{
		private readonly IMvxNavigationService _navigationService;

		private string _documentUrl;

		public WebViewDocumentViewModel(IUserDialogs userDialogs,
										IMvxNavigationService navigationService,
										IAnalyticsService analyticsService)
			: base(navigationService, userDialogs, analyticsService)
		{
			_navigationService = navigationService;
		}

		public string DocumentUrl
		{
			get { return _documentUrl; }
			set { SetProperty(ref _documentUrl, value); }
		}

		public override void Prepare(ListPickerParameter parameter)
		{
			DocumentUrl = parameter.Title;
		}
	}
}
