/*
 * Exposes a Java editor object to C#: each public method turns its arguments into JNI values,
 * calls the Java method of the same name and signature on the wrapped instance and, except for
 * Save, wraps the returned Java editor so calls can be chained. Each wrapper has a matching static
 * n_ callback and a lazily built delegate, named in its Register attribute, through which Java can
 * call into a managed subclass that overrides the method. All of them share one JniPeerMembers
 * instance that resolves and caches the Java class and method IDs. Local references made for
 * string arguments are deleted in finally blocks, and each returned wrapper takes over the local
 * reference it is given.
 */
using System;
using System.Text;
using Android.Runtime;
using Java.Interop;

namespace Com.Batch.Android {
	// Metadata.xml XPath class reference: path="/api/package[@name='com.batch.android']/class[@name='BatchUserDataEditor']"
	[global::Android.Runtime.Register ("com/batch/android/BatchUserDataEditor", DoNotGenerateAcw = true)]
	public class BatchUserDataEditor : global::Java.Lang.Object {

		// Metadata.xml XPath field reference: path="/api/package[@name='com.batch.android']/class[@name='BatchUserDataEditor']/field[@name='TAG']"
		[Register ("TAG")]
		public const string Tag = (string) "BatchUserDataEditor";

		/// <summary>
		/// Single member table for this type. It is keyed by the Java class name, looks up the
		/// jclass and each jmethodID once and then reuses them. Every wrapper below calls through
		/// it with a "name.(signature)" string that names both the Java method and its JNI
		/// signature.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/batch/android/BatchUserDataEditor", typeof (BatchUserDataEditor));

		/// <summary>
		/// Raw JNI class handle, read from the cached peer type. It is owned by _members, so
		/// callers must not delete it.
		/// </summary>
		internal static new IntPtr class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		/// <summary>
		/// Gives the base Java.Lang.Object this type's member table, so its shared helpers resolve
		/// methods against this Java class and not a base class.
		/// </summary>
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		/// <summary>
		/// ThresholdClass and ThresholdType tell the base type which Java class and managed type
		/// this binding level stands for. The runtime compares them with the actual instance to
		/// choose between virtual and non-virtual Java calls.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		/// <summary>
		/// Managed counterpart of ThresholdClass. For a managed subclass the instance's runtime
		/// type differs from this value.
		/// </summary>
		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// Wraps an existing Java instance. transfer says whether the wrapper takes over the given
		/// reference (TransferLocalRef) or keeps its own and leaves the given one to the caller
		/// (DoNotTransfer). No public constructor is declared, so every instance comes from a Java
		/// object handed to the runtime, as in the GetObject calls below.
		/// </summary>
		protected BatchUserDataEditor (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		/// <summary>
		/// Cached delegate for the addTag callback. It stays null until the getter below first runs
		/// and is then reused.
		/// </summary>
		static Delegate cb_addTag_Ljava_lang_String_Ljava_lang_String_;
#pragma warning disable 0169
		/// <summary>
		/// Named as the third argument of AddTag's Register attribute. The runtime looks it up by
		/// that name when a managed subclass overrides AddTag and Java needs a native entry point.
		/// The Func shape (JNIEnv pointer, this, two string handles, object handle result) must
		/// match the Java signature.
		/// </summary>
		static Delegate GetAddTag_Ljava_lang_String_Ljava_lang_String_Handler ()
		{
			if (cb_addTag_Ljava_lang_String_Ljava_lang_String_ == null)
				cb_addTag_Ljava_lang_String_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, IntPtr, IntPtr>) n_AddTag_Ljava_lang_String_Ljava_lang_String_);
			return cb_addTag_Ljava_lang_String_Ljava_lang_String_;
		}

