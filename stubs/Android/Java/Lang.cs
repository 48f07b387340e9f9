// Stand-in for Mono.Android's Java.Lang (Android is not on this machine): the base of every Java peer
// and the few java.lang classes the app uses, as plain managed types.
using System;
using Android.Runtime;
using Java.Interop;

namespace Java.Lang
{
	/// <summary>A Java peer: it gets a handle in the stand-in's table that leads back to it.</summary>
	public class Object : IJavaObject, IJavaPeerable
	{
		static readonly JniPeerMembers _members = new XAPeerMembers("java/lang/Object", typeof(Object));

		public Object()
		{
			SetHandle(JNIEnv.NewHandle(null), JniHandleOwnership.TransferLocalRef);
		}

		public Object(IntPtr handle, JniHandleOwnership transfer)
		{
			if (handle != IntPtr.Zero)
				SetHandle(handle, transfer);
		}

		public IntPtr Handle { get; private set; }

		public virtual JniPeerMembers JniPeerMembers => _members;

		protected virtual IntPtr ThresholdClass => JniPeerMembers.JniPeerType.PeerReference.Handle;

		protected virtual Type ThresholdType => JniPeerMembers.ManagedPeerType;

		/// <summary>Binds this peer to the handle, so GetObject on the handle finds it.</summary>
		protected void SetHandle(IntPtr value, JniHandleOwnership transfer)
		{
			Handle = value;
			JNIEnv.Bind(value, this);
		}

		/// <summary>The peer of the handle: the one bound to it, or else a new peer of T (or of T's invoker,
		/// for an interface or abstract class) made through its (IntPtr, JniHandleOwnership) constructor.</summary>
		public static T GetObject<T>(IntPtr handle, JniHandleOwnership transfer) where T : class, IJavaObject
		{
			if (handle == IntPtr.Zero)
				return null;
			var bound = JNIEnv.Lookup(handle);
			if (bound != null)
				return bound as T;
			var type = typeof(T);
			if (type.IsInterface || type.IsAbstract)
				type = type.Assembly.GetType(type.FullName + "Invoker") ?? type.Assembly.GetType(type.Namespace + "." + type.Name + "Invoker");
			if (type == null || type.IsAbstract)
				return null;
			var ctor = type.GetConstructor(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic,
				null, new[] { typeof(IntPtr), typeof(JniHandleOwnership) }, null);
			return ctor?.Invoke(new object[] { handle, transfer }) as T;
		}

		public static T GetObject<T>(IntPtr jnienv, IntPtr handle, JniHandleOwnership transfer) where T : class, IJavaObject
			=> GetObject<T>(handle, transfer);

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		protected virtual void Dispose(bool disposing) { }

		/// <summary>Called when the Java peer is collected; there is no Java collector here.</summary>
		protected virtual void JavaFinalize() { }
	}

	[Register("java/lang/Enum", DoNotGenerateAcw = true)]
	public abstract class Enum : Object
	{
		protected Enum(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }
	}

	[Register("java/lang/Throwable", DoNotGenerateAcw = true)]
	public class Throwable : System.Exception, IJavaObject, IJavaPeerable
	{
		static readonly JniPeerMembers _members = new XAPeerMembers("java/lang/Throwable", typeof(Throwable));

		public Throwable() { }
		public Throwable(string message) : base(message) { }
		public Throwable(IntPtr handle, JniHandleOwnership transfer) => Handle = handle;

		public IntPtr Handle { get; protected set; }
		public virtual JniPeerMembers JniPeerMembers => _members;
		protected virtual IntPtr ThresholdClass => JniPeerMembers.JniPeerType.PeerReference.Handle;
		protected virtual Type ThresholdType => JniPeerMembers.ManagedPeerType;

		protected void SetHandle(IntPtr value, JniHandleOwnership transfer)
		{
			Handle = value;
			JNIEnv.Bind(value, this);
		}

		public void Dispose() { }
	}

	[Register("java/lang/Exception", DoNotGenerateAcw = true)]
	public class Exception : Throwable
	{
		public Exception() { }
		public Exception(string message) : base(message) { }
		public Exception(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }
	}
}

namespace Java.Lang
{
	public interface ICharSequence : IJavaObject
	{
	}

	[Register("java/lang/SecurityException", DoNotGenerateAcw = true)]
	public class SecurityException : Exception
	{
		public SecurityException() { }
		public SecurityException(string message) : base(message) { }
	}

	[Register("java/lang/IllegalStateException", DoNotGenerateAcw = true)]
	public class IllegalStateException : Exception
	{
		public IllegalStateException() { }
		public IllegalStateException(string message) : base(message) { }
	}

	[Register("java/lang/Long", DoNotGenerateAcw = true)]
	public sealed class Long : Object
	{
		public Long(long value) { Value = value; }
		public long Value { get; }
	}

	[Register("java/lang/Class", DoNotGenerateAcw = true)]
	public sealed class Class : Object
	{
		Class(System.Type type) { Type = type; }
		public System.Type Type { get; }
		public static Class FromType(System.Type type) => new Class(type);
	}

	public interface IRunnable : IJavaObject
	{
		void Run();
	}

	public sealed class Runnable : Object, IRunnable
	{
		readonly Action _action;
		public Runnable(Action action) { _action = action; }
		public void Run() => _action();
	}

	/// <summary>java.lang.System: Exit ends the process.</summary>
	public static class JavaSystem
	{
		public static void Exit(int status) => System.Environment.Exit(status);

		/// <summary>No Java system property is set on this device.</summary>
		public static string GetProperty(string name) => null;
	}
}
