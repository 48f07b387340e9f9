/*
 * Provides a header view for a picture-selection mode whose layout comes from compiled XAML and
 * whose behaviour is supplied from outside through bindable properties. A page binds four boolean
 * flags to show the back and copy parts and to enable share and copy. It also binds four commands
 * for back, share, copy and delete. The constructor loads the markup first and then resolves the
 * share icon, which it exposes so code outside the view can reach that element directly.
 */
using System.Windows.Input;
using Xamarin.Forms;
using xf = global::Xamarin.Forms.Xaml;

namespace RenroFen.Forms.CustomControls
{
	[xf.XamlCompilation(xf.XamlCompilationOptions.Compile)]
	public partial class PictureSelectionModeHeaderView : ContentView
	{
		public PictureSelectionModeHeaderView()
		{
			// Must run before the lookup below, because the named child only exists once the
			// markup has been loaded into the view.
			InitializeComponent();
			// A result that is not a View makes this cast throw an InvalidCastException.
			ShareIcon = (View)GetTemplateChild("shareIcon");
		}

		/// <summary>
		/// Get-only, so the icon reference is fixed once the constructor finishes and cannot be
		/// replaced later.
		/// </summary>
		public View ShareIcon { get; }

		/// <summary>
		/// Each of the four flags defaults to false, so back and copy start hidden and share and
		/// copy start disabled until a binding or setter changes them.
		/// </summary>
		public static readonly BindableProperty IsBackVisibleProperty = BindableProperty.Create(
			propertyName: "IsBackVisible",
			returnType: typeof(bool),
			declaringType: typeof(PictureSelectionModeHeaderView),
			defaultValue: false,
			defaultBindingMode: BindingMode.OneWay);

		public bool IsBackVisible
		{
			get => (bool)GetValue(IsBackVisibleProperty);
			set => SetValue(IsBackVisibleProperty, value);
		}

		public static readonly BindableProperty IsCopyVisibleProperty = BindableProperty.Create(
			propertyName: "IsCopyVisible",
			returnType: typeof(bool),
			declaringType: typeof(PictureSelectionModeHeaderView),
			defaultValue: false,
			defaultBindingMode: BindingMode.OneWay);

		public bool IsCopyVisible
		{
			get => (bool)GetValue(IsCopyVisibleProperty);
			set => SetValue(IsCopyVisibleProperty, value);
		}

		public static readonly BindableProperty IsShareEnabledProperty = BindableProperty.Create(
			propertyName: "IsShareEnabled",
			returnType: typeof(bool),
			declaringType: typeof(PictureSelectionModeHeaderView),
			defaultValue: false,
			defaultBindingMode: BindingMode.OneWay);

		public bool IsShareEnabled
		{
			get => (bool)GetValue(IsShareEnabledProperty);
			set => SetValue(IsShareEnabledProperty, value);
		}

		public static readonly BindableProperty IsCopyEnabledProperty = BindableProperty.Create(
			propertyName: "IsCopyEnabled",
			returnType: typeof(bool),
			declaringType: typeof(PictureSelectionModeHeaderView),
			defaultValue: false,
			defaultBindingMode: BindingMode.OneWay);

		public bool IsCopyEnabled
		{
			get => (bool)GetValue(IsCopyEnabledProperty);
			set => SetValue(IsCopyEnabledProperty, value);
		}

		/// <summary>
		/// The command properties set no default value, so each stays null until it is bound or
		/// assigned.
		/// </summary>
		public static readonly BindableProperty BackCommandProperty = BindableProperty.Create(
			propertyName: "BackCommand",
			returnType: typeof(ICommand),
			declaringType: typeof(PictureSelectionModeHeaderView),
			defaultBindingMode: BindingMode.OneWay);

		public ICommand BackCommand
		{
			get => (ICommand)GetValue(BackCommandProperty);
			set => SetValue(BackCommandProperty, value);
		}

		public static readonly BindableProperty ShareCommandProperty = BindableProperty.Create(
			propertyName: "ShareCommand",
			returnType: typeof(ICommand),
			declaringType: typeof(PictureSelectionModeHeaderView),
			defaultBindingMode: BindingMode.OneWay);

		public ICommand ShareCommand
		{
			get => (ICommand)GetValue(ShareCommandProperty);
			set => SetValue(ShareCommandProperty, value);
		}

		public static readonly BindableProperty CopyCommandProperty = BindableProperty.Create(
			propertyName: "CopyCommand",
			returnType: typeof(ICommand),
			declaringType: typeof(PictureSelectionModeHeaderView),
			defaultBindingMode: BindingMode.OneWay);

		public ICommand CopyCommand
		{
			get => (ICommand)GetValue(CopyCommandProperty);
			set => SetValue(CopyCommandProperty, value);
		}

		/// <summary>
		/// Delete has no visibility or enabled flag of its own, unlike back, copy and share.
		/// </summary>
		public static readonly BindableProperty DeleteCommandProperty = BindableProperty.Create(
			propertyName: "DeleteCommand",
			returnType: typeof(ICommand),
			declaringType: typeof(PictureSelectionModeHeaderView),
			defaultBindingMode: BindingMode.OneWay);

		public ICommand DeleteCommand
		{
			get => (ICommand)GetValue(DeleteCommandProperty);
			set => SetValue(DeleteCommandProperty, value);
		}
	}
}