		/// <summary>
		/// Runs when Java calls addTag on an object whose managed type overrides AddTag. It
		/// rebuilds managed values from the raw handles, dispatches virtually so the override runs,
		/// and returns a JNI handle.
		/// </summary>
		static IntPtr n_AddTag_Ljava_lang_String_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_collection, IntPtr native_tag)
		{
			// DoNotTransfer because native__this and the string handles belong to the Java
			// caller's frame. Taking them over would delete references the caller still holds.
			global::Com.Batch.Android.BatchUserDataEditor __this = global::Java.Lang.Object.GetObject<global::Com.Batch.Android.BatchUserDataEditor> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string collection = JNIEnv.GetString (native_collection, JniHandleOwnership.DoNotTransfer);
			string tag = JNIEnv.GetString (native_tag, JniHandleOwnership.DoNotTransfer);
			global::Com.Batch.Android.BatchUserDataEditor __ret = __this.AddTag (collection, tag);
			// Returns a new local reference that JNI hands back to the Java caller. A null editor
			// becomes IntPtr.Zero, which Java sees as null.
			return JNIEnv.ToLocalJniHandle (__ret);
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.batch.android']/class[@name='BatchUserDataEditor']/method[@name='addTag' and count(parameter)=2 and parameter[1][@type='java.lang.String'] and parameter[2][@type='java.lang.String']]"
		[Register ("addTag", "(Ljava/lang/String;Ljava/lang/String;)Lcom/batch/android/BatchUserDataEditor;", "GetAddTag_Ljava_lang_String_Ljava_lang_String_Handler")]
		public virtual unsafe global::Com.Batch.Android.BatchUserDataEditor AddTag (string collection, string tag)
		{
			// Both strings become Java strings before the try. A null collection or tag is sent as
			// a zero handle, which reaches Java as null.
			IntPtr native_collection = JNIEnv.NewString (collection);
			IntPtr native_tag = JNIEnv.NewString (tag);
			try {
				// Two argument slots on the stack, in Java parameter order. The memory ends with
				// the method, so nothing may keep this pointer.
				JniArgumentValue* __args = stackalloc JniArgumentValue [2];
				__args [0] = new JniArgumentValue (native_collection);
				__args [1] = new JniArgumentValue (native_tag);
				// Calls addTag(String, String) through the cached method ID. When this object is a
				// managed subclass, the call is made non-virtually, so the Java implementation
				// runs instead of coming back into n_AddTag.
				var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod ("addTag.(Ljava/lang/String;Ljava/lang/String;)Lcom/batch/android/BatchUserDataEditor;", this, __args);
				// TransferLocalRef gives the returned local reference to the wrapper. GetObject
				// reuses the managed wrapper already registered for that Java object when there is
				// one, so chaining on the same editor need not create a new C# object.
				return global::Java.Lang.Object.GetObject<global::Com.Batch.Android.BatchUserDataEditor> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				// Freeing the argument references in finally also covers a Java exception.
				// Otherwise repeated calls on a long-lived Java thread would fill its local
				// reference table.
				JNIEnv.DeleteLocalRef (native_collection);
				JNIEnv.DeleteLocalRef (native_tag);
			}
		}

		/// <summary>
		/// Delegate cache for clearAttributes, built on first request in the same way as the one
		/// for addTag.
		/// </summary>
		static Delegate cb_clearAttributes;
#pragma warning disable 0169
		/// <summary>
		/// The Func has only the JNIEnv pointer and this as inputs, matching the zero-argument Java
		/// signature.
		/// </summary>
		static Delegate GetClearAttributesHandler ()
		{
			if (cb_clearAttributes == null)
				cb_clearAttributes = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_ClearAttributes);
			return cb_clearAttributes;
		}

		/// <summary>
		/// Java-to-managed bridge for clearAttributes. There are no arguments to convert, so it
		/// resolves the wrapper for native__this and forwards to the virtual ClearAttributes.
		/// </summary>
		static IntPtr n_ClearAttributes (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Batch.Android.BatchUserDataEditor __this = global::Java.Lang.Object.GetObject<global::Com.Batch.Android.BatchUserDataEditor> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Com.Batch.Android.BatchUserDataEditor __ret = __this.ClearAttributes ();
			return JNIEnv.ToLocalJniHandle (__ret);
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.batch.android']/class[@name='BatchUserDataEditor']/method[@name='clearAttributes' and count(parameter)=0]"
		[Register ("clearAttributes", "()Lcom/batch/android/BatchUserDataEditor;", "GetClearAttributesHandler")]
		public virtual unsafe global::Com.Batch.Android.BatchUserDataEditor ClearAttributes ()
		{
			// With no arguments there is nothing to allocate or free, so no try/finally is needed
			// and null stands for the argument pointer.
			const string __id = "clearAttributes.()Lcom/batch/android/BatchUserDataEditor;";
			var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null);
			// If Java returns null, the handle is zero and GetObject yields null. A chained call
			// on that result would then throw NullReferenceException.
			return global::Java.Lang.Object.GetObject<global::Com.Batch.Android.BatchUserDataEditor> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
		}

		/// <summary>
		/// Delegate cache for clearTagCollection(String).
		/// </summary>
		static Delegate cb_clearTagCollection_Ljava_lang_String_;
