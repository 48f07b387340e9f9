// Stand-in for Mono.Android's Android.App (Android is not on this machine): activities, the
// application and dialogs. ActivityThread does what Android's system does for an app: it launches the
// application and its launcher activity, starts and finishes activities in Android's order and keeps
// the back stack and the dialogs shown; nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;

namespace Android.App
{
	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ActivityAttribute : Attribute
	{
		public string Label { get; set; }
		public string Icon { get; set; }
		public string Theme { get; set; }
		public string Name { get; set; }
		public bool MainLauncher { get; set; }
		public bool NoHistory { get; set; }
		public bool Exported { get; set; }
		public ConfigChanges ConfigurationChanges { get; set; }
		public LaunchMode LaunchMode { get; set; }
		public ScreenOrientation ScreenOrientation { get; set; }
		public SoftInput WindowSoftInputMode { get; set; }
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ApplicationAttribute : Attribute
	{
		public string Label { get; set; }
		public string Icon { get; set; }
		public string Theme { get; set; }
		public string Name { get; set; }
	}

	public class Application : ContextWrapper
	{
		readonly List<IActivityLifecycleCallbacks> _callbacks = new List<IActivityLifecycleCallbacks>();

		public Application() { }
		public Application(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }

		/// <summary>The running application, set when ActivityThread launches it.</summary>
		public static Context Context { get; internal set; }

		public override Context ApplicationContext => this;
		public override string PackageName => GetType().Assembly.GetName().Name.ToLowerInvariant();

		public virtual void OnCreate() { }

		public void RegisterActivityLifecycleCallbacks(IActivityLifecycleCallbacks callback) => _callbacks.Add(callback);

		internal void Dispatch(Action<IActivityLifecycleCallbacks> call)
		{
			foreach (var callback in _callbacks.ToArray())
				call(callback);
		}

		public interface IActivityLifecycleCallbacks : IJavaObject
		{
			void OnActivityCreated(Activity activity, Bundle savedInstanceState);
			void OnActivityStarted(Activity activity);
			void OnActivityResumed(Activity activity);
			void OnActivityPaused(Activity activity);
			void OnActivityStopped(Activity activity);
			void OnActivitySaveInstanceState(Activity activity, Bundle outState);
			void OnActivityDestroyed(Activity activity);
		}
	}

	public class Activity : ContextWrapper
	{
		readonly Dictionary<int, View> _views = new Dictionary<int, View>();
		Window _window;

		public Activity() { }
		protected Activity(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }

		public Intent Intent { get; set; }
		public Application Application => Application.Context as Application;
		public Window Window => _window ??= new Window(this);
		public bool IsFinishing { get; internal set; }
		public bool IsDestroyed { get; internal set; }
		/// <summary>Where the activity is in its lifecycle, as ActivityThread moved it.</summary>
		public ActivityState State { get; internal set; }
		/// <summary>The layout given to SetContentView, or 0.</summary>
		public int ContentLayoutId { get; private set; }
		public Layout ContentLayout { get; private set; }
		public View ContentView { get; private set; }
		public virtual LayoutInflater LayoutInflater => new LayoutInflater(this);
		public string Title { get; set; }
		public ScreenOrientation RequestedOrientation { get; set; }
		public ActionBar ActionBar { get; } = new ActionBar();
		public int EnterAnimation { get; private set; }
		public int ExitAnimation { get; private set; }

		protected virtual void OnCreate(Bundle savedInstanceState) => Application?.Dispatch(c => c.OnActivityCreated(this, savedInstanceState));
		protected virtual void OnStart() => Application?.Dispatch(c => c.OnActivityStarted(this));
		protected virtual void OnRestart() { }
		protected virtual void OnResume() => Application?.Dispatch(c => c.OnActivityResumed(this));
		protected virtual void OnPause() => Application?.Dispatch(c => c.OnActivityPaused(this));
		protected virtual void OnStop() => Application?.Dispatch(c => c.OnActivityStopped(this));
		protected virtual void OnDestroy() => Application?.Dispatch(c => c.OnActivityDestroyed(this));
		protected virtual void OnNewIntent(Intent intent) { }
		public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults) { }
		public virtual void OnBackPressed() => Finish();
		public virtual bool DispatchTouchEvent(MotionEvent ev) => false;
		public virtual bool OnTouchEvent(MotionEvent e) => false;

		internal void PerformCreate(Bundle state) => OnCreate(state);
		internal void PerformStart() => OnStart();
		internal void PerformRestart() => OnRestart();
		internal void PerformResume() => OnResume();
		internal void PerformPause() => OnPause();
		internal void PerformStop() => OnStop();
		internal void PerformDestroy() => OnDestroy();
		internal void PerformNewIntent(Intent intent) => OnNewIntent(intent);

		public virtual void SetContentView(int layoutResId)
		{
			ContentLayoutId = layoutResId;
			ContentLayout = Layout.Get(layoutResId);
			_views.Clear();
		}

		public virtual void SetContentView(View view)
		{
			ContentView = view;
			_views.Clear();
		}

		/// <summary>One view per id, of the asked type: made on the first ask and kept.</summary>
		public T FindViewById<T>(int id) where T : View
		{
			if (ContentView != null && ContentView.Id == id && ContentView is T root)
				return root;
			return ViewLookup.Find<T>(_views, this, id, ContentLayout);
		}

		public View FindViewById(int id) => FindViewById<View>(id);

		/// <summary>The views looked up so far, by id: what the screen shows.</summary>
		public IReadOnlyDictionary<int, View> Views => _views;

		public virtual void Finish()
		{
			IsFinishing = true;
			ActivityThread.Finish(this);
		}

		public bool MoveTaskToBack(bool nonRoot) => ActivityThread.MoveTaskToBack();

		/// <summary>Finishes this activity and the ones below it in the task.</summary>
		public void FinishAffinity()
		{
			foreach (var activity in ActivityThread.Activities.Reverse())
				activity.Finish();
		}

		public void OverridePendingTransition(int enterAnim, int exitAnim)
		{
			EnterAnimation = enterAnim;
			ExitAnimation = exitAnim;
		}

		public void RunOnUiThread(Action action) => action();

	}

