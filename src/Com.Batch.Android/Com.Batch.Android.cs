/*
 * Exposes a Java Android SDK to C# through Xamarin.Android JNI bindings: two Java enums, the
 * concrete UserAction class, and a set of callback interfaces. Each class keeps a static
 * JniPeerMembers table keyed by its Java class name. Every property or method looks up the Java
 * member by a name-plus-JNI-signature string, passes arguments as raw handles, and wraps the
 * returned local reference as a managed peer. The interfaces carry Register attributes naming
 * invoker types, which the runtime uses to wrap Java implementations. Managed implementations of
 * those interfaces can be handed to Java in turn, for example a runnable passed to the UserAction
 * constructor.
 */
using Android.Runtime;
using System;
using System.Collections.Generic;
using Java.Interop;
using Java.Lang;
using Com.Batch.Android.Json;
using Android.OS;
using Android.Content;
using System.Collections;

namespace Com.Batch.Android
{
	/// <summary>
	/// Managed view of a Java enum. DoNotGenerateAcw tells the build not to generate a Java wrapper
	/// class, because the Java class already exists in the SDK.
	/// </summary>
	[Register("com/batch/android/LoggerLevel", DoNotGenerateAcw = true)]
	public sealed class LoggerLevel : Java.Lang.Enum {
		/// <summary>
		/// All JNI class and member lookups for this type go through this table, so the class name
		/// string must match the Java class exactly or every member access fails at run time.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/batch/android/LoggerLevel", typeof (LoggerLevel));

