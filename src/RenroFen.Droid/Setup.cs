/*
 * Android startup for the app under MvvmCross. It builds a custom lifetime monitor and also
 * exposes it as the top-activity awaiter, then registers the platform services in the IoC
 * container during first-chance initialization. In last-chance initialization it resolves one of
 * those services to build the HttpClient that the image loader uses for downloads. It also adds an
 * HTML text binding for TextView and supplies a custom view presenter.
 */
using System.Net.Http;
using Android.Content;
using Android.Widget;
using DataLayer.Portable.Infrastructure;
using FFImageLoading;
using FFImageLoading.Config;
using MvvmCross;
using MvvmCross.Binding.Bindings.Target.Construction;
using MvvmCross.IoC;
using MvvmCross.Platforms.Android.Core;
using MvvmCross.Platforms.Android.Presenters;
using MvvmCross.Platforms.Android.Views;
using Message.Portable;
using RenroFen.Droid.Bindings;
using RenroFen.Droid.i18n;
using RenroFen.Droid.Media;
using RenroFen.Droid.Resources;
using RenroFen.Droid.Presenters;
using RenroFen.Droid.Services;
using RenroFen.Services;
using RenroFen.Services.Implementation.DistributionBoard;
using RenroFen.Services.Implementation.Settings;
using RenroFen.Droid.Views;
using SkiaSharp.Views.Android;

namespace RenroFen.Droid
{
	public class Setup : MvxAndroidSetup<RenroFenApplication>
	{
		/// <summary>
		/// The same instance is handed to MvvmCross as the lifetime monitor and registered as
		/// ITopActivityAwaiter, so both roles share one object and its state.
		/// </summary>
		private CustomMvxAndroidLifetimeMonitor _androidLifetimeMonitor;

		protected override void InitializeLifetimeMonitor()
		{
			base.InitializeLifetimeMonitor();
			// The base call is what invokes CreateLifetimeMonitor, which fills the field, so this
			// registration must come after it; moving it earlier would register a null instance.
			Mvx.IoCProvider.RegisterSingleton<ITopActivityAwaiter>(_androidLifetimeMonitor);
		}

		protected override MvxAndroidLifetimeMonitor CreateLifetimeMonitor()
		{
			_androidLifetimeMonitor = new CustomMvxAndroidLifetimeMonitor();
			return _androidLifetimeMonitor;
		}