#pragma warning disable 0169
		/// <summary>
		/// Its Func has one more IntPtr than the zero-argument callbacks: the collection string
		/// handle.
		/// </summary>
		static Delegate GetClearTagCollection_Ljava_lang_String_Handler ()
		{
			if (cb_clearTagCollection_Ljava_lang_String_ == null)
				cb_clearTagCollection_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, IntPtr>) n_ClearTagCollection_Ljava_lang_String_);
			return cb_clearTagCollection_Ljava_lang_String_;
		}

		/// <summary>
		/// Bridge for clearTagCollection. The Java string is copied into a managed string, and the
		/// caller's reference is left untouched.
		/// </summary>
		static IntPtr n_ClearTagCollection_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_collection)
		{
			global::Com.Batch.Android.BatchUserDataEditor __this = global::Java.Lang.Object.GetObject<global::Com.Batch.Android.BatchUserDataEditor> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string collection = JNIEnv.GetString (native_collection, JniHandleOwnership.DoNotTransfer);
			global::Com.Batch.Android.BatchUserDataEditor __ret = __this.ClearTagCollection (collection);
			return JNIEnv.ToLocalJniHandle (__ret);
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.batch.android']/class[@name='BatchUserDataEditor']/method[@name='clearTagCollection' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[Register ("clearTagCollection", "(Ljava/lang/String;)Lcom/batch/android/BatchUserDataEditor;", "GetClearTagCollection_Ljava_lang_String_Handler")]
		public virtual unsafe global::Com.Batch.Android.BatchUserDataEditor ClearTagCollection (string collection)
		{
			// A null collection becomes a zero handle and reaches Java as null. How that is
			// handled is up to the Java method.
			IntPtr native_collection = JNIEnv.NewString (collection);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (native_collection);
				// The signature text must match the Java declaration exactly. Any change to a
				// parameter or return type makes the method lookup fail at run time, not at build
				// time.
				var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod ("clearTagCollection.(Ljava/lang/String;)Lcom/batch/android/BatchUserDataEditor;", this, __args);
				return global::Java.Lang.Object.GetObject<global::Com.Batch.Android.BatchUserDataEditor> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				// Only the argument reference is freed here. The result reference belongs to the
				// wrapper returned above.
				JNIEnv.DeleteLocalRef (native_collection);
			}
		}

		/// <summary>
		/// Delegate cache for clearTags().
		/// </summary>
		static Delegate cb_clearTags;
#pragma warning disable 0169
		/// <summary>
		/// The static field keeps the delegate reachable after creation, so it is not collected
		/// while Java still holds the native registration built from it.
		/// </summary>
		static Delegate GetClearTagsHandler ()
		{
			if (cb_clearTags == null)
				cb_clearTags = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_ClearTags);
			return cb_clearTags;
		}

		/// <summary>
		/// Bridge for clearTags. It forwards to the virtual method so a subclass override runs.
		/// </summary>
		static IntPtr n_ClearTags (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Batch.Android.BatchUserDataEditor __this = global::Java.Lang.Object.GetObject<global::Com.Batch.Android.BatchUserDataEditor> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Com.Batch.Android.BatchUserDataEditor __ret = __this.ClearTags ();
			return JNIEnv.ToLocalJniHandle (__ret);
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.batch.android']/class[@name='BatchUserDataEditor']/method[@name='clearTags' and count(parameter)=0]"
		[Register ("clearTags", "()Lcom/batch/android/BatchUserDataEditor;", "GetClearTagsHandler")]
		public virtual unsafe global::Com.Batch.Android.BatchUserDataEditor ClearTags ()
		{
			// ClearTags and ClearAttributes have the same shape. Only the Java method name in the
			// ID string differs, so each gets its own cached method ID.
			const string __id = "clearTags.()Lcom/batch/android/BatchUserDataEditor;";
			var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null);
			return global::Java.Lang.Object.GetObject<global::Com.Batch.Android.BatchUserDataEditor> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
		}

		/// <summary>
		/// Delegate cache for removeAttribute(String).
		/// </summary>
		static Delegate cb_removeAttribute_Ljava_lang_String_;
#pragma warning disable 0169
		static Delegate GetRemoveAttribute_Ljava_lang_String_Handler ()
		{
			if (cb_removeAttribute_Ljava_lang_String_ == null)
				cb_removeAttribute_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, IntPtr>) n_RemoveAttribute_Ljava_lang_String_);
			return cb_removeAttribute_Ljava_lang_String_;
		}

		/// <summary>
		/// Bridge for removeAttribute. It converts the key handle to a managed string, where a zero
		/// handle gives null, before the virtual call.
		/// </summary>
		static IntPtr n_RemoveAttribute_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_key)
		{
			global::Com.Batch.Android.BatchUserDataEditor __this = global::Java.Lang.Object.GetObject<global::Com.Batch.Android.BatchUserDataEditor> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string key = JNIEnv.GetString (native_key, JniHandleOwnership.DoNotTransfer);
			global::Com.Batch.Android.BatchUserDataEditor __ret = __this.RemoveAttribute (key);
			return JNIEnv.ToLocalJniHandle (__ret);
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.batch.android']/class[@name='BatchUserDataEditor']/method[@name='removeAttribute' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[Register ("removeAttribute", "(Ljava/lang/String;)Lcom/batch/android/BatchUserDataEditor;", "GetRemoveAttribute_Ljava_lang_String_Handler")]
		public virtual unsafe global::Com.Batch.Android.BatchUserDataEditor RemoveAttribute (string key)
		{
			// The key reference is made before the try, so the finally block below always has that
			// handle to free.
			IntPtr native_key = JNIEnv.NewString (key);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (native_key);
				// removeAttribute takes one key. The editor it returns can be used to keep
				// chaining calls.
				var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod ("removeAttribute.(Ljava/lang/String;)Lcom/batch/android/BatchUserDataEditor;", this, __args);
				return global::Java.Lang.Object.GetObject<global::Com.Batch.Android.BatchUserDataEditor> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				JNIEnv.DeleteLocalRef (native_key);
			}
		}

		/// <summary>
		/// Delegate cache for removeTag(String, String).
		/// </summary>
		static Delegate cb_removeTag_Ljava_lang_String_Ljava_lang_String_;
