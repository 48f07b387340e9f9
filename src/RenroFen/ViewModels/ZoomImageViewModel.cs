/*
 * View model for zooming images. Prepare takes the list of image sources from the navigation
 * parameter and exposes it for binding, and ViewAppearing skips the base handling once the view
 * model is closed.
 */
using System.Collections.Generic;
using Acr.UserDialogs;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using RenroFen.Parameters;
using RenroFen.Results;
using RenroFen.Services;

namespace RenroFen.ViewModels
{
	public class ZoomImageViewModel : BaseNavigationViewModel<ZoomImageParameter, EmptyResult>
	{
		private List<string> _imageSources;

		public ZoomImageViewModel(IMvxLogProvider logProvider,
								  IMvxNavigationService navigationService,
								  IUserDialogs userDialogs,
								  IAnalyticsService analyticsService)
			: base(logProvider, navigationService, userDialogs, analyticsService)
		{
		}

		public List<string> ImageSources
		{
			get { return _imageSources; }
			set { SetProperty(ref _imageSources, value); }
		}

		public override void Prepare(ZoomImageParameter parameter)
		{
			// The parameter's list reference is stored as is, so later changes to that list show
			// through ImageSources without a change notification.
			ImageSources = parameter.Images;
		}

		public override void ViewAppearing()
		{
			if (IsClosed)
			{
				return;
			}

			base.ViewAppearing();
		}
	}
}