		protected override void InitializeFirstChance()
		{
			base.InitializeFirstChance();

			
			// Colors are set up from the application context before any service is registered in
			// this step.
			Colors.InitializeColors(ApplicationContext);
			// Registered as a type rather than a singleton, so each resolve yields a new
			// AdvancedTimerService, unlike every service below.
			Mvx.IoCProvider.RegisterType<IAdvancedTimerService, AdvancedTimerService>();
			
			// Lazy singletons are built on first resolve and then shared, so the order of these
			// registrations does not matter as long as all are done before anything resolves them.
			Mvx.IoCProvider.LazyConstructAndRegisterSingleton<ISystemProperties, RenroFen.Droid.Services.SystemProperties>();
			Mvx.IoCProvider.LazyConstructAndRegisterSingleton<ILocalize, Localize>();
			Mvx.IoCProvider.LazyConstructAndRegisterSingleton<IDataFolderPath, DataFolderPath>();
			Mvx.IoCProvider.LazyConstructAndRegisterSingleton<ISkiaTextMeasure, SkiaTextMeasure>();
			Mvx.IoCProvider.LazyConstructAndRegisterSingleton<ICloseApplication, CloseApplicationDroid>();
			Mvx.IoCProvider.LazyConstructAndRegisterSingleton<IClosePage, ClosePageServiceDroid>();
			Mvx.IoCProvider.LazyConstructAndRegisterSingleton<IPDFService, DroidPDFService>();
			Mvx.IoCProvider.LazyConstructAndRegisterSingleton<IDeviceIdService, DeviceIdService>();
			Mvx.IoCProvider.LazyConstructAndRegisterSingleton<IDeviceLabelService, DeviceLabelService>();
            Mvx.IoCProvider.LazyConstructAndRegisterSingleton<ISpeechService, DroidSpeechService>();
			Mvx.IoCProvider.LazyConstructAndRegisterSingleton<ISystemProxyProvider, SystemProxyProvider>();
			Mvx.IoCProvider.LazyConstructAndRegisterSingleton<IExternalProgramService, ExternalProgramService>();
			Mvx.IoCProvider.LazyConstructAndRegisterSingleton<IFileOpenService, FileOpenService>();
			Mvx.IoCProvider.LazyConstructAndRegisterSingleton<IAssemblyService, AssemblyService>();
			Mvx.IoCProvider.LazyConstructAndRegisterSingleton<IPopupDialogService, PopupDialogService>();
			Mvx.IoCProvider.LazyConstructAndRegisterSingleton<IImageTipDialogService, ImageTipDialogService>();
			Mvx.IoCProvider.LazyConstructAndRegisterSingleton<ISecureStorageService, SecureStorageService>();
			Mvx.IoCProvider.LazyConstructAndRegisterSingleton<IFirebaseAnalyticsService, FirebaseAnalyticsService>();
			Mvx.IoCProvider.LazyConstructAndRegisterSingleton<IImageFileService, ImageFileService>();
			Mvx.IoCProvider.LazyConstructAndRegisterSingleton<IOpenLinkService, OpenLinkService>();
			Mvx.IoCProvider.LazyConstructAndRegisterSingleton<IMarketFeatureService, MarketFeatureService>();
			Mvx.IoCProvider.LazyConstructAndRegisterSingleton<IConsentFirebaseDialogService, ConsentFirebaseDialogService>();
			Mvx.IoCProvider.LazyConstructAndRegisterSingleton<IProductReplacementService, ProductReplacementService>();
			Mvx.IoCProvider.LazyConstructAndRegisterSingleton<IBatchService, BatchService>();
            Mvx.IoCProvider.LazyConstructAndRegisterSingleton<IMicrophoneService, MicrophoneService>();
            Mvx.IoCProvider.LazyConstructAndRegisterSingleton<IPushNotificationsService, PushNotificationsService>();
            Mvx.IoCProvider.LazyConstructAndRegisterSingleton<IAppSettingsService, AppSettingsService>();
			Mvx.IoCProvider.LazyConstructAndRegisterSingleton<IToastMessageService, ToastMessageService>();
			Mvx.IoCProvider.LazyConstructAndRegisterSingleton<IMediaPickerService, MediaPickerService>();
			Mvx.IoCProvider.LazyConstructAndRegisterSingleton<ITopViewControllerService, TopViewControllerService>();
			Mvx.IoCProvider.LazyConstructAndRegisterSingleton<IHttpClientHandlerService, HttpClientHandlerService>();
			Mvx.IoCProvider.LazyConstructAndRegisterSingleton<IInAppReviewService, InAppReviewService>();
		}

		protected override void InitializeLastChance()
		{
			base.InitializeLastChance();
			
			// Resolving here constructs the lazily registered handler service for the first time,
			// which works because InitializeFirstChance registered it earlier in startup.
			var handler = Mvx.IoCProvider.Resolve<IHttpClientHandlerService>().GetHttpClientHandler();
			var client = new System.Net.Http.HttpClient(handler);
			// All image downloads go through this client and handler. Cache keys are not derived
			// from stream checksums, and loaded images fade in.
			ImageService.Instance.Initialize(new Configuration
			{
				HttpClient = client,
				StreamChecksumsAsKeys = false,
				FadeAnimationEnabled = true,
			});
		}

		protected override void FillTargetFactories(IMvxTargetBindingFactoryRegistry registry)
		{
			base.FillTargetFactories(registry);
			// The base call keeps the default factories, and this adds the HTML target for
			// TextView under the name given by TextViewHtmlTargetBinding.BindingName.
			registry.RegisterCustomBindingFactory<TextView>(TextViewHtmlTargetBinding.BindingName, view => new TextViewHtmlTargetBinding(view));
		}

		protected override IMvxAndroidViewPresenter CreateViewPresenter()
		{
			// The presenter receives the assemblies MvvmCross scans for Android views, so it can
			// locate the views it shows.
			return new CustomViewPresenter(AndroidViewAssemblies);
		}
	}
}