#pragma warning disable 0169
		/// <summary>
		/// The delegate shape matches AddTag's, since both Java methods take two strings and return
		/// the editor.
		/// </summary>
		static Delegate GetRemoveTag_Ljava_lang_String_Ljava_lang_String_Handler ()
		{
			if (cb_removeTag_Ljava_lang_String_Ljava_lang_String_ == null)
				cb_removeTag_Ljava_lang_String_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, IntPtr, IntPtr>) n_RemoveTag_Ljava_lang_String_Ljava_lang_String_);
			return cb_removeTag_Ljava_lang_String_Ljava_lang_String_;
		}

		/// <summary>
		/// Bridge for removeTag. Both strings are read without taking over the caller's references.
		/// </summary>
		static IntPtr n_RemoveTag_Ljava_lang_String_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_collection, IntPtr native_tag)
		{
			global::Com.Batch.Android.BatchUserDataEditor __this = global::Java.Lang.Object.GetObject<global::Com.Batch.Android.BatchUserDataEditor> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string collection = JNIEnv.GetString (native_collection, JniHandleOwnership.DoNotTransfer);
			string tag = JNIEnv.GetString (native_tag, JniHandleOwnership.DoNotTransfer);
			global::Com.Batch.Android.BatchUserDataEditor __ret = __this.RemoveTag (collection, tag);
			return JNIEnv.ToLocalJniHandle (__ret);
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.batch.android']/class[@name='BatchUserDataEditor']/method[@name='removeTag' and count(parameter)=2 and parameter[1][@type='java.lang.String'] and parameter[2][@type='java.lang.String']]"
		[Register ("removeTag", "(Ljava/lang/String;Ljava/lang/String;)Lcom/batch/android/BatchUserDataEditor;", "GetRemoveTag_Ljava_lang_String_Ljava_lang_String_Handler")]
		public virtual unsafe global::Com.Batch.Android.BatchUserDataEditor RemoveTag (string collection, string tag)
		{
			// Collection comes first, then tag. This order mirrors the Java parameters and must
			// match the argument slots below.
			IntPtr native_collection = JNIEnv.NewString (collection);
			IntPtr native_tag = JNIEnv.NewString (tag);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [2];
				__args [0] = new JniArgumentValue (native_collection);
				__args [1] = new JniArgumentValue (native_tag);
				var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod ("removeTag.(Ljava/lang/String;Ljava/lang/String;)Lcom/batch/android/BatchUserDataEditor;", this, __args);
				return global::Java.Lang.Object.GetObject<global::Com.Batch.Android.BatchUserDataEditor> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				// Both argument references are freed, each exactly once, whether the Java call
				// returned or threw.
				JNIEnv.DeleteLocalRef (native_collection);
				JNIEnv.DeleteLocalRef (native_tag);
			}
		}

		/// <summary>
		/// Delegate cache for save(). It wraps an Action, not a Func, because the Java method
		/// returns void.
		/// </summary>
		static Delegate cb_save;
#pragma warning disable 0169
		static Delegate GetSaveHandler ()
		{
			if (cb_save == null)
				cb_save = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr>) n_Save);
			return cb_save;
		}

		/// <summary>
		/// Bridge for save. Nothing goes back to Java, so it only forwards to the virtual Save.
		/// </summary>
		static void n_Save (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Batch.Android.BatchUserDataEditor __this = global::Java.Lang.Object.GetObject<global::Com.Batch.Android.BatchUserDataEditor> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.Save ();
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.batch.android']/class[@name='BatchUserDataEditor']/method[@name='save' and count(parameter)=0]"
		[Register ("save", "()V", "GetSaveHandler")]
		public virtual unsafe void Save ()
		{
			// Every other wrapper passes its edit to Java as soon as it is called. This one
			// invokes the Java save() on the same object.
			const string __id = "save.()V";
			// InvokeVirtualVoidMethod gives no handle back, so there is no result to wrap or free.
			_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, null);
		}

		/// <summary>
		/// Delegate cache for the boolean setAttribute overload. Z is the JNI type code for
		/// boolean.
		/// </summary>
		static Delegate cb_setAttribute_Ljava_lang_String_Z;
