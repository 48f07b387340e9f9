/*
 * Binds managed types to Java classes of a library so the app can create Java objects and call
 * Java methods through JNI. Most types only wrap a Java reference handed to them and declare no
 * members of their own. Config, BatchActivityLifecycleHelper and the nested Batch classes each
 * hold a static JniPeerMembers, which resolves a Java method from a "name.signature" string. Their
 * constructors create the Java object, adopt the returned local reference as the handle, then
 * finish creation. Their calls pass arguments in a stackalloc'd JniArgumentValue array and turn
 * returned references back into managed strings or peers.
 */
using System;
using Android.App;
using Android.OS;
using Android.Runtime;
using Java.Interop;

namespace Com.Batch.Android.Json {
	/// <summary>
	/// DoNotGenerateAcw maps this type onto an existing Java class, so no Java wrapper class is
	/// generated for it. The (IntPtr, JniHandleOwnership) constructor is how the runtime wraps a
	/// reference that Java hands back.
	/// </summary>
	[Register ("com/batch/android/json/JSONObject", DoNotGenerateAcw = true)]
	public class JSONObject : global::Java.Lang.Object {
		public JSONObject (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}
	}
}

namespace Com.Batch.Android {
	/// <summary>
	/// The third Register argument names the invoker type that the runtime uses to wrap Java
	/// objects implementing this interface.
	/// </summary>
	[Register ("com/batch/android/UserActionSource", "", "Com.Batch.Android.IUserActionSourceInvoker")]
	public interface IUserActionSource : IJavaObject, IDisposable, IJavaPeerable {
	}

	[Register ("com/batch/android/BatchInboxNotificationContent", DoNotGenerateAcw = true)]
	public class BatchInboxNotificationContent : global::Java.Lang.Object {
		public BatchInboxNotificationContent (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}
	}

	[Register ("com/batch/android/BatchNotificationAction", DoNotGenerateAcw = true)]
	public class BatchNotificationAction : global::Java.Lang.Object {
		public BatchNotificationAction (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}
	}

	[Register ("com/batch/android/BatchUserAttribute", DoNotGenerateAcw = true)]
	public class BatchUserAttribute : global::Java.Lang.Object {
		public BatchUserAttribute (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}
	}

	[Register ("com/batch/android/BatchOptOutResultListener$ErrorPolicy", DoNotGenerateAcw = true)]
	public sealed class BatchOptOutResultListenerErrorPolicy : global::Java.Lang.Enum {
		internal BatchOptOutResultListenerErrorPolicy (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}
	}

	[Register ("com/batch/android/BatchInAppMessage", DoNotGenerateAcw = true)]
	public abstract class BatchInAppMessage : BatchMessage {
		protected BatchInAppMessage (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		[Register ("com/batch/android/BatchInAppMessage$Content", "", "Com.Batch.Android.BatchInAppMessage/IContentInvoker")]
		public interface IContent : IJavaObject, IDisposable, IJavaPeerable {
		}
	}

	[Register ("com/batch/android/Config", DoNotGenerateAcw = true)]
	public class Config : global::Java.Lang.Object {
		/// <summary>
		/// Caches the Java class and its method IDs for Config. The JniPeerMembers override returns
		/// the same instance, so the base class resolves calls against this class.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/batch/android/Config", typeof (Config));

		public override JniPeerMembers JniPeerMembers => _members;

