// Stand-in for MvvmCross' Android platform (not served here): the lifetime monitor and the activities
// that show a view model, written from the app's callers.
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Runtime.CompilerServices;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using MvvmCross.Binding.BindingContext;
using MvvmCross.IoC;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Views;
using MvvmCross.ViewModels;

namespace MvvmCross.Platforms.Android
{
	public interface IMvxAndroidCurrentTopActivity
	{
		Activity Activity { get; }
	}
}

namespace MvvmCross.Platforms.Android.Views
{
	public interface IMvxAndroidActivityLifetimeListener
	{
		void OnCreate(Activity activity, Bundle eventArgs);
		void OnStart(Activity activity);
		void OnResume(Activity activity);
		void OnPause(Activity activity);
		void OnStop(Activity activity);
		void OnDestroy(Activity activity);
	}

	/// <summary>Follows the activities' lifecycles: the last one created, started or resumed is on top.</summary>
	public class MvxAndroidLifetimeMonitor : IMvxAndroidActivityLifetimeListener, IMvxAndroidCurrentTopActivity
	{
		public Activity Activity { get; private set; }

		public virtual void OnCreate(Activity activity, Bundle eventArgs) => Activity = activity;
		public virtual void OnStart(Activity activity) => Activity = activity;
		public virtual void OnResume(Activity activity) => Activity = activity;
		public virtual void OnPause(Activity activity) { }
		public virtual void OnStop(Activity activity) { }

		public virtual void OnDestroy(Activity activity)
		{
			if (Activity == activity)
				Activity = null;
		}
	}

	/// <summary>An activity that shows a view model: its binding context's DataContext is the view model.</summary>
	public interface IMvxAndroidView : IMvxBindingContextOwner, IMvxLayoutInflaterHolder
	{
		IMvxViewModel ViewModel { get; set; }
	}

	/// <summary>
	/// What the Mvx activities do in each lifecycle step. OnCreate tells the lifetime monitor, then
	/// sets the view model: the one of the request the presenter put on the intent, else one loaded
	/// for the view model type named like the activity (XView shows XViewModel). The view model then
	/// follows the activity: ViewCreated, ViewAppearing (start), ViewAppeared (resume),
	/// ViewDisappearing (pause), ViewDisappeared (stop), ViewDestroy (destroy).
	/// </summary>
	internal static class MvxActivityLifecycle
	{
		static readonly ConditionalWeakTable<Intent, MvxViewModelRequest> Requests = new ConditionalWeakTable<Intent, MvxViewModelRequest>();
		static readonly ConcurrentDictionary<Type, Type> ViewModelTypes = new ConcurrentDictionary<Type, Type>();

		static IMvxAndroidActivityLifetimeListener Listener
			=> Mvx.IoCProvider.TryResolve<IMvxAndroidActivityLifetimeListener>(out var listener) ? listener : null;

		/// <summary>
		/// The request is kept in a weak table keyed by this Intent object, not written into the
		/// intent's extras as MvvmCross does. So only an activity whose Intent is that same object
		/// finds it.
		/// </summary>
		internal static void HandOn(Intent intent, MvxViewModelRequest request) => Requests.AddOrUpdate(intent, request);

		internal static void OnCreate(IMvxAndroidView view, Activity activity, Bundle bundle)
		{
			Listener?.OnCreate(activity, bundle);
			if (view.ViewModel == null)
			{
				var request = activity.Intent != null && Requests.TryGetValue(activity.Intent, out var handedOn)
					? handedOn
					: ViewModelTypeFor(activity.GetType()) is Type type ? new MvxViewModelRequest(type) : null;
				if (request != null)
					view.ViewModel = Mvx.IoCProvider.Resolve<IMvxViewModelLoader>().LoadViewModel(request, null);
			}
			view.ViewModel?.ViewCreated();
		}

		internal static void OnStart(IMvxAndroidView view, Activity activity)
		{
			Listener?.OnStart(activity);
			view.ViewModel?.ViewAppearing();
		}