#pragma warning disable 0169
		static Delegate GetSetAttribute_Ljava_lang_String_ZHandler ()
		{
			// The bool value passes through the delegate as a plain value, with no handle to
			// convert.
			if (cb_setAttribute_Ljava_lang_String_Z == null)
				cb_setAttribute_Ljava_lang_String_Z = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, bool, IntPtr>) n_SetAttribute_Ljava_lang_String_Z);
			return cb_setAttribute_Ljava_lang_String_Z;
		}

		/// <summary>
		/// Bridge for setAttribute(String, boolean). Only the key needs conversion.
		/// </summary>
		static IntPtr n_SetAttribute_Ljava_lang_String_Z (IntPtr jnienv, IntPtr native__this, IntPtr native_key, bool value)
		{
			global::Com.Batch.Android.BatchUserDataEditor __this = global::Java.Lang.Object.GetObject<global::Com.Batch.Android.BatchUserDataEditor> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string key = JNIEnv.GetString (native_key, JniHandleOwnership.DoNotTransfer);
			global::Com.Batch.Android.BatchUserDataEditor __ret = __this.SetAttribute (key, value);
			return JNIEnv.ToLocalJniHandle (__ret);
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.batch.android']/class[@name='BatchUserDataEditor']/method[@name='setAttribute' and count(parameter)=2 and parameter[1][@type='java.lang.String'] and parameter[2][@type='boolean']]"
		[Register ("setAttribute", "(Ljava/lang/String;Z)Lcom/batch/android/BatchUserDataEditor;", "GetSetAttribute_Ljava_lang_String_ZHandler")]
		public virtual unsafe global::Com.Batch.Android.BatchUserDataEditor SetAttribute (string key, bool value)
		{
			IntPtr native_key = JNIEnv.NewString (key);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [2];
				__args [0] = new JniArgumentValue (native_key);
				// The bool is stored by value in the slot and has no local reference, so only the
				// key is freed below.
				__args [1] = new JniArgumentValue (value);
				// All setAttribute overloads share the Java name and differ only in the signature
				// inside this string, here (Ljava/lang/String;Z).
				var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod ("setAttribute.(Ljava/lang/String;Z)Lcom/batch/android/BatchUserDataEditor;", this, __args);
				return global::Java.Lang.Object.GetObject<global::Com.Batch.Android.BatchUserDataEditor> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				JNIEnv.DeleteLocalRef (native_key);
			}
		}

		/// <summary>
		/// Delegate cache for the double overload, JNI code D.
		/// </summary>
		static Delegate cb_setAttribute_Ljava_lang_String_D;
#pragma warning disable 0169
		static Delegate GetSetAttribute_Ljava_lang_String_DHandler ()
		{
			if (cb_setAttribute_Ljava_lang_String_D == null)
				cb_setAttribute_Ljava_lang_String_D = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, double, IntPtr>) n_SetAttribute_Ljava_lang_String_D);
			return cb_setAttribute_Ljava_lang_String_D;
		}

		/// <summary>
		/// Bridge for setAttribute(String, double).
		/// </summary>
		static IntPtr n_SetAttribute_Ljava_lang_String_D (IntPtr jnienv, IntPtr native__this, IntPtr native_key, double value)
		{
			global::Com.Batch.Android.BatchUserDataEditor __this = global::Java.Lang.Object.GetObject<global::Com.Batch.Android.BatchUserDataEditor> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string key = JNIEnv.GetString (native_key, JniHandleOwnership.DoNotTransfer);
			global::Com.Batch.Android.BatchUserDataEditor __ret = __this.SetAttribute (key, value);
			return JNIEnv.ToLocalJniHandle (__ret);
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.batch.android']/class[@name='BatchUserDataEditor']/method[@name='setAttribute' and count(parameter)=2 and parameter[1][@type='java.lang.String'] and parameter[2][@type='double']]"
		[Register ("setAttribute", "(Ljava/lang/String;D)Lcom/batch/android/BatchUserDataEditor;", "GetSetAttribute_Ljava_lang_String_DHandler")]
		public virtual unsafe global::Com.Batch.Android.BatchUserDataEditor SetAttribute (string key, double value)
		{
			// A C# float argument converts to double and selects this overload. For example,
			// SetAttribute("ratio", 0.5f) sends 0.5 as a Java double.
			IntPtr native_key = JNIEnv.NewString (key);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [2];
				__args [0] = new JniArgumentValue (native_key);
				__args [1] = new JniArgumentValue (value);
				var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod ("setAttribute.(Ljava/lang/String;D)Lcom/batch/android/BatchUserDataEditor;", this, __args);
				return global::Java.Lang.Object.GetObject<global::Com.Batch.Android.BatchUserDataEditor> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				JNIEnv.DeleteLocalRef (native_key);
			}
		}

		/// <summary>
		/// Delegate cache for the string-valued setAttribute overload.
		/// </summary>
		static Delegate cb_setAttribute_Ljava_lang_String_Ljava_lang_String_;
