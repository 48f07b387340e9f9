/*
 * Wraps a Java banner-content object so managed code can read its fields, and lets Java reach
 * managed overrides of the same getters. Each property getter looks up its Java method in the
 * shared per-class member table by a "name.signature" id, calls it on the wrapped object, and
 * converts the returned local reference into a managed value. For each getter, a cached delegate
 * and a static n_ callback form the reverse path: Java calls the callback, which finds the managed
 * wrapper for the Java `this`, reads the managed property and hands the value back as a new JNI
 * handle. The nested Action and CTA types follow the same pattern for their own Java classes.
 */
using System;
using System.Collections.Generic;
using Android.Runtime;
using Java.Interop;

namespace Com.Batch.Android {
	[global::Android.Runtime.Register ("com/batch/android/BatchBannerContent", DoNotGenerateAcw=true)]
	public class BatchBannerContent : global::Java.Lang.Object, global::Com.Batch.Android.BatchInAppMessage.IContent {
		/// <summary>
		/// Member table bound to the Java class name; every getter below resolves its method
		/// through it, and its peer type decides which managed type counts as this exact class.
		/// Action and CTA each keep a separate table so their lookups go to their own Java class.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/batch/android/BatchBannerContent", typeof (BatchBannerContent));

		/// <summary>
		/// Raw JNI handle of the Java class, read from the member table; callers must not delete it
		/// because the table still owns the reference.
		/// </summary>
		internal static IntPtr class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		/// <summary>
		/// ThresholdClass and ThresholdType tell the runtime which Java class and managed type this
		/// wrapper stands for. The Invoke calls compare them with the runtime type to choose
		/// between a virtual and a non-virtual Java call. A managed subclass that overrides a
		/// getter and calls base therefore reaches the Java method instead of looping back into its
		/// own override.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// Wraps an existing Java object and does not create one. The transfer flag says whether
		/// this wrapper takes over the given reference or copies it, so passing the wrong flag
		/// either leaks the reference or frees it twice. No public constructor is shown, so managed
		/// callers get these objects from Java.
		/// </summary>
		protected BatchBannerContent (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{}
		static Delegate cb_getAutoCloseTimeMillis;
#pragma warning disable 0169
		/// <summary>
		/// The delegate is created the first time the method is asked for and then reused; the
		/// Register attribute on the getter names this method so the runtime can find the callback
		/// when a Java subclass needs it.
		/// </summary>
		static Delegate GetGetAutoCloseTimeMillisHandler ()
		{
			if (cb_getAutoCloseTimeMillis == null)
				cb_getAutoCloseTimeMillis = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetAutoCloseTimeMillis);
			return cb_getAutoCloseTimeMillis;
		}

		/// <summary>
		/// DoNotTransfer is used because the Java caller still owns native__this; the method only
		/// looks up the existing managed wrapper. The property value is then returned as a fresh
		/// local reference for Java to consume.
		/// </summary>
		static IntPtr n_GetAutoCloseTimeMillis (IntPtr jnienv, IntPtr native__this)
		{
			BatchBannerContent __this = global::Java.Lang.Object.GetObject<BatchBannerContent> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.ToLocalJniHandle (__this.AutoCloseTimeMillis);
		}
#pragma warning restore 0169

