// Stand-in for Mono.Android's Android.Runtime (Android is not on this machine): JNI handles, the
// [Register] attribute and Java lists. There is no Java VM: a handle is a number in a managed table
// that leads back to the string, array or peer it was made for.
using System;
using System.Collections;
using System.Collections.Generic;
using Java.Interop;

namespace Android.Runtime
{
	public enum JniHandleOwnership
	{
		DoNotTransfer = 0,
		TransferLocalRef = 1,
		TransferGlobalRef = 2,
		DoNotRegister = 16,
	}

	public interface IJavaObject : IDisposable
	{
		IntPtr Handle { get; }
	}

	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Interface | AttributeTargets.Method | AttributeTargets.Constructor
		| AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Enum | AttributeTargets.Struct, AllowMultiple = false)]
	public sealed class RegisterAttribute : Attribute
	{
		public RegisterAttribute(string name) { Name = name; }
		public RegisterAttribute(string name, string signature, string connector) : this(name)
		{
			Signature = signature;
			Connector = connector;
		}
		public string Name { get; }
		public string Signature { get; set; }
		public string Connector { get; set; }
		public bool DoNotGenerateAcw { get; set; }
		public int ApiSince { get; set; }
	}

	/// <summary>Marks a parameter or return value whose int stands for a generated enum.</summary>
	[AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue)]
	public sealed class GeneratedEnumAttribute : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.All)]
	public sealed class PreserveAttribute : Attribute
	{
		public bool AllMembers;
		public bool Conditional;
	}

	public class XAPeerMembers : JniPeerMembers
	{
		public XAPeerMembers(string jniPeerTypeName, Type managedPeerType) : base(jniPeerTypeName, managedPeerType) { }
		public XAPeerMembers(string jniPeerTypeName, Type managedPeerType, bool isInterface) : base(jniPeerTypeName, managedPeerType) { }
	}

	public static class JNINativeWrapper
	{
		public static Delegate CreateDelegate(Delegate dlg) => dlg;
	}

	/// <summary>The table of handles that stands for the Java VM's references.</summary>
	public static class JNIEnv
	{
		static readonly Dictionary<IntPtr, object> Table = new Dictionary<IntPtr, object>();
		static long _last;

		internal static IntPtr NewHandle(object value)
		{
			lock (Table)
			{
				var handle = (IntPtr)(++_last);
				Table[handle] = value;
				return handle;
			}
		}

		/// <summary>Points the handle at its peer; the table does not keep the peer alive.</summary>
		internal static void Bind(IntPtr handle, object peer)
		{
			if (handle == IntPtr.Zero)
				return;
			lock (Table)
				Table[handle] = new WeakReference(peer);
		}

		internal static object Lookup(IntPtr handle)
		{
			if (handle == IntPtr.Zero)
				return null;
			lock (Table)
			{
				Table.TryGetValue(handle, out var value);
				return value is WeakReference weak ? weak.Target : value;
			}
		}

		public static IntPtr NewString(string text) => text == null ? IntPtr.Zero : NewHandle(text);

		public static string GetString(IntPtr handle, JniHandleOwnership transfer) => Lookup(handle)?.ToString();

		public static IntPtr ToLocalJniHandle(IJavaObject value) => value == null ? IntPtr.Zero : value.Handle;

		public static void DeleteLocalRef(IntPtr handle)
		{
			lock (Table)
			{
				if (Table.TryGetValue(handle, out var value) && !(value is WeakReference))
					Table.Remove(handle);
			}
		}

		/// <summary>The class of a Java object: the managed type of its peer stands for it.</summary>
		public static IntPtr GetObjectClass(IntPtr handle) => Lookup(handle) is object peer ? NewHandle(peer.GetType()) : IntPtr.Zero;

		public static string GetClassNameFromInstance(IntPtr handle) => (Lookup(handle)?.GetType().FullName ?? "java.lang.Object").Replace('+', '$');

		/// <summary>Only a class made by GetObjectClass is known here; a Java class named by a binding is
		/// taken to match, as the binding's own handles are of its classes.</summary>
		public static bool IsInstanceOf(IntPtr handle, IntPtr classHandle)
			=> !(Lookup(classHandle) is Type type) || type.IsInstanceOfType(Lookup(handle));

		public static IntPtr NewGlobalRef(IntPtr handle) => handle;

		public static void DeleteGlobalRef(IntPtr handle) { }

		public static IntPtr GetMethodID(IntPtr classHandle, string name, string signature) => NewHandle(name + signature);

		/// <summary>The Java method is absent: the call does nothing.</summary>
		public static unsafe void CallVoidMethod(IntPtr handle, IntPtr methodId, JValue* parameters) { }

		public static IntPtr NewArray<T>(T[] array) => array == null ? IntPtr.Zero : NewHandle(array);

		public static Array GetArray(IntPtr handle, JniHandleOwnership transfer, Type elementType) => Lookup(handle) as Array;

		public static T[] GetArray<T>(IntPtr handle) => Lookup(handle) as T[];

		public static IntPtr StartCreateInstance(Type type, string signature, params JValue[] parameters) => NewHandle(null);

		public static IntPtr StartCreateInstance(string className, string signature, params JValue[] parameters) => NewHandle(null);

		public static void FinishCreateInstance(IntPtr handle, string signature, params JValue[] parameters) { }
	}

	/// <summary>One JNI argument of the older JNIEnv calls.</summary>
	public struct JValue
	{
		readonly long _value;

		public JValue(IntPtr value) { _value = (long)value; }
		public JValue(bool value) { _value = value ? 1 : 0; }
		public JValue(int value) { _value = value; }
		public JValue(long value) { _value = value; }
		public JValue(IJavaObject value) { _value = value == null ? 0 : (long)value.Handle; }
	}

	/// <summary>A Java list: a managed list that can be handed over by handle.</summary>
	public class JavaList<T> : List<T>
	{
		public static IList<T> FromJniHandle(IntPtr handle, JniHandleOwnership transfer) => JNIEnv.Lookup(handle) as IList<T>;

		public static IntPtr ToLocalJniHandle(IList<T> items) => items == null ? IntPtr.Zero : JNIEnv.NewHandle(items);
	}

	public class JavaList : ArrayList
	{
		public static IList FromJniHandle(IntPtr handle, JniHandleOwnership transfer) => JNIEnv.Lookup(handle) as IList;

		public static IntPtr ToLocalJniHandle(IList items) => items == null ? IntPtr.Zero : JNIEnv.NewHandle(items);
	}

	public class JavaDictionary<TKey, TValue> : Dictionary<TKey, TValue>
	{
		public static IDictionary<TKey, TValue> FromJniHandle(IntPtr handle, JniHandleOwnership transfer) => JNIEnv.Lookup(handle) as IDictionary<TKey, TValue>;

		public static IntPtr ToLocalJniHandle(IDictionary<TKey, TValue> items) => items == null ? IntPtr.Zero : JNIEnv.NewHandle(items);
	}

	public static class Extensions
	{
		public static TResult JavaCast<TResult>(this IJavaObject instance) where TResult : class, IJavaObject => instance as TResult;
	}
}

namespace Java.Interop
{
	/// <summary>Maps Java class names to managed types for the packages a binding registers.</summary>
	public static class TypeManager
	{
		static readonly Dictionary<string, Converter<string, Type>> Packages = new Dictionary<string, Converter<string, Type>>();

		public static void RegisterPackages(string[] packages, Converter<string, Type>[] lookups)
		{
			lock (Packages)
				for (var i = 0; i < packages.Length; i++)
					Packages[packages[i]] = lookups[i];
		}

		/// <summary>Finds "javaName:managedName" for the Java name and gives the managed name.</summary>
		public static string LookupTypeMapping(string[] mappings, string javaType)
		{
			var prefix = javaType + ":";
			foreach (var mapping in mappings)
				if (mapping.StartsWith(prefix, StringComparison.Ordinal))
					return mapping.Substring(prefix.Length);
			return null;
		}

	}
}

namespace Android
{
	/// <summary>The framework's own resource ids (android.R); the app names none of them.</summary>
	public sealed class Resource
	{
	}
}

namespace Mono
{
	/// <summary>The runtime the app runs on.</summary>
	public static class Runtime
	{
		public static string GetDisplayName() => System.Runtime.InteropServices.RuntimeInformation.FrameworkDescription;
	}
}
