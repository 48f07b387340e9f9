/*
 * Exposes the Java image content class to .NET as read-only properties, and it implements the
 * in-app message content interface so it can be passed wherever that interface is expected. Each
 * getter invokes the matching Java getter through the shared _members table, using a key made of
 * the method name plus its JNI signature. The static n_ methods form the reverse path, used when
 * Java calls a getter that a managed subclass overrides. Each cb_ field caches one delegate,
 * created on first request by the handler method named in that getter's Register attribute.
 */
using System;
using Android.Runtime;

namespace Com.Batch.Android
{
	// Metadata.xml XPath class reference: path="/api/package[@name='com.batch.android']/class[@name='BatchImageContent']"
	[global::Android.Runtime.Register ("com/batch/android/BatchImageContent", DoNotGenerateAcw=true)]
	public partial class BatchImageContent : global::Java.Lang.Object, BatchInAppMessage.IContent {

		/// <summary>
		/// One table per type, resolved from the JNI class name; every property below looks up its
		/// Java method through it, so the name must match the Java class exactly.
		/// </summary>
		static readonly global::Java.Interop.JniPeerMembers _members = new global::Android.Runtime.XAPeerMembers ("com/batch/android/BatchImageContent", typeof (BatchImageContent));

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
		/// Only reached when wrapping an existing Java object; transfer decides whether this
		/// wrapper owns the reference.
		/// </summary>
		protected BatchImageContent (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}
		static Delegate cb_getAutoCloseDelay;
#pragma warning disable 0169
		/// <summary>
		/// The string "GetGetAutoCloseDelayHandler" in the Register attribute below must match this
		/// method's name, or Java cannot bind the override callback.
		/// </summary>
		static Delegate GetGetAutoCloseDelayHandler ()
		{
			if (cb_getAutoCloseDelay == null)
				cb_getAutoCloseDelay = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int>) n_GetAutoCloseDelay);
			return cb_getAutoCloseDelay;
		}

		/// <summary>
		/// Called from Java with a borrowed handle (DoNotTransfer), so no reference is released
		/// here; the int passes back unchanged.
		/// </summary>
		static int n_GetAutoCloseDelay (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Batch.Android.BatchImageContent __this = global::Java.Lang.Object.GetObject<global::Com.Batch.Android.BatchImageContent> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.AutoCloseDelay;
		}
#pragma warning restore 0169

		#region "Fields and Properties"

		public virtual unsafe int AutoCloseDelay {
			[global::Android.Runtime.Register ("getAutoCloseDelay", "()I", "GetGetAutoCloseDelayHandler")]
			get {
				// The "()I" signature means the Java getter takes no arguments and returns a
				// 32-bit int, matching the C# int property.
				return _members.InstanceMethods.InvokeVirtualInt32Method ("getAutoCloseDelay.()I", this, null);
			}
		}

		#endregion
		#region "Methods"
		static Delegate cb_getGlobalTapAction;
#pragma warning disable 0169
		static Delegate GetGetGlobalTapActionHandler ()
		{
			if (cb_getGlobalTapAction == null)
				cb_getGlobalTapAction = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetGlobalTapAction);
			return cb_getGlobalTapAction;
		}

		static IntPtr n_GetGlobalTapAction (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Batch.Android.BatchImageContent __this = global::Java.Lang.Object.GetObject<global::Com.Batch.Android.BatchImageContent> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// ToLocalJniHandle gives Java a fresh local reference to the managed object's Java
			// peer, which the Java caller then owns.
			return JNIEnv.ToLocalJniHandle (__this.GlobalTapAction);
		}
#pragma warning restore 0169

		public virtual unsafe global::Com.Batch.Android.BatchImageContent.Action GlobalTapAction {
			[global::Android.Runtime.Register ("getGlobalTapAction", "()Lcom/batch/android/BatchImageContent$Action;", "GetGetGlobalTapActionHandler")]
			get {
				// The returned object is wrapped as the nested Action type; TransferLocalRef lets
				// the wrapper take over and release the local reference.
				return global::Java.Lang.Object.GetObject<global::Com.Batch.Android.BatchImageContent.Action> (_members.InstanceMethods.InvokeVirtualObjectMethod ("getGlobalTapAction.()Lcom/batch/android/BatchImageContent$Action;", this, null).Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		static Delegate cb_getGlobalTapDelay;
#pragma warning disable 0169
		static Delegate GetGetGlobalTapDelayHandler ()
		{
			if (cb_getGlobalTapDelay == null)
				cb_getGlobalTapDelay = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, long>) n_GetGlobalTapDelay);
			return cb_getGlobalTapDelay;
		}

		/// <summary>
		/// Returns a 64-bit value, matching the "()J" signature; changing either type alone would
		/// break the call across the boundary.
		/// </summary>
		static long n_GetGlobalTapDelay (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Batch.Android.BatchImageContent __this = global::Java.Lang.Object.GetObject<global::Com.Batch.Android.BatchImageContent> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.GlobalTapDelay;
		}
#pragma warning restore 0169

		public virtual unsafe long GlobalTapDelay {
			[global::Android.Runtime.Register ("getGlobalTapDelay", "()J", "GetGetGlobalTapDelayHandler")]
			get {
				// InvokeVirtualInt64Method is used because J is the JNI code for a Java long.
				return _members.InstanceMethods.InvokeVirtualInt64Method ("getGlobalTapDelay.()J", this, null);
			}
		}

		static Delegate cb_getImageDescription;
#pragma warning disable 0169
		static Delegate GetGetImageDescriptionHandler ()
		{
			if (cb_getImageDescription == null)
				cb_getImageDescription = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetImageDescription);
			return cb_getImageDescription;
		}

		static IntPtr n_GetImageDescription (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Batch.Android.BatchImageContent __this = global::Java.Lang.Object.GetObject<global::Com.Batch.Android.BatchImageContent> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// NewString builds a Java string from the managed ImageDescription for the Java
			// caller.
			return JNIEnv.NewString (__this.ImageDescription);
		}