		internal static void OnResume(IMvxAndroidView view, Activity activity)
		{
			Listener?.OnResume(activity);
			view.ViewModel?.ViewAppeared();
		}

		internal static void OnPause(IMvxAndroidView view, Activity activity)
		{
			view.ViewModel?.ViewDisappearing();
			Listener?.OnPause(activity);
		}

		internal static void OnStop(IMvxAndroidView view, Activity activity)
		{
			view.ViewModel?.ViewDisappeared();
			Listener?.OnStop(activity);
		}

		internal static void OnDestroy(IMvxAndroidView view, Activity activity)
		{
			view.ViewModel?.ViewDestroy(activity.IsFinishing);
			view.ClearAllBindings();
			Listener?.OnDestroy(activity);
		}

		static Type ViewModelTypeFor(Type viewType) => ViewModelTypes.GetOrAdd(viewType, t => AppDomain.CurrentDomain.GetAssemblies()
			.SelectMany(a => a.CreatableTypes())
			.FirstOrDefault(vm => vm.Name == t.Name + "Model" && typeof(IMvxViewModel).IsAssignableFrom(vm)));
	}

	public class MvxActivity : Activity, IMvxAndroidView
	{
		IMvxViewModel _viewModel;

		public MvxActivity()
		{
			BindingContext = new MvxAndroidBindingContext(this, this);
		}

		protected MvxActivity(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
		{
			BindingContext = new MvxAndroidBindingContext(this, this);
		}

		public IMvxBindingContext BindingContext { get; set; }

		public IMvxViewModel ViewModel
		{
			get => _viewModel;
			set
			{
				_viewModel = value;
				BindingContext.DataContext = value;
				OnViewModelSet();
			}
		}

		protected virtual void OnViewModelSet() { }

		protected override void OnCreate(Bundle bundle) { base.OnCreate(bundle); MvxActivityLifecycle.OnCreate(this, this, bundle); }
		protected override void OnStart() { base.OnStart(); MvxActivityLifecycle.OnStart(this, this); }
		protected override void OnResume() { base.OnResume(); MvxActivityLifecycle.OnResume(this, this); }
		protected override void OnPause() { MvxActivityLifecycle.OnPause(this, this); base.OnPause(); }
		protected override void OnStop() { MvxActivityLifecycle.OnStop(this, this); base.OnStop(); }
		protected override void OnDestroy() { MvxActivityLifecycle.OnDestroy(this, this); base.OnDestroy(); }
	}
}

namespace MvvmCross.Platforms.Android.Views.AppCompat
{
	/// <summary>MvxActivity on the app-compat activity (action bar, support fragments).</summary>
	public class MvxAppCompatActivity : AndroidX.AppCompat.App.AppCompatActivity, IMvxAndroidView
	{
		IMvxViewModel _viewModel;

		public MvxAppCompatActivity()
		{
			BindingContext = new MvxAndroidBindingContext(this, this);
		}

		protected MvxAppCompatActivity(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
		{
			BindingContext = new MvxAndroidBindingContext(this, this);
		}

		public IMvxBindingContext BindingContext { get; set; }

		public IMvxViewModel ViewModel
		{
			get => _viewModel;
			set
			{
				_viewModel = value;
				BindingContext.DataContext = value;
				OnViewModelSet();
			}
		}

		protected virtual void OnViewModelSet() { }

		protected override void OnCreate(Bundle bundle) { base.OnCreate(bundle); MvxActivityLifecycle.OnCreate(this, this, bundle); }
		protected override void OnStart() { base.OnStart(); MvxActivityLifecycle.OnStart(this, this); }
		protected override void OnResume() { base.OnResume(); MvxActivityLifecycle.OnResume(this, this); }
		protected override void OnPause() { MvxActivityLifecycle.OnPause(this, this); base.OnPause(); }
		protected override void OnStop() { MvxActivityLifecycle.OnStop(this, this); base.OnStop(); }
		protected override void OnDestroy() { MvxActivityLifecycle.OnDestroy(this, this); base.OnDestroy(); }
	}
}