#pragma warning disable 0169
		static Delegate GetSetAttribute_Ljava_lang_String_Ljava_lang_String_Handler ()
		{
			if (cb_setAttribute_Ljava_lang_String_Ljava_lang_String_ == null)
				cb_setAttribute_Ljava_lang_String_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, IntPtr, IntPtr>) n_SetAttribute_Ljava_lang_String_Ljava_lang_String_);
			return cb_setAttribute_Ljava_lang_String_Ljava_lang_String_;
		}

		/// <summary>
		/// Bridge for setAttribute(String, String). Both key and value are copied into managed
		/// strings.
		/// </summary>
		static IntPtr n_SetAttribute_Ljava_lang_String_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_key, IntPtr native_value)
		{
			global::Com.Batch.Android.BatchUserDataEditor __this = global::Java.Lang.Object.GetObject<global::Com.Batch.Android.BatchUserDataEditor> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string key = JNIEnv.GetString (native_key, JniHandleOwnership.DoNotTransfer);
			string value = JNIEnv.GetString (native_value, JniHandleOwnership.DoNotTransfer);
			global::Com.Batch.Android.BatchUserDataEditor __ret = __this.SetAttribute (key, value);
			return JNIEnv.ToLocalJniHandle (__ret);
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.batch.android']/class[@name='BatchUserDataEditor']/method[@name='setAttribute' and count(parameter)=2 and parameter[1][@type='java.lang.String'] and parameter[2][@type='java.lang.String']]"
		[Register ("setAttribute", "(Ljava/lang/String;Ljava/lang/String;)Lcom/batch/android/BatchUserDataEditor;", "GetSetAttribute_Ljava_lang_String_Ljava_lang_String_Handler")]
		public virtual unsafe global::Com.Batch.Android.BatchUserDataEditor SetAttribute (string key, string value)
		{
			// Unlike the primitive overloads, the value here is a Java string. It needs its own
			// local reference, freed together with the key.
			IntPtr native_key = JNIEnv.NewString (key);
			IntPtr native_value = JNIEnv.NewString (value);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [2];
				__args [0] = new JniArgumentValue (native_key);
				__args [1] = new JniArgumentValue (native_value);
				var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod ("setAttribute.(Ljava/lang/String;Ljava/lang/String;)Lcom/batch/android/BatchUserDataEditor;", this, __args);
				return global::Java.Lang.Object.GetObject<global::Com.Batch.Android.BatchUserDataEditor> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				JNIEnv.DeleteLocalRef (native_key);
				JNIEnv.DeleteLocalRef (native_value);
			}
		}

		/// <summary>
		/// Delegate cache for the java.util.Date overload.
		/// </summary>
		static Delegate cb_setAttribute_Ljava_lang_String_Ljava_util_Date_;
#pragma warning disable 0169
		static Delegate GetSetAttribute_Ljava_lang_String_Ljava_util_Date_Handler ()
		{
			if (cb_setAttribute_Ljava_lang_String_Ljava_util_Date_ == null)
				cb_setAttribute_Ljava_lang_String_Ljava_util_Date_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, IntPtr, IntPtr>) n_SetAttribute_Ljava_lang_String_Ljava_util_Date_);
			return cb_setAttribute_Ljava_lang_String_Ljava_util_Date_;
		}

		/// <summary>
		/// Bridge for setAttribute(String, Date).
		/// </summary>
		static IntPtr n_SetAttribute_Ljava_lang_String_Ljava_util_Date_ (IntPtr jnienv, IntPtr native__this, IntPtr native_key, IntPtr native_value)
		{
			global::Com.Batch.Android.BatchUserDataEditor __this = global::Java.Lang.Object.GetObject<global::Com.Batch.Android.BatchUserDataEditor> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string key = JNIEnv.GetString (native_key, JniHandleOwnership.DoNotTransfer);
			// GetObject with DoNotTransfer reuses or creates a managed Java.Util.Date without
			// owning the caller's reference.
			global::Java.Util.Date value = global::Java.Lang.Object.GetObject<global::Java.Util.Date> (native_value, JniHandleOwnership.DoNotTransfer);
			global::Com.Batch.Android.BatchUserDataEditor __ret = __this.SetAttribute (key, value);
			return JNIEnv.ToLocalJniHandle (__ret);
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.batch.android']/class[@name='BatchUserDataEditor']/method[@name='setAttribute' and count(parameter)=2 and parameter[1][@type='java.lang.String'] and parameter[2][@type='java.util.Date']]"
		[Register ("setAttribute", "(Ljava/lang/String;Ljava/util/Date;)Lcom/batch/android/BatchUserDataEditor;", "GetSetAttribute_Ljava_lang_String_Ljava_util_Date_Handler")]
		public virtual unsafe global::Com.Batch.Android.BatchUserDataEditor SetAttribute (string key, global::Java.Util.Date value)
		{
			// Only the key gets a new local reference, because the Date already carries its own
			// handle.
			IntPtr native_key = JNIEnv.NewString (key);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [2];
				__args [0] = new JniArgumentValue (native_key);
				// A null Date is sent as a zero handle, which is Java null. Otherwise its existing
				// handle is passed directly. SetAttribute(key, null) does not compile, since null
				// fits both the string and the Date overloads, so a cast is needed to pick one.
				__args [1] = new JniArgumentValue ((value == null) ? IntPtr.Zero : ((global::Java.Lang.Object) value).Handle);
				var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod ("setAttribute.(Ljava/lang/String;Ljava/util/Date;)Lcom/batch/android/BatchUserDataEditor;", this, __args);
				return global::Java.Lang.Object.GetObject<global::Com.Batch.Android.BatchUserDataEditor> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				JNIEnv.DeleteLocalRef (native_key);
				// KeepAlive keeps the Date wrapper reachable until the Java call ends. Without it,
				// the collector could finalize the wrapper and release the handle that the
				// argument slot still uses.
				global::System.GC.KeepAlive (value);
			}
		}

		/// <summary>
		/// Delegate cache for the long overload, JNI code J.
		/// </summary>
		static Delegate cb_setAttribute_Ljava_lang_String_J;