#pragma warning restore 0169

		public virtual unsafe string ImageDescription {
			[global::Android.Runtime.Register ("getImageDescription", "()Ljava/lang/String;", "GetGetImageDescriptionHandler")]
			get {
				// The Java string is copied into a managed string and its local reference freed in
				// one step.
				return JNIEnv.GetString (_members.InstanceMethods.InvokeVirtualObjectMethod ("getImageDescription.()Ljava/lang/String;", this, null).Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		static Delegate cb_getImageSize;
#pragma warning disable 0169
		static Delegate GetGetImageSizeHandler ()
		{
			if (cb_getImageSize == null)
				cb_getImageSize = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetImageSize);
			return cb_getImageSize;
		}

		static IntPtr n_GetImageSize (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Batch.Android.BatchImageContent __this = global::Java.Lang.Object.GetObject<global::Com.Batch.Android.BatchImageContent> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// The Android Point goes back to Java as a new local reference to its Java peer.
			return JNIEnv.ToLocalJniHandle (__this.ImageSize);
		}
#pragma warning restore 0169

		public virtual unsafe global::Android.Graphics.Point ImageSize {
			[global::Android.Runtime.Register ("getImageSize", "()Landroid/graphics/Point;", "GetGetImageSizeHandler")]
			get {
				// The Point is wrapped through GetObject with TransferLocalRef, so the local
				// reference from the call is owned by the wrapper.
				return global::Java.Lang.Object.GetObject<global::Android.Graphics.Point> (_members.InstanceMethods.InvokeVirtualObjectMethod ("getImageSize.()Landroid/graphics/Point;", this, null).Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		static Delegate cb_getImageURL;
#pragma warning disable 0169
		static Delegate GetGetImageURLHandler ()
		{
			if (cb_getImageURL == null)
				cb_getImageURL = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetImageURL);
			return cb_getImageURL;
		}

		static IntPtr n_GetImageURL (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Batch.Android.BatchImageContent __this = global::Java.Lang.Object.GetObject<global::Com.Batch.Android.BatchImageContent> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// Same string path as ImageDescription: the managed ImageURL is turned into a Java
			// string for the caller.
			return JNIEnv.NewString (__this.ImageURL);
		}
#pragma warning restore 0169

		public virtual unsafe string ImageURL {
			[global::Android.Runtime.Register ("getImageURL", "()Ljava/lang/String;", "GetGetImageURLHandler")]
			get {
				// Copies the Java string into a managed string; the local reference is released by
				// JNIEnv.GetString.
				return JNIEnv.GetString (_members.InstanceMethods.InvokeVirtualObjectMethod ("getImageURL.()Ljava/lang/String;", this, null).Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		static Delegate cb_isAllowSwipeToDismiss;
#pragma warning disable 0169
		static Delegate GetIsAllowSwipeToDismissHandler ()
		{
			if (cb_isAllowSwipeToDismiss == null)
				cb_isAllowSwipeToDismiss = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, bool>) n_IsAllowSwipeToDismiss);
			return cb_isAllowSwipeToDismiss;
		}

		/// <summary>
		/// Borrowed handle again; the bool result crosses the boundary as a JNI boolean.
		/// </summary>
		static bool n_IsAllowSwipeToDismiss (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Batch.Android.BatchImageContent __this = global::Java.Lang.Object.GetObject<global::Com.Batch.Android.BatchImageContent> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.IsAllowSwipeToDismiss;
		}
#pragma warning restore 0169

		public virtual unsafe bool IsAllowSwipeToDismiss {
			[global::Android.Runtime.Register ("isAllowSwipeToDismiss", "()Z", "GetIsAllowSwipeToDismissHandler")]
			get {
				// "()Z" is the JNI signature for a no-argument method returning a Java boolean,
				// hence InvokeVirtualBooleanMethod.
				return _members.InstanceMethods.InvokeVirtualBooleanMethod ("isAllowSwipeToDismiss.()Z", this, null);
			}
		}

		static Delegate cb_isFullscreen;
#pragma warning disable 0169
		static Delegate GetIsFullscreenHandler ()
		{
			if (cb_isFullscreen == null)
				cb_isFullscreen = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, bool>) n_IsFullscreen);
			return cb_isFullscreen;
		}

		/// <summary>
		/// Java-side entry for an overriding subclass; the handle is borrowed, not owned.
		/// </summary>
		static bool n_IsFullscreen (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Batch.Android.BatchImageContent __this = global::Java.Lang.Object.GetObject<global::Com.Batch.Android.BatchImageContent> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.IsFullscreen;
		}
#pragma warning restore 0169

		public virtual unsafe bool IsFullscreen {
			[global::Android.Runtime.Register ("isFullscreen", "()Z", "GetIsFullscreenHandler")]
			get {
				// Same pattern as IsAllowSwipeToDismiss: a virtual boolean call looked up by name
				// plus signature in _members.
				return _members.InstanceMethods.InvokeVirtualBooleanMethod ("isFullscreen.()Z", this, null);
			}
		}
		#endregion
	}
}
