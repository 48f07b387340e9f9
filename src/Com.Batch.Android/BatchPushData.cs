/*
 * Exposes the Java class com/batch/android/BatchPushData to managed code. Each property getter
 * calls the matching Java getter through JNI by name and signature and converts the result. The
 * constructor builds the Java object from a Context and an Intent. Each property also has a static
 * n_ callback and a lazily cached delegate, named in its Register attribute, so that Java can
 * reach a managed override of that getter. All calls go through the shared static _members table,
 * which binds the Java class name to this managed type.
 */
using System;
using System.Text;
using Android.Runtime;
using Java.Interop;


namespace Com.Batch.Android
{
    /// <summary>
    /// <para>This class is a wrapper on Android intent extras that are created when a push notification is opened by the user.</para>
    /// </summary>
    [global::Android.Runtime.Register("com/batch/android/BatchPushData", DoNotGenerateAcw = true)]
    [System.Obsolete("This class is obsoleted in this android platform")]
    public class BatchPushData : global::Java.Lang.Object {
        /// <summary>
        /// Stays null until the handler below is first asked for it. After that, the same delegate
        /// is returned on every request.
        /// </summary>
        static Delegate cb_getBigPictureURL;
#pragma warning disable 0169
        /// <summary>
        /// Supplies the delegate the runtime binds to Java's getBigPictureURL when a managed
        /// subclass overrides BigPictureURL. JNINativeWrapper.CreateDelegate wraps
        /// n_GetBigPictureURL so that managed exceptions are passed on to Java instead of crossing
        /// the native boundary unhandled.
        /// </summary>
        static Delegate GetGetBigPictureURLHandler() {
            if (cb_getBigPictureURL == null)
                cb_getBigPictureURL = JNINativeWrapper.CreateDelegate((Func<IntPtr, IntPtr, IntPtr>) n_GetBigPictureURL);
            return cb_getBigPictureURL;
        }

        /// <summary>
        /// Java calls this entry point. It finds the existing managed peer without taking ownership
        /// of the reference (DoNotTransfer), reads its BigPictureURL, and returns a new Java string
        /// reference. A null managed string becomes a null Java reference.
        /// </summary>
        static IntPtr n_GetBigPictureURL (IntPtr jnienv, IntPtr native__this)
        {
            return JNIEnv.NewString (global::Java.Lang.Object.GetObject<global::Com.Batch.Android.BatchPushData> (jnienv, native__this, global::Android.Runtime.JniHandleOwnership.DoNotTransfer).BigPictureURL);
        }
#pragma warning restore 0169

        // Metadata.xml XPath method reference: path="/api/package[@name='com.batch.android']/class[@name='BatchPushData']/method[@name='getBigPictureURL' and count(parameter)=0]"
        public virtual unsafe string BigPictureURL {
            [global::Android.Runtime.Register ("getBigPictureURL", "()Ljava/lang/String;", "GetGetBigPictureURLHandler")]
            get {
                // Calls the Java getter virtually. With TransferLocalRef, GetString frees the
                // returned local reference after copying it into a managed string, so repeated
                // reads do not pile up JNI local references. A Java null comes back as a managed
                // null.
                return JNIEnv.GetString (_members.InstanceMethods.InvokeVirtualObjectMethod ("getBigPictureURL.()Ljava/lang/String;", this, null).Handle, JniHandleOwnership.TransferLocalRef);
            }
        }

        /// <summary>
        /// This cache follows the same lazy pattern as cb_getBigPictureURL, here for
        /// getCustomLargeIconURL.
        /// </summary>
        static Delegate cb_getCustomLargeIconURL;
#pragma warning disable 0169
        static Delegate GetGetCustomLargeIconURLHandler() {
            if (cb_getCustomLargeIconURL == null)
                cb_getCustomLargeIconURL = JNINativeWrapper.CreateDelegate((Func<IntPtr, IntPtr, IntPtr>) n_GetCustomLargeIconURL);
            return cb_getCustomLargeIconURL;
        }

        /// <summary>
        /// Works like n_GetBigPictureURL, but reads CustomLargeIconURL from the peer.
        /// </summary>
        static IntPtr n_GetCustomLargeIconURL (IntPtr jnienv, IntPtr native__this)
        {
            return JNIEnv.NewString (global::Java.Lang.Object.GetObject<global::Com.Batch.Android.BatchPushData> (jnienv, native__this, global::Android.Runtime.JniHandleOwnership.DoNotTransfer).CustomLargeIconURL);
        }
#pragma warning restore 0169

