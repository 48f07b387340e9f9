// Stand-in for Mono.Android's Java.Interop (Android is not on this machine): the JNI peer members that
// generated bindings call. There is no Java VM: a call of a Java class that a stand-in implements (the
// push SDK's, Com/PushSdk.cs) goes to it, any other Java call does nothing and returns a default.
using System;
using System.Collections.Generic;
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

		/// <summary>The argument as the Java side takes it, by its type in the JNI signature.</summary>
		internal object Value(char type) => type switch
		{
			'Z' => _integral != 0,
			'I' => (int)_integral,
			'J' => _integral,
			'F' or 'D' => _floating,
			_ => JNIEnv.Lookup((IntPtr)_integral),
		};
	}

	/// <summary>The Java classes that a stand-in implements, by JNI name: each takes a call by its encoded
	/// member ("name.(signature)return", "&lt;init&gt;.(signature)V" for a constructor), the object called
	/// (null for a static call) and the arguments, and returns a string, a peer, a handle, a value or null.</summary>
	static class JavaClasses
	{
		static readonly Dictionary<string, Func<string, IJavaObject, object[], object>> Classes = Com.Batch.Android.PushSdk.JavaClasses;

		/// <summary>Calls the member of the Java class, if a stand-in implements the class.</summary>
		internal static unsafe bool TryCall(string jniTypeName, string encodedMember, IJavaPeerable self, JniArgumentValue* parameters, out object result)
		{
			result = null;
			if (!Classes.TryGetValue(jniTypeName, out var call))
				return false;
			var signature = encodedMember.Substring(encodedMember.IndexOf('(') + 1);
			var args = new List<object>();
			for (var i = 0; signature[i] != ')'; i++)
			{
				var type = signature[i];
				while (signature[i] == '[')
					i++;
				if (signature[i] == 'L')
					i = signature.IndexOf(';', i);
				args.Add(parameters[args.Count].Value(type));
			}
			result = call(encodedMember, self as IJavaObject, args.ToArray());
			return true;
		}

		internal static JniObjectReference ToReference(object value) => new JniObjectReference(value switch
		{
			null => IntPtr.Zero,
			IntPtr handle => handle,
			IJavaObject peer => peer.Handle,
			_ => JNIEnv.NewHandle(value),
		});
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
			InstanceMethods = new JniInstanceMethods(jniPeerTypeName);
			StaticMethods = new JniStaticMethods(jniPeerTypeName);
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

	/// <summary>Java instance calls: they go to the Java class that a stand-in implements; else the Java side
	/// is absent, so a call does nothing and returns the type's default; a call that returns an object
	/// returns a new Java object (a fresh handle), which GetObject wraps in a peer of the expected type.</summary>
	public unsafe class JniInstanceMethods
	{
		readonly string _type;

		internal JniInstanceMethods(string jniTypeName) { _type = jniTypeName; }

		object Call(string encodedMember, IJavaPeerable self, JniArgumentValue* parameters)
			=> JavaClasses.TryCall(_type, encodedMember, self, parameters, out var result) ? result : null;

		JniObjectReference CallObject(string encodedMember, IJavaPeerable self, JniArgumentValue* parameters)
			=> JavaClasses.TryCall(_type, encodedMember, self, parameters, out var result) ? JavaClasses.ToReference(result) : JniObjectReference.NewObject();

		public JniObjectReference StartCreateInstance(string constructorSignature, Type declaringType, JniArgumentValue* parameters)
			=> new JniObjectReference(JNIEnv.NewHandle(null));
		public void FinishCreateInstance(string constructorSignature, IJavaPeerable self, JniArgumentValue* parameters)
			=> Call("<init>." + constructorSignature, self, parameters);
		public void InvokeVirtualVoidMethod(string encodedMember, IJavaPeerable self, JniArgumentValue* parameters) => Call(encodedMember, self, parameters);
		public JniObjectReference InvokeVirtualObjectMethod(string encodedMember, IJavaPeerable self, JniArgumentValue* parameters) => CallObject(encodedMember, self, parameters);
		public JniObjectReference InvokeAbstractObjectMethod(string encodedMember, IJavaPeerable self, JniArgumentValue* parameters) => JniObjectReference.NewObject();
		public bool InvokeVirtualBooleanMethod(string encodedMember, IJavaPeerable self, JniArgumentValue* parameters) => Call(encodedMember, self, parameters) is true;
		public bool InvokeAbstractBooleanMethod(string encodedMember, IJavaPeerable self, JniArgumentValue* parameters) => false;
		public int InvokeVirtualInt32Method(string encodedMember, IJavaPeerable self, JniArgumentValue* parameters) => 0;
		public long InvokeVirtualInt64Method(string encodedMember, IJavaPeerable self, JniArgumentValue* parameters) => 0;
	}

	public unsafe class JniStaticMethods
	{
		readonly string _type;

		internal JniStaticMethods(string jniTypeName) { _type = jniTypeName; }

		public void InvokeVoidMethod(string encodedMember, JniArgumentValue* parameters) => JavaClasses.TryCall(_type, encodedMember, null, parameters, out _);
		public JniObjectReference InvokeObjectMethod(string encodedMember, JniArgumentValue* parameters)
			=> JavaClasses.TryCall(_type, encodedMember, null, parameters, out var result) ? JavaClasses.ToReference(result) : JniObjectReference.NewObject();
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
