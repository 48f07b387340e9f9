/*
 * Exposes Java classes from the com.batch.android package to C#: a landing-message type, its
 * abstract message base with a nested format enumeration, a fallback wrapper for Java message
 * objects whose class has no managed counterpart, and a message-action type. Each managed class
 * keeps a static JniPeerMembers table keyed by its Java class name. Every member call builds a
 * "name.signature" id string, hands it and the arguments to that table, and turns the returned JNI
 * local reference into a managed object or string. Calls also run the other way: each overridable
 * Java method has a static n_ callback, reached through a lazily created delegate, that finds the
 * managed peer of the Java receiver, calls the managed member and converts the result back into a
 * JNI reference. A managed instance needs a Java handle before any member call; the public
 * constructors create one, and the (IntPtr, JniHandleOwnership) constructors receive one from the
 * runtime.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Com.Batch.Android
{
	// Metadata.xml XPath class reference: path="/api/package[@name='com.batch.android']/class[@name='BatchLandingMessage']"
	[global::Android.Runtime.Register ("com/batch/android/BatchLandingMessage", DoNotGenerateAcw=true)]
	public partial class BatchLandingMessage : global::Com.Batch.Android.BatchMessage, global::Com.Batch.Android.IPushUserActionSource {

		/// <summary>
		/// Raw JNI handle of the Java class BatchLandingMessage, read from the shared member table.
		/// It hides BatchMessage.class_ref so that each class reports its own Java class and not
		/// its base's.
		/// </summary>
		internal new static IntPtr class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		// The following are fields from: com.batch.android.BatchLandingMessage
		static readonly global::Java.Interop.JniPeerMembers _members = new global::Android.Runtime.XAPeerMembers ("com/batch/android/BatchLandingMessage", typeof (global::Com.Batch.Android.BatchLandingMessage));
		/// <summary>
		/// Base Java.Lang.Object looks members up through this table. Returning this class's own
		/// table makes ids such as "getPushBundle.()Landroid/os/Bundle;" resolve against
		/// com/batch/android/BatchLandingMessage rather than against the base class.
		/// </summary>
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}
		/// <summary>
		/// The runtime compares an instance's runtime type with ThresholdClass and ThresholdType to
		/// tell a plain wrapper of a Java object apart from an instance of a managed subclass.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}
		/// <summary>
		/// Wraps an existing Java object instead of creating one. transfer says whether the wrapper
		/// takes over the given reference or leaves it with the caller; the runtime uses this when
		/// a Java BatchLandingMessage reaches managed code, for example from GetMessageForBundle.
		/// </summary>
		protected BatchLandingMessage (IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base (javaReference, transfer) {}

		// Metadata.xml XPath constructor reference: path="/api/package[@name='com.batch.android']/class[@name='BatchLandingMessage']/constructor[@name='BatchLandingMessage' and count(parameter)=2 and parameter[1][@type='android.os.Bundle'] and parameter[2][@type='com.batch.android.json.JSONObject']]"
		[global::Android.Runtime.Register (".ctor", "(Landroid/os/Bundle;Lcom/batch/android/json/JSONObject;)V", "")]
		protected unsafe BatchLandingMessage (global::Android.OS.Bundle rawPayload, global::Com.Batch.Android.Json.JSONObject parsedLanding)
			: base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// The base call with IntPtr.Zero leaves Handle unset. A non-zero handle here means the
			// Java side has already built this object and activated its managed peer, so a second
			// Java instance must not be created.
			if (((global::Java.Lang.Object) this).Handle != IntPtr.Zero)
				return;

			// The id is the JNI constructor signature: it takes a Bundle and a JSONObject and
			// returns void.
			const string __id = "(Landroid/os/Bundle;Lcom/batch/android/json/JSONObject;)V";
			try {
				var __args = stackalloc global::Java.Interop.JniArgumentValue [2];
				// A null argument is passed as IntPtr.Zero, which Java receives as null.
				__args [0] = new global::Java.Interop.JniArgumentValue ((rawPayload == null) ? IntPtr.Zero : ((global::Java.Lang.Object) rawPayload).Handle);
				__args [1] = new global::Java.Interop.JniArgumentValue ((parsedLanding == null) ? IntPtr.Zero : ((global::Java.Lang.Object) parsedLanding).Handle);
				// StartCreateInstance works from the runtime type of this. For a managed subclass
				// that type has its own Java class, so Java-side virtual calls on the new object
				// reach the managed overrides.
				var __r = _members.InstanceMethods.StartCreateInstance (__id, ((object) this).GetType (), __args);
				// TransferLocalRef lets the wrapper take ownership of the local reference.
				// FinishCreateInstance then completes construction with the same arguments, which
				// is why __args must stay valid across both calls.
				SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
				_members.InstanceMethods.FinishCreateInstance (__id, this, __args);
			} finally {
				// KeepAlive keeps both argument wrappers reachable until the JNI calls return.
				// Without it, a collection could release their Java references while the raw
				// handles in __args are still in use.
				global::System.GC.KeepAlive (rawPayload);
				global::System.GC.KeepAlive (parsedLanding);
			}
		}

		/// <summary>
		/// Cached callback delegate for getPushBundle; it is built on the first request and reused
		/// after that.
		/// </summary>
		static global::System.Delegate cb_getPushBundle;
#pragma warning disable 0169
		/// <summary>
		/// The third argument of the Register attribute on PushBundle names this method. The
		/// runtime calls it when it registers native methods for a managed subclass that overrides
		/// the property, so Java calls to getPushBundle reach that override. Nothing in C# calls it
		/// by name, which is why warnings are silenced around it.
		/// </summary>
		static global::System.Delegate GetGetPushBundleHandler ()
		{
			// JNINativeWrapper.CreateDelegate wraps n_GetPushBundle so that an exception thrown in
			// managed code is handled at the JNI boundary instead of unwinding through native
			// frames.
			if (cb_getPushBundle == null)
				cb_getPushBundle = global::Android.Runtime.JNINativeWrapper.CreateDelegate (new Func<IntPtr, IntPtr, IntPtr> (n_GetPushBundle));
			return cb_getPushBundle;
		}

		/// <summary>
		/// Runs when Java calls getPushBundle on a managed subclass. The receiver reference belongs
		/// to the Java caller, hence DoNotTransfer. The result goes back as a new local reference,
		/// or as IntPtr.Zero for null.
		/// </summary>
		static IntPtr n_GetPushBundle (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Batch.Android.BatchLandingMessage __this = global::Java.Lang.Object.GetObject<global::Com.Batch.Android.BatchLandingMessage> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return global::Android.Runtime.JNIEnv.ToLocalJniHandle (__this.PushBundle);
		}
#pragma warning restore 0169

		/// <summary>
		/// Calls the Java getter on every read; nothing is cached on the managed side.
		/// </summary>
		public virtual unsafe global::Android.OS.Bundle PushBundle {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.batch.android']/class[@name='BatchLandingMessage']/method[@name='getPushBundle' and count(parameter)=0]"
			[global::Android.Runtime.Register ("getPushBundle", "()Landroid/os/Bundle;", "GetGetPushBundleHandler")]
			get {
				const string __id = "getPushBundle.()Landroid/os/Bundle;";
				try {
					// For a plain wrapper the call dispatches virtually. For a managed subclass it
					// calls this class's Java method nonvirtually, so an override that calls
					// base.PushBundle does not loop back into itself.
					var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null);
					// GetObject takes ownership of the returned local reference and returns the
					// Bundle's wrapper, or null when Java returned null.
					return global::Java.Lang.Object.GetObject<global::Android.OS.Bundle> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
				} finally {
				}
			}
		}

		/// <summary>
		/// Callback delegate for the Java method a, created on first use like cb_getPushBundle.
		/// </summary>
		static global::System.Delegate cb_a;
#pragma warning disable 0169
		static global::System.Delegate GetAHandler ()
		{
			if (cb_a == null)
				cb_a = global::Android.Runtime.JNINativeWrapper.CreateDelegate (new Func<IntPtr, IntPtr, IntPtr> (n_A));
			return cb_a;
		}

		/// <summary>
		/// Java-to-managed entry for a. It follows the same pattern as n_GetPushBundle: it borrows
		/// the receiver and returns the JSONObject result as a new local reference.
		/// </summary>
		static IntPtr n_A (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Batch.Android.BatchLandingMessage __this = global::Java.Lang.Object.GetObject<global::Com.Batch.Android.BatchLandingMessage> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return global::Android.Runtime.JNIEnv.ToLocalJniHandle (__this.A ());
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.batch.android']/class[@name='BatchLandingMessage']/method[@name='a' and count(parameter)=0]"
		[global::Android.Runtime.Register ("a", "()Lcom/batch/android/json/JSONObject;", "GetAHandler")]
		protected override unsafe global::Com.Batch.Android.Json.JSONObject A ()
		{
			const string __id = "a.()Lcom/batch/android/json/JSONObject;";
			try {
				// A overrides the abstract BatchMessage.A and forwards to the Java method a of
				// BatchLandingMessage. A managed subclass may override it again, and GetAHandler
				// serves that case.
				var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null);
				return global::Java.Lang.Object.GetObject<global::Com.Batch.Android.Json.JSONObject> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
			}
		}

		/// <summary>
		/// Callback delegate for the Java method b, created on first use.
		/// </summary>
		static global::System.Delegate cb_b;
#pragma warning disable 0169
		static global::System.Delegate GetBHandler ()
		{
			if (cb_b == null)
				cb_b = global::Android.Runtime.JNINativeWrapper.CreateDelegate (new Func<IntPtr, IntPtr, IntPtr> (n_B));
			return cb_b;
		}

		static IntPtr n_B (IntPtr jnienv, IntPtr native__this)
		{
			// Java-to-managed entry for b; it borrows the receiver and returns the JSONObject as a
			// new local reference.
			global::Com.Batch.Android.BatchLandingMessage __this = global::Java.Lang.Object.GetObject<global::Com.Batch.Android.BatchLandingMessage> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return global::Android.Runtime.JNIEnv.ToLocalJniHandle (__this.B ());
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.batch.android']/class[@name='BatchLandingMessage']/method[@name='b' and count(parameter)=0]"
		[global::Android.Runtime.Register ("b", "()Lcom/batch/android/json/JSONObject;", "GetBHandler")]
		protected override unsafe global::Com.Batch.Android.Json.JSONObject B ()
		{
			const string __id = "b.()Lcom/batch/android/json/JSONObject;";
			try {
				// Same dispatch rule as in the PushBundle getter: it is virtual for a plain
				// wrapper and nonvirtual for a managed subclass.
				var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null);
				return global::Java.Lang.Object.GetObject<global::Com.Batch.Android.Json.JSONObject> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
			}
		}

		/// <summary>
		/// Callback delegate for the Java method c, created on first use.
		/// </summary>
		static global::System.Delegate cb_c;
#pragma warning disable 0169
		static global::System.Delegate GetCHandler ()
		{
			if (cb_c == null)
				cb_c = global::Android.Runtime.JNINativeWrapper.CreateDelegate (new Func<IntPtr, IntPtr, IntPtr> (n_C));
			return cb_c;
		}

		static IntPtr n_C (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Batch.Android.BatchLandingMessage __this = global::Java.Lang.Object.GetObject<global::Com.Batch.Android.BatchLandingMessage> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// C returns a managed string. NewString turns it into a new java.lang.String local
			// reference for the Java caller, or IntPtr.Zero when the string is null.
			return global::Android.Runtime.JNIEnv.NewString (__this.C ());
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.batch.android']/class[@name='BatchLandingMessage']/method[@name='c' and count(parameter)=0]"
		[global::Android.Runtime.Register ("c", "()Ljava/lang/String;", "GetCHandler")]
		protected override unsafe string C ()
		{
			const string __id = "c.()Ljava/lang/String;";
			try {
				var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null);
				// GetString copies the Java string into a managed string and, because of
				// TransferLocalRef, releases the local reference. A null Java result gives null.
				return global::Android.Runtime.JNIEnv.GetString (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
			}
		}

		/// <summary>
		/// Callback delegate for the Java method d, created on first use.
		/// </summary>
		static global::System.Delegate cb_d;
#pragma warning disable 0169
		static global::System.Delegate GetDHandler ()
		{
			if (cb_d == null)
				cb_d = global::Android.Runtime.JNINativeWrapper.CreateDelegate (new Func<IntPtr, IntPtr, IntPtr> (n_D));
			return cb_d;
		}

		static IntPtr n_D (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Batch.Android.BatchLandingMessage __this = global::Java.Lang.Object.GetObject<global::Com.Batch.Android.BatchLandingMessage> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// Returns the Bundle from the managed D as a new local reference, or IntPtr.Zero for
			// null.
			return global::Android.Runtime.JNIEnv.ToLocalJniHandle (__this.D ());
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.batch.android']/class[@name='BatchLandingMessage']/method[@name='d' and count(parameter)=0]"
		[global::Android.Runtime.Register ("d", "()Landroid/os/Bundle;", "GetDHandler")]
		protected override unsafe global::Android.OS.Bundle D ()
		{
			const string __id = "d.()Landroid/os/Bundle;";
			try {
				// Forwards to the Java method d of BatchLandingMessage, which returns a Bundle.
				var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null);
				return global::Java.Lang.Object.GetObject<global::Android.OS.Bundle> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
			}
		}

		// Metadata.xml XPath field reference: path="/api/package[@name='com.batch.android']/class[@name='BatchLandingMessage']/field[@name='KIND']"
		[global::Android.Runtime.Register ("KIND")]
		public const string Kind = (string) "landing";
	}

	// Metadata.xml XPath class reference: path="/api/package[@name='com.batch.android']/class[@name='BatchMessage']"
	[global::Android.Runtime.Register ("com/batch/android/BatchMessage", DoNotGenerateAcw=true)]
	public abstract partial class BatchMessage : global::Java.Lang.Object, global::Com.Batch.Android.IUserActionSource {

		/// <summary>
		/// JNI handle of the Java class BatchMessage, read from this class's member table.
		/// </summary>
		internal static IntPtr class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		// The following are fields from: com.batch.android.BatchMessage
		static readonly global::Java.Interop.JniPeerMembers _members = new global::Android.Runtime.XAPeerMembers ("com/batch/android/BatchMessage", typeof (global::Com.Batch.Android.BatchMessage));
		/// <summary>
		/// The table is keyed to com/batch/android/BatchMessage, so ids used below resolve on that
		/// class even when the instance is a subclass wrapper.
		/// </summary>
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
		/// Wraps an existing Java object; subclasses and BatchMessageInvoker chain to it when the
		/// runtime hands them a handle.
		/// </summary>
		protected BatchMessage (IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base (javaReference, transfer) {}

		// Metadata.xml XPath constructor reference: path="/api/package[@name='com.batch.android']/class[@name='BatchMessage']/constructor[@name='BatchMessage' and count(parameter)=0]"
		[global::Android.Runtime.Register (".ctor", "()V", "")]
		public unsafe BatchMessage ()
			: base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// A handle that is already set means the Java side built this object first; creating
			// another Java instance would orphan it.
			if (((global::Java.Lang.Object) this).Handle != IntPtr.Zero)
				return;

			const string __id = "()V";
			try {
				// "()V" is the no-argument constructor, so there is no argument array and no
				// KeepAlive is needed.
				var __r = _members.InstanceMethods.StartCreateInstance (__id, ((object) this).GetType (), null);
				SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
				_members.InstanceMethods.FinishCreateInstance (__id, this, null);
			} finally {
			}
		}

		/// <summary>
		/// Callback delegate for a. BatchMessage declares A abstract, so any managed subclass must
		/// implement it, and Java calls reach that implementation through n_A.
		/// </summary>
		static global::System.Delegate cb_a;
#pragma warning disable 0169
		static global::System.Delegate GetAHandler ()
		{
			if (cb_a == null)
				cb_a = global::Android.Runtime.JNINativeWrapper.CreateDelegate (new Func<IntPtr, IntPtr, IntPtr> (n_A));
			return cb_a;
		}

		/// <summary>
		/// Resolves the Java receiver to its managed peer and calls its A. The JSONObject result
		/// goes back as a new local reference.
		/// </summary>
		static IntPtr n_A (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Batch.Android.BatchMessage __this = global::Java.Lang.Object.GetObject<global::Com.Batch.Android.BatchMessage> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return global::Android.Runtime.JNIEnv.ToLocalJniHandle (__this.A ());
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.batch.android']/class[@name='BatchMessage']/method[@name='a' and count(parameter)=0]"
		[global::Android.Runtime.Register ("a", "()Lcom/batch/android/json/JSONObject;", "GetAHandler")]
		protected abstract global::Com.Batch.Android.Json.JSONObject A ();

		/// <summary>
		/// Callback delegate for b, created once on first request.
		/// </summary>
		static global::System.Delegate cb_b;
#pragma warning disable 0169
		static global::System.Delegate GetBHandler ()
		{
			if (cb_b == null)
				cb_b = global::Android.Runtime.JNINativeWrapper.CreateDelegate (new Func<IntPtr, IntPtr, IntPtr> (n_B));
			return cb_b;
		}

		/// <summary>
		/// Java-to-managed entry for b; it returns the managed subclass's JSONObject as a local
		/// reference.
		/// </summary>
		static IntPtr n_B (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Batch.Android.BatchMessage __this = global::Java.Lang.Object.GetObject<global::Com.Batch.Android.BatchMessage> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return global::Android.Runtime.JNIEnv.ToLocalJniHandle (__this.B ());
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.batch.android']/class[@name='BatchMessage']/method[@name='b' and count(parameter)=0]"
		[global::Android.Runtime.Register ("b", "()Lcom/batch/android/json/JSONObject;", "GetBHandler")]
		protected abstract global::Com.Batch.Android.Json.JSONObject B ();

		/// <summary>
		/// Callback delegate for c, created once on first request.
		/// </summary>
		static global::System.Delegate cb_c;
#pragma warning disable 0169
		static global::System.Delegate GetCHandler ()
		{
			if (cb_c == null)
				cb_c = global::Android.Runtime.JNINativeWrapper.CreateDelegate (new Func<IntPtr, IntPtr, IntPtr> (n_C));
			return cb_c;
		}

		/// <summary>
		/// Converts the managed string from C into a new Java string for the caller; a null string
		/// becomes a Java null.
		/// </summary>
		static IntPtr n_C (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Batch.Android.BatchMessage __this = global::Java.Lang.Object.GetObject<global::Com.Batch.Android.BatchMessage> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return global::Android.Runtime.JNIEnv.NewString (__this.C ());
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.batch.android']/class[@name='BatchMessage']/method[@name='c' and count(parameter)=0]"
		[global::Android.Runtime.Register ("c", "()Ljava/lang/String;", "GetCHandler")]
		protected abstract string C ();

		/// <summary>
		/// Callback delegate for d, created once on first request.
		/// </summary>
		static global::System.Delegate cb_d;
#pragma warning disable 0169
		static global::System.Delegate GetDHandler ()
		{
			if (cb_d == null)
				cb_d = global::Android.Runtime.JNINativeWrapper.CreateDelegate (new Func<IntPtr, IntPtr, IntPtr> (n_D));
			return cb_d;
		}

		/// <summary>
		/// Returns the Bundle from the managed D, or IntPtr.Zero when it is null.
		/// </summary>
		static IntPtr n_D (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Batch.Android.BatchMessage __this = global::Java.Lang.Object.GetObject<global::Com.Batch.Android.BatchMessage> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return global::Android.Runtime.JNIEnv.ToLocalJniHandle (__this.D ());
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.batch.android']/class[@name='BatchMessage']/method[@name='d' and count(parameter)=0]"
		[global::Android.Runtime.Register ("d", "()Landroid/os/Bundle;", "GetDHandler")]
		protected abstract global::Android.OS.Bundle D ();

		// Metadata.xml XPath field reference: path="/api/package[@name='com.batch.android']/class[@name='BatchMessage']/field[@name='MESSAGING_EXTRA_PAYLOAD_KEY']"
		[global::Android.Runtime.Register ("MESSAGING_EXTRA_PAYLOAD_KEY")]
		public const string MessagingExtraPayloadKey = (string) "com.batch.messaging.payload";

		/// <summary>
		/// Callback delegate for getFormat, used only when a managed subclass overrides GetFormat.
		/// </summary>
		static global::System.Delegate cb_getFormat;
#pragma warning disable 0169
		static global::System.Delegate GetGetFormatHandler ()
		{
			if (cb_getFormat == null)
				cb_getFormat = global::Android.Runtime.JNINativeWrapper.CreateDelegate (new Func<IntPtr, IntPtr, IntPtr> (n_GetFormat));
			return cb_getFormat;
		}

		/// <summary>
		/// Borrows the receiver and returns the Format wrapper's handle as a new local reference.
		/// </summary>
		static IntPtr n_GetFormat (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Batch.Android.BatchMessage __this = global::Java.Lang.Object.GetObject<global::Com.Batch.Android.BatchMessage> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return global::Android.Runtime.JNIEnv.ToLocalJniHandle (__this.GetFormat ());
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.batch.android']/class[@name='BatchMessage']/method[@name='getFormat' and count(parameter)=0]"
		[global::Android.Runtime.Register ("getFormat", "()Lcom/batch/android/BatchMessage$Format;", "GetGetFormatHandler")]
		public virtual unsafe global::Com.Batch.Android.BatchMessage.Format GetFormat ()
		{
			// The return type in the signature is the nested Java class BatchMessage$Format, which
			// matches the class name that Format registers.
			const string __id = "getFormat.()Lcom/batch/android/BatchMessage$Format;";
			try {
				var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null);
				// GetObject takes the local reference and yields the Format wrapper, or null if
				// Java returned null.
				return global::Java.Lang.Object.GetObject<global::Com.Batch.Android.BatchMessage.Format> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
			}
		}


		// Metadata.xml XPath method reference: path="/api/package[@name='com.batch.android']/class[@name='BatchMessage']/method[@name='getMessageForBundle' and count(parameter)=1 and parameter[1][@type='android.os.Bundle']]"
		[global::Android.Runtime.Register ("getMessageForBundle", "(Landroid/os/Bundle;)Lcom/batch/android/BatchMessage;", "")]
		public unsafe static global::Com.Batch.Android.BatchMessage GetMessageForBundle (global::Android.OS.Bundle bundle)
		{
			// Static call: no receiver is involved, and the id names the Java method and its
			// signature.
			const string __id = "getMessageForBundle.(Landroid/os/Bundle;)Lcom/batch/android/BatchMessage;";
			try {
				var __args = stackalloc global::Java.Interop.JniArgumentValue [1];
				// A null bundle is passed to Java as null.
				__args [0] = new global::Java.Interop.JniArgumentValue ((bundle == null) ? IntPtr.Zero : ((global::Java.Lang.Object) bundle).Handle);
				// StaticMethods invokes the static Java method getMessageForBundle on
				// com/batch/android/BatchMessage.
				var __rm = _members.StaticMethods.InvokeObjectMethod (__id, __args);
				// GetObject picks the managed type from the Java object's class. A landing message
				// can therefore come back as BatchLandingMessage, and a class with no managed
				// binding comes back as BatchMessageInvoker, because BatchMessage itself is
				// abstract. A null Java result gives null.
				return global::Java.Lang.Object.GetObject<global::Com.Batch.Android.BatchMessage> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				// Keeps bundle reachable until the static call returns, so its handle in __args
				// stays valid.
				global::System.GC.KeepAlive (bundle);
			}
		}

		/// <summary>
		/// Callback delegate for writeToBundle, which takes one Bundle and returns nothing.
		/// </summary>
		static global::System.Delegate cb_writeToBundle_Landroid_os_Bundle_;
#pragma warning disable 0169
		static global::System.Delegate GetWriteToBundle_Landroid_os_Bundle_Handler ()
		{
			if (cb_writeToBundle_Landroid_os_Bundle_ == null)
				cb_writeToBundle_Landroid_os_Bundle_ = global::Android.Runtime.JNINativeWrapper.CreateDelegate (new Action<IntPtr, IntPtr, IntPtr> (n_WriteToBundle_Landroid_os_Bundle_));
			return cb_writeToBundle_Landroid_os_Bundle_;
		}

		/// <summary>
		/// Neither the receiver nor the bundle reference is owned by this method, hence
		/// DoNotTransfer for both. No result goes back to Java.
		/// </summary>
		static void n_WriteToBundle_Landroid_os_Bundle_ (IntPtr jnienv, IntPtr native__this, IntPtr native_bundle)
		{
			global::Com.Batch.Android.BatchMessage __this = global::Java.Lang.Object.GetObject<global::Com.Batch.Android.BatchMessage> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Android.OS.Bundle bundle = global::Java.Lang.Object.GetObject<global::Android.OS.Bundle> (native_bundle, JniHandleOwnership.DoNotTransfer);
			__this.WriteToBundle (bundle);
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.batch.android']/class[@name='BatchMessage']/method[@name='writeToBundle' and count(parameter)=1 and parameter[1][@type='android.os.Bundle']]"
		[global::Android.Runtime.Register ("writeToBundle", "(Landroid/os/Bundle;)V", "GetWriteToBundle_Landroid_os_Bundle_Handler")]
		public virtual unsafe void WriteToBundle (global::Android.OS.Bundle bundle)
		{
			const string __id = "writeToBundle.(Landroid/os/Bundle;)V";
			try {
				var __args = stackalloc global::Java.Interop.JniArgumentValue [1];
				__args [0] = new global::Java.Interop.JniArgumentValue ((bundle == null) ? IntPtr.Zero : ((global::Java.Lang.Object) bundle).Handle);
				// Void virtual call under the same dispatch rule: it is nonvirtual for a managed
				// subclass, so base.WriteToBundle reaches the Java implementation.
				_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
			} finally {
			}
		}

		/// <summary>
		/// Callback delegate for writeToIntent, which takes one Intent and returns nothing.
		/// </summary>
		static global::System.Delegate cb_writeToIntent_Landroid_content_Intent_;
#pragma warning disable 0169
		static global::System.Delegate GetWriteToIntent_Landroid_content_Intent_Handler ()
		{
			if (cb_writeToIntent_Landroid_content_Intent_ == null)
				cb_writeToIntent_Landroid_content_Intent_ = global::Android.Runtime.JNINativeWrapper.CreateDelegate (new Action<IntPtr, IntPtr, IntPtr> (n_WriteToIntent_Landroid_content_Intent_));
			return cb_writeToIntent_Landroid_content_Intent_;
		}

		/// <summary>
		/// Wraps the borrowed receiver and Intent references without taking ownership, then calls
		/// the managed WriteToIntent.
		/// </summary>
		static void n_WriteToIntent_Landroid_content_Intent_ (IntPtr jnienv, IntPtr native__this, IntPtr native_intent)
		{
			global::Com.Batch.Android.BatchMessage __this = global::Java.Lang.Object.GetObject<global::Com.Batch.Android.BatchMessage> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Android.Content.Intent intent = global::Java.Lang.Object.GetObject<global::Android.Content.Intent> (native_intent, JniHandleOwnership.DoNotTransfer);
			__this.WriteToIntent (intent);
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.batch.android']/class[@name='BatchMessage']/method[@name='writeToIntent' and count(parameter)=1 and parameter[1][@type='android.content.Intent']]"
		[global::Android.Runtime.Register ("writeToIntent", "(Landroid/content/Intent;)V", "GetWriteToIntent_Landroid_content_Intent_Handler")]
		public virtual unsafe void WriteToIntent (global::Android.Content.Intent intent)
		{
			const string __id = "writeToIntent.(Landroid/content/Intent;)V";
			try {
				var __args = stackalloc global::Java.Interop.JniArgumentValue [1];
				__args [0] = new global::Java.Interop.JniArgumentValue ((intent == null) ? IntPtr.Zero : ((global::Java.Lang.Object) intent).Handle);
				// Passes the Intent handle, or null, to the Java writeToIntent on this object.
				_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
			} finally {
			}
		}

		// Metadata.xml XPath class reference: path="/api/package[@name='com.batch.android']/class[@name='BatchMessage.Format']"
		[global::Android.Runtime.Register ("com/batch/android/BatchMessage$Format", DoNotGenerateAcw=true)]
		public sealed partial class Format : global::Java.Lang.Enum {

			// Metadata.xml XPath field reference: path="/api/package[@name='com.batch.android']/class[@name='BatchMessage.Format']/field[@name='ALERT']"
			[global::Android.Runtime.Register ("ALERT")]
			public static global::Com.Batch.Android.BatchMessage.Format Alert {
				// Reads the Java static field ALERT on every access; the managed side keeps no
				// copy of its own.
				get {
					const string __id = "ALERT.Lcom/batch/android/BatchMessage$Format;";

					var __v = _members.StaticFields.GetObjectValue (__id);
					// GetObject takes the local reference and returns the wrapper for the Java
					// enum constant.
					return global::Java.Lang.Object.GetObject<global::Com.Batch.Android.BatchMessage.Format> (__v.Handle, JniHandleOwnership.TransferLocalRef);
				}
			}

			// Metadata.xml XPath field reference: path="/api/package[@name='com.batch.android']/class[@name='BatchMessage.Format']/field[@name='BANNER']"
			[global::Android.Runtime.Register ("BANNER")]
			public static global::Com.Batch.Android.BatchMessage.Format Banner {
				// Same as Alert, for the Java constant BANNER.
				get {
					const string __id = "BANNER.Lcom/batch/android/BatchMessage$Format;";

					var __v = _members.StaticFields.GetObjectValue (__id);
					return global::Java.Lang.Object.GetObject<global::Com.Batch.Android.BatchMessage.Format> (__v.Handle, JniHandleOwnership.TransferLocalRef);
				}
			}

			// Metadata.xml XPath field reference: path="/api/package[@name='com.batch.android']/class[@name='BatchMessage.Format']/field[@name='FULLSCREEN']"
			[global::Android.Runtime.Register ("FULLSCREEN")]
			public static global::Com.Batch.Android.BatchMessage.Format Fullscreen {
				// Same as Alert, for the Java constant FULLSCREEN.
				get {
					const string __id = "FULLSCREEN.Lcom/batch/android/BatchMessage$Format;";

					var __v = _members.StaticFields.GetObjectValue (__id);
					return global::Java.Lang.Object.GetObject<global::Com.Batch.Android.BatchMessage.Format> (__v.Handle, JniHandleOwnership.TransferLocalRef);
				}
			}

			// Metadata.xml XPath field reference: path="/api/package[@name='com.batch.android']/class[@name='BatchMessage.Format']/field[@name='IMAGE']"
			[global::Android.Runtime.Register ("IMAGE")]
			public static global::Com.Batch.Android.BatchMessage.Format Image {
				// Same as Alert, for the Java constant IMAGE.
				get {
					const string __id = "IMAGE.Lcom/batch/android/BatchMessage$Format;";

					var __v = _members.StaticFields.GetObjectValue (__id);
					return global::Java.Lang.Object.GetObject<global::Com.Batch.Android.BatchMessage.Format> (__v.Handle, JniHandleOwnership.TransferLocalRef);
				}
			}

			// Metadata.xml XPath field reference: path="/api/package[@name='com.batch.android']/class[@name='BatchMessage.Format']/field[@name='MODAL']"
			[global::Android.Runtime.Register ("MODAL")]
			public static global::Com.Batch.Android.BatchMessage.Format Modal {
				// Same as Alert, for the Java constant MODAL.
				get {
					const string __id = "MODAL.Lcom/batch/android/BatchMessage$Format;";

					var __v = _members.StaticFields.GetObjectValue (__id);
					return global::Java.Lang.Object.GetObject<global::Com.Batch.Android.BatchMessage.Format> (__v.Handle, JniHandleOwnership.TransferLocalRef);
				}
			}

			// Metadata.xml XPath field reference: path="/api/package[@name='com.batch.android']/class[@name='BatchMessage.Format']/field[@name='UNKNOWN']"
			[global::Android.Runtime.Register ("UNKNOWN")]
			public static global::Com.Batch.Android.BatchMessage.Format Unknown {
				// Same as Alert, for the Java constant UNKNOWN.
				get {
					const string __id = "UNKNOWN.Lcom/batch/android/BatchMessage$Format;";

					var __v = _members.StaticFields.GetObjectValue (__id);
					return global::Java.Lang.Object.GetObject<global::Com.Batch.Android.BatchMessage.Format> (__v.Handle, JniHandleOwnership.TransferLocalRef);
				}
			}

			/// <summary>
			/// JNI handle of the Java class BatchMessage$Format, from the nested class's own member
			/// table.
			/// </summary>
			internal static IntPtr class_ref {
				get {
					return _members.JniPeerType.PeerReference.Handle;
				}
			}

			// The following are fields from: com.batch.android.BatchMessage.Format
			static readonly global::Java.Interop.JniPeerMembers _members = new global::Android.Runtime.XAPeerMembers ("com/batch/android/BatchMessage$Format", typeof (global::Com.Batch.Android.BatchMessage.Format));
			/// <summary>
			/// The static-field and static-method ids of Format resolve through this table, which
			/// is separate from the one held by BatchMessage.
			/// </summary>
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
			/// Internal, so managed code cannot add enum constants; the runtime uses it only to
			/// wrap constants that already exist in Java.
			/// </summary>
			internal Format (IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base (javaReference, transfer) { }

			// Metadata.xml XPath method reference: path="/api/package[@name='com.batch.android']/class[@name='BatchMessage.Format']/method[@name='valueOf' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
			[global::Android.Runtime.Register ("valueOf", "(Ljava/lang/String;)Lcom/batch/android/BatchMessage$Format;", "")]
			public static unsafe global::Com.Batch.Android.BatchMessage.Format ValueOf (string name)
			{
				// NewString creates a Java string local reference, or IntPtr.Zero for a null name.
				// The finally block deletes it whether or not valueOf throws.
				var native_name = global::Android.Runtime.JNIEnv.NewString (name);
				try {
					var __args = stackalloc global::Java.Interop.JniArgumentValue [1];
					__args [0] = new global::Java.Interop.JniArgumentValue (native_name);
					const string __id = "valueOf.(Ljava/lang/String;)Lcom/batch/android/BatchMessage$Format;";
					// Java's valueOf needs the exact constant name. An unknown name makes Java
					// throw IllegalArgumentException and a null name throws NullPointerException,
					// and either one surfaces as a Java exception in managed code.
					var __rm = _members.StaticMethods.InvokeObjectMethod (__id, __args);
					return global::Java.Lang.Object.GetObject<global::Com.Batch.Android.BatchMessage.Format> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
				} finally {
					global::Android.Runtime.JNIEnv.DeleteLocalRef (native_name);
				}
			}

			// Metadata.xml XPath method reference: path="/api/package[@name='com.batch.android']/class[@name='BatchMessage.Format']/method[@name='values' and count(parameter)=0]"
			[global::Android.Runtime.Register ("values", "()[Lcom/batch/android/BatchMessage$Format;", "")]
			public static unsafe global::Com.Batch.Android.BatchMessage.Format[] Values ()
			{
				const string __id = "values.()[Lcom/batch/android/BatchMessage$Format;";
				try {
					var __rm = _members.StaticMethods.InvokeObjectMethod (__id, null);
					// GetArray copies the returned Java array into a new managed Format array and
					// releases the local reference. Its length is whatever the Java enum defines.
					return (global::Com.Batch.Android.BatchMessage.Format[]) global::Android.Runtime.JNIEnv.GetArray (__rm.Handle, JniHandleOwnership.TransferLocalRef, typeof (global::Com.Batch.Android.BatchMessage.Format));
				} finally {
				}
			}

		}
	}

	// Metadata.xml XPath class reference: path="/api/package[@name='com.batch.android']/class[@name='BatchMessage']"
	[global::Android.Runtime.Register ("com/batch/android/BatchMessage", DoNotGenerateAcw=true)]
	internal partial class BatchMessageInvoker : global::Com.Batch.Android.BatchMessage {

		/// <summary>
		/// Used by the runtime to wrap a Java BatchMessage whose concrete class has no managed
		/// binding. It never creates a Java object itself.
		/// </summary>
		public BatchMessageInvoker (IntPtr handle, global::Android.Runtime.JniHandleOwnership transfer) : base (handle, transfer) {}
		// The following are fields from: com.batch.android.BatchMessage
		static readonly global::Java.Interop.JniPeerMembers _members = new global::Android.Runtime.XAPeerMembers ("com/batch/android/BatchMessage", typeof (global::Com.Batch.Android.BatchMessageInvoker));
		/// <summary>
		/// A separate table registered under the invoker type but keyed to the same Java class, so
		/// the abstract members can be called on wrapped Java objects.
		/// </summary>
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		/// <summary>
		/// Reports the invoker type so that the runtime treats its instances as plain wrappers and
		/// not as managed subclasses.
		/// </summary>
		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}
		// Metadata.xml XPath method reference: path="/api/package[@name='com.batch.android']/class[@name='BatchMessage']/method[@name='a' and count(parameter)=0]"
		[global::Android.Runtime.Register ("a", "()Lcom/batch/android/json/JSONObject;", "GetAHandler")]
		protected override unsafe global::Com.Batch.Android.Json.JSONObject A ()
		{
			const string __id = "a.()Lcom/batch/android/json/JSONObject;";
			try {
				// InvokeAbstractObjectMethod always dispatches virtually. The invoker wraps only
				// Java objects whose concrete class implements a, and there is no managed override
				// that a nonvirtual call would have to bypass.
				var __rm = _members.InstanceMethods.InvokeAbstractObjectMethod (__id, this, null);
				return global::Java.Lang.Object.GetObject<global::Com.Batch.Android.Json.JSONObject> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.batch.android']/class[@name='BatchMessage']/method[@name='b' and count(parameter)=0]"
		[global::Android.Runtime.Register ("b", "()Lcom/batch/android/json/JSONObject;", "GetBHandler")]
		protected override unsafe global::Com.Batch.Android.Json.JSONObject B ()
		{
			const string __id = "b.()Lcom/batch/android/json/JSONObject;";
			try {
				// Virtual call to the Java b of the wrapped object's concrete class.
				var __rm = _members.InstanceMethods.InvokeAbstractObjectMethod (__id, this, null);
				return global::Java.Lang.Object.GetObject<global::Com.Batch.Android.Json.JSONObject> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.batch.android']/class[@name='BatchMessage']/method[@name='c' and count(parameter)=0]"
		[global::Android.Runtime.Register ("c", "()Ljava/lang/String;", "GetCHandler")]
		protected override unsafe string C ()
		{
			const string __id = "c.()Ljava/lang/String;";
			try {
				// Virtual call to the Java c; the string result is handled by GetString below.
				var __rm = _members.InstanceMethods.InvokeAbstractObjectMethod (__id, this, null);
				return global::Android.Runtime.JNIEnv.GetString (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.batch.android']/class[@name='BatchMessage']/method[@name='d' and count(parameter)=0]"
		[global::Android.Runtime.Register ("d", "()Landroid/os/Bundle;", "GetDHandler")]
		protected override unsafe global::Android.OS.Bundle D ()
		{
			const string __id = "d.()Landroid/os/Bundle;";
			try {
				// Virtual call to the Java d; GetObject takes the returned Bundle reference.
				var __rm = _members.InstanceMethods.InvokeAbstractObjectMethod (__id, this, null);
				return global::Java.Lang.Object.GetObject<global::Android.OS.Bundle> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
			}
		}

	}

	// Metadata.xml XPath class reference: path="/api/package[@name='com.batch.android']/class[@name='BatchMessageAction']"
	[global::Android.Runtime.Register ("com/batch/android/BatchMessageAction", DoNotGenerateAcw=true)]
	public partial class BatchMessageAction : global::Java.Lang.Object {

		/// <summary>
		/// JNI handle of the Java class BatchMessageAction, read from its member table.
		/// </summary>
		internal static IntPtr class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		// The following are fields from: com.batch.android.BatchMessageAction
		static readonly global::Java.Interop.JniPeerMembers _members = new global::Android.Runtime.XAPeerMembers ("com/batch/android/BatchMessageAction", typeof (global::Com.Batch.Android.BatchMessageAction));
		/// <summary>
		/// Routes the base class's member lookups to com/batch/android/BatchMessageAction.
		/// </summary>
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
		/// This is the only constructor, so managed code gets BatchMessageAction instances only
		/// from Java, wrapped by the runtime.
		/// </summary>
		protected BatchMessageAction (IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base (javaReference, transfer) {}

		/// <summary>
		/// Callback delegate for getAction, used when a managed subclass overrides Action.
		/// </summary>
		static global::System.Delegate cb_getAction;
#pragma warning disable 0169
		static global::System.Delegate GetGetActionHandler ()
		{
			if (cb_getAction == null)
				cb_getAction = global::Android.Runtime.JNINativeWrapper.CreateDelegate (new Func<IntPtr, IntPtr, IntPtr> (n_GetAction));
			return cb_getAction;
		}

		static IntPtr n_GetAction (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Batch.Android.BatchMessageAction __this = global::Java.Lang.Object.GetObject<global::Com.Batch.Android.BatchMessageAction> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// Converts the overriding Action string into a new Java string, or a Java null.
			return global::Android.Runtime.JNIEnv.NewString (__this.Action);
		}
#pragma warning restore 0169

		public virtual unsafe string Action {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.batch.android']/class[@name='BatchMessageAction']/method[@name='getAction' and count(parameter)=0]"
			[global::Android.Runtime.Register ("getAction", "()Ljava/lang/String;", "GetGetActionHandler")]
			get {
				const string __id = "getAction.()Ljava/lang/String;";
				try {
					// Calls getAction on each read; GetString then copies the result and frees the
					// local reference.
					var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null);
					return global::Android.Runtime.JNIEnv.GetString (__rm.Handle, JniHandleOwnership.TransferLocalRef);
				} finally {
				}
			}
		}

		/// <summary>
		/// Callback delegate for getArgs, created on first use.
		/// </summary>
		static global::System.Delegate cb_getArgs;
#pragma warning disable 0169
		static global::System.Delegate GetGetArgsHandler ()
		{
			if (cb_getArgs == null)
				cb_getArgs = global::Android.Runtime.JNINativeWrapper.CreateDelegate (new Func<IntPtr, IntPtr, IntPtr> (n_GetArgs));
			return cb_getArgs;
		}

		static IntPtr n_GetArgs (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Batch.Android.BatchMessageAction __this = global::Java.Lang.Object.GetObject<global::Com.Batch.Android.BatchMessageAction> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// Returns the managed Args object's handle as a new local reference, or IntPtr.Zero
			// when it is null.
			return global::Android.Runtime.JNIEnv.ToLocalJniHandle (__this.Args);
		}
#pragma warning restore 0169

		public virtual unsafe global::Com.Batch.Android.Json.JSONObject Args {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.batch.android']/class[@name='BatchMessageAction']/method[@name='getArgs' and count(parameter)=0]"
			[global::Android.Runtime.Register ("getArgs", "()Lcom/batch/android/json/JSONObject;", "GetGetArgsHandler")]
			get {
				const string __id = "getArgs.()Lcom/batch/android/json/JSONObject;";
				try {
					var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null);
					// GetObject takes the returned reference and returns the JSONObject wrapper,
					// or null.
					return global::Java.Lang.Object.GetObject<global::Com.Batch.Android.Json.JSONObject> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
				} finally {
				}
			}
		}

		/// <summary>
		/// Callback delegate for isDismissAction. Its delegate type returns bool directly, because
		/// a boolean needs no reference conversion.
		/// </summary>
		static global::System.Delegate cb_isDismissAction;
#pragma warning disable 0169
		static global::System.Delegate GetIsDismissActionHandler ()
		{
			if (cb_isDismissAction == null)
				cb_isDismissAction = global::Android.Runtime.JNINativeWrapper.CreateDelegate (new Func<IntPtr, IntPtr, bool> (n_IsDismissAction));
			return cb_isDismissAction;
		}

		/// <summary>
		/// Borrows the receiver and hands the managed IsDismissAction value straight back to Java.
		/// </summary>
		static bool n_IsDismissAction (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Batch.Android.BatchMessageAction __this = global::Java.Lang.Object.GetObject<global::Com.Batch.Android.BatchMessageAction> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.IsDismissAction;
		}
#pragma warning restore 0169

		public virtual unsafe bool IsDismissAction {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.batch.android']/class[@name='BatchMessageAction']/method[@name='isDismissAction' and count(parameter)=0]"
			[global::Android.Runtime.Register ("isDismissAction", "()Z", "GetIsDismissActionHandler")]
			get {
				const string __id = "isDismissAction.()Z";
				try {
					// InvokeVirtualBooleanMethod returns a plain bool, so there is no local
					// reference to take over or release.
					var __rm = _members.InstanceMethods.InvokeVirtualBooleanMethod (__id, this, null);
					return __rm;
				} finally {
				}
			}
		}

	}
}
