// Stand-in for Android's layout inflation (Android is not on this machine): a layout id is found by
// name in the app's Resource class, and the layout file (Resources/layout/NAME.xml beside the app)
// tells which view class each id has and which fragments the layout declares. Views are made when
// they are first asked for; nothing is measured or drawn.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Android.Content;
using Android.Util;

namespace Android.Views
{
	public sealed class Layout
	{
		static readonly XNamespace AndroidNs = "http://schemas.android.com/apk/res/android";
		static readonly Dictionary<int, Layout> Loaded = new Dictionary<int, Layout>();

		Layout(int id) { Id = id; }

		public int Id { get; }
		public string Name { get; private set; }
		/// <summary>The view class named in the layout for each id.</summary>
		public IDictionary<int, string> ViewClasses { get; } = new Dictionary<int, string>();
		/// <summary>The fragments the layout declares: their id and class name.</summary>
		public IList<KeyValuePair<int, string>> Fragments { get; } = new List<KeyValuePair<int, string>>();
		/// <summary>The MvxBind text of each view that has one, by its id (0: the layout's root).</summary>
		public IList<KeyValuePair<int, string>> Binds { get; } = new List<KeyValuePair<int, string>>();

		public static Layout Get(int layoutId)
		{
			lock (Loaded)
			{
				if (!Loaded.TryGetValue(layoutId, out var layout))
					Loaded[layoutId] = layout = Read(layoutId);
				return layout;
			}
		}

		static Layout Read(int layoutId)
		{
			var layout = new Layout(layoutId) { Name = ResourceName("Layout", layoutId) };
			var folder = Path.Combine(AppContext.BaseDirectory, "Resources", "layout");
			var path = layout.Name == null || !Directory.Exists(folder) ? null : Directory.GetFiles(folder, "*.xml")
				.FirstOrDefault(f => string.Equals(Path.GetFileNameWithoutExtension(f), layout.Name, StringComparison.OrdinalIgnoreCase));
			if (path == null)
				return layout;
			foreach (var element in XDocument.Load(path).Descendants())
			{
				var idText = (string)element.Attribute(AndroidNs + "id");
				var id = idText == null ? 0 : ResourceId("Id", idText.Substring(idText.IndexOf('/') + 1));
				if (element.Attributes().FirstOrDefault(a => a.Name.LocalName == "MvxBind") is XAttribute bind && (id != 0 || element.Parent == null))
					layout.Binds.Add(new KeyValuePair<int, string>(id, bind.Value));
				if (id == 0)
					continue;
				if (element.Name.LocalName == "fragment" || element.Name.LocalName == "androidx.fragment.app.FragmentContainerView")
					layout.Fragments.Add(new KeyValuePair<int, string>(id, (string)element.Attribute("class") ?? (string)element.Attribute(AndroidNs + "name")));
				else
					layout.ViewClasses[id] = element.Name.LocalName;
			}
			return layout;
		}

		static readonly Dictionary<string, string> Values = new Dictionary<string, string>();
		static bool _valuesRead;

		/// <summary>A value of Resources/values/*.xml (a string, color or dimen) by its id's kind and number.</summary>
		public static string Value(string kind, int id)
		{
			var name = ResourceName(kind, id);
			if (name == null)
				return null;
			lock (Values)
			{
				if (!_valuesRead)
				{
					_valuesRead = true;
					var folder = Path.Combine(AppContext.BaseDirectory, "Resources", "values");
					if (Directory.Exists(folder))
						foreach (var file in Directory.GetFiles(folder, "*.xml"))
							foreach (var element in XDocument.Load(file).Root.Elements())
								if ((string)element.Attribute("name") is string key)
									Values[element.Name.LocalName + "/" + key] = element.Value.Trim();
				}
				var tag = kind == "Dimension" ? "dimen" : kind.ToLowerInvariant();
				return Values.TryGetValue(tag + "/" + name, out var value) ? value : null;
			}
		}

		/// <summary>The app's Resource class (the one aapt's ids are in), found in the running app's assembly first.</summary>
		static Type ResourceClass(string kind)
		{
			var app = Android.App.Application.Context?.GetType().Assembly;
			var assemblies = app == null ? AppDomain.CurrentDomain.GetAssemblies() : new[] { app }.Concat(AppDomain.CurrentDomain.GetAssemblies());
			return assemblies.SelectMany(SafeTypes)
				.FirstOrDefault(t => t.Name == kind && t.DeclaringType?.Name == "Resource");
		}

		static IEnumerable<Type> SafeTypes(Assembly assembly)
		{
			try { return assembly.GetTypes(); }
			catch (ReflectionTypeLoadException e) { return e.Types.Where(t => t != null); }
		}

		static string ResourceName(string kind, int id)
			=> ResourceClass(kind)?.GetFields(BindingFlags.Public | BindingFlags.Static)
				.FirstOrDefault(f => f.FieldType == typeof(int) && (int)f.GetValue(null) == id)?.Name;

		static int ResourceId(string kind, string name)
			=> (ResourceClass(kind)?.GetField(name, BindingFlags.Public | BindingFlags.Static)
				?? ResourceClass(kind)?.GetField(name, BindingFlags.Public | BindingFlags.Static | BindingFlags.IgnoreCase))?.GetValue(null) as int? ?? 0;

		/// <summary>A class named in a layout: "TextView", "androidx.recyclerview.widget.RecyclerView",
		/// "com.google.android.material.tabs.TabLayout" or an app view's full name, matched without case.</summary>
		public static Type FindClass(string name)
		{
			if (string.IsNullOrEmpty(name))
				return null;
			var candidates = name.Contains('.')
				? new[] { name, name.StartsWith("com.", StringComparison.Ordinal) ? name.Substring(4) : name }
				: new[] { "Android.Widget." + name, "Android.Views." + name, "Android.Webkit." + name };
			foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
				foreach (var type in SafeTypes(assembly))
					if (candidates.Any(c => string.Equals(type.FullName, c, StringComparison.OrdinalIgnoreCase)))
						return type;
			return null;
		}

		/// <summary>Makes a view or fragment through its (Context) or (Context, IAttributeSet) constructor,
		/// or its parameterless one.</summary>
		public static object Create(Type type, Context context)
		{
			var ctor = type.GetConstructor(new[] { typeof(Context) });
			if (ctor != null)
				return ctor.Invoke(new object[] { context });
			ctor = type.GetConstructor(new[] { typeof(Context), typeof(IAttributeSet) });
			if (ctor != null)
				return ctor.Invoke(new object[] { context, null });
			return Activator.CreateInstance(type);
		}
	}
}