#pragma warning disable 0169
		static Delegate GetSetAttribute_Ljava_lang_String_JHandler ()
		{
			if (cb_setAttribute_Ljava_lang_String_J == null)
				cb_setAttribute_Ljava_lang_String_J = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, long, IntPtr>) n_SetAttribute_Ljava_lang_String_J);
			return cb_setAttribute_Ljava_lang_String_J;
		}

		/// <summary>
		/// Bridge for setAttribute(String, long).
		/// </summary>
		static IntPtr n_SetAttribute_Ljava_lang_String_J (IntPtr jnienv, IntPtr native__this, IntPtr native_key, long value)
		{
			global::Com.Batch.Android.BatchUserDataEditor __this = global::Java.Lang.Object.GetObject<global::Com.Batch.Android.BatchUserDataEditor> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string key = JNIEnv.GetString (native_key, JniHandleOwnership.DoNotTransfer);
			global::Com.Batch.Android.BatchUserDataEditor __ret = __this.SetAttribute (key, value);
			return JNIEnv.ToLocalJniHandle (__ret);
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.batch.android']/class[@name='BatchUserDataEditor']/method[@name='setAttribute' and count(parameter)=2 and parameter[1][@type='java.lang.String'] and parameter[2][@type='long']]"
		[Register ("setAttribute", "(Ljava/lang/String;J)Lcom/batch/android/BatchUserDataEditor;", "GetSetAttribute_Ljava_lang_String_JHandler")]
		public virtual unsafe global::Com.Batch.Android.BatchUserDataEditor SetAttribute (string key, long value)
		{
			// An int argument selects this overload rather than the double one, because int to
			// long is the better conversion in C#. SetAttribute("age", 30) therefore sends 30L
			// with signature (Ljava/lang/String;J).
			IntPtr native_key = JNIEnv.NewString (key);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [2];
				__args [0] = new JniArgumentValue (native_key);
				__args [1] = new JniArgumentValue (value);
				var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod ("setAttribute.(Ljava/lang/String;J)Lcom/batch/android/BatchUserDataEditor;", this, __args);
				return global::Java.Lang.Object.GetObject<global::Com.Batch.Android.BatchUserDataEditor> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				JNIEnv.DeleteLocalRef (native_key);
			}
		}

		/// <summary>
		/// Delegate cache for setIdentifier(String).
		/// </summary>
		static Delegate cb_setIdentifier_Ljava_lang_String_;
#pragma warning disable 0169
		static Delegate GetSetIdentifier_Ljava_lang_String_Handler ()
		{
			if (cb_setIdentifier_Ljava_lang_String_ == null)
				cb_setIdentifier_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, IntPtr>) n_SetIdentifier_Ljava_lang_String_);
			return cb_setIdentifier_Ljava_lang_String_;
		}

		/// <summary>
		/// Bridge for setIdentifier. A zero identifier handle becomes a null managed string.
		/// </summary>
		static IntPtr n_SetIdentifier_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_identifier)
		{
			global::Com.Batch.Android.BatchUserDataEditor __this = global::Java.Lang.Object.GetObject<global::Com.Batch.Android.BatchUserDataEditor> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string identifier = JNIEnv.GetString (native_identifier, JniHandleOwnership.DoNotTransfer);
			global::Com.Batch.Android.BatchUserDataEditor __ret = __this.SetIdentifier (identifier);
			return JNIEnv.ToLocalJniHandle (__ret);
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.batch.android']/class[@name='BatchUserDataEditor']/method[@name='setIdentifier' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[Register ("setIdentifier", "(Ljava/lang/String;)Lcom/batch/android/BatchUserDataEditor;", "GetSetIdentifier_Ljava_lang_String_Handler")]
		public virtual unsafe global::Com.Batch.Android.BatchUserDataEditor SetIdentifier (string identifier)
		{
			// Same single-string pattern as SetLanguage and SetRegion: convert the argument, call
			// Java, wrap the result, free the argument.
			IntPtr native_identifier = JNIEnv.NewString (identifier);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (native_identifier);
				var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod ("setIdentifier.(Ljava/lang/String;)Lcom/batch/android/BatchUserDataEditor;", this, __args);
				return global::Java.Lang.Object.GetObject<global::Com.Batch.Android.BatchUserDataEditor> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				JNIEnv.DeleteLocalRef (native_identifier);
			}
		}

		/// <summary>
		/// Delegate cache for setLanguage(String).
		/// </summary>
		static Delegate cb_setLanguage_Ljava_lang_String_;