        // Metadata.xml XPath method reference: path="/api/package[@name='com.batch.android']/class[@name='BatchPushData']/method[@name='getCustomLargeIconURL' and count(parameter)=0]"
        public virtual unsafe string CustomLargeIconURL {
            [global::Android.Runtime.Register ("getCustomLargeIconURL", "()Ljava/lang/String;", "GetGetCustomLargeIconURLHandler")]
            get {
                // The local reference is released after conversion, and a Java null yields null.
                return JNIEnv.GetString (_members.InstanceMethods.InvokeVirtualObjectMethod ("getCustomLargeIconURL.()Ljava/lang/String;", this, null).Handle, JniHandleOwnership.TransferLocalRef);
            }
        }

        /// <summary>
        /// This cache follows the same lazy pattern, for getDeeplink.
        /// </summary>
        static Delegate cb_getDeeplink;
#pragma warning disable 0169
        static Delegate GetGetDeeplinkHandler() {
            if (cb_getDeeplink == null)
                cb_getDeeplink = JNINativeWrapper.CreateDelegate((Func<IntPtr, IntPtr, IntPtr>) n_GetDeeplink);
            return cb_getDeeplink;
        }

        static IntPtr n_GetDeeplink (IntPtr jnienv, IntPtr native__this)
        {
            // Reads Deeplink from the peer found without taking ownership and returns it as a
            // fresh Java string reference.
            return JNIEnv.NewString (global::Java.Lang.Object.GetObject<global::Com.Batch.Android.BatchPushData> (jnienv, native__this, global::Android.Runtime.JniHandleOwnership.DoNotTransfer).Deeplink);
        }
#pragma warning restore 0169

        // Metadata.xml XPath method reference: path="/api/package[@name='com.batch.android']/class[@name='BatchPushData']/method[@name='getDeeplink' and count(parameter)=0]"
        public virtual unsafe string Deeplink {
            [global::Android.Runtime.Register ("getDeeplink", "()Ljava/lang/String;", "GetGetDeeplinkHandler")]
            get {
                return JNIEnv.GetString (_members.InstanceMethods.InvokeVirtualObjectMethod ("getDeeplink.()Ljava/lang/String;", this, null).Handle, JniHandleOwnership.TransferLocalRef);
            }
        }

        /// <summary>
        /// This cache serves the boolean callback; its delegate type ends in bool instead of
        /// IntPtr.
        /// </summary>
        static Delegate cb_hasBigPicture;
#pragma warning disable 0169
        static Delegate GetHasBigPictureHandler() {
            if (cb_hasBigPicture == null)
                cb_hasBigPicture = JNINativeWrapper.CreateDelegate((Func<IntPtr, IntPtr, bool>) n_HasBigPicture);
            return cb_hasBigPicture;
        }

        /// <summary>
        /// Returns the managed bool directly. The JNI signature ()Z is a primitive boolean, so
        /// there is no reference to create or free.
        /// </summary>
        static bool n_HasBigPicture (IntPtr jnienv, IntPtr native__this)
        {
            return global::Java.Lang.Object.GetObject<global::Com.Batch.Android.BatchPushData> (jnienv, native__this, global::Android.Runtime.JniHandleOwnership.DoNotTransfer).HasBigPicture;
        }
#pragma warning restore 0169

        // Metadata.xml XPath method reference: path="/api/package[@name='com.batch.android']/class[@name='BatchPushData']/method[@name='hasBigPicture' and count(parameter)=0]"
        public virtual unsafe bool HasBigPicture {
            [global::Android.Runtime.Register ("hasBigPicture", "()Z", "GetHasBigPictureHandler")]
            get {
                // Passes a null argument pointer because hasBigPicture takes no parameters. The
                // Java boolean is returned unchanged.
                return _members.InstanceMethods.InvokeVirtualBooleanMethod ("hasBigPicture.()Z", this, null);
            }
        }

        static Delegate cb_hasCustomLargeIcon;
#pragma warning disable 0169
        static Delegate GetHasCustomLargeIconHandler() {
            if (cb_hasCustomLargeIcon == null)
                cb_hasCustomLargeIcon = JNINativeWrapper.CreateDelegate((Func<IntPtr, IntPtr, bool>) n_HasCustomLargeIcon);
            return cb_hasCustomLargeIcon;
        }

        /// <summary>
        /// Follows the same pattern as n_HasBigPicture, for HasCustomLargeIcon.
        /// </summary>
        static bool n_HasCustomLargeIcon (IntPtr jnienv, IntPtr native__this)
        {
            return global::Java.Lang.Object.GetObject<global::Com.Batch.Android.BatchPushData> (jnienv, native__this, global::Android.Runtime.JniHandleOwnership.DoNotTransfer).HasCustomLargeIcon;
        }
#pragma warning restore 0169

        // Metadata.xml XPath method reference: path="/api/package[@name='com.batch.android']/class[@name='BatchPushData']/method[@name='hasCustomLargeIcon' and count(parameter)=0]"
        public virtual unsafe bool HasCustomLargeIcon {
            [global::Android.Runtime.Register ("hasCustomLargeIcon", "()Z", "GetHasCustomLargeIconHandler")]
            get {
                return _members.InstanceMethods.InvokeVirtualBooleanMethod ("hasCustomLargeIcon.()Z", this, null);
            }
        }

