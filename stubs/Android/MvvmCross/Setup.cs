// Stand-in for MvvmCross' Android platform (not served here): the Android setup, written from the app's callers.
using System;
using System.Collections.Generic;
using System.Reflection;
using Android.App;
using Android.Content;
using MvvmCross.Binding.Bindings.Target.Construction;
using MvvmCross.Core;
using MvvmCross.Platforms.Android.Presenters;
using MvvmCross.Platforms.Android.Views;
using MvvmCross.ViewModels;

namespace MvvmCross.Platforms.Android.Core
{
	/// <summary>
	/// The core setup on Android. PlatformInitialize hands it the application context, or the launcher
	/// activity; Initialize then registers the lifetime monitor (which knows the top activity, first
	/// the launcher) and the custom bindings before the platform's first chance, and the presenter
	/// that starts activities before the app's Initialize. The launcher then runs the IMvxAppStart
	/// that the app registered.
	/// </summary>
	public abstract class MvxAndroidSetup : MvxSetup
	{
		public Context ApplicationContext { get; private set; }

		/// <summary>Where the activities that show view models are: the setup's own assembly.</summary>
		protected virtual IEnumerable<Assembly> AndroidViewAssemblies => new[] { GetType().Assembly };

		Activity _launcher;

		public virtual void PlatformInitialize(Context applicationContext) => ApplicationContext = applicationContext;

		/// <summary>From the launcher activity: it is the top activity while the app initializes.</summary>
		public virtual void PlatformInitialize(Activity launcher)
		{
			_launcher = launcher;
			ApplicationContext = launcher.ApplicationContext;
		}

		public override void InitializePrimary()
		{
			base.InitializePrimary();
			InitializeLifetimeMonitor();
			var registry = new MvxTargetBindingFactoryRegistry();
			Mvx.IoCProvider.RegisterSingleton<IMvxTargetBindingFactoryRegistry>(registry);
			FillTargetFactories(registry);
		}

		/// <summary>Registers the app's custom bindings (binding names that are no view property).</summary>
		protected virtual void FillTargetFactories(IMvxTargetBindingFactoryRegistry registry) { }

		protected virtual MvxAndroidLifetimeMonitor CreateLifetimeMonitor() => new MvxAndroidLifetimeMonitor();

		protected virtual void InitializeLifetimeMonitor()
		{
			var monitor = CreateLifetimeMonitor();
			Mvx.IoCProvider.RegisterSingleton<IMvxAndroidActivityLifetimeListener>(monitor);
			Mvx.IoCProvider.RegisterSingleton<IMvxAndroidCurrentTopActivity>(monitor);
			if (_launcher != null)
				monitor.OnCreate(_launcher, null);
		}

		protected override IMvxAndroidViewPresenter CreateViewPresenter() => new MvxAndroidViewPresenter(AndroidViewAssemblies);
	}

	public abstract class MvxAndroidSetup<TApplication> : MvxAndroidSetup where TApplication : class, IMvxApplication
	{
		protected override IMvxApplication CreateApp() => Mvx.IoCProvider.IoCConstruct<TApplication>();

		protected override Type ApplicationType => typeof(TApplication);
	}
}
