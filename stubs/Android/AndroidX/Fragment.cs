// Stand-in for AndroidX.Fragment (Android is not on this machine): fragments, their manager and
// transactions. A committed transaction applies at once; each fragment follows its activity's
// lifecycle (attach, create, create view, start, resume and back down), hidden ones are marked hidden;
// one removed by a transaction on the back stack only stops and loses its view until the back stack pops.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;

namespace AndroidX.Fragment.App
{
	public class Fragment : Java.Lang.Object
	{
		public Fragment() { }
		protected Fragment(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }

		public Bundle Arguments { get; set; }
		public Context Context => Activity;
		public FragmentActivity Activity { get; private set; }
		public FragmentManager FragmentManager { get; private set; }
		public FragmentManager ChildFragmentManager => _child ??= new FragmentManager(Activity, this);
		FragmentManager _child;
		public View View { get; private set; }
		public int Id { get; internal set; }
		public string Tag { get; internal set; }
		public bool IsHidden { get; internal set; }
		public bool IsAdded => FragmentManager != null;
		public bool IsResumed => State == ActivityState.Resumed;
		public bool IsVisible => IsAdded && !IsHidden && View != null;
		/// <summary>Where the fragment is in its lifecycle.</summary>
		public ActivityState State { get; private set; }
		public Android.Content.Res.Resources Resources => Activity?.Resources;
		public LayoutInflater LayoutInflater => new LayoutInflater(Activity);

		public FragmentActivity RequireActivity() => Activity ?? throw new InvalidOperationException("Fragment " + this + " not attached to an activity.");

		public virtual void OnAttach(Context context) { }
		public virtual void OnCreate(Bundle savedInstanceState) { }
		public virtual View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) => null;
		public virtual void OnViewCreated(View view, Bundle savedInstanceState) { }
		public virtual void OnActivityCreated(Bundle savedInstanceState) { }
		public virtual void OnStart() { }
		public virtual void OnResume() { }
		public virtual void OnPause() { }
		public virtual void OnStop() { }
		public virtual void OnDestroyView() { }
		public virtual void OnDestroy() { }
		public virtual void OnDetach() { }
		public virtual void OnHiddenChanged(bool hidden) { }

		/// <summary>Moves the fragment up or down its lifecycle to the state given.</summary>
		internal void MoveTo(ActivityState target, FragmentManager manager)
		{
			if (InBackStack && target != ActivityState.Destroyed)
			{
				InBackStack = false;
				View = OnCreateView(new LayoutInflater(Activity), null, null);
				if (View != null)
					OnViewCreated(View, null);
			}
			if (State == ActivityState.Initialized && target != ActivityState.Destroyed)
			{
				FragmentManager = manager;
				Activity = manager.Activity;
				OnAttach(Activity);
				OnCreate(null);
				// Views are created with a null container and no saved state in this stub; Android
				// passes the container view the fragment goes into.
				View = OnCreateView(new LayoutInflater(Activity), null, null);
				if (View != null)
					OnViewCreated(View, null);
				OnActivityCreated(null);
				State = ActivityState.Created;
			}
			if (target == ActivityState.Started || target == ActivityState.Resumed)
			{
				if (State == ActivityState.Created || State == ActivityState.Stopped)
				{
					OnStart();
					State = ActivityState.Started;
				}
				if (target == ActivityState.Resumed && (State == ActivityState.Started || State == ActivityState.Paused))
				{
					OnResume();
					State = ActivityState.Resumed;
				}
				return;
			}
			if (State == ActivityState.Resumed)
			{
				OnPause();
				State = ActivityState.Paused;
			}
			if (target == ActivityState.Paused)
				return;
			if (State == ActivityState.Paused || State == ActivityState.Started)
			{
				OnStop();
				State = ActivityState.Stopped;
			}
			if (target == ActivityState.Destroyed && State != ActivityState.Initialized && State != ActivityState.Destroyed)
			{
				if (View != null)
					OnDestroyView();
				View = null;
				OnDestroy();
				OnDetach();
				State = ActivityState.Destroyed;
				FragmentManager = null;
				Activity = null;
			}
		}

