/*
 * Wraps a Java interstitial message object so C# code can read its header, title, body, media
 * address, accessibility text, tracking identifier, close-button flag and call-to-action list.
 * Each C# getter calls the matching Java method through the shared _members table and turns the
 * returned JNI reference into a managed string, list or peer object. In the other direction, each
 * Get...Handler builds and caches a delegate to a static n_... callback. That callback finds the
 * managed peer for a Java instance and returns the C# property value as a new JNI local reference.
 * The nested CTA class follows the same pattern for one button's action, arguments and label.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Java.Interop;

namespace Com.Batch.Android
{
	/// <summary>
	/// DoNotGenerateAcw=true marks this as a binding of an existing Java class, so no Java wrapper
	/// class is produced for it. The JNI name must match the Java class exactly, or method lookup
	/// fails at runtime.
	/// </summary>
	[global::Android.Runtime.Register ("com/batch/android/BatchInterstitialContent", DoNotGenerateAcw=true)]
	public class BatchInterstitialContent : Java.Lang.Object, BatchInAppMessage.IContent {

		/// <summary>
		/// Returns the JNI class handle resolved by _members, for code that needs the raw jclass of
		/// this type.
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
		/// ThresholdClass and ThresholdType tell the Java.Lang.Object base which class and type are
		/// the binding's own, as distinct from user subclasses that override its virtual members.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// The only constructor shown wraps an already existing Java instance. transfer says
		/// whether this wrapper takes over the given reference or leaves it with the caller, so
		/// instances come from Java rather than from C# construction.
		/// </summary>
		protected BatchInterstitialContent (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		static Delegate cb_getBody;
		/// <summary>
		/// Creates the JNI-callable delegate on first use and keeps it in cb_getBody, so every
		/// later registration reuses one delegate. The Register attribute on Body names this method
		/// as the handler for getBody.
		/// </summary>
		static Delegate GetGetBodyHandler ()
		{
			if (cb_getBody == null)
				cb_getBody = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetBody);
			return cb_getBody;
		}

		/// <summary>
		/// Runs when Java calls getBody on an object backed by a managed peer. DoNotTransfer is
		/// used because the this-reference belongs to the JNI caller. NewString hands Java a fresh
		/// local reference holding the C# Body value.
		/// </summary>
		static IntPtr n_GetBody (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Batch.Android.BatchInterstitialContent __this = global::Java.Lang.Object.GetObject<global::Com.Batch.Android.BatchInterstitialContent> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.NewString (__this.Body);
		}

		/// <summary>
		/// Invokes getBody with virtual dispatch and no arguments. TransferLocalRef lets GetString
		/// release the returned local reference once the string is copied into managed memory. The
		/// same call shape is repeated for Header, MediaAccessibilityDescription, MediaURL, Title
		/// and TrackingIdentifier below, each with its own method key.
		/// </summary>
		public virtual unsafe string Body {
			[Register ("getBody", "()Ljava/lang/String;", "GetGetBodyHandler")]
			get	{ return JNIEnv.GetString (_members.InstanceMethods.InvokeVirtualObjectMethod ("getBody.()Ljava/lang/String;", this, null).Handle, JniHandleOwnership.TransferLocalRef); }
		}

		static Delegate cb_getCtas;
		static Delegate GetGetCtasHandler ()
		{
			if (cb_getCtas == null)
				cb_getCtas = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetCtas);
			return cb_getCtas;
		}

		/// <summary>
		/// Converts the managed Ctas list into a Java list local reference, because JNI callers
		/// expect a java.util.List rather than a managed IList.
		/// </summary>
		static IntPtr n_GetCtas (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Batch.Android.BatchInterstitialContent __this = global::Java.Lang.Object.GetObject<global::Com.Batch.Android.BatchInterstitialContent> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JavaList<global::Com.Batch.Android.BatchInterstitialContent.CTA>.ToLocalJniHandle (__this.Ctas);
		}

		/// <summary>
		/// Wraps the java.util.List returned by getCtas in a JavaList of CTA peers. Reads and
		/// writes on that wrapper go through JNI to the Java list instead of a managed copy.
		/// </summary>
		public virtual unsafe global::System.Collections.Generic.IList<global::Com.Batch.Android.BatchInterstitialContent.CTA> Ctas {
			[Register ("getCtas", "()Ljava/util/List;", "GetGetCtasHandler")]
			get	{ return JavaList<global::Com.Batch.Android.BatchInterstitialContent.CTA>.FromJniHandle (_members.InstanceMethods.InvokeVirtualObjectMethod ("getCtas.()Ljava/util/List;", this, null).Handle, JniHandleOwnership.TransferLocalRef); }
		}

		static Delegate cb_getHeader;
		static Delegate GetGetHeaderHandler ()
		{
			if (cb_getHeader == null)
				cb_getHeader = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetHeader);
			return cb_getHeader;
		}

		static IntPtr n_GetHeader (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Batch.Android.BatchInterstitialContent __this = global::Java.Lang.Object.GetObject<global::Com.Batch.Android.BatchInterstitialContent> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.NewString (__this.Header);
		}

		public virtual unsafe string Header {
			[Register ("getHeader", "()Ljava/lang/String;", "GetGetHeaderHandler")]
			get	{ return JNIEnv.GetString (_members.InstanceMethods.InvokeVirtualObjectMethod ("getHeader.()Ljava/lang/String;", this, null).Handle, JniHandleOwnership.TransferLocalRef); }
		}

		static Delegate cb_getMediaAccessibilityDescription;
		static Delegate GetGetMediaAccessibilityDescriptionHandler ()
		{
			if (cb_getMediaAccessibilityDescription == null)
				cb_getMediaAccessibilityDescription = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetMediaAccessibilityDescription);
			return cb_getMediaAccessibilityDescription;
		}

		static IntPtr n_GetMediaAccessibilityDescription (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Batch.Android.BatchInterstitialContent __this = global::Java.Lang.Object.GetObject<global::Com.Batch.Android.BatchInterstitialContent> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.NewString (__this.MediaAccessibilityDescription);
		}

		public virtual unsafe string MediaAccessibilityDescription {
			[Register ("getMediaAccessibilityDescription", "()Ljava/lang/String;", "GetGetMediaAccessibilityDescriptionHandler")]
			get	{ return JNIEnv.GetString (_members.InstanceMethods.InvokeVirtualObjectMethod ("getMediaAccessibilityDescription.()Ljava/lang/String;", this, null).Handle, JniHandleOwnership.TransferLocalRef); }
		}

		static Delegate cb_getMediaURL;
		static Delegate GetGetMediaURLHandler ()
		{
			if (cb_getMediaURL == null)
				cb_getMediaURL = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetMediaURL);
			return cb_getMediaURL;
		}

		static IntPtr n_GetMediaURL (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Batch.Android.BatchInterstitialContent __this = global::Java.Lang.Object.GetObject<global::Com.Batch.Android.BatchInterstitialContent> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.NewString (__this.MediaURL);
		}

		public virtual unsafe string MediaURL {
			[Register ("getMediaURL", "()Ljava/lang/String;", "GetGetMediaURLHandler")]
			get	{ return JNIEnv.GetString (_members.InstanceMethods.InvokeVirtualObjectMethod ("getMediaURL.()Ljava/lang/String;", this, null).Handle, JniHandleOwnership.TransferLocalRef); }
		}

		static Delegate cb_getTitle;
		static Delegate GetGetTitleHandler ()
		{
			if (cb_getTitle == null)
				cb_getTitle = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetTitle);
			return cb_getTitle;
		}

		static IntPtr n_GetTitle (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Batch.Android.BatchInterstitialContent __this = global::Java.Lang.Object.GetObject<global::Com.Batch.Android.BatchInterstitialContent> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.NewString (__this.Title);
		}

		public virtual unsafe string Title {
			[Register ("getTitle", "()Ljava/lang/String;", "GetGetTitleHandler")]
			get	{ return JNIEnv.GetString (_members.InstanceMethods.InvokeVirtualObjectMethod ("getTitle.()Ljava/lang/String;", this, null).Handle, JniHandleOwnership.TransferLocalRef); }
		}

		static Delegate cb_getTrackingIdentifier;
		static Delegate GetGetTrackingIdentifierHandler ()
		{
			if (cb_getTrackingIdentifier == null)
				cb_getTrackingIdentifier = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetTrackingIdentifier);
			return cb_getTrackingIdentifier;
		}

		/// <summary>
		/// Same callback shape as the other string getters. A null TrackingIdentifier from C# is
		/// passed to NewString unchanged.
		/// </summary>
		static IntPtr n_GetTrackingIdentifier (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Batch.Android.BatchInterstitialContent __this = global::Java.Lang.Object.GetObject<global::Com.Batch.Android.BatchInterstitialContent> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.NewString (__this.TrackingIdentifier);
		}

		public virtual unsafe string TrackingIdentifier {
			[Register ("getTrackingIdentifier", "()Ljava/lang/String;", "GetGetTrackingIdentifierHandler")]
			get	{ return JNIEnv.GetString (_members.InstanceMethods.InvokeVirtualObjectMethod ("getTrackingIdentifier.()Ljava/lang/String;", this, null).Handle, JniHandleOwnership.TransferLocalRef); }
		}

		static Delegate cb_shouldShowCloseButton;
		static Delegate GetShouldShowCloseButtonHandler ()
		{
			if (cb_shouldShowCloseButton == null)
				cb_shouldShowCloseButton = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, bool>) n_ShouldShowCloseButton);
			return cb_shouldShowCloseButton;
		}

		/// <summary>
		/// The bool return matches the JNI boolean result for the ()Z signature, so no handle
		/// conversion is needed here.
		/// </summary>
		static bool n_ShouldShowCloseButton (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Batch.Android.BatchInterstitialContent __this = global::Java.Lang.Object.GetObject<global::Com.Batch.Android.BatchInterstitialContent> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.ShouldShowCloseButton ();
		}

		/// <summary>
		/// The __id key joins the Java method name and its JNI signature ("()Z" means no
		/// parameters, boolean result). _members uses the key to look up and cache the method ID.
		/// </summary>
		[Register ("shouldShowCloseButton", "()Z", "GetShouldShowCloseButtonHandler")]
		public virtual unsafe bool ShouldShowCloseButton ()
		{
			const string __id = "shouldShowCloseButton.()Z";
			return _members.InstanceMethods.InvokeVirtualBooleanMethod (__id, this, null);
		}

		/// <summary>
		/// Shared by every member of this class for class and method-ID lookup. Static field
		/// initialisers run in textual order, and the cb_ fields above have no initialisers, so
		/// placing this declaration last changes nothing.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/batch/android/BatchInterstitialContent", typeof (BatchInterstitialContent));

		/// <summary>
		/// Binds the Java nested class CTA; the $ in the JNI name is how Java names nested classes.
		/// CTA keeps its own _members table, separate from the outer class's.
		/// </summary>
		[global::Android.Runtime.Register ("com/batch/android/BatchInterstitialContent$CTA", DoNotGenerateAcw=true)]
		public class CTA : Java.Lang.Object {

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

			/// <summary>
			/// As with the outer class, only this wrapping constructor is shown, so CTA peers are
			/// obtained from Java, for example through the Ctas list.
			/// </summary>
			protected CTA (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

			static Delegate cb_getAction;
			static Delegate GetGetActionHandler ()
			{
				if (cb_getAction == null)
					cb_getAction = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetAction);
				return cb_getAction;
			}

			static IntPtr n_GetAction (IntPtr jnienv, IntPtr native__this)
			{
				global::Com.Batch.Android.BatchInterstitialContent.CTA __this = global::Java.Lang.Object.GetObject<global::Com.Batch.Android.BatchInterstitialContent.CTA> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				return JNIEnv.NewString (__this.Action);
			}

			public virtual unsafe string Action {
				[Register ("getAction", "()Ljava/lang/String;", "GetGetActionHandler")]
				get	{ return JNIEnv.GetString (_members.InstanceMethods.InvokeVirtualObjectMethod ("getAction.()Ljava/lang/String;", this, null).Handle, JniHandleOwnership.TransferLocalRef); }
			}

			static Delegate cb_getArgs;
			static Delegate GetGetArgsHandler ()
			{
				if (cb_getArgs == null)
					cb_getArgs = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetArgs);
				return cb_getArgs;
			}

			/// <summary>
			/// ToLocalJniHandle passes back the Java reference behind the managed JSONObject peer
			/// as a local reference for the JNI caller.
			/// </summary>
			static IntPtr n_GetArgs (IntPtr jnienv, IntPtr native__this)
			{
				global::Com.Batch.Android.BatchInterstitialContent.CTA __this = global::Java.Lang.Object.GetObject<global::Com.Batch.Android.BatchInterstitialContent.CTA> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				return JNIEnv.ToLocalJniHandle (__this.Args);
			}

			/// <summary>
			/// GetObject returns a managed JSONObject peer for the returned reference and takes
			/// ownership of that local reference.
			/// </summary>
			public virtual unsafe global::Com.Batch.Android.Json.JSONObject Args {
				[Register ("getArgs", "()Lcom/batch/android/json/JSONObject;", "GetGetArgsHandler")]
				get	{ return Java.Lang.Object.GetObject<global::Com.Batch.Android.Json.JSONObject> (_members.InstanceMethods.InvokeVirtualObjectMethod ("getArgs.()Lcom/batch/android/json/JSONObject;", this, null).Handle, JniHandleOwnership.TransferLocalRef); }
			}

			static Delegate cb_getLabel;
			static Delegate GetGetLabelHandler ()
			{
				if (cb_getLabel == null)
					cb_getLabel = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetLabel);
				return cb_getLabel;
			}

			static IntPtr n_GetLabel (IntPtr jnienv, IntPtr native__this)
			{
				global::Com.Batch.Android.BatchInterstitialContent.CTA __this = global::Java.Lang.Object.GetObject<global::Com.Batch.Android.BatchInterstitialContent.CTA> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				return JNIEnv.NewString (__this.Label);
			}

			public virtual unsafe string Label {
				[Register ("getLabel", "()Ljava/lang/String;", "GetGetLabelHandler")]
				get	{ return JNIEnv.GetString (_members.InstanceMethods.InvokeVirtualObjectMethod ("getLabel.()Ljava/lang/String;", this, null).Handle, JniHandleOwnership.TransferLocalRef); }
			}

			/// <summary>
			/// Per-class lookup table for the nested Java class. Action, Args and Label all resolve
			/// their method IDs through it.
			/// </summary>
			static readonly JniPeerMembers _members = new XAPeerMembers ("com/batch/android/BatchInterstitialContent$CTA", typeof (CTA));
		}
	}
}