	public class ActionBar : Java.Lang.Object
	{
		public bool IsShowing { get; private set; } = true;

		public void Hide() => IsShowing = false;
		public void Show() => IsShowing = true;
	}

	public enum ActivityState
	{
		Initialized,
		Created,
		Started,
		Resumed,
		Paused,
		Stopped,
		Destroyed,
	}

	/// <summary>The system's part: launches the application, starts, stops and finishes its activities in
	/// Android's order, and keeps the back stack and the intents meant for other apps.</summary>
	public static class ActivityThread
	{
		static readonly List<Activity> Stack = new List<Activity>();

		/// <summary>The activities of the task, the bottom one first and the shown one last.</summary>
		public static IReadOnlyList<Activity> Activities => Stack.ToArray();

		/// <summary>The activity on top, which is shown.</summary>
		public static Activity Top => Stack.Count > 0 ? Stack[Stack.Count - 1] : null;

		/// <summary>The dialogs shown, the latest last: a run reads their views, types into them and presses
		/// their buttons; a dismissed one is no longer IsShowing.</summary>
		public static IList<Dialog> Dialogs { get; } = new List<Dialog>();

		/// <summary>Intents for another app (no app is installed to take them): those that name no activity and
		/// that no intent filter of the app's manifest takes.</summary>
		public static IList<Intent> OutsideIntents { get; } = new List<Intent>();

		public static event Action<Activity> ActivityStarted;

		/// <summary>Android's main thread: what the app awaits in a lifecycle step or a system callback goes on
		/// there afterwards, one piece after another, as on Android's main looper.</summary>
		public static SynchronizationContext MainThread { get; } = new MainLooper();

