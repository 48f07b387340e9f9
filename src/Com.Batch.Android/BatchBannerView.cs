/*
 * Wraps a Java banner view and forwards display commands to it: dismiss with an animation flag,
 * embed into a FrameLayout, or show in an Activity or next to an anchor View. Each method packs
 * its single argument into a stack-allocated JNI argument, calls the Java method looked up by name
 * and signature, and keeps the managed argument alive until the call returns. Paired n_ callbacks
 * and cached delegates let Java dispatch the same calls to managed overrides. No calling order is
 * enforced here; any ordering between show, embed and dismiss is left to the Java object.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Com.Batch.Android {
	[global::Android.Runtime.Register ("com/batch/android/BatchBannerView", DoNotGenerateAcw=true)]
	public class BatchBannerView : global::Java.Lang.Object {
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/batch/android/BatchBannerView", typeof (BatchBannerView));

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

		protected BatchBannerView (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{}
		/// <summary>
		/// Holds the Dismiss callback delegate, built the first time GetDismiss_ZHandler runs and
		/// reused after that.
		/// </summary>
		static Delegate cb_dismiss_Z;
#pragma warning disable 0169
		static Delegate GetDismiss_ZHandler ()
		{
			if (cb_dismiss_Z == null)
				cb_dismiss_Z = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, bool>) n_Dismiss_Z);
			return cb_dismiss_Z;
		}

		/// <summary>
		/// Entry point from Java: it finds the managed wrapper for the Java `this` without taking
		/// over the reference and calls the possibly overridden Dismiss.
		/// </summary>
		static void n_Dismiss_Z (IntPtr jnienv, IntPtr native__this, bool animated)
		{
			var __this = global::Java.Lang.Object.GetObject<BatchBannerView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.Dismiss (animated);
		}
#pragma warning restore 0169

		[global::Android.Runtime.Register ("dismiss", "(Z)V", "GetDismiss_ZHandler")]
		public virtual unsafe void Dismiss (bool animated)
		{
			const string __id = "dismiss.(Z)V";
			// One JNI argument slot on the stack; it lives only for this call, which is why the
			// Invoke call must happen before the method returns.
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue (animated);
			_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
		}

		static Delegate cb_embed_Landroid_widget_FrameLayout_;
#pragma warning disable 0169
		static Delegate GetEmbed_Landroid_widget_FrameLayout_Handler ()
		{
			if (cb_embed_Landroid_widget_FrameLayout_ == null)
				cb_embed_Landroid_widget_FrameLayout_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_Embed_Landroid_widget_FrameLayout_);
			return cb_embed_Landroid_widget_FrameLayout_;
		}

		static void n_Embed_Landroid_widget_FrameLayout_ (IntPtr jnienv, IntPtr native__this, IntPtr native_embedLayout)
		{
			var __this = global::Java.Lang.Object.GetObject<BatchBannerView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// The FrameLayout from Java is wrapped with DoNotTransfer because Java still owns that
			// reference.
			var embedLayout = global::Java.Lang.Object.GetObject<global::Android.Widget.FrameLayout> (native_embedLayout, JniHandleOwnership.DoNotTransfer);
			__this.Embed (embedLayout);
		}
#pragma warning restore 0169

		[global::Android.Runtime.Register ("embed", "(Landroid/widget/FrameLayout;)V", "GetEmbed_Landroid_widget_FrameLayout_Handler")]
		public virtual unsafe void Embed (global::Android.Widget.FrameLayout embedLayout)
		{
			const string __id = "embed.(Landroid/widget/FrameLayout;)V";
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			// A null layout is passed as a zero handle, which Java receives as null.
			__args [0] = new JniArgumentValue ((embedLayout == null) ? IntPtr.Zero : ((global::Java.Lang.Object) embedLayout).Handle);
			_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
			// Keeps the managed layout wrapper reachable until the Java call returns. Without it,
			// the collector could finalize the wrapper and release its handle while Java is still
			// using it.
			GC.KeepAlive (embedLayout);
		}

		static Delegate cb_show_Landroid_app_Activity_;
#pragma warning disable 0169
		static Delegate GetShow_Landroid_app_Activity_Handler ()
		{
			if (cb_show_Landroid_app_Activity_ == null)
				cb_show_Landroid_app_Activity_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_Show_Landroid_app_Activity_);
			return cb_show_Landroid_app_Activity_;
		}

		static void n_Show_Landroid_app_Activity_ (IntPtr jnienv, IntPtr native__this, IntPtr native_activity)
		{
			var __this = global::Java.Lang.Object.GetObject<BatchBannerView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			var activity = global::Java.Lang.Object.GetObject<global::Android.App.Activity> (native_activity, JniHandleOwnership.DoNotTransfer);
			__this.Show (activity);
		}
#pragma warning restore 0169

		/// <summary>
		/// Show has two Java overloads; this one is selected by the Activity signature in its id.
		/// The View overload below uses a separate id, delegate and callback, so changing either
		/// overload leaves the other unaffected.
		/// </summary>
		[global::Android.Runtime.Register ("show", "(Landroid/app/Activity;)V", "GetShow_Landroid_app_Activity_Handler")]
		public virtual unsafe void Show (global::Android.App.Activity activity)
		{
			const string __id = "show.(Landroid/app/Activity;)V";
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue ((activity == null) ? IntPtr.Zero : ((global::Java.Lang.Object) activity).Handle);
			_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
			GC.KeepAlive (activity);
		}

		static Delegate cb_show_Landroid_view_View_;
#pragma warning disable 0169
		static Delegate GetShow_Landroid_view_View_Handler ()
		{
			if (cb_show_Landroid_view_View_ == null)
				cb_show_Landroid_view_View_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_Show_Landroid_view_View_);
			return cb_show_Landroid_view_View_;
		}

		static void n_Show_Landroid_view_View_ (IntPtr jnienv, IntPtr native__this, IntPtr native_anchorView)
		{
			var __this = global::Java.Lang.Object.GetObject<BatchBannerView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			var anchorView = global::Java.Lang.Object.GetObject<global::Android.Views.View> (native_anchorView, JniHandleOwnership.DoNotTransfer);
			__this.Show (anchorView);
		}
#pragma warning restore 0169

		/// <summary>
		/// The anchor-view overload: a null anchor becomes a zero handle, and GC.KeepAlive holds
		/// the wrapper until the call ends.
		/// </summary>
		[global::Android.Runtime.Register ("show", "(Landroid/view/View;)V", "GetShow_Landroid_view_View_Handler")]
		public virtual unsafe void Show (global::Android.Views.View anchorView)
		{
			const string __id = "show.(Landroid/view/View;)V";
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue ((anchorView == null) ? IntPtr.Zero : ((global::Java.Lang.Object) anchorView).Handle);
			_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
			GC.KeepAlive (anchorView);
		}

	}
}