        static Delegate cb_hasDeeplink;
#pragma warning disable 0169
        static Delegate GetHasDeeplinkHandler() {
            if (cb_hasDeeplink == null)
                cb_hasDeeplink = JNINativeWrapper.CreateDelegate((Func<IntPtr, IntPtr, bool>) n_HasDeeplink);
            return cb_hasDeeplink;
        }

        /// <summary>
        /// Follows the same pattern as n_HasBigPicture, for HasDeeplink.
        /// </summary>
        static bool n_HasDeeplink (IntPtr jnienv, IntPtr native__this)
        {
            return global::Java.Lang.Object.GetObject<global::Com.Batch.Android.BatchPushData> (jnienv, native__this, global::Android.Runtime.JniHandleOwnership.DoNotTransfer).HasDeeplink;
        }
#pragma warning restore 0169

        // Metadata.xml XPath method reference: path="/api/package[@name='com.batch.android']/class[@name='BatchPushData']/method[@name='hasDeeplink' and count(parameter)=0]"
        public virtual unsafe bool HasDeeplink {
            [global::Android.Runtime.Register ("hasDeeplink", "()Z", "GetHasDeeplinkHandler")]
            get {
                return _members.InstanceMethods.InvokeVirtualBooleanMethod ("hasDeeplink.()Z", this, null);
            }
        }

        /// <summary>
        /// The runtime uses this constructor to wrap an existing Java object. The transfer argument
        /// says whether this peer takes over the given reference.
        /// </summary>
        protected BatchPushData (IntPtr javaReference, JniHandleOwnership transfer)
            : base (javaReference, transfer)
        {
        }

        // Metadata.xml XPath constructor reference: path="/api/package[@name='com.batch.android']/class[@name='BatchPushData']/constructor[@name='BatchPushData' and count(parameter)=2 and parameter[1][@type='android.content.Context'] and parameter[2][@type='android.content.Intent']]"
        [global::Android.Runtime.Register (".ctor", "(Landroid/content/Context;Landroid/content/Intent;)V", "")]
        public unsafe BatchPushData (global::Android.Content.Context context, global::Android.Content.Intent intent)
            : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
        {
            // A nonzero handle means this peer is already bound to a Java instance, as happens
            // when construction started on the Java side. Creating another Java object here would
            // leave that one orphaned.
            if (Handle != IntPtr.Zero)
                return;

            const string __id = "(Landroid/content/Context;Landroid/content/Intent;)V";
            try {
                // The two arguments live on the stack only for this call. A null context or intent
                // reaches Java as null.
                JniArgumentValue* __args = stackalloc JniArgumentValue [2];
                __args [0] = new JniArgumentValue (context == null ? IntPtr.Zero : context.Handle);
                __args [1] = new JniArgumentValue (intent == null ? IntPtr.Zero : intent.Handle);
                // StartCreateInstance allocates the Java object for the runtime type, which may be
                // a managed subclass. SetHandle must come next so this peer owns that local
                // reference before FinishCreateInstance runs the Java constructor with the
                // arguments.
                var __r = _members.InstanceMethods.StartCreateInstance (__id, ((object) this).GetType (), __args);
                SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
                _members.InstanceMethods.FinishCreateInstance (__id, this, __args);
            } finally {
            // Only raw handles were passed to Java. These calls keep context and intent reachable
            // until the JNI calls finish, so the collector cannot finalize them mid-call.
            GC.KeepAlive (context);
            GC.KeepAlive (intent);
            }
        }

        /// <summary>
        /// Handle of the Java class object; it is the same value ThresholdClass returns.
        /// </summary>
        internal static IntPtr class_ref {
            get {
                return _members.JniPeerType.PeerReference.Handle;
            }
        }

        protected override IntPtr ThresholdClass {
            get { return _members.JniPeerType.PeerReference.Handle; }
        }

        /// <summary>
        /// ThresholdClass and ThresholdType report the class and managed type this binding maps.
        /// The runtime uses them to tell the bound type apart from managed subclasses.
        /// </summary>
        protected override global::System.Type ThresholdType {
            get { return _members.ManagedPeerType; }
        }

        /// <summary>
        /// One table is shared by all instances. It ties the Java class name to this type and
        /// caches the method and constructor lookups that every call above relies on.
        /// </summary>
        static readonly JniPeerMembers _members = new XAPeerMembers ("com/batch/android/BatchPushData", typeof (BatchPushData));

        public override global::Java.Interop.JniPeerMembers JniPeerMembers {
            get { return _members; }
        }
    }
}
