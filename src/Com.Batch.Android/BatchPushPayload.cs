/*
 * Exposes a Java push-payload class to .NET as a managed peer. It also exposes a nested Java
 * exception type, so C# code can read a payload's fields, build payloads from a `Bundle`, receiver
 * extras or an `Intent`, and write them back out. Each Java member maps to a managed member, which
 * calls through the shared `_members` lookup table using a "name.signature" id string. Each
 * overridable member also has a lazily cached delegate and a static `n_` callback. Through these,
 * Java calls reach a managed subclass's override. Results come back as JNI local references, and
 * the managed side takes those over with `TransferLocalRef`.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Android.Runtime;
using Android.OS;
using Java.Interop;

namespace Com.Batch.Android
{
    /// <summary>
    /// `DoNotGenerateAcw=true` binds this type to the existing Java class named in the attribute,
    /// instead of emitting a new Java wrapper class for it.
    /// </summary>
    [global::Android.Runtime.Register ("com/batch/android/BatchPushPayload", DoNotGenerateAcw=true)]
    public class BatchPushPayload : global::Java.Lang.Object, global::Com.Batch.Android.IPushUserActionSource {

        /// <summary>
        /// Per-class JNI lookup cache keyed by the Java class name. Every method, property and
        /// constructor call below resolves its id string through this one instance.
        /// </summary>
        static readonly JniPeerMembers _members = new XAPeerMembers ("com/batch/android/BatchPushPayload", typeof (BatchPushPayload));

        /// <summary>
        /// Raw JNI handle of the Java class, read from the cached peer type rather than looked up
        /// again on each access.
        /// </summary>
        internal static IntPtr class_ref {
            get { return _members.JniPeerType.PeerReference.Handle; }
        }

        /// <summary>
        /// Gives the runtime this class's member cache, so base `Java.Lang.Object` operations
        /// resolve against this Java class rather than `java.lang.Object`.
        /// </summary>
        public override global::Java.Interop.JniPeerMembers JniPeerMembers {
            get { return _members; }
        }

        /// <summary>
        /// The `InvokeVirtual*` calls below compare the instance's runtime type against
        /// `ThresholdType`. When they match, the call dispatches virtually. For a managed subclass,
        /// they call this class's Java implementation directly, so a base call from an override
        /// does not loop back through the `n_` callback.
        /// </summary>
        protected override IntPtr ThresholdClass {
            get { return _members.JniPeerType.PeerReference.Handle; }
        }

        protected override global::System.Type ThresholdType {
            get { return _members.ManagedPeerType; }
        }

        /// <summary>
        /// Used when the runtime wraps a Java object that already exists, for example from
        /// `GetObject`. `transfer` says whether this wrapper takes over the incoming reference or
        /// only borrows it.
        /// </summary>
        protected BatchPushPayload (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

        /// <summary>
        /// Managed face of the nested Java exception class. It derives from `Java.Lang.Exception`,
        /// so it can be thrown and caught across the JNI boundary as a Java throwable.
        /// </summary>
        [global::Android.Runtime.Register ("com/batch/android/BatchPushPayload$ParsingException", DoNotGenerateAcw=true)]
        public class ParsingException : global::Java.Lang.Exception {

            /// <summary>
            /// Separate cache from the outer class's `_members`, because the nested Java class has
            /// its own name and therefore its own constructor ids.
            /// </summary>
            static readonly JniPeerMembers _members = new XAPeerMembers ("com/batch/android/BatchPushPayload$ParsingException", typeof (ParsingException));

            internal static IntPtr class_ref {
                get { return _members.JniPeerType.PeerReference.Handle; }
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
            /// Wraps an existing Java exception object, such as one raised on the Java side and
            /// surfaced to managed code.
            /// </summary>
            protected ParsingException (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

            [global::Android.Runtime.Register (".ctor", "()V", "")]
            public unsafe ParsingException () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
            {
                // A non-zero handle here means Java created the object first and is now activating
                // this managed peer. Creating a second Java object would leave two objects for one
                // peer.
                if (Handle != IntPtr.Zero)
                    return;

                // `StartCreateInstance` allocates the Java object for `GetType()`, so a managed
                // subclass gets its own Java class. `SetHandle` must run before
                // `FinishCreateInstance`, which runs the Java constructor, so callbacks made
                // during construction can already find this peer.
                var __r = _members.InstanceMethods.StartCreateInstance ("()V", GetType (), null);
                SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
                _members.InstanceMethods.FinishCreateInstance ("()V", this, null);
            }

            [global::Android.Runtime.Register (".ctor", "(Ljava/lang/String;)V", "")]
            public unsafe ParsingException (string message) : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
            {
                if (Handle != IntPtr.Zero)
                    return;

                // `NewString` makes a local reference to a fresh Java string. The `finally` block
                // deletes it whether or not construction throws, because local references are a
                // limited per-call resource.
                IntPtr native_message = JNIEnv.NewString (message);
                try {
                    // The argument array lives on the stack only for the duration of this
                    // constructor. It needs no freeing, but it must not be kept.
                    JniArgumentValue* __args = stackalloc JniArgumentValue [1];
                    __args [0] = new JniArgumentValue (native_message);
                    var __r = _members.InstanceMethods.StartCreateInstance ("(Ljava/lang/String;)V", GetType (), __args);
                    SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
                    _members.InstanceMethods.FinishCreateInstance ("(Ljava/lang/String;)V", this, __args);
                } finally {
                    JNIEnv.DeleteLocalRef (native_message);
                }
            }

            [global::Android.Runtime.Register (".ctor", "(Ljava/lang/String;Ljava/lang/Throwable;)V", "")]
            public unsafe ParsingException (string message, global::Java.Lang.Throwable cause) : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
            {
                if (Handle != IntPtr.Zero)
                    return;

                IntPtr native_message = JNIEnv.NewString (message);
                try {
                    JniArgumentValue* __args = stackalloc JniArgumentValue [2];
                    __args [0] = new JniArgumentValue (native_message);
                    // A null `cause` is passed as a null Java reference, giving an exception with
                    // a message and no cause.
                    __args [1] = new JniArgumentValue (cause == null ? IntPtr.Zero : cause.Handle);
                    var __r = _members.InstanceMethods.StartCreateInstance ("(Ljava/lang/String;Ljava/lang/Throwable;)V", GetType (), __args);
                    SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
                    _members.InstanceMethods.FinishCreateInstance ("(Ljava/lang/String;Ljava/lang/Throwable;)V", this, __args);
                } finally {
                    JNIEnv.DeleteLocalRef (native_message);
                }
            }
        }

        /// <summary>
        /// Cached delegate for the Java-to-managed `getChannel` callback. The third argument of the
        /// `Register` attribute on `Channel` names `GetGetChannelHandler`. The runtime calls that
        /// handler when it registers native methods for a managed subclass, and it builds the
        /// delegate only on first use.
        /// </summary>
        static Delegate cb_getChannel;
#pragma warning disable 0169
        static Delegate GetGetChannelHandler ()
        {
            if (cb_getChannel == null)
                cb_getChannel = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetChannel);
            return cb_getChannel;
        }

        /// <summary>
        /// Runs when Java calls `getChannel` on an object whose managed peer overrides `Channel`.
        /// It looks up the peer without taking ownership of the borrowed `this` reference. It then
        /// reads the managed `Channel`, which may be overridden, and returns it as a new Java
        /// string local reference.
        /// </summary>
        static IntPtr n_GetChannel (IntPtr jnienv, IntPtr native__this)
        {
            return JNIEnv.NewString (GetObject<BatchPushPayload> (jnienv, native__this, JniHandleOwnership.DoNotTransfer).Channel);
        }
#pragma warning restore 0169
        public virtual unsafe string Channel {
            [global::Android.Runtime.Register ("getChannel", "()Ljava/lang/String;", "GetGetChannelHandler")]
            get {
                // The id string is `name.signature`. `GetString` with `TransferLocalRef` converts
                // the returned Java string to a .NET string and releases the local reference in
                // one step.
                return JNIEnv.GetString (_members.InstanceMethods.InvokeVirtualObjectMethod ("getChannel.()Ljava/lang/String;", this, null).Handle, JniHandleOwnership.TransferLocalRef);
            }
        }

        static Delegate cb_getDeeplink;
#pragma warning disable 0169
        static Delegate GetGetDeeplinkHandler ()
        {
            if (cb_getDeeplink == null)
                cb_getDeeplink = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetDeeplink);
            return cb_getDeeplink;
        }

        static IntPtr n_GetDeeplink (IntPtr jnienv, IntPtr native__this)
        {
            return JNIEnv.NewString (GetObject<BatchPushPayload> (jnienv, native__this, JniHandleOwnership.DoNotTransfer).Deeplink);
        }
#pragma warning restore 0169
        /// <summary>
        /// Same callback-and-invoke pattern as `Channel`, for the Java `getDeeplink` method.
        /// </summary>
        public virtual unsafe string Deeplink {
            [global::Android.Runtime.Register ("getDeeplink", "()Ljava/lang/String;", "GetGetDeeplinkHandler")]
            get {
                return JNIEnv.GetString (_members.InstanceMethods.InvokeVirtualObjectMethod ("getDeeplink.()Ljava/lang/String;", this, null).Handle, JniHandleOwnership.TransferLocalRef);
            }
        }

        static Delegate cb_getGroup;
#pragma warning disable 0169
        static Delegate GetGetGroupHandler ()
        {
            if (cb_getGroup == null)
                cb_getGroup = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetGroup);
            return cb_getGroup;
        }

        static IntPtr n_GetGroup (IntPtr jnienv, IntPtr native__this)
        {
            return JNIEnv.NewString (GetObject<BatchPushPayload> (jnienv, native__this, JniHandleOwnership.DoNotTransfer).Group);
        }
#pragma warning restore 0169
        /// <summary>
        /// Same pattern again, for the Java `getGroup` method.
        /// </summary>
        public virtual unsafe string Group {
            [global::Android.Runtime.Register ("getGroup", "()Ljava/lang/String;", "GetGetGroupHandler")]
            get {
                return JNIEnv.GetString (_members.InstanceMethods.InvokeVirtualObjectMethod ("getGroup.()Ljava/lang/String;", this, null).Handle, JniHandleOwnership.TransferLocalRef);
            }
        }

        static Delegate cb_hasDeeplink;
#pragma warning disable 0169
        static Delegate GetHasDeeplinkHandler ()
        {
            if (cb_hasDeeplink == null)
                cb_hasDeeplink = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, bool>) n_HasDeeplink);
            return cb_hasDeeplink;
        }

        /// <summary>
        /// Boolean results cross JNI as primitives, so unlike the string members, no reference is
        /// created or released on either side.
        /// </summary>
        static bool n_HasDeeplink (IntPtr jnienv, IntPtr native__this)
        {
            return GetObject<BatchPushPayload> (jnienv, native__this, JniHandleOwnership.DoNotTransfer).HasDeeplink;
        }
#pragma warning restore 0169
        public virtual unsafe bool HasDeeplink {
            [global::Android.Runtime.Register ("hasDeeplink", "()Z", "GetHasDeeplinkHandler")]
            get {
                // A primitive JNI boolean comes straight back as a .NET `bool`, with no conversion
                // step.
                return _members.InstanceMethods.InvokeVirtualBooleanMethod ("hasDeeplink.()Z", this, null);
            }
        }

        static Delegate cb_hasLandingMessage;
#pragma warning disable 0169
        static Delegate GetHasLandingMessageHandler ()
        {
            if (cb_hasLandingMessage == null)
                cb_hasLandingMessage = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, bool>) n_HasLandingMessage);
            return cb_hasLandingMessage;
        }

        static bool n_HasLandingMessage (IntPtr jnienv, IntPtr native__this)
        {
            return GetObject<BatchPushPayload> (jnienv, native__this, JniHandleOwnership.DoNotTransfer).HasLandingMessage;
        }
#pragma warning restore 0169
        public virtual unsafe bool HasLandingMessage {
            [global::Android.Runtime.Register ("hasLandingMessage", "()Z", "GetHasLandingMessageHandler")]
            get {
                return _members.InstanceMethods.InvokeVirtualBooleanMethod ("hasLandingMessage.()Z", this, null);
            }
        }

        static Delegate cb_isGroupSummary;
#pragma warning disable 0169
        static Delegate GetIsGroupSummaryHandler ()
        {
            if (cb_isGroupSummary == null)
                cb_isGroupSummary = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, bool>) n_IsGroupSummary);
            return cb_isGroupSummary;
        }

        static bool n_IsGroupSummary (IntPtr jnienv, IntPtr native__this)
        {
            return GetObject<BatchPushPayload> (jnienv, native__this, JniHandleOwnership.DoNotTransfer).IsGroupSummary;
        }
#pragma warning restore 0169
        /// <summary>
        /// Bound from the Java `isGroupSummary` method. The Java name has no `get` prefix, so the
        /// property keeps the `Is` form.
        /// </summary>
        public virtual unsafe bool IsGroupSummary {
            [global::Android.Runtime.Register ("isGroupSummary", "()Z", "GetIsGroupSummaryHandler")]
            get {
                return _members.InstanceMethods.InvokeVirtualBooleanMethod ("isGroupSummary.()Z", this, null);
            }
        }

        static Delegate cb_getLandingMessage;
#pragma warning disable 0169
        static Delegate GetGetLandingMessageHandler ()
        {
            if (cb_getLandingMessage == null)
                cb_getLandingMessage = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetLandingMessage);
            return cb_getLandingMessage;
        }

        static IntPtr n_GetLandingMessage (IntPtr jnienv, IntPtr native__this)
        {
            // `ToLocalJniHandle` hands Java a new local reference to the peer's Java object. The
            // JNI return path hands that reference back to Java's ownership.
            return JNIEnv.ToLocalJniHandle (GetObject<BatchPushPayload> (jnienv, native__this, JniHandleOwnership.DoNotTransfer).LandingMessage);
        }
#pragma warning restore 0169
        public virtual unsafe global::Com.Batch.Android.BatchMessage LandingMessage {
            [global::Android.Runtime.Register ("getLandingMessage", "()Lcom/batch/android/BatchMessage;", "GetGetLandingMessageHandler")]
            get {
                // `GetObject` with `TransferLocalRef` reuses a managed peer already registered for
                // that Java object, or else wraps it in a new one, and takes over the local
                // reference returned by the call.
                return GetObject<global::Com.Batch.Android.BatchMessage> (_members.InstanceMethods.InvokeVirtualObjectMethod ("getLandingMessage.()Lcom/batch/android/BatchMessage;", this, null).Handle, JniHandleOwnership.TransferLocalRef);
            }
        }

        static Delegate cb_getPriority;
#pragma warning disable 0169
        /// <summary>
        /// The handler and callback are marked obsolete because both refer to the obsolete
        /// `Priority`. A reference from inside an obsolete member raises no obsolete warning, so
        /// these helpers compile cleanly.
        /// </summary>
        [global::System.ObsoleteAttribute]
        static Delegate GetGetPriorityHandler ()
        {
            if (cb_getPriority == null)
                cb_getPriority = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int>) n_GetPriority);
            return cb_getPriority;
        }

        [global::System.ObsoleteAttribute]
        static int n_GetPriority (IntPtr jnienv, IntPtr native__this)
        {
            return GetObject<BatchPushPayload> (jnienv, native__this, JniHandleOwnership.DoNotTransfer).Priority;
        }
#pragma warning restore 0169
        /// <summary>
        /// The obsolete marker only affects compile-time warnings for callers. The getter still
        /// forwards to the Java `getPriority` method.
        /// </summary>
        [global::System.Obsolete ("deprecated")]
        public virtual unsafe int Priority {
            [global::Android.Runtime.Register ("getPriority", "()I", "GetGetPriorityHandler")]
            get {
                return _members.InstanceMethods.InvokeVirtualInt32Method ("getPriority.()I", this, null);
            }
        }

        static Delegate cb_getPushBundle;
#pragma warning disable 0169
        static Delegate GetGetPushBundleHandler ()
        {
            if (cb_getPushBundle == null)
                cb_getPushBundle = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetPushBundle);
            return cb_getPushBundle;
        }

        static IntPtr n_GetPushBundle (IntPtr jnienv, IntPtr native__this)
        {
            // The returned `Bundle` is handed back to Java as a new local reference to its Java
            // object.
            return JNIEnv.ToLocalJniHandle (GetObject<BatchPushPayload> (jnienv, native__this, JniHandleOwnership.DoNotTransfer).PushBundle);
        }
#pragma warning restore 0169
        public virtual unsafe global::Android.OS.Bundle PushBundle {
            [global::Android.Runtime.Register ("getPushBundle", "()Landroid/os/Bundle;", "GetGetPushBundleHandler")]
            get {
                // The result is the Java `Bundle` held by the payload, wrapped as a managed peer.
                return GetObject<global::Android.OS.Bundle> (_members.InstanceMethods.InvokeVirtualObjectMethod ("getPushBundle.()Landroid/os/Bundle;", this, null).Handle, JniHandleOwnership.TransferLocalRef);
            }
        }

        static Delegate cb_hasBigPicture;
#pragma warning disable 0169
        static Delegate GetHasBigPictureHandler ()
        {
            if (cb_hasBigPicture == null)
                cb_hasBigPicture = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, bool>) n_HasBigPicture);
            return cb_hasBigPicture;
        }

        static bool n_HasBigPicture (IntPtr jnienv, IntPtr native__this)
        {
            return GetObject<BatchPushPayload> (jnienv, native__this, JniHandleOwnership.DoNotTransfer).HasBigPicture;
        }
#pragma warning restore 0169
        public virtual unsafe bool HasBigPicture {
            [global::Android.Runtime.Register ("hasBigPicture", "()Z", "GetHasBigPictureHandler")]
            get {
                return _members.InstanceMethods.InvokeVirtualBooleanMethod ("hasBigPicture.()Z", this, null);
            }
        }

        static Delegate cb_getActions;
#pragma warning disable 0169
        static Delegate GetGetActionsHandler ()
        {
            if (cb_getActions == null)
                cb_getActions = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetActions);
            return cb_getActions;
        }

        static IntPtr n_GetActions (IntPtr jnienv, IntPtr native__this)
        {
            // `JavaList.ToLocalJniHandle` turns whatever `IList` the managed override returns into
            // a `java.util.List` local reference that Java can consume.
            return global::Android.Runtime.JavaList<global::Com.Batch.Android.BatchNotificationAction>.ToLocalJniHandle (GetObject<BatchPushPayload> (jnienv, native__this, JniHandleOwnership.DoNotTransfer).Actions);
        }
#pragma warning restore 0169
        public virtual unsafe global::System.Collections.Generic.IList<global::Com.Batch.Android.BatchNotificationAction> Actions {
            [global::Android.Runtime.Register ("getActions", "()Ljava/util/List;", "GetGetActionsHandler")]
            get {
                // `FromJniHandle` presents the returned `java.util.List` as an `IList` of actions
                // and takes over the local reference, so the caller sees a .NET collection type.
                return global::Android.Runtime.JavaList<global::Com.Batch.Android.BatchNotificationAction>.FromJniHandle (_members.InstanceMethods.InvokeVirtualObjectMethod ("getActions.()Ljava/util/List;", this, null).Handle, JniHandleOwnership.TransferLocalRef);
            }
        }

        static Delegate cb_hasCustomLargeIcon;
#pragma warning disable 0169
        static Delegate GetHasCustomLargeIconHandler ()
        {
            if (cb_hasCustomLargeIcon == null)
                cb_hasCustomLargeIcon = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, bool>) n_HasCustomLargeIcon);
            return cb_hasCustomLargeIcon;
        }

        static bool n_HasCustomLargeIcon (IntPtr jnienv, IntPtr native__this)
        {
            return GetObject<BatchPushPayload> (jnienv, native__this, JniHandleOwnership.DoNotTransfer).HasCustomLargeIcon;
        }
#pragma warning restore 0169
        public virtual unsafe bool HasCustomLargeIcon {
            [global::Android.Runtime.Register ("hasCustomLargeIcon", "()Z", "GetHasCustomLargeIconHandler")]
            get {
                return _members.InstanceMethods.InvokeVirtualBooleanMethod ("hasCustomLargeIcon.()Z", this, null);
            }
        }

        static Delegate cb_getBigPictureURL_Landroid_content_Context_;
#pragma warning disable 0169
        static Delegate GetGetBigPictureURL_Landroid_content_Context_Handler ()
        {
            if (cb_getBigPictureURL_Landroid_content_Context_ == null)
                cb_getBigPictureURL_Landroid_content_Context_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, IntPtr>) n_GetBigPictureURL_Landroid_content_Context_);
            return cb_getBigPictureURL_Landroid_content_Context_;
        }

        /// <summary>
        /// Both incoming references are borrowed from the JNI frame (`DoNotTransfer`), so the peers
        /// built for `this` and `context` do not release them. The method forwards to the managed,
        /// possibly overridden, `GetBigPictureURL`.
        /// </summary>
        static IntPtr n_GetBigPictureURL_Landroid_content_Context_ (IntPtr jnienv, IntPtr native__this, IntPtr native_context)
        {
            global::Com.Batch.Android.BatchPushPayload __this = global::Java.Lang.Object.GetObject<global::Com.Batch.Android.BatchPushPayload> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            global::Android.Content.Context context = global::Java.Lang.Object.GetObject<global::Android.Content.Context> (native_context, JniHandleOwnership.DoNotTransfer);
            return JNIEnv.NewString (__this.GetBigPictureURL (context));
        }
#pragma warning restore 0169
        [global::Android.Runtime.Register ("getBigPictureURL", "(Landroid/content/Context;)Ljava/lang/String;", "GetGetBigPictureURL_Landroid_content_Context_Handler")]
        public virtual unsafe string GetBigPictureURL (global::Android.Content.Context context)
        {
            // The id string carries the full JNI signature, so the `Context` overload is resolved
            // exactly on the Java side.
            const string __id = "getBigPictureURL.(Landroid/content/Context;)Ljava/lang/String;";
            try {
                JniArgumentValue* __args = stackalloc JniArgumentValue [1];
                // A null `context` becomes a null Java reference. The Java method decides what
                // that means.
                __args [0] = new JniArgumentValue (context == null ? IntPtr.Zero : ((global::Java.Lang.Object) context).Handle);
                return JNIEnv.GetString (_members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, __args).Handle, JniHandleOwnership.TransferLocalRef);
            } finally {
                // Keeps the managed `Context` wrapper alive until the JNI call returns. Otherwise
                // it could be collected, and its handle released, while the raw handle is still in
                // use.
                GC.KeepAlive (context);
            }
        }

        static Delegate cb_getCustomLargeIconURL_Landroid_content_Context_;
#pragma warning disable 0169
        static Delegate GetGetCustomLargeIconURL_Landroid_content_Context_Handler ()
        {
            if (cb_getCustomLargeIconURL_Landroid_content_Context_ == null)
                cb_getCustomLargeIconURL_Landroid_content_Context_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, IntPtr>) n_GetCustomLargeIconURL_Landroid_content_Context_);
            return cb_getCustomLargeIconURL_Landroid_content_Context_;
        }

        /// <summary>
        /// Same borrowed-reference forwarding as the big-picture callback, for the custom large
        /// icon URL.
        /// </summary>
        static IntPtr n_GetCustomLargeIconURL_Landroid_content_Context_ (IntPtr jnienv, IntPtr native__this, IntPtr native_context)
        {
            global::Com.Batch.Android.BatchPushPayload __this = global::Java.Lang.Object.GetObject<global::Com.Batch.Android.BatchPushPayload> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            global::Android.Content.Context context = global::Java.Lang.Object.GetObject<global::Android.Content.Context> (native_context, JniHandleOwnership.DoNotTransfer);
            return JNIEnv.NewString (__this.GetCustomLargeIconURL (context));
        }
#pragma warning restore 0169
        [global::Android.Runtime.Register ("getCustomLargeIconURL", "(Landroid/content/Context;)Ljava/lang/String;", "GetGetCustomLargeIconURL_Landroid_content_Context_Handler")]
        public virtual unsafe string GetCustomLargeIconURL (global::Android.Content.Context context)
        {
            const string __id = "getCustomLargeIconURL.(Landroid/content/Context;)Ljava/lang/String;";
            try {
                JniArgumentValue* __args = stackalloc JniArgumentValue [1];
                __args [0] = new JniArgumentValue (context == null ? IntPtr.Zero : ((global::Java.Lang.Object) context).Handle);
                return JNIEnv.GetString (_members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, __args).Handle, JniHandleOwnership.TransferLocalRef);
            } finally {
                GC.KeepAlive (context);
            }
        }

        /// <summary>
        /// A static factory with no Register handler: static methods cannot be overridden, so no
        /// managed callback is needed. `StaticMethods` calls the Java class method with no `this`
        /// argument, and the resulting payload, if any, is wrapped through `GetObject`.
        /// </summary>
        [global::Android.Runtime.Register("payloadFromBundle", "(Landroid/os/Bundle;)Lcom/batch/android/BatchPushPayload;", "")]
        public static unsafe global::Com.Batch.Android.BatchPushPayload PayloadFromBundle (global::Android.OS.Bundle bundle)
        {
            const string __id = "payloadFromBundle.(Landroid/os/Bundle;)Lcom/batch/android/BatchPushPayload;";
            try {
                JniArgumentValue* __args = stackalloc JniArgumentValue [1];
                __args [0] = new JniArgumentValue (bundle == null ? IntPtr.Zero : bundle.Handle);
                // `GetObject` on the returned handle takes over its local reference and reuses an
                // existing peer if one is registered for that Java object.
                return GetObject<global::Com.Batch.Android.BatchPushPayload> (_members.StaticMethods.InvokeObjectMethod (__id, __args).Handle, JniHandleOwnership.TransferLocalRef);
            } finally {
                GC.KeepAlive (bundle);
            }
        }

        [global::Android.Runtime.Register("payloadFromReceiverExtras", "(Landroid/os/Bundle;)Lcom/batch/android/BatchPushPayload;", "")]
        public static unsafe global::Com.Batch.Android.BatchPushPayload PayloadFromReceiverExtras (global::Android.OS.Bundle extras)
        {
            // Same static call pattern as `PayloadFromBundle`, but it targets
            // `payloadFromReceiverExtras`. That is a separate Java entry point, even though it
            // takes a `Bundle` too.
            const string __id = "payloadFromReceiverExtras.(Landroid/os/Bundle;)Lcom/batch/android/BatchPushPayload;";
            try {
                JniArgumentValue* __args = stackalloc JniArgumentValue [1];
                __args [0] = new JniArgumentValue (extras == null ? IntPtr.Zero : extras.Handle);
                return GetObject<global::Com.Batch.Android.BatchPushPayload> (_members.StaticMethods.InvokeObjectMethod (__id, __args).Handle, JniHandleOwnership.TransferLocalRef);
            } finally {
                GC.KeepAlive (extras);
            }
        }

        [global::Android.Runtime.Register("payloadFromReceiverIntent", "(Landroid/content/Intent;)Lcom/batch/android/BatchPushPayload;", "")]
        public static unsafe global::Com.Batch.Android.BatchPushPayload PayloadFromReceiverIntent (global::Android.Content.Intent intent)
        {
            // Same static call pattern, taking an `Intent` instead of a `Bundle`.
            const string __id = "payloadFromReceiverIntent.(Landroid/content/Intent;)Lcom/batch/android/BatchPushPayload;";
            try {
                JniArgumentValue* __args = stackalloc JniArgumentValue [1];
                __args [0] = new JniArgumentValue (intent == null ? IntPtr.Zero : intent.Handle);
                return GetObject<global::Com.Batch.Android.BatchPushPayload> (_members.StaticMethods.InvokeObjectMethod (__id, __args).Handle, JniHandleOwnership.TransferLocalRef);
            } finally {
                // As in the other calls, the `finally` block keeps the managed `Intent` reachable
                // until the JNI call has finished with its handle.
                GC.KeepAlive (intent);
            }
        }

        /// <summary>
        /// Cached delegate for the `writeToBundle` callback. It is an `Action`, not a `Func`,
        /// because the Java method returns void.
        /// </summary>
        static Delegate cb_writeToBundle_Landroid_os_Bundle_;
#pragma warning disable 0169
        static Delegate GetWriteToBundle_Landroid_os_Bundle_Handler ()
        {
            if (cb_writeToBundle_Landroid_os_Bundle_ == null)
                cb_writeToBundle_Landroid_os_Bundle_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_WriteToBundle_Landroid_os_Bundle_);
            return cb_writeToBundle_Landroid_os_Bundle_;
        }

        /// <summary>
        /// Writes into the caller's `Bundle`. The peer wraps the borrowed Java bundle, so changes
        /// made by a managed override land in the same Java object that Java passed in.
        /// </summary>
        static void n_WriteToBundle_Landroid_os_Bundle_ (IntPtr jnienv, IntPtr native__this, IntPtr native_bundle)
        {
            global::Com.Batch.Android.BatchPushPayload __this = global::Java.Lang.Object.GetObject<global::Com.Batch.Android.BatchPushPayload> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            global::Android.OS.Bundle bundle = global::Java.Lang.Object.GetObject<global::Android.OS.Bundle> (native_bundle, JniHandleOwnership.DoNotTransfer);
            __this.WriteToBundle (bundle);
        }
#pragma warning restore 0169

        /// <summary>
        /// The output goes into the `Bundle` passed in, not into a new one. Passing null sends a
        /// null reference to the Java method.
        /// </summary>
        [Register("writeToBundle", "(Landroid/os/Bundle;)V", "GetWriteToBundle_Landroid_os_Bundle_Handler")]
        public virtual unsafe void WriteToBundle (global::Android.OS.Bundle bundle)
        {
            const string __id = "writeToBundle.(Landroid/os/Bundle;)V";
            try {
                JniArgumentValue* __args = stackalloc JniArgumentValue [1];
                __args [0] = new JniArgumentValue (bundle == null ? IntPtr.Zero : bundle.Handle);
                // A void virtual call, so there is no result reference to take over. Only the
                // argument needs to be kept alive.
                _members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
            } finally {
                GC.KeepAlive (bundle);
            }
        }

        static Delegate cb_writeToIntentExtras_Landroid_content_Intent_;
#pragma warning disable 0169
        static Delegate GetWriteToIntentExtras_Landroid_content_Intent_Handler ()
        {
            if (cb_writeToIntentExtras_Landroid_content_Intent_ == null)
                cb_writeToIntentExtras_Landroid_content_Intent_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_WriteToIntentExtras_Landroid_content_Intent_);
            return cb_writeToIntentExtras_Landroid_content_Intent_;
        }

        /// <summary>
        /// Borrowed references for the payload and the target `Intent`, with the managed, possibly
        /// overridden, `WriteToIntentExtras` called on the same Java intent.
        /// </summary>
        static void n_WriteToIntentExtras_Landroid_content_Intent_ (IntPtr jnienv, IntPtr native__this, IntPtr native_intent)
        {
            global::Com.Batch.Android.BatchPushPayload __this = global::Java.Lang.Object.GetObject<global::Com.Batch.Android.BatchPushPayload> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            global::Android.Content.Intent intent = global::Java.Lang.Object.GetObject<global::Android.Content.Intent> (native_intent, JniHandleOwnership.DoNotTransfer);
            __this.WriteToIntentExtras (intent);
        }
#pragma warning restore 0169

        /// <summary>
        /// Like `WriteToBundle`, this mutates the `Intent` passed in. Whatever the Java method
        /// writes ends up in that intent's extras.
        /// </summary>
        [Register("writeToIntentExtras", "(Landroid/content/Intent;)V", "GetWriteToIntentExtras_Landroid_content_Intent_Handler")]
        public virtual unsafe void WriteToIntentExtras (global::Android.Content.Intent intent)
        {
            const string __id = "writeToIntentExtras.(Landroid/content/Intent;)V";
            try {
                JniArgumentValue* __args = stackalloc JniArgumentValue [1];
                __args [0] = new JniArgumentValue (intent == null ? IntPtr.Zero : intent.Handle);
                _members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
            } finally {
                GC.KeepAlive (intent);
            }
        }
    }
}
