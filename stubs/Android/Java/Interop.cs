// Stand-in for Mono.Android's Java.Interop (Android is not on this machine): the JNI peer members that
// generated bindings call. There is no Java VM, so every Java call does nothing and returns a default.
using System;
using Android.Runtime;

namespace Java.Interop
{
	public interface IJavaPeerable : IDisposable
	{
		JniPeerMembers JniPeerMembers { get; }
	}

	public struct JniObjectReference
	{
		public JniObjectReference(IntPtr handle) { Handle = handle; }
		public IntPtr Handle { get; }
		public bool IsValid => Handle != IntPtr.Zero;

		internal static JniObjectReference NewObject() => new JniObjectReference(JNIEnv.NewHandle(null));
	}

	/// <summary>One JNI argument: an integral, boolean or handle in one field, a floating value in the other.</summary>
	public struct JniArgumentValue
	{
		readonly long _integral;
		readonly double _floating;

		public JniArgumentValue(IntPtr value) { _integral = (long)value; _floating = 0; }
		public JniArgumentValue(bool value) { _integral = value ? 1 : 0; _floating = 0; }
		public JniArgumentValue(int value) { _integral = value; _floating = 0; }
		public JniArgumentValue(long value) { _integral = value; _floating = 0; }
		public JniArgumentValue(float value) { _integral = 0; _floating = value; }
		public JniArgumentValue(double value) { _integral = 0; _floating = value; }
		public JniArgumentValue(JniObjectReference value) : this(value.Handle) { }
	}

	public class JniType
	{
		public JniType(string name) { Name = name; PeerReference = new JniObjectReference(JNIEnv.NewHandle(name)); }
		public string Name { get; }
		public JniObjectReference PeerReference { get; }
	}

	public class JniPeerMembers
	{
		JniType _type;

		public JniPeerMembers(string jniPeerTypeName, Type managedPeerType)
		{
			JniPeerTypeName = jniPeerTypeName;
			ManagedPeerType = managedPeerType;
			InstanceMethods = new JniInstanceMethods();
			StaticMethods = new JniStaticMethods();
			StaticFields = new JniStaticFields();
			InstanceFields = new JniInstanceFields();
		}

		public string JniPeerTypeName { get; }
		public Type ManagedPeerType { get; }
		public JniType JniPeerType => _type ??= new JniType(JniPeerTypeName);
		public JniInstanceMethods InstanceMethods { get; }
		public JniStaticMethods StaticMethods { get; }
		public JniStaticFields StaticFields { get; }
		public JniInstanceFields InstanceFields { get; }
	}

	/// <summary>Java instance calls: the Java side is absent, so a call does nothing and returns the type's
	/// default; a call that returns an object returns a new Java object (a fresh handle), which GetObject
	/// wraps in a peer of the expected type.</summary>
	public unsafe class JniInstanceMethods
	{
		public JniObjectReference StartCreateInstance(string constructorSignature, Type declaringType, JniArgumentValue* parameters)
			=> new JniObjectReference(JNIEnv.NewHandle(null));
		public void FinishCreateInstance(string constructorSignature, IJavaPeerable self, JniArgumentValue* parameters) { }
		public void InvokeVirtualVoidMethod(string encodedMember, IJavaPeerable self, JniArgumentValue* parameters) { }
		public JniObjectReference InvokeVirtualObjectMethod(string encodedMember, IJavaPeerable self, JniArgumentValue* parameters) => JniObjectReference.NewObject();
		public JniObjectReference InvokeAbstractObjectMethod(string encodedMember, IJavaPeerable self, JniArgumentValue* parameters) => JniObjectReference.NewObject();
		public bool InvokeVirtualBooleanMethod(string encodedMember, IJavaPeerable self, JniArgumentValue* parameters) => false;
		public bool InvokeAbstractBooleanMethod(string encodedMember, IJavaPeerable self, JniArgumentValue* parameters) => false;
		public int InvokeVirtualInt32Method(string encodedMember, IJavaPeerable self, JniArgumentValue* parameters) => 0;
		public long InvokeVirtualInt64Method(string encodedMember, IJavaPeerable self, JniArgumentValue* parameters) => 0;
	}

	public unsafe class JniStaticMethods
	{
		public void InvokeVoidMethod(string encodedMember, JniArgumentValue* parameters) { }
		public JniObjectReference InvokeObjectMethod(string encodedMember, JniArgumentValue* parameters) => JniObjectReference.NewObject();
		public int InvokeInt32Method(string encodedMember, JniArgumentValue* parameters) => 0;
	}

	/// <summary>Static fields: an object field holds one Java object, the same on each read.</summary>
	public class JniStaticFields
	{
		readonly System.Collections.Generic.Dictionary<string, JniObjectReference> _objects = new System.Collections.Generic.Dictionary<string, JniObjectReference>();

		public JniObjectReference GetObjectValue(string encodedMember)
		{
			lock (_objects)
			{
				if (!_objects.TryGetValue(encodedMember, out var value))
					_objects[encodedMember] = value = JniObjectReference.NewObject();
				return value;
			}
		}

		public int GetInt32Value(string encodedMember) => 0;
	}

	public class JniInstanceFields
	{
		public JniObjectReference GetObjectValue(string encodedMember, IJavaPeerable self) => JniObjectReference.NewObject();
		public int GetInt32Value(string encodedMember, IJavaPeerable self) => 0;
	}

	/// <summary>Java name of a managed type, as the [Export] and [Register] attributes give it.</summary>
	[AttributeUsage(AttributeTargets.Method | AttributeTargets.Constructor | AttributeTargets.Field | AttributeTargets.Property)]
	public sealed class ExportAttribute : Attribute
	{
		public ExportAttribute() { }
		public ExportAttribute(string name) { Name = name; }
		public string Name { get; }
	}

	public static class JavaObjectExtensions
	{
		/// <summary>With no Java side the cast is the managed one.</summary>
		public static TResult JavaCast<TResult>(this IJavaObject instance) where TResult : class, IJavaObject
			=> instance as TResult;
	}
}
