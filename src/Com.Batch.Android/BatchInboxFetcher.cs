/*
 * Exposes a Java inbox-fetching object to .NET through JNI. Each managed member looks up its Java
 * method in the shared static _members table, using a name-plus-signature key, and invokes it on
 * the peer object. The static n_* methods and their cached delegates carry calls that arrive from
 * Java back into the managed virtual members, so an override in a managed subclass is reached from
 * either side. Two nested listener interfaces describe fetch callbacks. Their Invoker classes wrap
 * Java objects that implement them. Their Implementor classes are Java-visible objects that turn
 * those callbacks into EventHandler calls carrying the EventArgs types defined here.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Com.Batch.Android
{
	// Metadata.xml XPath class reference: path="/api/package[@name='com.batch.android']/class[@name='BatchInboxFetcher']"
	[global::Android.Runtime.Register ("com/batch/android/BatchInboxFetcher", DoNotGenerateAcw=true)]
	public class BatchInboxFetcher : global::Java.Lang.Object {

		/// <summary>
		/// One table per type, shared by all instances. It binds this managed type to the Java
		/// class name and caches JNI method IDs under keys such as "hasMore.()Z", which each member
		/// below passes as __id.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/batch/android/BatchInboxFetcher", typeof (BatchInboxFetcher));

		/// <summary>
		/// JNI handle of the Java class, resolved through _members. Inside the nested Invoker
		/// classes, an instance field with the same name hides this one.
		/// </summary>
		internal static IntPtr class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		/// <summary>
		/// Returning this type's own table lets the base Java.Lang.Object members resolve methods
		/// against this Java class rather than a base class.
		/// </summary>
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		/// <summary>
		/// Comes from the same _members table as class_ref, so the base object sees this binding's
		/// Java class.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		/// <summary>
		/// Pairs with ThresholdClass above by naming the managed type bound to that Java class.
		/// </summary>
		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// Wraps an existing Java object handle. The transfer value decides whether this wrapper
		/// takes over the reference (TransferLocalRef) or leaves it with the caller
		/// (DoNotTransfer). This is the only constructor and it is protected, so other code can
		/// call it only through a subclass.
		/// </summary>
		protected BatchInboxFetcher (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.batch.android']/class[@name='BatchInboxFetcher']/method[@name='getFetchedNotifications' and count(parameter)=0]"
		public virtual unsafe global::System.Collections.Generic.IList<global::Com.Batch.Android.BatchInboxNotificationContent> FetchedNotifications {
			// Ties the getter to the Java method name and its JNI signature: no arguments, returns
			// java.util.List. It also names GetGetFetchedNotificationsHandler, which supplies the
			// native callback Java uses when a managed subclass overrides this property.
			[global::Android.Runtime.Register ("getFetchedNotifications", "()Ljava/util/List;", "GetGetFetchedNotificationsHandler")]
			get {
				// Key into _members.InstanceMethods. The part after the dot must match the Java
				// signature exactly, or the method lookup fails when the property is read.
				const string __id = "getFetchedNotifications.()Ljava/util/List;";
			
			// The finally block is empty because no managed argument has to be kept alive for this
			// call.
			try {
				// Calls the Java getter virtually on this peer. The result is a local JNI
				// reference to the Java list.
				var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null);
				// TransferLocalRef hands that local reference to the JavaList wrapper, so it must
				// not be deleted here as well.
				return global::Android.Runtime.JavaList<global::Com.Batch.Android.BatchInboxNotificationContent>.FromJniHandle (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
			}
		}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.batch.android']/class[@name='BatchInboxFetcher']/method[@name='hasMore' and count(parameter)=0]"
		public virtual unsafe bool HasMore {
			// JNI signature "()Z": no arguments, returns a Java boolean.
			[global::Android.Runtime.Register ("hasMore", "()Z", "GetHasMoreHandler")]
			get {
				// Must match the Register signature above character for character.
				const string __id = "hasMore.()Z";
			
			try {
				// A primitive boolean comes back directly, so no handle conversion or ownership
				// step is needed.
				return _members.InstanceMethods.InvokeVirtualBooleanMethod (__id, this, null);
			} finally {
			}
		}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.batch.android']/class[@name='BatchInboxFetcher']/method[@name='fetchNewNotifications' and count(parameter)=1 and parameter[1][@type='com.batch.android.BatchInboxFetcher.OnNewNotificationsFetchedListener']]"
		[global::Android.Runtime.Register ("fetchNewNotifications", "(Lcom/batch/android/BatchInboxFetcher$OnNewNotificationsFetchedListener;)V", "GetFetchNewNotifications_Lcom_batch_android_BatchInboxFetcher_OnNewNotificationsFetchedListener_Handler")]
		public virtual unsafe void FetchNewNotifications (global::Com.Batch.Android.BatchInboxFetcher.IOnNewNotificationsFetchedListener? listener)
		{
			// Lookup key for the one-argument Java method that takes the new-notifications
			// listener.
			const string __id = "fetchNewNotifications.(Lcom/batch/android/BatchInboxFetcher$OnNewNotificationsFetchedListener;)V";
			try {
				// The single JNI argument lives on the stack only for this call, so nothing has to
				// be freed afterwards.
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				// A null listener is sent as a null JNI reference. Otherwise the listener is cast
				// to Java.Lang.Object to get its handle, so an implementation that does not derive
				// from Java.Lang.Object throws InvalidCastException here.
				__args [0] = new JniArgumentValue ((listener == null) ? IntPtr.Zero : ((global::Java.Lang.Object) listener).Handle);
				// The Java method returns void, so the outcome reaches the caller only through the
				// listener's OnFetchSuccess and OnFetchFailure methods.
				_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
			} finally {
				// Keeps the managed listener reachable until the JNI call has finished. Without
				// it, the wrapper could be collected and its handle released while Java is still
				// reading __args.
				global::System.GC.KeepAlive (listener);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.batch.android']/class[@name='BatchInboxFetcher']/method[@name='fetchNextPage' and count(parameter)=1 and parameter[1][@type='com.batch.android.BatchInboxFetcher.OnNextPageFetchedListener']]"
		[global::Android.Runtime.Register ("fetchNextPage", "(Lcom/batch/android/BatchInboxFetcher$OnNextPageFetchedListener;)V", "GetFetchNextPage_Lcom_batch_android_BatchInboxFetcher_OnNextPageFetchedListener_Handler")]
		public virtual unsafe void FetchNextPage (global::Com.Batch.Android.BatchInboxFetcher.IOnNextPageFetchedListener? listener)
		{
			// Same pattern as FetchNewNotifications, but against the Java method that takes the
			// next-page listener type.
			const string __id = "fetchNextPage.(Lcom/batch/android/BatchInboxFetcher$OnNextPageFetchedListener;)V";
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				// Null becomes a null JNI reference; a non-null listener must be a
				// Java.Lang.Object or the cast throws.
				__args [0] = new JniArgumentValue ((listener == null) ? IntPtr.Zero : ((global::Java.Lang.Object) listener).Handle);
				_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
			} finally {
				// Holds the listener wrapper alive across the call, for the same reason as in
				// FetchNewNotifications.
				global::System.GC.KeepAlive (listener);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.batch.android']/class[@name='BatchInboxFetcher']/method[@name='markAllAsRead' and count(parameter)=0]"
		[global::Android.Runtime.Register ("markAllAsRead", "()V", "GetMarkAllAsReadHandler")]
		public virtual unsafe void MarkAllAsRead ()
		{
			// Java method with no arguments and void return ("()V").
			const string __id = "markAllAsRead.()V";
			try {
				// Passing null for the arguments is valid because the signature takes none.
				_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, null);
			} finally {
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.batch.android']/class[@name='BatchInboxFetcher']/method[@name='markAsDeleted' and count(parameter)=1 and parameter[1][@type='com.batch.android.BatchInboxNotificationContent']]"
		[global::Android.Runtime.Register ("markAsDeleted", "(Lcom/batch/android/BatchInboxNotificationContent;)V", "GetMarkAsDeleted_Lcom_batch_android_BatchInboxNotificationContent_Handler")]
		public virtual unsafe void MarkAsDeleted (global::Com.Batch.Android.BatchInboxNotificationContent notification)
		{
			// Takes one notification object and returns nothing.
			const string __id = "markAsDeleted.(Lcom/batch/android/BatchInboxNotificationContent;)V";
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				// The (object) cast makes the null test a plain reference comparison, bypassing
				// any == operator overload. A null notification is sent as a null JNI reference,
				// and whatever Java does with it is not checked here.
				__args [0] = new JniArgumentValue ((object) notification == null ? IntPtr.Zero : ((global::Java.Lang.Object) notification).Handle);
				_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
			} finally {
				// The notification wrapper must outlive the call so its handle stays valid while
				// Java uses it.
				global::System.GC.KeepAlive (notification);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.batch.android']/class[@name='BatchInboxFetcher']/method[@name='markAsRead' and count(parameter)=1 and parameter[1][@type='com.batch.android.BatchInboxNotificationContent']]"
		[global::Android.Runtime.Register ("markAsRead", "(Lcom/batch/android/BatchInboxNotificationContent;)V", "GetMarkAsRead_Lcom_batch_android_BatchInboxNotificationContent_Handler")]
		public virtual unsafe void MarkAsRead (global::Com.Batch.Android.BatchInboxNotificationContent notification)
		{
			// Same shape as MarkAsDeleted, but calls the Java markAsRead method.
			const string __id = "markAsRead.(Lcom/batch/android/BatchInboxNotificationContent;)V";
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				// Reference-equality null test, then the peer handle of the notification.
				__args [0] = new JniArgumentValue ((object) notification == null ? IntPtr.Zero : ((global::Java.Lang.Object) notification).Handle);
				_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
			} finally {
				// Keeps the notification reachable until the Java call returns.
				global::System.GC.KeepAlive (notification);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.batch.android']/class[@name='BatchInboxFetcher']/method[@name='setFetchLimit' and count(parameter)=1 and parameter[1][@type='int']]"
		[global::Android.Runtime.Register ("setFetchLimit", "(I)V", "GetSetFetchLimit_IHandler")]
		public virtual unsafe void SetFetchLimit (int fetchLimit)
		{
			// Signature "(I)V": one Java int, no return value.
			const string __id = "setFetchLimit.(I)V";
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				// The value is passed as a JNI int with no managed-side check. Limits on it, such
				// as zero or negative values, are left to the Java method.
				__args [0] = new JniArgumentValue (fetchLimit);
				_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
			} finally {
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.batch.android']/class[@name='BatchInboxFetcher']/method[@name='setHandlerOverride' and count(parameter)=1 and parameter[1][@type='android.os.Handler']]"
		[global::Android.Runtime.Register ("setHandlerOverride", "(Landroid/os/Handler;)V", "GetSetHandlerOverride_Landroid_os_Handler_Handler")]
		public virtual unsafe void SetHandlerOverride (global::Android.OS.Handler handler)
		{
			// Takes an android.os.Handler. The parameter is not marked nullable, yet a null is
			// still tested for and sent as a null reference.
			const string __id = "setHandlerOverride.(Landroid/os/Handler;)V";
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				// The handler's peer handle is taken after a reference-equality null check.
				__args [0] = new JniArgumentValue ((object) handler == null ? IntPtr.Zero : ((global::Java.Lang.Object) handler).Handle);
				_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
			} finally {
				// Keeps the Handler wrapper alive until Java has received its reference.
				global::System.GC.KeepAlive (handler);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.batch.android']/class[@name='BatchInboxFetcher']/method[@name='setMaxPageSize' and count(parameter)=1 and parameter[1][@type='int']]"
		[global::Android.Runtime.Register ("setMaxPageSize", "(I)V", "GetSetMaxPageSize_IHandler")]
		public virtual unsafe void SetMaxPageSize (int maxPageSize)
		{
			// Java int parameter, void return, like setFetchLimit.
			const string __id = "setMaxPageSize.(I)V";
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				// Passed through unchanged; no range check happens on the managed side.
				__args [0] = new JniArgumentValue (maxPageSize);
				_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
			} finally {
			}
		}
		
		/// <summary>
		/// Delegate built on first request and then reused. The static field keeps it reachable, so
		/// the native callback handed to Java does not stop working after a garbage collection.
		/// </summary>
		static Delegate? cb_getFetchedNotifications;

		/// <summary>
		/// Named in the Register attribute on FetchedNotifications and used when Java needs a
		/// native implementation for a managed subclass. The check-then-assign has no lock, so two
		/// threads can each build a delegate. Both wrap the same method, and the later one replaces
		/// the earlier.
		/// </summary>
		static Delegate GetGetFetchedNotificationsHandler ()
		{
			if (cb_getFetchedNotifications == null)
				cb_getFetchedNotifications = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetFetchedNotifications);
			return cb_getFetchedNotifications;
		}

		/// <summary>
		/// Entry point for Java calling getFetchedNotifications on a managed peer. It finds the
		/// managed object without taking ownership of native__this, reads the virtual property so
		/// any override runs, and converts the IList into a new local JNI reference that Java
		/// receives as the return value.
		/// </summary>
		static IntPtr n_GetFetchedNotifications (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Batch.Android.BatchInboxFetcher __this = global::Java.Lang.Object.GetObject<global::Com.Batch.Android.BatchInboxFetcher> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			return global::Android.Runtime.JavaList<global::Com.Batch.Android.BatchInboxNotificationContent>.ToLocalJniHandle (__this.FetchedNotifications);
		}
		
		/// <summary>
		/// Cached delegate for the hasMore callback, created once and held statically.
		/// </summary>
		static Delegate? cb_hasMore;

		/// <summary>
		/// Lazily builds the delegate whose signature matches the JNI call: environment pointer,
		/// this reference, boolean result.
		/// </summary>
		static Delegate GetHasMoreHandler ()
		{
			if (cb_hasMore == null)
				cb_hasMore = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, bool>) n_HasMore);
			return cb_hasMore;
		}

		/// <summary>
		/// Java-to-managed path for hasMore. It resolves the peer without ownership and returns the
		/// virtual property's value as a JNI boolean.
		/// </summary>
		static bool n_HasMore (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Batch.Android.BatchInboxFetcher __this = global::Java.Lang.Object.GetObject<global::Com.Batch.Android.BatchInboxFetcher> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			return __this.HasMore;
		}
		
		/// <summary>
		/// Cached callback delegate for fetchNewNotifications calls coming from Java.
		/// </summary>
		static Delegate? cb_fetchNewNotifications_Lcom_batch_android_BatchInboxFetcher_OnNewNotificationsFetchedListener_;

		/// <summary>
		/// Returns the cached delegate, creating it on first use.
		/// </summary>
		static Delegate GetFetchNewNotifications_Lcom_batch_android_BatchInboxFetcher_OnNewNotificationsFetchedListener_Handler ()
		{
			if (cb_fetchNewNotifications_Lcom_batch_android_BatchInboxFetcher_OnNewNotificationsFetchedListener_ == null)
				cb_fetchNewNotifications_Lcom_batch_android_BatchInboxFetcher_OnNewNotificationsFetchedListener_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_FetchNewNotifications_Lcom_batch_android_BatchInboxFetcher_OnNewNotificationsFetchedListener_);
			return cb_fetchNewNotifications_Lcom_batch_android_BatchInboxFetcher_OnNewNotificationsFetchedListener_;
		}

		/// <summary>
		/// Runs when Java calls fetchNewNotifications on a managed peer. Both incoming references
		/// belong to the JNI caller, so they are wrapped with DoNotTransfer.
		/// </summary>
		static void n_FetchNewNotifications_Lcom_batch_android_BatchInboxFetcher_OnNewNotificationsFetchedListener_ (IntPtr jnienv, IntPtr native__this, IntPtr native_listener)
		{
			global::Com.Batch.Android.BatchInboxFetcher __this = global::Java.Lang.Object.GetObject<global::Com.Batch.Android.BatchInboxFetcher> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			// For an interface type, GetObject returns the existing managed peer if one is
			// registered. Otherwise it returns an IOnNewNotificationsFetchedListenerInvoker, the
			// type named in the interface's Register attribute.
			global::Com.Batch.Android.BatchInboxFetcher.IOnNewNotificationsFetchedListener? listener = global::Java.Lang.Object.GetObject<global::Com.Batch.Android.BatchInboxFetcher.IOnNewNotificationsFetchedListener> (native_listener, JniHandleOwnership.DoNotTransfer)!;
			// Calling the public virtual method routes the request back to Java, unless a subclass
			// overrides it.
			__this.FetchNewNotifications (listener);
		}
		
		/// <summary>
		/// Cached callback delegate for fetchNextPage.
		/// </summary>
		static Delegate? cb_fetchNextPage_Lcom_batch_android_BatchInboxFetcher_OnNextPageFetchedListener_;

		/// <summary>
		/// Lazily creates the delegate matching the three-pointer JNI shape.
		/// </summary>
		static Delegate GetFetchNextPage_Lcom_batch_android_BatchInboxFetcher_OnNextPageFetchedListener_Handler ()
		{
			if (cb_fetchNextPage_Lcom_batch_android_BatchInboxFetcher_OnNextPageFetchedListener_ == null)
				cb_fetchNextPage_Lcom_batch_android_BatchInboxFetcher_OnNextPageFetchedListener_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_FetchNextPage_Lcom_batch_android_BatchInboxFetcher_OnNextPageFetchedListener_);
			return cb_fetchNextPage_Lcom_batch_android_BatchInboxFetcher_OnNextPageFetchedListener_;
		}

		/// <summary>
		/// Java-to-managed bridge for fetchNextPage. It wraps the caller-owned references and
		/// forwards to the virtual FetchNextPage.
		/// </summary>
		static void n_FetchNextPage_Lcom_batch_android_BatchInboxFetcher_OnNextPageFetchedListener_ (IntPtr jnienv, IntPtr native__this, IntPtr native_listener)
		{
			global::Com.Batch.Android.BatchInboxFetcher __this = global::Java.Lang.Object.GetObject<global::Com.Batch.Android.BatchInboxFetcher> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			// Resolves to a registered managed listener or to an IOnNextPageFetchedListenerInvoker
			// around the Java object.
			global::Com.Batch.Android.BatchInboxFetcher.IOnNextPageFetchedListener? listener = global::Java.Lang.Object.GetObject<global::Com.Batch.Android.BatchInboxFetcher.IOnNextPageFetchedListener> (native_listener, JniHandleOwnership.DoNotTransfer)!;
			__this.FetchNextPage (listener);
		}
		
		/// <summary>
		/// Cached delegate for the argument-less markAllAsRead callback.
		/// </summary>
		static Delegate? cb_markAllAsRead;

		/// <summary>
		/// Built once; later calls reuse the stored delegate.
		/// </summary>
		static Delegate GetMarkAllAsReadHandler ()
		{
			if (cb_markAllAsRead == null)
				cb_markAllAsRead = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr>) n_MarkAllAsRead);
			return cb_markAllAsRead;
		}

		/// <summary>
		/// Resolves the managed peer for native__this and calls the virtual MarkAllAsRead, which
		/// reaches any override.
		/// </summary>
		static void n_MarkAllAsRead (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Batch.Android.BatchInboxFetcher __this = global::Java.Lang.Object.GetObject<global::Com.Batch.Android.BatchInboxFetcher> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			__this.MarkAllAsRead ();
		}
		
		/// <summary>
		/// Cached delegate for markAsDeleted calls arriving from Java.
		/// </summary>
		static Delegate? cb_markAsDeleted_Lcom_batch_android_BatchInboxNotificationContent_;

		/// <summary>
		/// Returns the stored delegate, creating it on first use.
		/// </summary>
		static Delegate GetMarkAsDeleted_Lcom_batch_android_BatchInboxNotificationContent_Handler ()
		{
			if (cb_markAsDeleted_Lcom_batch_android_BatchInboxNotificationContent_ == null)
				cb_markAsDeleted_Lcom_batch_android_BatchInboxNotificationContent_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_MarkAsDeleted_Lcom_batch_android_BatchInboxNotificationContent_);
			return cb_markAsDeleted_Lcom_batch_android_BatchInboxNotificationContent_;
		}

		/// <summary>
		/// Wraps both the target and the notification without taking ownership, then forwards to
		/// the virtual MarkAsDeleted.
		/// </summary>
		static void n_MarkAsDeleted_Lcom_batch_android_BatchInboxNotificationContent_ (IntPtr jnienv, IntPtr native__this, IntPtr native_notification)
		{
			global::Com.Batch.Android.BatchInboxFetcher __this = global::Java.Lang.Object.GetObject<global::Com.Batch.Android.BatchInboxFetcher> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			global::Com.Batch.Android.BatchInboxNotificationContent? notification = global::Java.Lang.Object.GetObject<global::Com.Batch.Android.BatchInboxNotificationContent> (native_notification, JniHandleOwnership.DoNotTransfer)!;
			__this.MarkAsDeleted (notification);
		}
		
		/// <summary>
		/// Cached delegate for markAsRead calls arriving from Java.
		/// </summary>
		static Delegate? cb_markAsRead_Lcom_batch_android_BatchInboxNotificationContent_;

		/// <summary>
		/// Lazily creates the markAsRead callback delegate.
		/// </summary>
		static Delegate GetMarkAsRead_Lcom_batch_android_BatchInboxNotificationContent_Handler ()
		{
			if (cb_markAsRead_Lcom_batch_android_BatchInboxNotificationContent_ == null)
				cb_markAsRead_Lcom_batch_android_BatchInboxNotificationContent_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_MarkAsRead_Lcom_batch_android_BatchInboxNotificationContent_);
			return cb_markAsRead_Lcom_batch_android_BatchInboxNotificationContent_;
		}

		/// <summary>
		/// Same flow as the markAsDeleted bridge, ending in the virtual MarkAsRead.
		/// </summary>
		static void n_MarkAsRead_Lcom_batch_android_BatchInboxNotificationContent_ (IntPtr jnienv, IntPtr native__this, IntPtr native_notification)
		{
			global::Com.Batch.Android.BatchInboxFetcher __this = global::Java.Lang.Object.GetObject<global::Com.Batch.Android.BatchInboxFetcher> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			global::Com.Batch.Android.BatchInboxNotificationContent? notification = global::Java.Lang.Object.GetObject<global::Com.Batch.Android.BatchInboxNotificationContent> (native_notification, JniHandleOwnership.DoNotTransfer)!;
			__this.MarkAsRead (notification);
		}
		
		/// <summary>
		/// Cached delegate for setFetchLimit; the int argument needs no conversion.
		/// </summary>
		static Delegate? cb_setFetchLimit_I;

		/// <summary>
		/// Builds the delegate with an int third parameter, matching the "(I)V" signature.
		/// </summary>
		static Delegate GetSetFetchLimit_IHandler ()
		{
			if (cb_setFetchLimit_I == null)
				cb_setFetchLimit_I = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, int>) n_SetFetchLimit_I);
			return cb_setFetchLimit_I;
		}

		/// <summary>
		/// Forwards the Java int unchanged to the virtual SetFetchLimit.
		/// </summary>
		static void n_SetFetchLimit_I (IntPtr jnienv, IntPtr native__this, int fetchLimit)
		{
			global::Com.Batch.Android.BatchInboxFetcher __this = global::Java.Lang.Object.GetObject<global::Com.Batch.Android.BatchInboxFetcher> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			__this.SetFetchLimit (fetchLimit);
		}
		
		/// <summary>
		/// Cached delegate for setHandlerOverride.
		/// </summary>
		static Delegate? cb_setHandlerOverride_Landroid_os_Handler_;

		/// <summary>
		/// Creates the delegate on first request and stores it.
		/// </summary>
		static Delegate GetSetHandlerOverride_Landroid_os_Handler_Handler ()
		{
			if (cb_setHandlerOverride_Landroid_os_Handler_ == null)
				cb_setHandlerOverride_Landroid_os_Handler_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_SetHandlerOverride_Landroid_os_Handler_);
			return cb_setHandlerOverride_Landroid_os_Handler_;
		}

		/// <summary>
		/// A null Java Handler reference arrives here as a null managed value and is forwarded as
		/// null.
		/// </summary>
		static void n_SetHandlerOverride_Landroid_os_Handler_ (IntPtr jnienv, IntPtr native__this, IntPtr native_handler)
		{
			global::Com.Batch.Android.BatchInboxFetcher __this = global::Java.Lang.Object.GetObject<global::Com.Batch.Android.BatchInboxFetcher> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			global::Android.OS.Handler? handler = global::Java.Lang.Object.GetObject<global::Android.OS.Handler> (native_handler, JniHandleOwnership.DoNotTransfer);
			__this.SetHandlerOverride (handler);
		}
		
		/// <summary>
		/// Cached delegate for setMaxPageSize.
		/// </summary>
		static Delegate? cb_setMaxPageSize_I;

		/// <summary>
		/// Lazily creates the int-argument delegate.
		/// </summary>
		static Delegate GetSetMaxPageSize_IHandler ()
		{
			if (cb_setMaxPageSize_I == null)
				cb_setMaxPageSize_I = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, int>) n_SetMaxPageSize_I);
			return cb_setMaxPageSize_I;
		}

		/// <summary>
		/// Resolves the peer and passes the int straight to the virtual SetMaxPageSize.
		/// </summary>
		static void n_SetMaxPageSize_I (IntPtr jnienv, IntPtr native__this, int maxPageSize)
		{
			global::Com.Batch.Android.BatchInboxFetcher __this = global::Java.Lang.Object.GetObject<global::Com.Batch.Android.BatchInboxFetcher> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			__this.SetMaxPageSize (maxPageSize);
		}

		// Metadata.xml XPath interface reference: path="/api/package[@name='com.batch.android']/class[@name='BatchInboxFetcher']/interface[@name='OnNewNotificationsFetchedListener']"
		[Register ("com/batch/android/BatchInboxFetcher$OnNewNotificationsFetchedListener", "", "Com.Batch.Android.BatchInboxFetcher/IOnNewNotificationsFetchedListenerInvoker")]
		public interface IOnNewNotificationsFetchedListener : IJavaObject, IDisposable, IJavaPeerable
		{

			// Metadata.xml XPath method reference: path="/api/package[@name='com.batch.android']/class[@name='BatchInboxFetcher']/interface[@name='OnNewNotificationsFetchedListener']/method[@name='onFetchFailure' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
			[Register ("onFetchFailure", "(Ljava/lang/String;)V", "GetOnFetchFailure_Ljava_lang_String_Handler:Com.Batch.Android.BatchInboxFetcher/IOnNewNotificationsFetchedListenerInvoker, Com.Batch.Android")]
			void OnFetchFailure (string? p0);

			// Metadata.xml XPath method reference: path="/api/package[@name='com.batch.android']/class[@name='BatchInboxFetcher']/interface[@name='OnNewNotificationsFetchedListener']/method[@name='onFetchSuccess' and count(parameter)=3 and parameter[1][@type='java.util.List&lt;com.batch.android.BatchInboxNotificationContent&gt;'] and parameter[2][@type='boolean'] and parameter[3][@type='boolean']]"
			[Register ("onFetchSuccess", "(Ljava/util/List;ZZ)V", "GetOnFetchSuccess_Ljava_util_List_ZZHandler:Com.Batch.Android.BatchInboxFetcher/IOnNewNotificationsFetchedListenerInvoker, Com.Batch.Android")]
			void OnFetchSuccess (global::System.Collections.Generic.IList<global::Com.Batch.Android.BatchInboxNotificationContent>? p0, bool p1, bool p2);
		}

		// Metadata.xml XPath interface reference: path="/api/package[@name='com.batch.android']/class[@name='BatchInboxFetcher']/interface[@name='OnNextPageFetchedListener']"
		[Register ("com/batch/android/BatchInboxFetcher$OnNextPageFetchedListener", "", "Com.Batch.Android.BatchInboxFetcher/IOnNextPageFetchedListenerInvoker")]
		public interface IOnNextPageFetchedListener : IJavaObject, IDisposable, IJavaPeerable
		{

			// Metadata.xml XPath method reference: path="/api/package[@name='com.batch.android']/class[@name='BatchInboxFetcher']/interface[@name='OnNextPageFetchedListener']/method[@name='onFetchFailure' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
			[Register ("onFetchFailure", "(Ljava/lang/String;)V", "GetOnFetchFailure_Ljava_lang_String_Handler:Com.Batch.Android.BatchInboxFetcher/IOnNextPageFetchedListenerInvoker, Com.Batch.Android")]
			void OnFetchFailure (string? p0);

			// Metadata.xml XPath method reference: path="/api/package[@name='com.batch.android']/class[@name='BatchInboxFetcher']/interface[@name='OnNextPageFetchedListener']/method[@name='onFetchSuccess' and count(parameter)=2 and parameter[1][@type='java.util.List&lt;com.batch.android.BatchInboxNotificationContent&gt;'] and parameter[2][@type='boolean']]"
			[Register ("onFetchSuccess", "(Ljava/util/List;Z)V", "GetOnFetchSuccess_Ljava_util_List_ZHandler:Com.Batch.Android.BatchInboxFetcher/IOnNextPageFetchedListenerInvoker, Com.Batch.Android")]
			void OnFetchSuccess (global::System.Collections.Generic.IList<global::Com.Batch.Android.BatchInboxNotificationContent>? p0, bool p1);
		}

		/// <summary>
		/// Wraps a Java object that already implements the new-notifications listener interface.
		/// DoNotGenerateAcw=true means no Java class is created for this managed type.
		/// </summary>
		[global::Android.Runtime.Register ("com/batch/android/BatchInboxFetcher$OnNewNotificationsFetchedListener", DoNotGenerateAcw=true)]
		internal class IOnNewNotificationsFetchedListenerInvoker : global::Java.Lang.Object, global::Com.Batch.Android.BatchInboxFetcher.IOnNewNotificationsFetchedListener {
			/// <summary>
			/// Table bound to the listener interface itself, separate from the outer class's table.
			/// </summary>
			static readonly JniPeerMembers _members = new XAPeerMembers ("com/batch/android/BatchInboxFetcher$OnNewNotificationsFetchedListener", typeof (IOnNewNotificationsFetchedListenerInvoker));

			/// <summary>
			/// Handle of the interface type. Validate uses it only for the instance-of check.
			/// </summary>
			static IntPtr java_class_ref {
				get { return _members.JniPeerType.PeerReference.Handle; }
			}

			/// <summary>
			/// Exposes the interface-level table to the base object.
			/// </summary>
			public override global::Java.Interop.JniPeerMembers JniPeerMembers {
				get { return _members; }
			}

			/// <summary>
			/// Reports the wrapped object's concrete Java class, held in the class_ref field,
			/// rather than the interface.
			/// </summary>
			protected override IntPtr ThresholdClass {
				get { return class_ref; }
			}

			/// <summary>
			/// Names the managed type bound to the interface table.
			/// </summary>
			protected override global::System.Type ThresholdType {
				get { return _members.ManagedPeerType; }
			}

			/// <summary>
			/// Global reference to the wrapped object's runtime Java class. It is created in the
			/// constructor, released in Dispose, and zero afterwards. The method IDs below are
			/// resolved against it.
			/// </summary>
			IntPtr class_ref;

			/// <summary>
			/// Resolves a handle to an IOnNewNotificationsFetchedListener, honoring the requested
			/// ownership transfer.
			/// </summary>
			public static global::Com.Batch.Android.BatchInboxFetcher.IOnNewNotificationsFetchedListener? GetObject (IntPtr handle, JniHandleOwnership transfer)
			{
				return global::Java.Lang.Object.GetObject<global::Com.Batch.Android.BatchInboxFetcher.IOnNewNotificationsFetchedListener> (handle, transfer);
			}

			/// <summary>
			/// Runs inside the base-constructor argument, before the handle is stored. A Java
			/// object that does not implement the interface therefore fails at once with
			/// InvalidCastException naming its actual class, not on its first callback.
			/// </summary>
			static IntPtr Validate (IntPtr handle)
			{
				if (!JNIEnv.IsInstanceOf (handle, java_class_ref))
					throw new InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.",
					            JNIEnv.GetClassNameFromInstance (handle), "com.batch.android.BatchInboxFetcher.OnNewNotificationsFetchedListener"));
				return handle;
			}

			/// <summary>
			/// Deletes the global class reference only if one is held, then zeroes it, so a second
			/// Dispose does not delete it twice. Cached method IDs need no release, since JNI
			/// method IDs are not references.
			/// </summary>
			protected override void Dispose (bool disposing)
			{
				if (this.class_ref != IntPtr.Zero)
					JNIEnv.DeleteGlobalRef (this.class_ref);
				this.class_ref = IntPtr.Zero;
				base.Dispose (disposing);
			}

			/// <summary>
			/// GetObjectClass returns a local reference, which is valid only in the current JNI
			/// frame. It is promoted to a global reference for the wrapper's lifetime and the local
			/// one is deleted at once.
			/// </summary>
			public IOnNewNotificationsFetchedListenerInvoker (IntPtr handle, JniHandleOwnership transfer) : base (Validate (handle), transfer)
			{
				IntPtr class_ref = JNIEnv.GetObjectClass (Handle);
				this.class_ref = JNIEnv.NewGlobalRef (class_ref);
				JNIEnv.DeleteLocalRef (class_ref);
			}

			/// <summary>
			/// Static callback delegate shared by all instances, for Java calling onFetchFailure on
			/// a managed listener.
			/// </summary>
			static Delegate? cb_onFetchFailure_Ljava_lang_String_;
			/// <summary>
			/// Cached per instance, not statically, because it is resolved against this instance's
			/// class_ref.
			/// </summary>
			IntPtr id_onFetchFailure_Ljava_lang_String_;
			/// <summary>
			/// Managed-to-Java direction: converts p0 into a new Java string, calls onFetchFailure
			/// on the wrapped object, then deletes that local string reference.
			/// </summary>
			public unsafe void OnFetchFailure (string? p0)
			{
				if (id_onFetchFailure_Ljava_lang_String_ == IntPtr.Zero)
					id_onFetchFailure_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "onFetchFailure", "(Ljava/lang/String;)V");
				IntPtr native_p0 = JNIEnv.NewString (p0);
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (native_p0);
				JNIEnv.CallVoidMethod (Handle, id_onFetchFailure_Ljava_lang_String_, __args);
				// Deleting the local reference right away keeps repeated callbacks on one thread
				// from filling the JNI local reference table.
				JNIEnv.DeleteLocalRef (native_p0);
			}

			/// <summary>
			/// Supplies the callback named in the interface's Register attribute, building it once.
			/// </summary>
			static Delegate GetOnFetchFailure_Ljava_lang_String_Handler ()
			{
				if (cb_onFetchFailure_Ljava_lang_String_ == null)
					cb_onFetchFailure_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_OnFetchFailure_Ljava_lang_String_);
				return cb_onFetchFailure_Ljava_lang_String_;
			}

			/// <summary>
			/// Java-to-managed direction: resolves the managed listener and copies the Java string
			/// into a .NET string without taking the reference. It then dispatches through the
			/// interface, so a real implementation such as the Implementor receives the call.
			/// </summary>
			static void n_OnFetchFailure_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
			{
				global::Com.Batch.Android.BatchInboxFetcher.IOnNewNotificationsFetchedListener __this = global::Java.Lang.Object.GetObject<global::Com.Batch.Android.BatchInboxFetcher.IOnNewNotificationsFetchedListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
				string? p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
				__this.OnFetchFailure (p0);
			}

			/// <summary>
			/// Static delegate for the three-argument onFetchSuccess callback.
			/// </summary>
			static Delegate? cb_onFetchSuccess_Ljava_util_List_ZZ;
			/// <summary>
			/// Per-instance method ID for "(Ljava/util/List;ZZ)V", looked up on first call.
			/// </summary>
			IntPtr id_onFetchSuccess_Ljava_util_List_ZZ;
			/// <summary>
			/// Turns the IList into a local Java list reference, packs it with the two booleans in
			/// declaration order, calls the Java method, and frees the list reference.
			/// </summary>
			public unsafe void OnFetchSuccess (global::System.Collections.Generic.IList<global::Com.Batch.Android.BatchInboxNotificationContent>? p0, bool p1, bool p2)
			{
				if (id_onFetchSuccess_Ljava_util_List_ZZ == IntPtr.Zero)
					id_onFetchSuccess_Ljava_util_List_ZZ = JNIEnv.GetMethodID (class_ref, "onFetchSuccess", "(Ljava/util/List;ZZ)V");
				// Creates a local reference that this method owns and must delete after the call.
				IntPtr native_p0 = global::Android.Runtime.JavaList<global::Com.Batch.Android.BatchInboxNotificationContent>.ToLocalJniHandle (p0);
				JValue* __args = stackalloc JValue [3];
				__args [0] = new JValue (native_p0);
				__args [1] = new JValue (p1);
				__args [2] = new JValue (p2);
				JNIEnv.CallVoidMethod (Handle, id_onFetchSuccess_Ljava_util_List_ZZ, __args);
				JNIEnv.DeleteLocalRef (native_p0);
			}

			/// <summary>
			/// Lazily builds the five-parameter delegate: environment, this, list, and two JNI
			/// booleans.
			/// </summary>
			static Delegate GetOnFetchSuccess_Ljava_util_List_ZZHandler ()
			{
				if (cb_onFetchSuccess_Ljava_util_List_ZZ == null)
					cb_onFetchSuccess_Ljava_util_List_ZZ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr, bool, bool>) n_OnFetchSuccess_Ljava_util_List_ZZ);
				return cb_onFetchSuccess_Ljava_util_List_ZZ;
			}

			/// <summary>
			/// Wraps the incoming list without ownership, since the reference belongs to the Java
			/// caller, then forwards p0, p1 and p2 in the same order.
			/// </summary>
			static void n_OnFetchSuccess_Ljava_util_List_ZZ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, bool p1, bool p2)
			{
				global::Com.Batch.Android.BatchInboxFetcher.IOnNewNotificationsFetchedListener __this = global::Java.Lang.Object.GetObject<global::Com.Batch.Android.BatchInboxFetcher.IOnNewNotificationsFetchedListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
				global::System.Collections.Generic.IList<global::Com.Batch.Android.BatchInboxNotificationContent>? p0 = global::Android.Runtime.JavaList<global::Com.Batch.Android.BatchInboxNotificationContent>.FromJniHandle (native_p0, JniHandleOwnership.DoNotTransfer);
				__this.OnFetchSuccess (p0, p1, p2);
			}

		}

		/// <summary>
		/// Carries the failure string from onFetchFailure to EventHandler subscribers. P0 holds it
		/// exactly as received, null included.
		/// </summary>
		public class FetchNewNotificationsFailureEventArgs : global::System.EventArgs {

			string? p0;

			public FetchNewNotificationsFailureEventArgs (string? p0)
			{
				this.p0 = p0;
			}

			public string? P0 {
				get { return p0; }
			}
		}

		/// <summary>
		/// Carries the three onFetchSuccess arguments to subscribers, unchanged and in order: the
		/// list as P0 and the two booleans as P1 and P2.
		/// </summary>
		public class FetchNewNotificationsSuccessEventArgs : global::System.EventArgs {

			/// <summary>
			/// Stored as given; the list can be null.
			/// </summary>
			global::System.Collections.Generic.IList<global::Com.Batch.Android.BatchInboxNotificationContent>? p0;
			bool p1;
			bool p2;

			public FetchNewNotificationsSuccessEventArgs (global::System.Collections.Generic.IList<global::Com.Batch.Android.BatchInboxNotificationContent>? p0, bool p1, bool p2)
			{
				this.p0 = p0;
				this.p1 = p1;
				this.p2 = p2;
			}

			public global::System.Collections.Generic.IList<global::Com.Batch.Android.BatchInboxNotificationContent>? P0 {
				get { return p0; }
			}
			public bool P1 {
				get { return p1; }
			}
			public bool P2 {
				get { return p2; }
			}
		}

		/// <summary>
		/// Unlike the Invoker, this type is registered with a Java class name. An instance can
		/// therefore be handed to Java as a listener object whose callbacks run the managed methods
		/// below.
		/// </summary>
		[global::Android.Runtime.Register ("mono/com/batch/android/BatchInboxFetcher_OnNewNotificationsFetchedListenerImplementor")]
		internal sealed class IOnNewNotificationsFetchedListenerImplementor : global::Java.Lang.Object, IOnNewNotificationsFetchedListener {

			/// <summary>
			/// Passed as the sender to every handler; set once in the constructor.
			/// </summary>
			object sender;

			/// <summary>
			/// StartCreateInstance creates the Java counterpart and hands its local reference to
			/// the base constructor, which takes ownership. FinishCreateInstance then runs the Java
			/// no-argument constructor on that object.
			/// </summary>
			public IOnNewNotificationsFetchedListenerImplementor (object sender) : base (
				global::Android.Runtime.JNIEnv.StartCreateInstance ("mono/com/batch/android/BatchInboxFetcher_OnNewNotificationsFetchedListenerImplementor", "()V"), JniHandleOwnership.TransferLocalRef)
			{
				global::Android.Runtime.JNIEnv.FinishCreateInstance (((global::Java.Lang.Object) this).Handle, "()V");
				this.sender = sender;
			}

			/// <summary>
			/// A public delegate field rather than an event, so code can combine or clear it
			/// directly. While it is null, failures are silently dropped.
			/// </summary>
			public global::System.EventHandler<global::Com.Batch.Android.BatchInboxFetcher.FetchNewNotificationsFailureEventArgs>? OnFetchFailureHandler;

			/// <summary>
			/// Turns a Java failure callback into an EventHandler call, with sender as the source
			/// and the string wrapped in FetchNewNotificationsFailureEventArgs.
			/// </summary>
			public void OnFetchFailure (string? p0)
			{
				// Copying the field to a local first means a handler removed on another thread
				// between the check and the call cannot cause a NullReferenceException.
				global::System.EventHandler<global::Com.Batch.Android.BatchInboxFetcher.FetchNewNotificationsFailureEventArgs>? __h = OnFetchFailureHandler;
				if (__h != null)
					__h (sender, new global::Com.Batch.Android.BatchInboxFetcher.FetchNewNotificationsFailureEventArgs (p0));
			}

			/// <summary>
			/// Success subscribers; null means success callbacks are ignored.
			/// </summary>
			public global::System.EventHandler<global::Com.Batch.Android.BatchInboxFetcher.FetchNewNotificationsSuccessEventArgs>? OnFetchSuccessHandler;

			/// <summary>
			/// Wraps the list and both booleans in FetchNewNotificationsSuccessEventArgs and raises
			/// the handler, if any, with the stored sender.
			/// </summary>
			public void OnFetchSuccess (global::System.Collections.Generic.IList<global::Com.Batch.Android.BatchInboxNotificationContent>? p0, bool p1, bool p2)
			{
				global::System.EventHandler<global::Com.Batch.Android.BatchInboxFetcher.FetchNewNotificationsSuccessEventArgs>? __h = OnFetchSuccessHandler;
				if (__h != null)
					__h (sender, new global::Com.Batch.Android.BatchInboxFetcher.FetchNewNotificationsSuccessEventArgs (p0, p1, p2));
			}

			/// <summary>
			/// True when neither handler is set, meaning every callback would be discarded. The
			/// argument must not be null, because its fields are read without a check.
			/// </summary>
			internal static bool __IsEmpty (IOnNewNotificationsFetchedListenerImplementor value)
			{
				return value.OnFetchFailureHandler == null && value.OnFetchSuccessHandler == null;
			}
		}

		/// <summary>
		/// Invoker for Java objects implementing the next-page listener. It follows the same
		/// pattern as IOnNewNotificationsFetchedListenerInvoker, and no Java class is created for
		/// it.
		/// </summary>
		[global::Android.Runtime.Register ("com/batch/android/BatchInboxFetcher$OnNextPageFetchedListener", DoNotGenerateAcw=true)]
		internal class IOnNextPageFetchedListenerInvoker : global::Java.Lang.Object, global::Com.Batch.Android.BatchInboxFetcher.IOnNextPageFetchedListener {
			/// <summary>
			/// Table bound to the next-page listener interface.
			/// </summary>
			static readonly JniPeerMembers _members = new XAPeerMembers ("com/batch/android/BatchInboxFetcher$OnNextPageFetchedListener", typeof (IOnNextPageFetchedListenerInvoker));

			/// <summary>
			/// Interface handle, used only by Validate.
			/// </summary>
			static IntPtr java_class_ref {
				get { return _members.JniPeerType.PeerReference.Handle; }
			}

			/// <summary>
			/// Exposes the next-page interface table to the base object.
			/// </summary>
			public override global::Java.Interop.JniPeerMembers JniPeerMembers {
				get { return _members; }
			}

			/// <summary>
			/// Reports the concrete Java class of the wrapped object.
			/// </summary>
			protected override IntPtr ThresholdClass {
				get { return class_ref; }
			}

			/// <summary>
			/// Managed type bound to the interface table.
			/// </summary>
			protected override global::System.Type ThresholdType {
				get { return _members.ManagedPeerType; }
			}

			/// <summary>
			/// Global reference to the wrapped object's class, owned by this instance until Dispose
			/// clears it.
			/// </summary>
			IntPtr class_ref;

			/// <summary>
			/// Resolves a handle to an IOnNextPageFetchedListener with the given ownership.
			/// </summary>
			public static global::Com.Batch.Android.BatchInboxFetcher.IOnNextPageFetchedListener? GetObject (IntPtr handle, JniHandleOwnership transfer)
			{
				return global::Java.Lang.Object.GetObject<global::Com.Batch.Android.BatchInboxFetcher.IOnNextPageFetchedListener> (handle, transfer);
			}

			/// <summary>
			/// Rejects, before construction, handles whose Java object does not implement the
			/// next-page listener, with an InvalidCastException naming the real class.
			/// </summary>
			static IntPtr Validate (IntPtr handle)
			{
				if (!JNIEnv.IsInstanceOf (handle, java_class_ref))
					throw new InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.",
					            JNIEnv.GetClassNameFromInstance (handle), "com.batch.android.BatchInboxFetcher.OnNextPageFetchedListener"));
				return handle;
			}

			/// <summary>
			/// Releases the class reference at most once, then disposes the base wrapper.
			/// </summary>
			protected override void Dispose (bool disposing)
			{
				if (this.class_ref != IntPtr.Zero)
					JNIEnv.DeleteGlobalRef (this.class_ref);
				this.class_ref = IntPtr.Zero;
				base.Dispose (disposing);
			}

			/// <summary>
			/// Promotes the local class reference from GetObjectClass to a global one and frees the
			/// local reference at once.
			/// </summary>
			public IOnNextPageFetchedListenerInvoker (IntPtr handle, JniHandleOwnership transfer) : base (Validate (handle), transfer)
			{
				IntPtr class_ref = JNIEnv.GetObjectClass (Handle);
				this.class_ref = JNIEnv.NewGlobalRef (class_ref);
				JNIEnv.DeleteLocalRef (class_ref);
			}

			/// <summary>
			/// Shared delegate for Java calling onFetchFailure on a managed next-page listener.
			/// </summary>
			static Delegate? cb_onFetchFailure_Ljava_lang_String_;
			/// <summary>
			/// Per-instance method ID, resolved against this object's class_ref on first use.
			/// </summary>
			IntPtr id_onFetchFailure_Ljava_lang_String_;
			/// <summary>
			/// Creates a local Java string from p0, calls onFetchFailure on the wrapped object, and
			/// deletes the string reference afterwards.
			/// </summary>
			public unsafe void OnFetchFailure (string? p0)
			{
				if (id_onFetchFailure_Ljava_lang_String_ == IntPtr.Zero)
					id_onFetchFailure_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "onFetchFailure", "(Ljava/lang/String;)V");
				IntPtr native_p0 = JNIEnv.NewString (p0);
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (native_p0);
				JNIEnv.CallVoidMethod (Handle, id_onFetchFailure_Ljava_lang_String_, __args);
				JNIEnv.DeleteLocalRef (native_p0);
			}

			/// <summary>
			/// Builds the onFetchFailure callback delegate once.
			/// </summary>
			static Delegate GetOnFetchFailure_Ljava_lang_String_Handler ()
			{
				if (cb_onFetchFailure_Ljava_lang_String_ == null)
					cb_onFetchFailure_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_OnFetchFailure_Ljava_lang_String_);
				return cb_onFetchFailure_Ljava_lang_String_;
			}

			/// <summary>
			/// Copies the Java string without taking ownership and forwards it through the
			/// interface.
			/// </summary>
			static void n_OnFetchFailure_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
			{
				global::Com.Batch.Android.BatchInboxFetcher.IOnNextPageFetchedListener __this = global::Java.Lang.Object.GetObject<global::Com.Batch.Android.BatchInboxFetcher.IOnNextPageFetchedListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
				string? p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
				__this.OnFetchFailure (p0);
			}

			/// <summary>
			/// Delegate for the two-argument onFetchSuccess callback: a list and one boolean.
			/// </summary>
			static Delegate? cb_onFetchSuccess_Ljava_util_List_Z;
			/// <summary>
			/// Per-instance cached ID for "(Ljava/util/List;Z)V".
			/// </summary>
			IntPtr id_onFetchSuccess_Ljava_util_List_Z;
			/// <summary>
			/// Converts p0 into a local Java list reference, calls with p1, then deletes that
			/// reference.
			/// </summary>
			public unsafe void OnFetchSuccess (global::System.Collections.Generic.IList<global::Com.Batch.Android.BatchInboxNotificationContent>? p0, bool p1)
			{
				if (id_onFetchSuccess_Ljava_util_List_Z == IntPtr.Zero)
					id_onFetchSuccess_Ljava_util_List_Z = JNIEnv.GetMethodID (class_ref, "onFetchSuccess", "(Ljava/util/List;Z)V");
				IntPtr native_p0 = global::Android.Runtime.JavaList<global::Com.Batch.Android.BatchInboxNotificationContent>.ToLocalJniHandle (p0);
				JValue* __args = stackalloc JValue [2];
				__args [0] = new JValue (native_p0);
				__args [1] = new JValue (p1);
				JNIEnv.CallVoidMethod (Handle, id_onFetchSuccess_Ljava_util_List_Z, __args);
				JNIEnv.DeleteLocalRef (native_p0);
			}

			/// <summary>
			/// Lazily creates the four-parameter delegate matching the JNI shape.
			/// </summary>
			static Delegate GetOnFetchSuccess_Ljava_util_List_ZHandler ()
			{
				if (cb_onFetchSuccess_Ljava_util_List_Z == null)
					cb_onFetchSuccess_Ljava_util_List_Z = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr, bool>) n_OnFetchSuccess_Ljava_util_List_Z);
				return cb_onFetchSuccess_Ljava_util_List_Z;
			}

			/// <summary>
			/// Wraps the caller-owned list reference and forwards p0 and p1 unchanged.
			/// </summary>
			static void n_OnFetchSuccess_Ljava_util_List_Z (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, bool p1)
			{
				global::Com.Batch.Android.BatchInboxFetcher.IOnNextPageFetchedListener __this = global::Java.Lang.Object.GetObject<global::Com.Batch.Android.BatchInboxFetcher.IOnNextPageFetchedListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
				global::System.Collections.Generic.IList<global::Com.Batch.Android.BatchInboxNotificationContent>? p0 = global::Android.Runtime.JavaList<global::Com.Batch.Android.BatchInboxNotificationContent>.FromJniHandle (native_p0, JniHandleOwnership.DoNotTransfer);
				__this.OnFetchSuccess (p0, p1);
			}

		}

		/// <summary>
		/// Failure data for next-page subscribers: the string passed to onFetchFailure, kept as P0.
		/// </summary>
		public class FetchNextPageFailureEventArgs : global::System.EventArgs {

			string? p0;

			public FetchNextPageFailureEventArgs (string? p0)
			{
				this.p0 = p0;
			}

			public string? P0 {
				get { return p0; }
			}
		}

		/// <summary>
		/// Success data for next-page subscribers: the list as P0 and the single boolean as P1,
		/// both unchanged.
		/// </summary>
		public class FetchNextPageSuccessEventArgs : global::System.EventArgs {

			global::System.Collections.Generic.IList<global::Com.Batch.Android.BatchInboxNotificationContent>? p0;
			bool p1;

			public FetchNextPageSuccessEventArgs (global::System.Collections.Generic.IList<global::Com.Batch.Android.BatchInboxNotificationContent>? p0, bool p1)
			{
				this.p0 = p0;
				this.p1 = p1;
			}

			public global::System.Collections.Generic.IList<global::Com.Batch.Android.BatchInboxNotificationContent>? P0 {
				get { return p0; }
			}
			public bool P1 {
				get { return p1; }
			}
		}

		/// <summary>
		/// Java-visible next-page listener that turns its two callbacks into EventHandler
		/// invocations.
		/// </summary>
		[global::Android.Runtime.Register ("mono/com/batch/android/BatchInboxFetcher_OnNextPageFetchedListenerImplementor")]
		internal sealed class IOnNextPageFetchedListenerImplementor : global::Java.Lang.Object, IOnNextPageFetchedListener {

			/// <summary>
			/// Source object reported to every handler.
			/// </summary>
			object sender;

			/// <summary>
			/// Creates and constructs the Java counterpart in two steps, then stores the sender.
			/// </summary>
			public IOnNextPageFetchedListenerImplementor (object sender) : base (
				global::Android.Runtime.JNIEnv.StartCreateInstance ("mono/com/batch/android/BatchInboxFetcher_OnNextPageFetchedListenerImplementor", "()V"), JniHandleOwnership.TransferLocalRef)
			{
				global::Android.Runtime.JNIEnv.FinishCreateInstance (((global::Java.Lang.Object) this).Handle, "()V");
				this.sender = sender;
			}

			/// <summary>
			/// Failure subscribers; null drops failure callbacks.
			/// </summary>
			public global::System.EventHandler<global::Com.Batch.Android.BatchInboxFetcher.FetchNextPageFailureEventArgs>? OnFetchFailureHandler;

			/// <summary>
			/// Raises OnFetchFailureHandler with a FetchNextPageFailureEventArgs around p0.
			/// </summary>
			public void OnFetchFailure (string? p0)
			{
				global::System.EventHandler<global::Com.Batch.Android.BatchInboxFetcher.FetchNextPageFailureEventArgs>? __h = OnFetchFailureHandler;
				if (__h != null)
					__h (sender, new global::Com.Batch.Android.BatchInboxFetcher.FetchNextPageFailureEventArgs (p0));
			}

			/// <summary>
			/// Success subscribers; null drops success callbacks.
			/// </summary>
			public global::System.EventHandler<global::Com.Batch.Android.BatchInboxFetcher.FetchNextPageSuccessEventArgs>? OnFetchSuccessHandler;

			/// <summary>
			/// Reads the field once into a local before testing and invoking it, so a concurrent
			/// removal cannot turn into a null call.
			/// </summary>
			public void OnFetchSuccess (global::System.Collections.Generic.IList<global::Com.Batch.Android.BatchInboxNotificationContent>? p0, bool p1)
			{
				global::System.EventHandler<global::Com.Batch.Android.BatchInboxFetcher.FetchNextPageSuccessEventArgs>? __h = OnFetchSuccessHandler;
				if (__h != null)
					__h (sender, new global::Com.Batch.Android.BatchInboxFetcher.FetchNextPageSuccessEventArgs (p0, p1));
			}

			/// <summary>
			/// True only when both handler fields are null; expects a non-null instance.
			/// </summary>
			internal static bool __IsEmpty (IOnNextPageFetchedListenerImplementor value)
			{
				return value.OnFetchFailureHandler == null && value.OnFetchSuccessHandler == null;
			}
		}
	}
}