		/// <summary>
		/// Returns the boxed Java Long, not a primitive, so the value may be null when the Java
		/// method returns null; callers must test for that before unboxing.
		/// </summary>
		public virtual unsafe global::Java.Lang.Long AutoCloseTimeMillis {
			[global::Android.Runtime.Register ("getAutoCloseTimeMillis", "()Ljava/lang/Long;", "GetGetAutoCloseTimeMillisHandler")]
			get {
				const string __id = "getAutoCloseTimeMillis.()Ljava/lang/Long;";
		
			// The call yields a local reference; TransferLocalRef makes the wrapper own it, and
			// the wrapper deletes it once converted, so the same handle must not be used again
			// after this line.
			var __ret = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null);
			return global::Java.Lang.Object.GetObject<global::Java.Lang.Long> (__ret.Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		static Delegate cb_getBody;
#pragma warning disable 0169
		static Delegate GetGetBodyHandler ()
		{
			if (cb_getBody == null)
				cb_getBody = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetBody);
			return cb_getBody;
		}

		static IntPtr n_GetBody (IntPtr jnienv, IntPtr native__this)
		{
			BatchBannerContent __this = global::Java.Lang.Object.GetObject<BatchBannerContent> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.NewString (__this.Body);
		}
#pragma warning restore 0169

		/// <summary>
		/// JNIEnv.GetString copies the Java string into a managed string and, with
		/// TransferLocalRef, releases the local reference. The managed result therefore stays valid
		/// after the Java object goes away.
		/// </summary>
		public virtual unsafe string Body {
			[global::Android.Runtime.Register ("getBody", "()Ljava/lang/String;", "GetGetBodyHandler")]
			get {
				const string __id = "getBody.()Ljava/lang/String;";
		
			var __ret = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null);
			return JNIEnv.GetString (__ret.Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		static Delegate cb_getCtas;
#pragma warning disable 0169
		static Delegate GetGetCtasHandler ()
		{
			if (cb_getCtas == null)
				cb_getCtas = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetCtas);
			return cb_getCtas;
		}

		static IntPtr n_GetCtas (IntPtr jnienv, IntPtr native__this)
		{
			BatchBannerContent __this = global::Java.Lang.Object.GetObject<BatchBannerContent> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// Converts the managed list into a Java list handle so Java code receives a
			// java.util.List of the CTA objects.
			return JavaList<BatchBannerContent.CTA>.ToLocalJniHandle (__this.Ctas);
		}
#pragma warning restore 0169

		/// <summary>
		/// Exposes the Java list through IList; FromJniHandle wraps the returned reference as a
		/// JavaList. Element reads therefore go through JNI rather than a managed copy.
		/// </summary>
		public virtual unsafe global::System.Collections.Generic.IList<global::Com.Batch.Android.BatchBannerContent.CTA> Ctas {
			[global::Android.Runtime.Register ("getCtas", "()Ljava/util/List;", "GetGetCtasHandler")]
			get {
				const string __id = "getCtas.()Ljava/util/List;";
		
			var __ret = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null);
			return global::Android.Runtime.JavaList<global::Com.Batch.Android.BatchBannerContent.CTA>.FromJniHandle (__ret.Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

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
			BatchBannerContent __this = global::Java.Lang.Object.GetObject<BatchBannerContent> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.ToLocalJniHandle (__this.GlobalTapAction);
		}
#pragma warning restore 0169

		public virtual unsafe global::Com.Batch.Android.BatchBannerContent.Action GlobalTapAction {
			[global::Android.Runtime.Register ("getGlobalTapAction", "()Lcom/batch/android/BatchBannerContent$Action;", "GetGetGlobalTapActionHandler")]
			get {
				const string __id = "getGlobalTapAction.()Lcom/batch/android/BatchBannerContent$Action;";
		
			var __ret = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null);
			return global::Java.Lang.Object.GetObject<global::Com.Batch.Android.BatchBannerContent.Action> (__ret.Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		static Delegate cb_isShowCloseButton;
#pragma warning disable 0169
		static Delegate GetIsShowCloseButtonHandler ()
		{
			if (cb_isShowCloseButton == null)
				cb_isShowCloseButton = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, bool>) n_IsShowCloseButton);
			return cb_isShowCloseButton;
		}

		/// <summary>
		/// A Java boolean maps straight to a C# bool, so no handle conversion is needed in either
		/// direction.
		/// </summary>
		static bool n_IsShowCloseButton (IntPtr jnienv, IntPtr native__this)
		{
			BatchBannerContent __this = global::Java.Lang.Object.GetObject<BatchBannerContent> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.IsShowCloseButton;
		}
#pragma warning restore 0169

		public virtual unsafe bool IsShowCloseButton {
			[global::Android.Runtime.Register ("isShowCloseButton", "()Z", "GetIsShowCloseButtonHandler")]
			get {
				const string __id = "isShowCloseButton.()Z";
		
			// InvokeVirtualBooleanMethod returns the value itself rather than a reference, so
			// there is nothing to release.
			var __ret = _members.InstanceMethods.InvokeVirtualBooleanMethod (__id, this, null);
			return __ret;
			}
		}

		static Delegate cb_getMediaAccessibilityDescription;
#pragma warning disable 0169
		static Delegate GetGetMediaAccessibilityDescriptionHandler ()
		{
			if (cb_getMediaAccessibilityDescription == null)
				cb_getMediaAccessibilityDescription = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetMediaAccessibilityDescription);
			return cb_getMediaAccessibilityDescription;
		}

		static IntPtr n_GetMediaAccessibilityDescription (IntPtr jnienv, IntPtr native__this)
		{
			BatchBannerContent __this = global::Java.Lang.Object.GetObject<BatchBannerContent> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.NewString (__this.MediaAccessibilityDescription);
		}
#pragma warning restore 0169

		public virtual unsafe string MediaAccessibilityDescription {
			[global::Android.Runtime.Register ("getMediaAccessibilityDescription", "()Ljava/lang/String;", "GetGetMediaAccessibilityDescriptionHandler")]
			get {
				const string __id = "getMediaAccessibilityDescription.()Ljava/lang/String;";
		
			var __ret = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null);
			return JNIEnv.GetString (__ret.Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		static Delegate cb_getMediaURL;
#pragma warning disable 0169
		static Delegate GetGetMediaURLHandler ()
		{
			if (cb_getMediaURL == null)
				cb_getMediaURL = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetMediaURL);
			return cb_getMediaURL;
		}

		static IntPtr n_GetMediaURL (IntPtr jnienv, IntPtr native__this)
		{
			BatchBannerContent __this = global::Java.Lang.Object.GetObject<BatchBannerContent> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.NewString (__this.MediaURL);
		}
#pragma warning restore 0169

		public virtual unsafe string MediaURL {
			[global::Android.Runtime.Register ("getMediaURL", "()Ljava/lang/String;", "GetGetMediaURLHandler")]
			get {
				const string __id = "getMediaURL.()Ljava/lang/String;";
		
			var __ret = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null);
			return JNIEnv.GetString (__ret.Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		static Delegate cb_getTitle;
#pragma warning disable 0169
		static Delegate GetGetTitleHandler ()
		{
			if (cb_getTitle == null)
				cb_getTitle = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetTitle);
			return cb_getTitle;
		}

		static IntPtr n_GetTitle (IntPtr jnienv, IntPtr native__this)
		{
			BatchBannerContent __this = global::Java.Lang.Object.GetObject<BatchBannerContent> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.NewString (__this.Title);
		}
#pragma warning restore 0169

		public virtual unsafe string Title {
			[global::Android.Runtime.Register ("getTitle", "()Ljava/lang/String;", "GetGetTitleHandler")]
			get {
				const string __id = "getTitle.()Ljava/lang/String;";
		
			var __ret = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null);
			return JNIEnv.GetString (__ret.Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		static Delegate cb_getTrackingIdentifier;
#pragma warning disable 0169
		static Delegate GetGetTrackingIdentifierHandler ()
		{
			if (cb_getTrackingIdentifier == null)
				cb_getTrackingIdentifier = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetTrackingIdentifier);
			return cb_getTrackingIdentifier;
		}

		static IntPtr n_GetTrackingIdentifier (IntPtr jnienv, IntPtr native__this)
		{
			BatchBannerContent __this = global::Java.Lang.Object.GetObject<BatchBannerContent> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.NewString (__this.TrackingIdentifier);
		}
#pragma warning restore 0169

		public virtual unsafe string TrackingIdentifier {
			[global::Android.Runtime.Register ("getTrackingIdentifier", "()Ljava/lang/String;", "GetGetTrackingIdentifierHandler")]
			get {
				const string __id = "getTrackingIdentifier.()Ljava/lang/String;";
		
			var __ret = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null);
			return JNIEnv.GetString (__ret.Handle, JniHandleOwnership.TransferLocalRef);
			}
		}
		
		/// <summary>
		/// Wrapper for the nested Java Action class, an action name plus JSON arguments, and the
		/// base for CTA. It shares the peer pattern of the outer class but keeps its own member
		/// table.
		/// </summary>
		[global::Android.Runtime.Register ("com/batch/android/BatchBannerContent$Action", DoNotGenerateAcw=true)]
		public class Action : global::Java.Lang.Object {
			static readonly JniPeerMembers _members = new XAPeerMembers ("com/batch/android/BatchBannerContent$Action", typeof (BatchBannerContent.Action));

			internal static IntPtr class_ref {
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

			protected Action (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
			{}
			static Delegate cb_getArgs;
#pragma warning disable 0169
			static Delegate GetGetArgsHandler ()
			{
				if (cb_getArgs == null)
					cb_getArgs = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetArgs);
				return cb_getArgs;
			}

			static IntPtr n_GetArgs (IntPtr jnienv, IntPtr native__this)
			{
				BatchBannerContent.Action __this = global::Java.Lang.Object.GetObject<BatchBannerContent.Action> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				return JNIEnv.ToLocalJniHandle (__this.Args);
			}
#pragma warning restore 0169

			/// <summary>
			/// Returns the Java JSONObject wrapper and not parsed managed data, so reading keys
			/// goes back through JNI.
			/// </summary>
			public virtual unsafe global::Com.Batch.Android.Json.JSONObject Args {
				[global::Android.Runtime.Register ("getArgs", "()Lcom/batch/android/json/JSONObject;", "GetGetArgsHandler")]
				get {
					const string __id = "getArgs.()Lcom/batch/android/json/JSONObject;";
			
				var __ret = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null);
				return global::Java.Lang.Object.GetObject<global::Com.Batch.Android.Json.JSONObject> (__ret.Handle, JniHandleOwnership.TransferLocalRef);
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
				BatchBannerContent.Action __this = global::Java.Lang.Object.GetObject<BatchBannerContent.Action> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				// Calls the managed GetAction method, which a subclass may override, and returns
				// the string to Java as a new local reference.
				return JNIEnv.NewString (__this.GetAction ());
			}
#pragma warning restore 0169

			/// <summary>
			/// Bound as a method rather than a property, so its handler lookup and callback are
			/// keyed on the "getAction" name with the ()Ljava/lang/String; signature.
			/// </summary>
			[global::Android.Runtime.Register ("getAction", "()Ljava/lang/String;", "GetGetActionHandler")]
			public virtual unsafe string GetAction ()
			{
				const string __id = "getAction.()Ljava/lang/String;";
				var __ret = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null);
				return JNIEnv.GetString (__ret.Handle, JniHandleOwnership.TransferLocalRef);
			}

		}

		/// <summary>
		/// Call-to-action button: inherits the action name and arguments from Action and adds a
		/// Label read from the Java CTA class.
		/// </summary>
		[global::Android.Runtime.Register ("com/batch/android/BatchBannerContent$CTA", DoNotGenerateAcw=true)]
		public class CTA : global::Com.Batch.Android.BatchBannerContent.Action {
			/// <summary>
			/// A separate table bound to the CTA class name, so getLabel resolves on CTA while
			/// inherited getters still use Action's table.
			/// </summary>
			static readonly JniPeerMembers _members = new XAPeerMembers ("com/batch/android/BatchBannerContent$CTA", typeof (BatchBannerContent.CTA));

			/// <summary>
			/// `new` hides Action.class_ref so this property returns the CTA class handle and not
			/// the base class handle.
			/// </summary>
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

			protected CTA (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
			{}

			static Delegate cb_getLabel;
#pragma warning disable 0169
			static Delegate GetGetLabelHandler ()
			{
				if (cb_getLabel == null)
					cb_getLabel = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetLabel);
				return cb_getLabel;
			}

			static IntPtr n_GetLabel (IntPtr jnienv, IntPtr native__this)
			{
				BatchBannerContent.CTA __this = global::Java.Lang.Object.GetObject<BatchBannerContent.CTA> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				return JNIEnv.NewString (__this.Label);
			}
#pragma warning restore 0169

			/// <summary>
			/// Same string path as the outer getters: the Java call yields a local reference that
			/// GetString copies into a managed string and then releases.
			/// </summary>
			public virtual unsafe string Label {
				[global::Android.Runtime.Register ("getLabel", "()Ljava/lang/String;", "GetGetLabelHandler")]
				get {
					const string __id = "getLabel.()Ljava/lang/String;";
			
				var __ret = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null);
				return JNIEnv.GetString (__ret.Handle, JniHandleOwnership.TransferLocalRef);
				}
			}

		}
	}
}