		/// <summary>Runs a step of the system with the main thread's context, so that what it awaits goes on there.</summary>
		public static void OnMainThread(Action step)
		{
			var previous = SynchronizationContext.Current;
			SynchronizationContext.SetSynchronizationContext(MainThread);
			try
			{
				step();
			}
			finally
			{
				SynchronizationContext.SetSynchronizationContext(previous);
			}
		}

		sealed class MainLooper : SynchronizationContext
		{
			readonly System.Collections.Concurrent.BlockingCollection<(SendOrPostCallback Work, object State)> _queue = new System.Collections.Concurrent.BlockingCollection<(SendOrPostCallback, object)>();
			readonly Thread _thread;

			public MainLooper()
			{
				_thread = new Thread(() =>
				{
					SetSynchronizationContext(this);
					foreach (var (work, state) in _queue.GetConsumingEnumerable())
						work(state);
				}) { IsBackground = true, Name = "main" };
				_thread.Start();
			}

			public override void Post(SendOrPostCallback d, object state) => _queue.Add((d, state));

			public override void Send(SendOrPostCallback d, object state)
			{
				if (Thread.CurrentThread == _thread)
				{
					d(state);
					return;
				}
				using (var done = new ManualResetEventSlim())
				{
					Post(s => { try { d(s); } finally { done.Set(); } }, state);
					done.Wait();
				}
			}
		}

		/// <summary>Starts the app as Android does: creates the application, then its launcher activity
		/// (the one marked MainLauncher in the application's assembly).</summary>
		public static Activity Launch(Application application)
		{
			Application.Context = application;
			OnMainThread(application.OnCreate);
			var launcher = application.GetType().Assembly.GetTypes()
				.FirstOrDefault(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
			if (launcher == null)
				throw new InvalidOperationException("No activity has MainLauncher = true in " + application.GetType().Assembly.GetName().Name);
			StartActivity(application, new Intent(application, launcher) { Action = Intent.ActionMain });
			return Top;
		}

		public static void StartActivity(Context from, Intent intent) => OnMainThread(() => Start(intent));

		static void Start(Intent intent)
		{
			var type = intent.Component ?? Manifest.Resolve(intent);
			if (type == null)
			{
				OutsideIntents.Add(intent);
				return;
			}

			var attribute = type.GetCustomAttribute<ActivityAttribute>();
			if ((intent.Flags & ActivityFlags.ClearTask) != 0)
				foreach (var activity in Stack.ToArray().Reverse())
					Finish(activity);

			var singleTop = (intent.Flags & ActivityFlags.SingleTop) != 0 || attribute?.LaunchMode == LaunchMode.SingleTop;
			var existing = Stack.LastOrDefault(a => a.GetType() == type);
			if (existing != null && (intent.Flags & ActivityFlags.ClearTop) != 0)
			{
				foreach (var above in Stack.Skip(Stack.IndexOf(existing) + 1).Reverse().ToArray())
					Finish(above);
				if (singleTop)
				{
					existing.Intent = intent;
					existing.PerformNewIntent(intent);
					return;
				}
				Finish(existing);
			}
			else if (singleTop && Top != null && Top.GetType() == type)
			{
				Top.Intent = intent;
				Top.PerformNewIntent(intent);
				return;
			}

			var previous = Top;
			if (previous?.State == ActivityState.Resumed)
				Pause(previous);

			var created = (Activity)Activator.CreateInstance(type);
			created.Intent = intent;
			Stack.Add(created);
			created.PerformCreate(null);
			created.State = ActivityState.Created;
			if (created.IsFinishing)
				return;
			created.PerformStart();
			created.State = ActivityState.Started;
			created.PerformResume();
			created.State = ActivityState.Resumed;
			ActivityStarted?.Invoke(created);

			if (previous != null && Stack.Contains(previous) && previous.State == ActivityState.Paused)
			{
				previous.PerformStop();
				previous.State = ActivityState.Stopped;
				if (previous.GetType().GetCustomAttribute<ActivityAttribute>()?.NoHistory == true
					|| (previous.Intent != null && (previous.Intent.Flags & ActivityFlags.NoHistory) != 0))
					previous.Finish();
			}
		}

		/// <summary>Finishes the activity: it pauses, the one below comes back, then it stops and is destroyed.</summary>
		public static void Finish(Activity activity) => OnMainThread(() => Close(activity));

		static void Close(Activity activity)
		{
			if (!Stack.Contains(activity))
				return;
			activity.IsFinishing = true;
			var wasTop = activity == Top;
			if (activity.State == ActivityState.Resumed)
				Pause(activity);
			Stack.Remove(activity);
			// The one below comes back; it is only paused when the finished one had not yet come up.
			if (wasTop && Top != null && Top.State == ActivityState.Stopped)
			{
				Top.PerformRestart();
				Top.PerformStart();
				Top.State = ActivityState.Started;
			}
			if (wasTop && Top != null && (Top.State == ActivityState.Started || Top.State == ActivityState.Paused))
			{
				Top.PerformResume();
				Top.State = ActivityState.Resumed;
			}
			if (activity.State == ActivityState.Paused || activity.State == ActivityState.Started)
			{
				activity.PerformStop();
				activity.State = ActivityState.Stopped;
			}
			if (activity.State != ActivityState.Destroyed)
			{
				activity.PerformDestroy();
				activity.State = ActivityState.Destroyed;
				activity.IsDestroyed = true;
			}
		}

		/// <summary>The back key: the shown activity handles it.</summary>
		public static void Back() => OnMainThread(() => Top?.OnBackPressed());

		/// <summary>The task goes to the background: the shown activity pauses and stops.</summary>
		public static bool MoveTaskToBack()
		{
			var moved = false;
			OnMainThread(() => moved = MoveToBack());
			return moved;
		}

		static bool MoveToBack()
		{
			var top = Top;
			if (top == null)
				return false;
			if (top.State == ActivityState.Resumed)
				Pause(top);
			top.PerformStop();
			top.State = ActivityState.Stopped;
			return true;
		}

		static void Pause(Activity activity)
		{
			activity.PerformPause();
			activity.State = ActivityState.Paused;
		}
	}

