/*
 * Exposes a Java nested class to .NET: each managed getter forwards to the Java method through
 * JNI, and the static n_ callbacks let Java reach a managed subclass that overrides a getter. The
 * delegates behind those callbacks are created on first request and then cached. The shared
 * _members table resolves the Java class once for this type, and every call goes through it.
 * Instances are only created around an existing Java object.
 */
using System;
using Android.Runtime;

namespace Com.Batch.Android
{
	public partial class BatchImageContent {
		// Metadata.xml XPath class reference: path="/api/package[@name='com.batch.android']/class[@name='BatchImageContent.Action']"
		[global::Android.Runtime.Register ("com/batch/android/BatchImageContent$Action", DoNotGenerateAcw=true)]
		public partial class Action : global::Java.Lang.Object {
	
			/// <summary>
			/// Keyed by the Java class name in JNI form, with slashes for packages and $ for the
			/// nested class; a wrong name makes method lookups fail at first use.
			/// </summary>
			static readonly global::Java.Interop.JniPeerMembers _members = new global::Android.Runtime.XAPeerMembers ("com/batch/android/BatchImageContent$Action", typeof (Action));
	
			internal static new IntPtr class_ref {
				get {
					return _members.JniPeerType.PeerReference.Handle;
				}
			}
	
			public override global::Java.Interop.JniPeerMembers JniPeerMembers {
				get { return _members; }
			}
	
			protected override IntPtr ThresholdClass {
				get { return _members.JniPeerType.PeerReference.Handle; }
			}
	
			protected override global::System.Type ThresholdType {
				get { return _members.ManagedPeerType; }
			}
	
			/// <summary>
			/// Wraps an existing Java object; transfer decides whether this wrapper takes over the
			/// JNI reference it is given.
			/// </summary>
			protected Action (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}
			static Delegate cb_getArgs;
#pragma warning disable 0169
			/// <summary>
			/// Named as the handler in the Register attribute on Args; the delegate is built once
			/// and cached in cb_getArgs, so later requests reuse it.
			/// </summary>
			static Delegate GetGetArgsHandler ()
			{
				if (cb_getArgs == null)
					cb_getArgs = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetArgs);
				return cb_getArgs;
			}
	
			/// <summary>
			/// Java-to-managed entry point: DoNotTransfer leaves the incoming handle with its
			/// caller, and the managed result goes back as a new local reference for Java to own.
			/// </summary>
			static IntPtr n_GetArgs (IntPtr jnienv, IntPtr native__this)
			{
				global::Com.Batch.Android.BatchImageContent.Action __this = global::Java.Lang.Object.GetObject<global::Com.Batch.Android.BatchImageContent.Action> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				return JNIEnv.ToLocalJniHandle (__this.Args);
			}
#pragma warning restore 0169
	
			public virtual unsafe global::Com.Batch.Android.Json.JSONObject Args {
				[global::Android.Runtime.Register ("getArgs", "()Lcom/batch/android/json/JSONObject;", "GetGetArgsHandler")]
				get {
					// TransferLocalRef hands the local reference from the Java call to the
					// wrapper, so it is released here rather than kept open.
					return global::Java.Lang.Object.GetObject<global::Com.Batch.Android.Json.JSONObject> (_members.InstanceMethods.InvokeVirtualObjectMethod ("getArgs.()Lcom/batch/android/json/JSONObject;", this, null).Handle, JniHandleOwnership.TransferLocalRef);
				}
			}
	
			static Delegate cb_getAction;
#pragma warning disable 0169
			static Delegate GetGetActionHandler ()
			{
				if (cb_getAction == null)
					cb_getAction = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetAction);
				return cb_getAction;
			}
	
			static IntPtr n_GetAction (IntPtr jnienv, IntPtr native__this)
			{
				global::Com.Batch.Android.BatchImageContent.Action __this = global::Java.Lang.Object.GetObject<global::Com.Batch.Android.BatchImageContent.Action> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				return JNIEnv.NewString (__this.GetAction ());
			}
#pragma warning restore 0169
	
			[global::Android.Runtime.Register ("getAction", "()Ljava/lang/String;", "GetGetActionHandler")]
			public virtual unsafe string GetAction ()
			{
				// Reads the Java string into a managed string and frees the local reference in the
				// same call.
				return JNIEnv.GetString (_members.InstanceMethods.InvokeVirtualObjectMethod ("getAction.()Ljava/lang/String;", this, null).Handle, JniHandleOwnership.TransferLocalRef);
			}
	
		}
	}
}
