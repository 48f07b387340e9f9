/*
 * Defines a Xamarin.Forms content view whose title, value, main image, left image, image sizes,
 * value font size and emphasis flag are all bindable properties. Each CLR property is a thin
 * wrapper over GetValue and SetValue on its matching BindableProperty field. Two properties react
 * to changes. Assigning LeftSource recomputes HasLeftImage from whether the new source is null.
 * Assigning TitleTextColor pushes the color onto a template child named TitleLabel, if one can be
 * found.
 */
using System.Runtime.CompilerServices;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenroFen.Forms.CustomControls
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class GenericTitleValueView : ContentView
	{
		public static readonly BindableProperty TitleProperty =
			BindableProperty.Create(nameof(Title), typeof(string), typeof(GenericTitleValueView), default(string));

		/// <summary>
		/// Registers OnTitleTextColorPropertyChanged so that each new color is copied straight onto
		/// the title label.
		/// </summary>
		public static readonly BindableProperty TitleTextColorProperty =
			BindableProperty.Create(nameof(TitleTextColor), typeof(Color), typeof(GenericTitleValueView), null, BindingMode.OneWay, null, OnTitleTextColorPropertyChanged);

		public static readonly BindableProperty ValueProperty =
			BindableProperty.Create(nameof(Value), typeof(string), typeof(GenericTitleValueView), default(string));

		public static readonly BindableProperty SourceProperty =
			BindableProperty.Create(nameof(Source), typeof(ImageSource), typeof(GenericTitleValueView), default(ImageSource));
		
		/// <summary>
		/// The main image defaults to a 20.0 by 20.0 size request, and the left image uses the same
		/// defaults.
		/// </summary>
		public static readonly BindableProperty ImageWidthRequestProperty =
			BindableProperty.Create(nameof(ImageWidthRequest), typeof(double), typeof(GenericTitleValueView), 20.0);

		public static readonly BindableProperty ImageHeightRequestProperty =
			BindableProperty.Create(nameof(ImageHeightRequest), typeof(double), typeof(GenericTitleValueView), 20.0);

		/// <summary>
		/// The change callback keeps HasLeftImage in step with this source.
		/// </summary>
		public static readonly BindableProperty LeftSourceProperty =
			BindableProperty.Create(nameof(LeftSource), typeof(ImageSource), typeof(GenericTitleValueView), default(ImageSource), BindingMode.OneWay, null, HasLeftImagePropertyChanged);

		public static readonly BindableProperty LeftImageWidthRequestProperty =
			BindableProperty.Create(nameof(LeftImageWidthRequest), typeof(double), typeof(GenericTitleValueView), 20.0);

		public static readonly BindableProperty LeftImageHeightRequestProperty =
			BindableProperty.Create(nameof(LeftImageHeightRequest), typeof(double), typeof(GenericTitleValueView), 20.0);

		/// <summary>
		/// Value text defaults to a font size of 16.0.
		/// </summary>
		public static readonly BindableProperty ValueFontSizeProperty =
			BindableProperty.Create(nameof(ValueFontSize), typeof(double), typeof(GenericTitleValueView), 16.0);

		/// <summary>
		/// TwoWay binding mode, shared with HasLeftImage, lets a bound source receive values that
		/// the control itself assigns.
		/// </summary>
		public static readonly BindableProperty IsEmphasizedProperty =
			BindableProperty.Create(nameof(IsEmphasized), typeof(bool), typeof(GenericTitleValueView), false, BindingMode.TwoWay);

		/// <summary>
		/// Element name that OnTitleTextColorPropertyChanged looks up among the template children.
		/// </summary>
		private const string ConstantTitleLabel = "TitleLabel";

		public static readonly BindableProperty HasLeftImageProperty =
			BindableProperty.Create(nameof(HasLeftImage), typeof(bool), typeof(GenericTitleValueView), false, BindingMode.TwoWay);

		/// <summary>
		/// Any non-null LeftSource sets HasLeftImage to true, and null sets it to false. A direct
		/// HasLeftImage assignment holds only until LeftSource next changes. Because HasLeftImage
		/// binds TwoWay, the recomputed flag also flows back to its binding source.
		/// </summary>
		private static void HasLeftImagePropertyChanged(BindableObject bindable, object oldvalue, object newvalue)
		{
			if (bindable is GenericTitleValueView control)
				control.HasLeftImage = (newvalue != null);
		}

		public GenericTitleValueView()
		{
			// Loads the compiled XAML content for this view.
			InitializeComponent();
		}

		public string Title
		{
			get { return (string)GetValue(TitleProperty); }
			set { SetValue(TitleProperty, value); }
		}

		public Color TitleTextColor
		{
			get { return (Color)GetValue(TitleTextColorProperty); }
			set { SetValue(TitleTextColorProperty, value); }
		}

		public string Value
		{
			get { return (string)GetValue(ValueProperty); }
			set { SetValue(ValueProperty, value); }
		}

		public ImageSource Source
		{
			get { return (ImageSource)GetValue(SourceProperty); }
			set { SetValue(SourceProperty, value); }
		}

		public double ImageWidthRequest
		{
			get { return (double)GetValue(ImageWidthRequestProperty); }
			set { SetValue(ImageWidthRequestProperty, value); }
		}

		public double ImageHeightRequest
		{
			get { return (double)GetValue(ImageHeightRequestProperty); }
			set { SetValue(ImageHeightRequestProperty, value); }
		}

		public ImageSource LeftSource
		{
			get { return (ImageSource)GetValue(LeftSourceProperty); }
			set { SetValue(LeftSourceProperty, value); }
		}

		public double LeftImageWidthRequest
		{
			get { return (double)GetValue(LeftImageWidthRequestProperty); }
			set { SetValue(LeftImageWidthRequestProperty, value); }
		}

		public double LeftImageHeightRequest
		{
			get { return (double)GetValue(LeftImageHeightRequestProperty); }
			set { SetValue(LeftImageHeightRequestProperty, value); }
		}

		public double ValueFontSize
		{
			get { return (double)GetValue(ValueFontSizeProperty); }
			set { SetValue(ValueFontSizeProperty, value); }
		}

		public bool IsEmphasized
		{
			get { return (bool)GetValue(IsEmphasizedProperty); }
			set { SetValue(IsEmphasizedProperty, value); }
		}

		public bool HasLeftImage
		{
			get { return (bool)GetValue(HasLeftImageProperty); }
			set { SetValue(HasLeftImageProperty, value); }
		}

		/// <summary>
		/// Runs only when the stored TitleTextColor value actually changes.
		/// </summary>
		static void OnTitleTextColorPropertyChanged(BindableObject bindable, object oldvalue, object newvalue)
		{
			if (!(bindable is GenericTitleValueView control))
				return;

			// GetTemplateChild returns null when no element named TitleLabel exists in the applied
			// template. In that case the color is stored on the property but nothing is pushed to
			// a label here.
			var label = control.GetTemplateChild(ConstantTitleLabel) as Label;

			if (label != null)
				label.TextColor = (Color)newvalue;
		}
	}
}