		[Register ("ERROR")]
		public static LoggerLevel Error {
			get {
				// Static fields are read by a "NAME.Ltype;" key. Each call fetches a fresh local
				// reference, and TransferLocalRef lets the wrapper take it over, so callers need
				// not release anything. The other four constants work the same way.
				return Java.Lang.Object.GetObject<LoggerLevel>(_members.StaticFields.GetObjectValue("ERROR.Lcom/batch/android/LoggerLevel;").Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		[Register ("INFO")]
		public static LoggerLevel Info {
			get {
				return Java.Lang.Object.GetObject<LoggerLevel>(_members.StaticFields.GetObjectValue("INFO.Lcom/batch/android/LoggerLevel;").Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		[Register ("INTERNAL")]
		public static LoggerLevel Internal {
			get {
				return Java.Lang.Object.GetObject<LoggerLevel>(_members.StaticFields.GetObjectValue("INTERNAL.Lcom/batch/android/LoggerLevel;").Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		[Register ("VERBOSE")]
		public static LoggerLevel Verbose {
			get {
				return Java.Lang.Object.GetObject<LoggerLevel>(_members.StaticFields.GetObjectValue("VERBOSE.Lcom/batch/android/LoggerLevel;").Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		[Register ("WARNING")]
		public static LoggerLevel Warning {
			get {
				return Java.Lang.Object.GetObject<LoggerLevel>(_members.StaticFields.GetObjectValue("WARNING.Lcom/batch/android/LoggerLevel;").Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		/// <summary>
		/// Raw JNI handle of the Java class, taken from the cached peer type rather than looked up
		/// again on each use.
		/// </summary>
		internal static IntPtr class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		public override JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		 /// <summary>
		 /// ThresholdClass and ThresholdType let the base Java.Lang.Object tell whether an instance
		 /// is exactly this bound type or a managed subclass when it chooses how to dispatch calls.
		 /// </summary>
		 protected override IntPtr ThresholdClass {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		 protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// Wraps an existing Java reference. It is internal, so managed code obtains constants only
		/// through the static properties, ValueOf or Values and never creates new ones.
		/// </summary>
		internal LoggerLevel (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		/// <summary>
		/// Runs the Java canLog method on this constant, passing the other level as its only
		/// argument. A null target is sent as IntPtr.Zero, so any null handling happens on the Java
		/// side.
		/// </summary>
		[Register ("canLog", "(Lcom/batch/android/LoggerLevel;)Z", "")]
		public unsafe bool CanLog (Com.Batch.Android.LoggerLevel targetLevel)
		{
			const string __id = "canLog.(Lcom/batch/android/LoggerLevel;)Z";
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				// Only the raw handle crosses into Java. The GC.KeepAlive in the finally block
				// keeps targetLevel reachable until the call returns, so its Java object cannot be
				// released mid-call.
				__args [0] = new JniArgumentValue ((object) targetLevel == null ? IntPtr.Zero : ((global::Java.Lang.Object) targetLevel).Handle);
				var __rm = _members.InstanceMethods.InvokeAbstractBooleanMethod (__id, this, __args);
				return __rm;
			} finally {
				GC.KeepAlive (targetLevel);
			}
		}
		/// <summary>
		/// Resolves a constant from its Java name by calling the Java enum's static valueOf. An
		/// unknown name makes Java throw rather than return null.
		/// </summary>
		[Register ("valueOf", "(Ljava/lang/String;)Lcom/batch/android/LoggerLevel;", "")]
		public static unsafe Com.Batch.Android.LoggerLevel ValueOf (string name)
		{
			const string __id = "valueOf.(Ljava/lang/String;)Lcom/batch/android/LoggerLevel;";
			// The managed string is copied into a new Java string local reference. The finally
			// block deletes it even when valueOf throws, so repeated lookups do not fill the JNI
			// local reference table.
			IntPtr native_name = JNIEnv.NewString (name);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (native_name);
				var __rm = _members.StaticMethods.InvokeObjectMethod (__id, __args);
				return GetObject<Com.Batch.Android.LoggerLevel> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				JNIEnv.DeleteLocalRef (native_name);
			}
		}

		[Register ("values", "()[Lcom/batch/android/LoggerLevel;", "")]
		public static unsafe Com.Batch.Android.LoggerLevel[] Values ()
		{
			const string __id = "values.()[Lcom/batch/android/LoggerLevel;";
			try {
				// values() passes no arguments, so null is given for the argument pointer.
				// GetArray copies the Java array into a managed array of peers and takes over the
				// array's local reference.
				var __rm = _members.StaticMethods.InvokeObjectMethod (__id, null);
				return (Com.Batch.Android.LoggerLevel[]) JNIEnv.GetArray (__rm.Handle, JniHandleOwnership.TransferLocalRef, typeof (Com.Batch.Android.LoggerLevel));
			} finally {
			}
		}

	}
	/// <summary>
	/// Second Java enum binding, with the same static-field, valueOf and values plumbing as
	/// LoggerLevel, plus two static conversions between an int and a Java EnumSet.
	/// </summary>
	[Register("com/batch/android/PushNotificationType", DoNotGenerateAcw = true)]
	public sealed class PushNotificationType : Java.Lang.Enum {
		/// <summary>
		/// Separate JNI member cache for this enum. It is not shared with LoggerLevel because each
		/// table is tied to one Java class.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/batch/android/PushNotificationType", typeof (PushNotificationType));

		[Register ("ALERT")]
		public static PushNotificationType Alert {
			get {
				return Java.Lang.Object.GetObject<PushNotificationType>(_members.StaticFields.GetObjectValue("ALERT.Lcom/batch/android/PushNotificationType;").Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		[Register ("LIGHTS")]
		public static PushNotificationType Lights {
			get {
				return Java.Lang.Object.GetObject<PushNotificationType>(_members.StaticFields.GetObjectValue("LIGHTS.Lcom/batch/android/PushNotificationType;").Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		[Register ("NONE")]
		public static PushNotificationType None {
			get {
				return Java.Lang.Object.GetObject<PushNotificationType>(_members.StaticFields.GetObjectValue("NONE.Lcom/batch/android/PushNotificationType;").Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		[Register ("SOUND")]
		public static PushNotificationType Sound {
			get {
				return Java.Lang.Object.GetObject<PushNotificationType>(_members.StaticFields.GetObjectValue("SOUND.Lcom/batch/android/PushNotificationType;").Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		[Register ("VIBRATE")]
		public static PushNotificationType Vibrate {
			get {
				return Java.Lang.Object.GetObject<PushNotificationType>(_members.StaticFields.GetObjectValue("VIBRATE.Lcom/batch/android/PushNotificationType;").Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		internal static IntPtr class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		public override JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		 protected override IntPtr ThresholdClass {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		 protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// Runtime-only constructor for wrapping references that Java returns, as in the static
		/// properties below.
		/// </summary>
		internal PushNotificationType (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		/// <summary>
		/// Turns an int into a Java EnumSet of these types. The bit layout is decided entirely by
		/// the Java fromValue method, and no managed mapping exists here.
		/// </summary>
		[Register ("fromValue", "(I)Ljava/util/EnumSet;", "")]
		public static unsafe Java.Util.EnumSet FromValue (int value)
		{
			const string __id = "fromValue.(I)Ljava/util/EnumSet;";
			try {
			    JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			    __args [0] = new JniArgumentValue (value);
			    var __rm = _members.StaticMethods.InvokeObjectMethod (__id, __args);
			    // The returned set is a Java collection wrapped as Java.Util.EnumSet, not a
			    // managed set. Its members are read through Java calls.
			    return GetObject<Java.Util.EnumSet> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
			}
		}

		/// <summary>
		/// Reverse of FromValue: Java computes the int from the set. A null set is sent as a zero
		/// handle.
		/// </summary>
		[Register ("toValue", "(Ljava/util/EnumSet;)I", "")]
		public static unsafe int ToValue (Java.Util.EnumSet types)
		{
			const string __id = "toValue.(Ljava/util/EnumSet;)I";
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue ((object) types == null ? IntPtr.Zero : ((global::Java.Lang.Object) types).Handle);
				var __rm = _members.StaticMethods.InvokeInt32Method (__id, __args);
				return __rm;
			} finally {
				// Keeps the set alive until the Java call has finished reading it through its raw
				// handle.
				GC.KeepAlive (types);
			}
		}

		[Register ("valueOf", "(Ljava/lang/String;)Lcom/batch/android/PushNotificationType;", "")]
		public static unsafe Com.Batch.Android.PushNotificationType ValueOf (string name)
		{
			const string __id = "valueOf.(Ljava/lang/String;)Lcom/batch/android/PushNotificationType;";
			// Same local-reference discipline as LoggerLevel.ValueOf. The Java string is freed in
			// finally whether or not the lookup succeeds.
			IntPtr native_name = JNIEnv.NewString (name);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (native_name);
				var __rm = _members.StaticMethods.InvokeObjectMethod (__id, __args);
				return GetObject<Com.Batch.Android.PushNotificationType> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				JNIEnv.DeleteLocalRef (native_name);
			}
		}

		[Register ("values", "()[Lcom/batch/android/PushNotificationType;", "")]
		public static unsafe Com.Batch.Android.PushNotificationType[] Values ()
		{
			const string __id = "values.()[Lcom/batch/android/PushNotificationType;";
			try {
				var __rm = _members.StaticMethods.InvokeObjectMethod (__id, null);
				return (Com.Batch.Android.PushNotificationType[]) JNIEnv.GetArray (__rm.Handle, JniHandleOwnership.TransferLocalRef, typeof (Com.Batch.Android.PushNotificationType));
			} finally {
			}
		}

	}
	/// <summary>
	/// Binding for a Java class that pairs a string identifier with a runnable. Unlike the enums,
	/// it can be built from managed code and subclassed, and overrides are routed back from Java
	/// through the n_ callbacks.
	/// </summary>
	[Register("com/batch/android/UserAction", DoNotGenerateAcw = true)]
	public class UserAction : Java.Lang.Object {
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/batch/android/UserAction", typeof (UserAction));

		internal static new IntPtr class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		public override JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		 protected override IntPtr ThresholdClass {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		 protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// Used by the runtime to wrap a Java-created instance, and by subclasses that need the
		/// same entry point.
		/// </summary>
		protected UserAction(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

		/// <summary>
		/// Creates the Java object and attaches this managed instance to it. The runnable may be a
		/// managed IUserActionRunnable implementation, which is sent as its Java peer's handle.
		/// </summary>
		[Register (".ctor", "(Ljava/lang/String;Lcom/batch/android/UserActionRunnable;)V", "")]
		public unsafe UserAction (string identifier, Com.Batch.Android.IUserActionRunnable runnable) : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
			{
				// A nonzero handle here means the runtime is building this object for an existing
				// Java instance, so making a second Java object would orphan the first.
				if (Handle != IntPtr.Zero)
					return;
				IntPtr native_identifier = JNIEnv.NewString (identifier);
				try {
					JniArgumentValue* __args = stackalloc JniArgumentValue [2];
					__args [0] = new JniArgumentValue (native_identifier);
					__args [1] = new JniArgumentValue ((object) runnable == null ? IntPtr.Zero : ((global::Java.Lang.Object) runnable).Handle);
					// StartCreateInstance uses GetType(), so a managed subclass gets its own Java
					// wrapper class. SetHandle must run before FinishCreateInstance so that Java
					// constructor code calling overridden methods can already find this managed
					// peer.
					var __r = _members.InstanceMethods.StartCreateInstance ("(Ljava/lang/String;Lcom/batch/android/UserActionRunnable;)V", GetType (), __args);
					SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
					_members.InstanceMethods.FinishCreateInstance ("(Ljava/lang/String;Lcom/batch/android/UserActionRunnable;)V", this, __args);
				} finally {
					// Frees the Java copy of identifier and keeps runnable alive until the
					// constructor call has finished with its raw handle.
					JNIEnv.DeleteLocalRef (native_identifier);
					GC.KeepAlive (runnable);
				}
			}
		/// <summary>
		/// Cached delegate that the runtime registers as the native body of getIdentifier for
		/// managed subclasses. It is built lazily on first request and reused afterwards.
		/// </summary>
		static Delegate cb_getIdentifier;

		static Delegate GetGetIdentifierHandler ()
		{
			if (cb_getIdentifier == null)
				cb_getIdentifier = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetIdentifier);
			return cb_getIdentifier;
		}

		/// <summary>
		/// Entry point when Java calls getIdentifier on a managed subclass. It looks up the peer
		/// without taking the caller's reference, reads the managed Identifier, and returns a new
		/// Java string local reference to Java.
		/// </summary>
		static IntPtr n_GetIdentifier (IntPtr jnienv, IntPtr native__this)
		{
			var __this = global::Java.Lang.Object.GetObject<Com.Batch.Android.UserAction> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.NewString (__this.Identifier);
		}

		/// <summary>
		/// Reads the identifier through a virtual Java call, so a Java-side override applies. The
		/// result string is copied to managed memory and the Java reference is released.
		/// </summary>
		public virtual unsafe string Identifier {
			[Register ("getIdentifier", "()Ljava/lang/String;", "GetGetIdentifierHandler")]
			get {
				const string __id = "getIdentifier.()Ljava/lang/String;";
				try {
					var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null);
					return JNIEnv.GetString (__rm.Handle, JniHandleOwnership.TransferLocalRef);
				} finally {
				}
			}
		}
		/// <summary>
		/// Same lazy delegate caching as cb_getIdentifier, for getRunnable.
		/// </summary>
		static Delegate cb_getRunnable;

		static Delegate GetGetRunnableHandler ()
		{
			if (cb_getRunnable == null)
				cb_getRunnable = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetRunnable);
			return cb_getRunnable;
		}

		/// <summary>
		/// Java-to-managed bridge for Runnable overrides. The managed runnable is converted back to
		/// a local JNI handle for Java to use.
		/// </summary>
		static IntPtr n_GetRunnable (IntPtr jnienv, IntPtr native__this)
		{
			var __this = global::Java.Lang.Object.GetObject<Com.Batch.Android.UserAction> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.ToLocalJniHandle (__this.Runnable);
		}

		/// <summary>
		/// Returns the runnable stored on the Java object, wrapped through GetObject as the managed
		/// interface. A managed implementation may come back as the same peer object.
		/// </summary>
		public virtual unsafe Com.Batch.Android.IUserActionRunnable Runnable {
			[Register ("getRunnable", "()Lcom/batch/android/UserActionRunnable;", "GetGetRunnableHandler")]
			get {
				const string __id = "getRunnable.()Lcom/batch/android/UserActionRunnable;";
				try {
					var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null);
					return GetObject<Com.Batch.Android.IUserActionRunnable> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
				} finally {
				}
			}
		}

	}



	/// <summary>
	/// Callback contract for an asynchronous attribute fetch. OnSuccess receives a map already
	/// converted to a managed dictionary, and OnError carries no detail. Java implementations are
	/// reached through the named invoker type.
	/// </summary>
	[Register ("com/batch/android/BatchAttributesFetchListener", "", "Com.Batch.Android.IBatchAttributesFetchListenerInvoker")]
	public interface IBatchAttributesFetchListener : IJavaObject, IDisposable, IJavaPeerable {
		[Register ("onError", "()V", "GetOnErrorHandler:Com.Batch.Android.IBatchAttributesFetchListenerInvoker, Com.Batch.Android")]
		void OnError ();

		[Register ("onSuccess", "(Ljava/util/Map;)V", "GetOnSuccess_Ljava_util_Map_Handler:Com.Batch.Android.IBatchAttributesFetchListenerInvoker, Com.Batch.Android")]
		void OnSuccess (System.Collections.Generic.IDictionary<string, BatchUserAttribute> p0);

	}


	/// <summary>
	/// Lets app code supply the Intent used for a given context and string. The Java method name
	/// and signature in the attribute must stay exact for the runtime to bind it.
	/// </summary>
	[Register ("com/batch/android/BatchDeeplinkInterceptor", "", "Com.Batch.Android.IBatchDeeplinkInterceptorInvoker")]
	public interface IBatchDeeplinkInterceptor : IJavaObject, IDisposable, IJavaPeerable {

		[Register ("getIntent", "(Landroid/content/Context;Ljava/lang/String;)Landroid/content/Intent;", "GetGetIntent_Landroid_content_Context_Ljava_lang_String_Handler:Com.Batch.Android.IBatchDeeplinkInterceptorInvoker, Com.Batch.Android")]
		Intent GetIntent (global::Android.Content.Context p0, string p1);

	}


	/// <summary>
	/// Receives SDK events as a type plus a payload. Both are nested bindings of the Java
	/// Batch$EventDispatcher class.
	/// </summary>
	[Register ("com/batch/android/BatchEventDispatcher", "", "Com.Batch.Android.IBatchEventDispatcherInvoker")]
	public interface IBatchEventDispatcher : IJavaObject, IDisposable, IJavaPeerable {

		[Register ("dispatchEvent", "(Lcom/batch/android/Batch$EventDispatcher$Type;Lcom/batch/android/Batch$EventDispatcher$Payload;)V", "GetDispatchEvent_Lcom_batch_android_Batch_EventDispatcher_Type_Lcom_batch_android_Batch_EventDispatcher_Payload_Handler:Com.Batch.Android.IBatchEventDispatcherInvoker, Com.Batch.Android")]
		void DispatchEvent (Batch.EventDispatcher.Type p0, Batch.EventDispatcher.IPayload p1);

	}

	/// <summary>
	/// Delegate form of IBatchOptOutResultListener.OnError. It returns the same error policy type,
	/// so a lambda can supply the value Java expects back.
	/// </summary>
	public delegate BatchOptOutResultListenerErrorPolicy BatchOptOutResultOnErrorHandler ();
	/// <summary>
	/// Opt-out completion callback. Unlike the other listeners, OnError returns an ErrorPolicy to
	/// Java instead of void.
	/// </summary>
	[Register ("com/batch/android/BatchOptOutResultListener", "", "Com.Batch.Android.IBatchOptOutResultListenerInvoker")]
	public interface IBatchOptOutResultListener : IJavaObject, IDisposable, IJavaPeerable {
		[Register ("onError", "()Lcom/batch/android/BatchOptOutResultListener$ErrorPolicy;", "GetOnErrorHandler:Com.Batch.Android.IBatchOptOutResultListenerInvoker, Com.Batch.Android")]
		BatchOptOutResultListenerErrorPolicy OnError ();

		[Register ("onSuccess", "()V", "GetOnSuccessHandler:Com.Batch.Android.IBatchOptOutResultListenerInvoker, Com.Batch.Android")]
		void OnSuccess ();

	}


	/// <summary>
	/// Tag-collection fetch callback. The Java onSuccess method is exposed in C# as FetchSuccess,
	/// so implementers must override that name.
	/// </summary>
	[Register ("com/batch/android/BatchTagCollectionsFetchListener", "", "Com.Batch.Android.IBatchTagCollectionsFetchListenerInvoker")]
	public interface IBatchTagCollectionsFetchListener : IJavaObject, IDisposable, IJavaPeerable {
		[Register ("onError", "()V", "GetOnErrorHandler:Com.Batch.Android.IBatchTagCollectionsFetchListenerInvoker, Com.Batch.Android")]
		void OnError ();

		[Register ("onSuccess", "(Ljava/util/Map;)V", "GetFetchSuccess_Ljava_util_Map_Handler:Com.Batch.Android.IBatchTagCollectionsFetchListenerInvoker, Com.Batch.Android")]
		void FetchSuccess (System.Collections.Generic.IDictionary<string, System.Collections.Generic.ICollection<string>> p0);

	}


	/// <summary>
	/// Action source for in-app messages. It extends IUserActionSource, so it can be passed
	/// wherever PerformAction expects a source, and adds the message's custom JSON payload.
	/// </summary>
	[Register ("com/batch/android/InAppMessageUserActionSource", "", "Com.Batch.Android.IInAppMessageUserActionSourceInvoker")]
	public interface IInAppMessageUserActionSource : IUserActionSource, IJavaObject, IDisposable, IJavaPeerable {

		Com.Batch.Android.Json.JSONObject CustomPayload {
			[Register ("getCustomPayload", "()Lcom/batch/android/json/JSONObject;", "GetGetCustomPayloadHandler:Com.Batch.Android.IInAppMessageUserActionSourceInvoker, Com.Batch.Android")]
			get;
		}

	}


	/// <summary>
	/// Logging sink with one method per Java logging call, each taking two strings and a Throwable
	/// exactly as the Java signatures declare.
	/// </summary>
	[Register ("com/batch/android/LoggerDelegate", "", "Com.Batch.Android.ILoggerDelegateInvoker")]
	public interface ILoggerDelegate : IJavaObject, IDisposable, IJavaPeerable {

		[Register ("debug", "(Ljava/lang/String;Ljava/lang/String;Ljava/lang/Throwable;)V", "GetDebug_Ljava_lang_String_Ljava_lang_String_Ljava_lang_Throwable_Handler:Com.Batch.Android.ILoggerDelegateInvoker, Com.Batch.Android")]
		void Debug (string p0, string p1, Java.Lang.Throwable p2);

		[Register ("error", "(Ljava/lang/String;Ljava/lang/String;Ljava/lang/Throwable;)V", "GetError_Ljava_lang_String_Ljava_lang_String_Ljava_lang_Throwable_Handler:Com.Batch.Android.ILoggerDelegateInvoker, Com.Batch.Android")]
		void Error (string p0, string p1, Java.Lang.Throwable p2);

		[Register ("info", "(Ljava/lang/String;Ljava/lang/String;Ljava/lang/Throwable;)V", "GetInfo_Ljava_lang_String_Ljava_lang_String_Ljava_lang_Throwable_Handler:Com.Batch.Android.ILoggerDelegateInvoker, Com.Batch.Android")]
		void Info (string p0, string p1, Java.Lang.Throwable p2);

		[Register ("verbose", "(Ljava/lang/String;Ljava/lang/String;Ljava/lang/Throwable;)V", "GetVerbose_Ljava_lang_String_Ljava_lang_String_Ljava_lang_Throwable_Handler:Com.Batch.Android.ILoggerDelegateInvoker, Com.Batch.Android")]
		void Verbose (string p0, string p1, Java.Lang.Throwable p2);

		[Register ("warn", "(Ljava/lang/String;Ljava/lang/String;Ljava/lang/Throwable;)V", "GetWarn_Ljava_lang_String_Ljava_lang_String_Ljava_lang_Throwable_Handler:Com.Batch.Android.ILoggerDelegateInvoker, Com.Batch.Android")]
		void Warn (string p0, string p1, Java.Lang.Throwable p2);

	}


	/// <summary>
	/// Action source for push notifications, exposing the notification's Android Bundle.
	/// </summary>
	[Register ("com/batch/android/PushUserActionSource", "", "Com.Batch.Android.IPushUserActionSourceInvoker")]
	public interface IPushUserActionSource : IUserActionSource, IJavaObject, IDisposable, IJavaPeerable {

		Bundle PushBundle {
			[Register ("getPushBundle", "()Landroid/os/Bundle;", "GetGetPushBundleHandler:Com.Batch.Android.IPushUserActionSourceInvoker, Com.Batch.Android")]
			get;
		}

	}


	/// <summary>
	/// Action body stored by UserAction. PerformAction gets a context, a string, a JSON object and
	/// the IUserActionSource that triggered it, which may be a push or an in-app message source.
	/// </summary>
	[Register ("com/batch/android/UserActionRunnable", "", "Com.Batch.Android.IUserActionRunnableInvoker")]
	public interface IUserActionRunnable : IJavaObject, IDisposable, IJavaPeerable {

		[Register ("performAction", "(Landroid/content/Context;Ljava/lang/String;Lcom/batch/android/json/JSONObject;Lcom/batch/android/UserActionSource;)V", "GetPerformAction_Landroid_content_Context_Ljava_lang_String_Lcom_batch_android_json_JSONObject_Lcom_batch_android_UserActionSource_Handler:Com.Batch.Android.IUserActionRunnableInvoker, Com.Batch.Android")]
		void PerformAction (global::Android.Content.Context p0, string p1, Com.Batch.Android.Json.JSONObject p2, IUserActionSource p3);

	}

}