#pragma warning disable 0169
		static Delegate GetSetLanguage_Ljava_lang_String_Handler ()
		{
			if (cb_setLanguage_Ljava_lang_String_ == null)
				cb_setLanguage_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, IntPtr>) n_SetLanguage_Ljava_lang_String_);
			return cb_setLanguage_Ljava_lang_String_;
		}

		/// <summary>
		/// Bridge for setLanguage. The value is passed on as given, with no checks here.
		/// </summary>
		static IntPtr n_SetLanguage_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_language)
		{
			global::Com.Batch.Android.BatchUserDataEditor __this = global::Java.Lang.Object.GetObject<global::Com.Batch.Android.BatchUserDataEditor> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string language = JNIEnv.GetString (native_language, JniHandleOwnership.DoNotTransfer);
			global::Com.Batch.Android.BatchUserDataEditor __ret = __this.SetLanguage (language);
			return JNIEnv.ToLocalJniHandle (__ret);
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.batch.android']/class[@name='BatchUserDataEditor']/method[@name='setLanguage' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[Register ("setLanguage", "(Ljava/lang/String;)Lcom/batch/android/BatchUserDataEditor;", "GetSetLanguage_Ljava_lang_String_Handler")]
		public virtual unsafe global::Com.Batch.Android.BatchUserDataEditor SetLanguage (string language)
		{
			// The language string is handed to Java unchanged. Any format rules are applied on the
			// Java side.
			IntPtr native_language = JNIEnv.NewString (language);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (native_language);
				var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod ("setLanguage.(Ljava/lang/String;)Lcom/batch/android/BatchUserDataEditor;", this, __args);
				return global::Java.Lang.Object.GetObject<global::Com.Batch.Android.BatchUserDataEditor> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				JNIEnv.DeleteLocalRef (native_language);
			}
		}

		/// <summary>
		/// Delegate cache for setRegion(String).
		/// </summary>
		static Delegate cb_setRegion_Ljava_lang_String_;
#pragma warning disable 0169
		static Delegate GetSetRegion_Ljava_lang_String_Handler ()
		{
			if (cb_setRegion_Ljava_lang_String_ == null)
				cb_setRegion_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, IntPtr>) n_SetRegion_Ljava_lang_String_);
			return cb_setRegion_Ljava_lang_String_;
		}

		/// <summary>
		/// Bridge for setRegion. It forwards to the virtual SetRegion so a subclass override runs.
		/// </summary>
		static IntPtr n_SetRegion_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_region)
		{
			global::Com.Batch.Android.BatchUserDataEditor __this = global::Java.Lang.Object.GetObject<global::Com.Batch.Android.BatchUserDataEditor> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string region = JNIEnv.GetString (native_region, JniHandleOwnership.DoNotTransfer);
			global::Com.Batch.Android.BatchUserDataEditor __ret = __this.SetRegion (region);
			return JNIEnv.ToLocalJniHandle (__ret);
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.batch.android']/class[@name='BatchUserDataEditor']/method[@name='setRegion' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[Register ("setRegion", "(Ljava/lang/String;)Lcom/batch/android/BatchUserDataEditor;", "GetSetRegion_Ljava_lang_String_Handler")]
		public virtual unsafe global::Com.Batch.Android.BatchUserDataEditor SetRegion (string region)
		{
			// The region string is handed to Java unchanged, and null reaches Java as null.
			IntPtr native_region = JNIEnv.NewString (region);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (native_region);
				var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod ("setRegion.(Ljava/lang/String;)Lcom/batch/android/BatchUserDataEditor;", this, __args);
				return global::Java.Lang.Object.GetObject<global::Com.Batch.Android.BatchUserDataEditor> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				// Frees the region reference once the call has returned or thrown. The returned
				// editor keeps its own reference.
				JNIEnv.DeleteLocalRef (native_region);
			}
		}
	}
}
