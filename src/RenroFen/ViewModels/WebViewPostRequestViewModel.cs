/*
 * View model for a web view that posts to an external partner. Prepare copies the title, the
 * redirect URL as PostUrl, the post data and the partner type from the navigation parameter into
 * bindable properties. BackButtonPressed raises an interaction created in the constructor, so
 * whatever subscribed to it can react to the back button.
 */
using Acr.UserDialogs;
using MvvmCross;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using RenroFen.Models;
using RenroFen.Parameters;
using RenroFen.Results;
using RenroFen.Services;

namespace RenroFen.ViewModels
{
	public class WebViewPostRequestViewModel : BaseNavigationViewModel<ExternalPartnerWebViewParameter, EmptyResult>
	{
		private string _title;
		private string _postUrl;
		private string _postData;
		private ExternalPartnerType _externalPartnerType;
		private MvxInteraction _backButtonInteraction;

		public WebViewPostRequestViewModel(IMvxLogProvider logProvider, IMvxNavigationService navigationService, IUserDialogs userDialogs, IAnalyticsService analyticsService)
			: base(logProvider, navigationService, userDialogs, analyticsService)
		{
			BackButtonInteraction = new MvxInteraction();
		}

		public string Title
		{
			get { return _title; }
			set { SetProperty(ref _title, value); }
		}

		public string PostUrl
		{
			get { return _postUrl; }
			set { SetProperty(ref _postUrl, value); }
		}

		public string PostData
		{
			get { return _postData; }
			set { SetProperty(ref _postData, value); }
		}

		public ExternalPartnerType ExternalPartnerType
		{
			get { return _externalPartnerType; }
			set { SetProperty(ref _externalPartnerType, value); }
		}

		public MvxInteraction BackButtonInteraction
		{
			get { return _backButtonInteraction; }

			set { SetProperty(ref _backButtonInteraction, value); }
		}

		public override void Prepare(ExternalPartnerWebViewParameter externalPartnerWebViewParameter)
		{
			Title = externalPartnerWebViewParameter.Title;
			PostUrl = externalPartnerWebViewParameter.RedirectPostUrl;
			PostData = externalPartnerWebViewParameter.PostData;
			ExternalPartnerType = externalPartnerWebViewParameter.ExternalPartnerType;
		}

		public void BackButtonPressed()
		{
			// The null check matters because the public setter can replace the interaction with
			// null.
			BackButtonInteraction?.Raise();
		}
	}
}
