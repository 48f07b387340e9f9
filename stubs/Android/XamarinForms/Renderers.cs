// Stand-in for Xamarin.Forms.Platform.Android's renderers, effects and extensions (Android is not on
// this machine): a renderer is a view group that takes a Forms element, makes its native control and
// follows the element's property changes; pages are embedded as fragments. Nothing is drawn.
using System;
using System.ComponentModel;
using System.Linq;
using Android.Content;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using MvvmCross.Forms.Views;
using MvvmCross.Platforms.Android.Views;
using AView = Android.Views.View;

[assembly: Xamarin.Forms.ExportRenderer(typeof(Xamarin.Forms.CollectionView), typeof(Xamarin.Forms.Platform.Android.CollectionViewRenderer))]

namespace Xamarin.Forms
{
	/// <summary>Names the renderer of a Forms element type; Forms.Init registers every one.</summary>
	[AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
	public sealed class ExportRendererAttribute : HandlerAttribute
	{
		public ExportRendererAttribute(Type handler, Type target) : base(handler, target) { }
	}
}

namespace Xamarin.Forms.Platform.Android
{
	public class ElementChangedEventArgs<TElement> : EventArgs where TElement : Element
	{
		public ElementChangedEventArgs(TElement oldElement, TElement newElement)
		{
			OldElement = oldElement;
			NewElement = newElement;
		}

		public TElement OldElement { get; }
		public TElement NewElement { get; }
	}

	public abstract class VisualElementRenderer<TElement> : global::Android.Views.ViewGroup where TElement : VisualElement
	{
		protected VisualElementRenderer(Context context) : base(context) { }

		public TElement Element { get; private set; }
		public global::Android.Views.ViewGroup ViewGroup => this;

		public event EventHandler<ElementChangedEventArgs<TElement>> ElementChanged;

		/// <summary>Takes the element: the renderer follows its property changes from now on.</summary>
		public void SetElement(TElement element)
		{
			var old = Element;
			if (old != null)
				old.PropertyChanged -= OnElementPropertyChanged;
			Element = element;
			element.PropertyChanged += OnElementPropertyChanged;
			OnElementChanged(new ElementChangedEventArgs<TElement>(old, element));
		}

		protected virtual void OnElementChanged(ElementChangedEventArgs<TElement> e) => ElementChanged?.Invoke(this, e);

		protected virtual void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e) { }
	}

	public abstract class ViewRenderer<TView, TNativeView> : VisualElementRenderer<TView> where TView : View where TNativeView : AView
	{
		protected ViewRenderer(Context context) : base(context) { }

		public TNativeView Control { get; private set; }

		protected virtual TNativeView CreateNativeControl() => default;

		protected void SetNativeControl(TNativeView control)
		{
			if (Control != null)
				RemoveView(Control);
			Control = control;
			if (control != null)
				AddView(control);
		}

		protected override void OnElementChanged(ElementChangedEventArgs<TView> e)
		{
			if (e.NewElement != null && Control == null)
			{
				var control = CreateNativeControl();
				if (control != null)
					SetNativeControl(control);
			}
			base.OnElementChanged(e);
		}
	}

	public class ViewRenderer : ViewRenderer<View, AView>
	{
		public ViewRenderer(Context context) : base(context) { }
	}

	public class FormsEditText : EditText
	{
		public FormsEditText(Context context) : base(context) { }
	}

	public class EntryRenderer : ViewRenderer<Entry, FormsEditText>
	{
		public EntryRenderer(Context context) : base(context) { }

		protected override FormsEditText CreateNativeControl() => new FormsEditText(Context);

		protected override void OnElementChanged(ElementChangedEventArgs<Entry> e)
		{
			base.OnElementChanged(e);
			if (e.NewElement != null)
				Control.Text = e.NewElement.Text;
		}

		protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			base.OnElementPropertyChanged(sender, e);
			if (e.PropertyName == Entry.TextProperty.PropertyName && Control != null)
				Control.Text = Element.Text;
		}
	}

	public class LabelRenderer : ViewRenderer<Label, TextView>
	{
		public LabelRenderer(Context context) : base(context) { }

		protected override TextView CreateNativeControl() => new TextView(Context);

		protected override void OnElementChanged(ElementChangedEventArgs<Label> e)
		{
			base.OnElementChanged(e);
			if (e.NewElement != null)
				Control.Text = e.NewElement.Text;
		}

		protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			base.OnElementPropertyChanged(sender, e);
			if (e.PropertyName == Label.TextProperty.PropertyName && Control != null)
				Control.Text = Element.Text;
		}
	}

	public class FrameRenderer : VisualElementRenderer<Frame>
	{
		public FrameRenderer(Context context) : base(context) { }
	}

	public class WebViewRenderer : ViewRenderer<WebView, global::Android.Webkit.WebView>
	{
		public WebViewRenderer(Context context) : base(context) { }

		protected override global::Android.Webkit.WebView CreateNativeControl() => new global::Android.Webkit.WebView(Context);
	}

	public class FormsWebViewClient : global::Android.Webkit.WebViewClient
	{
		public FormsWebViewClient(WebViewRenderer renderer) { Renderer = renderer; }

		protected WebViewRenderer Renderer { get; }
	}

	/// <summary>A list: its header and footer views are its logical children, so they take its binding context.</summary>
	public class CollectionViewRenderer : VisualElementRenderer<ItemsView>
	{
		public CollectionViewRenderer(Context context) : base(context) { }

		protected override void OnElementChanged(ElementChangedEventArgs<ItemsView> e)
		{
			if (e.NewElement is StructuredItemsView list)
				foreach (var view in new[] { list.Header, list.Footer }.OfType<Element>())
					list.AddLogicalChild(view);
			base.OnElementChanged(e);
		}

		public virtual void OnScrollStateChanged(int state) { }
	}

	public enum ScrollState
	{
		Idle = 0,
		Dragging = 1,
		Settling = 2,
	}

	/// <summary>An effect on Android: its container and control are the element's native views.</summary>
	public abstract class PlatformEffect : PlatformEffect<global::Android.Views.ViewGroup, AView>
	{
	}

	/// <summary>
	/// The renderers of the elements on screen. Nothing is laid out here, so an element's renderer is made
	/// when it is first asked for (when its page is shown): the one the app exports for the element's
	/// type, on the top activity.
	/// </summary>
	public static class Platform
	{
		static readonly System.Runtime.CompilerServices.ConditionalWeakTable<VisualElement, AView> Renderers = new System.Runtime.CompilerServices.ConditionalWeakTable<VisualElement, AView>();

		public static AView GetRenderer(VisualElement element) => Renderers.GetValue(element, e =>
		{
			var type = Xamarin.Forms.Internals.Registrar.Registered.GetHandlerType(e.GetType());
			var renderer = (AView)Activator.CreateInstance(type, global::Android.App.ActivityThread.Top);
			type.GetMethod("SetElement").Invoke(renderer, new object[] { e });
			return renderer;
		});
	}

	public static class ColorExtensions
	{
		public static global::Android.Graphics.Color ToAndroid(this Color self)
			=> new global::Android.Graphics.Color((int)(self.A * 255), (int)(self.R * 255), (int)(self.G * 255), (int)(self.B * 255));
	}

	/// <summary>A Forms page hosted in a fragment: it appears when the fragment is resumed and shown, and
	/// disappears when it is paused or hidden.</summary>
	public class PageFragment : Fragment
	{
		bool _appeared;

		public PageFragment(Page page) { Page = page; }

		public Page Page { get; }

		/// <summary>Shows the page: each element on it that has a renderer gets it, as a device lays out a shown page,
		/// and the page's view holds them.</summary>
		public override AView OnCreateView(LayoutInflater inflater, global::Android.Views.ViewGroup container, global::Android.OS.Bundle savedInstanceState)
		{
			var view = new FrameLayout(inflater.Context);
			foreach (var element in ((IElementController)Page).Descendants().OfType<VisualElement>().Where(element => Xamarin.Forms.Internals.Registrar.Registered.GetHandlerType(element.GetType()) != null))
				view.AddView(Platform.GetRenderer(element));
			return view;
		}

		public override void OnResume()
		{
			base.OnResume();
			if (!IsHidden)
				Appear(true);
		}

		public override void OnPause()
		{
			Appear(false);
			base.OnPause();
		}

		public override void OnHiddenChanged(bool hidden)
		{
			base.OnHiddenChanged(hidden);
			if (IsResumed)
				Appear(!hidden);
		}

		/// <summary>Removed, and not kept on the back stack: the page is popped.</summary>
		public override void OnDestroy()
		{
			(Page as MvxContentPage)?.OnPopped();
			base.OnDestroy();
		}

		void Appear(bool appear)
		{
			if (_appeared == appear)
				return;
			_appeared = appear;
			if (Page is MvxContentPage mvxPage)
				mvxPage.IsHostedByViewModelsView = Activity is IMvxAndroidView view && view.ViewModel == mvxPage.ViewModel;
			if (appear)
				((IPageController)Page).SendAppearing();
			else
				((IPageController)Page).SendDisappearing();
		}
	}

	public static class PageExtensions
	{
		public static Fragment CreateSupportFragment(this ContentPage view, Context context) => new PageFragment(view);
	}
}
