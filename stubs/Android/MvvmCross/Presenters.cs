// Stand-in for MvvmCross' Android platform (not served here): the presenter that shows each view
// model in its activity, written from the app's callers.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using MvvmCross.Exceptions;
using MvvmCross.IoC;
using MvvmCross.Platforms.Android.Views;
using MvvmCross.Presenters;
using MvvmCross.ViewModels;

namespace MvvmCross.Platforms.Android.Presenters
{
	public interface IMvxAndroidViewPresenter : IMvxViewPresenter
	{
	}

	/// <summary>
	/// Shows a view model by starting the activity of the view assemblies that is named like it (XView
	/// for XViewModel), from the top activity, with the request handed on to the activity; closes it
	/// by finishing the activity that shows it.
	/// </summary>
	public class MvxAndroidViewPresenter : MvxViewPresenter, IMvxAndroidViewPresenter
	{
		readonly List<Type> _activityTypes;

		public MvxAndroidViewPresenter(IEnumerable<Assembly> androidViewAssemblies)
		{
			_activityTypes = androidViewAssemblies.SelectMany(a => a.CreatableTypes())
				.Where(t => typeof(Activity).IsAssignableFrom(t)).ToList();
		}

		protected Activity CurrentActivity => Mvx.IoCProvider.Resolve<IMvxAndroidCurrentTopActivity>().Activity;

		public override Task<bool> Show(MvxViewModelRequest request)
		{
			var intent = CreateIntentForRequest(request);
			ActivityThread.StartActivity(CurrentActivity ?? Application.Context, intent);
			return Task.FromResult(true);
		}

		protected virtual Intent CreateIntentForRequest(MvxViewModelRequest request)
		{
			var viewType = _activityTypes.FirstOrDefault(t => t.Name + "Model" == request.ViewModelType.Name)
				?? throw new MvxException("No activity shows " + request.ViewModelType.Name);
			var intent = new Intent(CurrentActivity ?? Application.Context, viewType);
			if (CurrentActivity == null)
				intent.AddFlags(ActivityFlags.NewTask);
			MvxActivityLifecycle.HandOn(intent, request);
			return intent;
		}

		public override Task<bool> Close(IMvxViewModel viewModel)
		{
			var activity = ActivityThread.Activities.LastOrDefault(a => (a as IMvxAndroidView)?.ViewModel == viewModel);
			activity?.Finish();
			return Task.FromResult(activity != null);
		}
	}
}