		internal void ResetState() => State = ActivityState.Initialized;

		/// <summary>Removed by a transaction on the back stack: it stops and loses its view, but is not destroyed.</summary>
		internal bool InBackStack { get; private set; }

		internal void MoveToBackStack(FragmentManager manager)
		{
			MoveTo(ActivityState.Stopped, manager);
			if (View != null)
				OnDestroyView();
			View = null;
			InBackStack = true;
		}
	}

	public class FragmentActivity : Android.App.Activity
	{
		FragmentManager _fragments;

		public FragmentActivity() { }
		protected FragmentActivity(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }

		public FragmentManager SupportFragmentManager => _fragments ??= new FragmentManager(this, null);

		/// <summary>Also adds the fragments the layout declares, under their ids.</summary>
		public override void SetContentView(int layoutResId)
		{
			base.SetContentView(layoutResId);
			var transaction = SupportFragmentManager.BeginTransaction();
			foreach (var declared in ContentLayout.Fragments)
			{
				var type = Layout.FindClass(declared.Value);
				if (type != null && SupportFragmentManager.FindFragmentById(declared.Key) == null)
					transaction.Add(declared.Key, (Fragment)Activator.CreateInstance(type));
			}
			transaction.Commit();
		}

		protected override void OnStart()
		{
			base.OnStart();
			SupportFragmentManager.MoveAll(ActivityState.Started);
		}

		protected override void OnResume()
		{
			base.OnResume();
			SupportFragmentManager.MoveAll(ActivityState.Resumed);
		}

		protected override void OnPause()
		{
			SupportFragmentManager.MoveAll(ActivityState.Paused);
			base.OnPause();
		}

		protected override void OnStop()
		{
			SupportFragmentManager.MoveAll(ActivityState.Stopped);
			base.OnStop();
		}

		protected override void OnDestroy()
		{
			SupportFragmentManager.MoveAll(ActivityState.Destroyed);
			base.OnDestroy();
		}
	}

	public class FragmentManager : Java.Lang.Object
	{
		readonly List<Fragment> _added = new List<Fragment>();
		readonly List<FragmentTransaction> _backStack = new List<FragmentTransaction>();
		readonly Fragment _parent;

		internal FragmentManager(FragmentActivity activity, Fragment parent)
		{
			Activity = activity;
			_parent = parent;
		}

		internal FragmentActivity Activity { get; }

		public IList<Fragment> Fragments => _added.ToList();

		public FragmentTransaction BeginTransaction() => new FragmentTransaction(this);

		public Fragment FindFragmentById(int id) => _added.LastOrDefault(f => f.Id == id);


		/// <summary>
		/// Pops at once in this stub; Android's popBackStack only enqueues the pop, which runs
		/// later on the main thread.
		/// </summary>
		public void PopBackStack() => PopBackStackImmediate();

		public bool PopBackStackImmediate()
		{
			if (_backStack.Count == 0)
				return false;
			var last = _backStack[_backStack.Count - 1];
			_backStack.RemoveAt(_backStack.Count - 1);
			last.Reverse();
			return true;
		}

		ActivityState HostState
		{
			get
			{
				var state = _parent?.State ?? Activity?.State ?? ActivityState.Created;
				return state == ActivityState.Initialized ? ActivityState.Created : state;
			}
		}

		internal void Add(Fragment fragment, int containerId, string tag)
		{
			if (_added.Contains(fragment))
				return;
			fragment.Id = containerId;
			fragment.Tag = tag;
			if (!fragment.InBackStack)
				fragment.ResetState();
			_added.Add(fragment);
			fragment.MoveTo(HostState, this);
		}

		internal void Remove(Fragment fragment, bool toBackStack = false)
		{
			if (!_added.Remove(fragment))
				return;
			if (toBackStack)
				fragment.MoveToBackStack(this);
			else
				fragment.MoveTo(ActivityState.Destroyed, this);
		}

		internal IList<Fragment> InContainer(int containerId) => _added.Where(f => f.Id == containerId).ToList();

		internal void SetHidden(Fragment fragment, bool hidden)
		{
			if (fragment == null || fragment.IsHidden == hidden)
				return;
			fragment.IsHidden = hidden;
			fragment.OnHiddenChanged(hidden);
		}

		internal void PushBackStack(FragmentTransaction transaction) => _backStack.Add(transaction);

		internal void MoveAll(ActivityState state)
		{
			foreach (var fragment in _added.ToArray())
				fragment.MoveTo(state, this);
		}
	}

	public class FragmentTransaction : Java.Lang.Object
	{
		readonly FragmentManager _manager;
		readonly List<Action> _operations = new List<Action>();
		readonly List<Action> _reverse = new List<Action>();
		bool _addToBackStack;

		internal FragmentTransaction(FragmentManager manager) { _manager = manager; }

		public FragmentTransaction Add(int containerViewId, Fragment fragment) => Add(containerViewId, fragment, null);

		public FragmentTransaction Add(int containerViewId, Fragment fragment, string tag)
		{
			_operations.Add(() =>
			{
				_manager.Add(fragment, containerViewId, tag);
				_reverse.Insert(0, () => _manager.Remove(fragment));
			});
			return this;
		}

		public FragmentTransaction Replace(int containerViewId, Fragment fragment) => Replace(containerViewId, fragment, null);

		public FragmentTransaction Replace(int containerViewId, Fragment fragment, string tag)
		{
			_operations.Add(() =>
			{
				foreach (var old in _manager.InContainer(containerViewId))
				{
					_manager.Remove(old, _addToBackStack);
					_reverse.Insert(0, () => _manager.Add(old, containerViewId, old.Tag));
				}
				_manager.Add(fragment, containerViewId, tag);
				_reverse.Insert(0, () => _manager.Remove(fragment));
			});
			return this;
		}

		public FragmentTransaction Remove(Fragment fragment)
		{
			_operations.Add(() =>
			{
				var id = fragment.Id;
				var tag = fragment.Tag;
				_manager.Remove(fragment, _addToBackStack);
				_reverse.Insert(0, () => _manager.Add(fragment, id, tag));
			});
			return this;
		}

		public FragmentTransaction Hide(Fragment fragment)
		{
			_operations.Add(() =>
			{
				_manager.SetHidden(fragment, true);
				_reverse.Insert(0, () => _manager.SetHidden(fragment, false));
			});
			return this;
		}

		public FragmentTransaction Show(Fragment fragment)
		{
			_operations.Add(() =>
			{
				_manager.SetHidden(fragment, false);
				_reverse.Insert(0, () => _manager.SetHidden(fragment, true));
			});
			return this;
		}

		/// <summary>
		/// The name is ignored in this stub; Android keeps it on the back stack entry so a later
		/// pop can go back to that named entry.
		/// </summary>
		public FragmentTransaction AddToBackStack(string name)
		{
			_addToBackStack = true;
			return this;
		}


		/// <summary>
		/// Runs every operation at once and always returns 0 in this stub; Android schedules the
		/// commit to run later on the main thread and returns the back stack entry's id, or a
		/// negative number when the transaction was not added to the back stack.
		/// </summary>
		public int Commit()
		{
			foreach (var operation in _operations)
				operation();
			if (_addToBackStack)
				_manager.PushBackStack(this);
			return 0;
		}


		internal void Reverse()
		{
			foreach (var undo in _reverse.ToArray())
				undo();
		}
	}

	/// <summary>Feeds a view pager one fragment per page.</summary>
	public abstract class FragmentPagerAdapter : AndroidX.ViewPager.Widget.PagerAdapter
	{
		protected FragmentPagerAdapter(FragmentManager fm) { Manager = fm; }

		internal FragmentManager Manager { get; }

		public abstract Fragment GetItem(int position);
	}
}