		[Register (".ctor", "(Ljava/lang/String;)V", "")]
		public unsafe Config (string apiKey) : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			const string __id = "(Ljava/lang/String;)V";
			// The API key is copied into a new Java string held as a local reference. The finally
			// block deletes that reference whether or not construction throws.
			IntPtr native_apiKey = JNIEnv.NewString (apiKey);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (native_apiKey);
				var __r = _members.InstanceMethods.StartCreateInstance (__id, GetType (), __args);
				// TransferLocalRef makes the peer take over the local reference returned by
				// StartCreateInstance. FinishCreateInstance must follow it with the same signature
				// and arguments.
				SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
				_members.InstanceMethods.FinishCreateInstance (__id, this, __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_apiKey);
			}
		}
	}

	[Register ("com/batch/android/BatchActivityLifecycleHelper", DoNotGenerateAcw = true)]
	public class BatchActivityLifecycleHelper : global::Java.Lang.Object, Application.IActivityLifecycleCallbacks {
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/batch/android/BatchActivityLifecycleHelper", typeof (BatchActivityLifecycleHelper));

		public override JniPeerMembers JniPeerMembers => _members;

		public unsafe BatchActivityLifecycleHelper () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			var __r = _members.InstanceMethods.StartCreateInstance ("()V", GetType (), null);
			SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
			_members.InstanceMethods.FinishCreateInstance ("()V", this, null);
		}

		/// <summary>
		/// All seven lifecycle callbacks share this method. The id is resolved as a virtual Java
		/// method on this object, and the argument array always has two slots. A null activity or
		/// bundle is passed as IntPtr.Zero.
		/// </summary>
		unsafe void Invoke (string id, Activity activity, Bundle bundle = null)
		{
			JniArgumentValue* __args = stackalloc JniArgumentValue [2];
			__args [0] = new JniArgumentValue (activity == null ? IntPtr.Zero : activity.Handle);
			__args [1] = new JniArgumentValue (bundle == null ? IntPtr.Zero : bundle.Handle);
			_members.InstanceMethods.InvokeVirtualVoidMethod (id, this, __args);
		}

		/// <summary>
		/// For example, OnActivityStarted(a) calls Invoke with
		/// "onActivityStarted.(Landroid/app/Activity;)V" and no bundle. The argument array is then
		/// [a.Handle, IntPtr.Zero].
		/// </summary>
		public void OnActivityCreated (Activity activity, Bundle savedInstanceState) => Invoke ("onActivityCreated.(Landroid/app/Activity;Landroid/os/Bundle;)V", activity, savedInstanceState);
		public void OnActivityStarted (Activity activity) => Invoke ("onActivityStarted.(Landroid/app/Activity;)V", activity);
		public void OnActivityResumed (Activity activity) => Invoke ("onActivityResumed.(Landroid/app/Activity;)V", activity);
		public void OnActivityPaused (Activity activity) => Invoke ("onActivityPaused.(Landroid/app/Activity;)V", activity);
		public void OnActivityStopped (Activity activity) => Invoke ("onActivityStopped.(Landroid/app/Activity;)V", activity);
		public void OnActivitySaveInstanceState (Activity activity, Bundle outState) => Invoke ("onActivitySaveInstanceState.(Landroid/app/Activity;Landroid/os/Bundle;)V", activity, outState);
		public void OnActivityDestroyed (Activity activity) => Invoke ("onActivityDestroyed.(Landroid/app/Activity;)V", activity);
	}

	[Register ("com/batch/android/Batch", DoNotGenerateAcw = true)]
	public sealed class Batch : global::Java.Lang.Object {
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/batch/android/Batch", typeof (Batch));

		internal Batch (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		[Register ("setConfig", "(Lcom/batch/android/Config;)V", "")]
		public static unsafe void SetConfig (Config config)
		{
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue (config == null ? IntPtr.Zero : config.Handle);
			_members.StaticMethods.InvokeVoidMethod ("setConfig.(Lcom/batch/android/Config;)V", __args);
			// Only config's raw handle is in the argument array. GC.KeepAlive keeps config, and
			// with it its Java object, from being collected until the static call has returned.
			GC.KeepAlive (config);
		}

		[Register ("com/batch/android/Batch$User", DoNotGenerateAcw = true)]
		public sealed class User : global::Java.Lang.Object {
			static readonly JniPeerMembers _members = new XAPeerMembers ("com/batch/android/Batch$User", typeof (User));

			internal User (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

			public static unsafe string InstallationID {
				[Register ("getInstallationID", "()Ljava/lang/String;", "")]
				get { return JNIEnv.GetString (_members.StaticMethods.InvokeObjectMethod ("getInstallationID.()Ljava/lang/String;", null).Handle, JniHandleOwnership.TransferLocalRef); }
			}

			[Register ("editor", "()Lcom/batch/android/BatchUserDataEditor;", "")]
			public static unsafe BatchUserDataEditor InvokeEditor ()
			{
				// GetObject wraps the returned reference in a BatchUserDataEditor peer, which
				// takes ownership of the local reference.
				return GetObject<BatchUserDataEditor> (_members.StaticMethods.InvokeObjectMethod ("editor.()Lcom/batch/android/BatchUserDataEditor;", null).Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		[Register ("com/batch/android/Batch$Push", DoNotGenerateAcw = true)]
		public sealed class Push : global::Java.Lang.Object {
			static readonly JniPeerMembers _members = new XAPeerMembers ("com/batch/android/Batch$Push", typeof (Push));

			internal Push (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

			[Register ("setSmallIconResourceId", "(I)V", "")]
			public static unsafe void SetSmallIconResourceId (int resId)
			{
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				// The resource id is passed to Java as a plain int, with no check on the managed
				// side.
				__args [0] = new JniArgumentValue (resId);
				_members.StaticMethods.InvokeVoidMethod ("setSmallIconResourceId.(I)V", __args);
			}
		}

		[Register ("com/batch/android/Batch$EventDispatcher", DoNotGenerateAcw = true)]
		public sealed class EventDispatcher : global::Java.Lang.Object {
			internal EventDispatcher (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

			[Register ("com/batch/android/Batch$EventDispatcher$Type", DoNotGenerateAcw = true)]
			public sealed class Type : global::Java.Lang.Enum {
				internal Type (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}
			}

			[Register ("com/batch/android/Batch$EventDispatcher$Payload", "", "Com.Batch.Android.Batch/EventDispatcher/IPayloadInvoker")]
			public interface IPayload : IJavaObject, IDisposable, IJavaPeerable {
			}
		}
	}
}