	public class Service : ContextWrapper
	{
		public Service() { }
		protected Service(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }
	}

	public class Dialog : Java.Lang.Object, IDialogInterface
	{
		public Dialog(Context context) { Context = context; }

		public Context Context { get; }
		public bool IsShowing { get; private set; }
		public bool Cancelable { get; private set; } = true;
		public Window Window => _window ??= new Window(Context);
		public View ContentView { get; private set; }
		Window _window;

		public void SetContentView(View view) => ContentView = view;
		public void SetCancelable(bool flag) => Cancelable = flag;
		public virtual void Show()
		{
			IsShowing = true;
			ActivityThread.Dialogs.Add(this);
		}

		public void Dismiss()
		{
			if (!IsShowing)
				return;
			IsShowing = false;
		}

		public void Cancel()
		{
			Dismiss();
		}
	}

	public class AlertDialog : Dialog
	{
		internal AlertDialog(Context context) : base(context) { }

		public string Title { get; internal set; }

		public class Builder : Java.Lang.Object
		{
			readonly AlertDialog _dialog;

			public Builder(Context context) { _dialog = new AlertDialog(context); }
			public Builder(Context context, int themeResId) : this(context) { }

			public Builder SetView(View view) { _dialog.SetContentView(view); return this; }
			public Builder SetTitle(string title) { _dialog.Title = title; return this; }
			public Builder SetCancelable(bool cancelable) { _dialog.SetCancelable(cancelable); return this; }
			public AlertDialog Create() => _dialog;

			public AlertDialog Show()
			{
				_dialog.Show();
				return _dialog;
			}
		}
	}
}

namespace Android.App.Job
{
	public class JobParameters : Java.Lang.Object
	{
		public JobParameters(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }
	}

	public abstract class JobService : Service
	{
		protected JobService() { }
		protected JobService(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }

		public abstract bool OnStartJob(JobParameters @params);
		public abstract bool OnStopJob(JobParameters @params);
	}
}
