/*
 * A reusable text-entry control built from named template parts: a title label, an underline box,
 * the entry itself and two SVG icons for showing or hiding a password. Once the template is
 * applied, the code-behind looks up those parts and subscribes to the entry's focus, unfocus,
 * completion and text-change events. Focus changes drive visual states on the label and underline,
 * with the underline also reflecting whether an error message is visible. The IsPassword property
 * and the two icon taps toggle each other, and pressing return moves focus to a chained NextView.
 */
using System;
using System.Windows.Input;
using FFImageLoading.Svg.Forms;
using RenroFen.Forms.MarkupExtensions;
using RenroFen.Forms.ResourceDictionaries;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenroFen.Forms.CustomControls
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class GenericEntryView : ContentView
	{
		public static readonly BindableProperty DescriptionProperty =
			BindableProperty.Create(nameof(Description),
									typeof(string),
									typeof(GenericEntryView));

		/// <summary>
		/// Changing this re-evaluates the underline state, so an error shown while the entry is
		/// unfocused turns the underline to its "Error" state straight away.
		/// </summary>
		public static readonly BindableProperty IsErrorMessageVisibleProperty =
			BindableProperty.Create(nameof(IsErrorMessageVisible),
									typeof(bool),
									typeof(GenericEntryView),
									propertyChanged: OnErrorMessageVisiblePropertyChanged);

		public static readonly BindableProperty ErrorMessageProperty =
			BindableProperty.Create(nameof(ErrorMessage),
									typeof(string),
									typeof(GenericEntryView));

		public static readonly BindableProperty TextProperty =
			BindableProperty.Create(nameof(Text),
									typeof(string),
									typeof(GenericEntryView),
									defaultBindingMode: BindingMode.TwoWay);

		public static readonly BindableProperty PlaceholderProperty =
			BindableProperty.Create(nameof(Placeholder),
									typeof(string),
									typeof(GenericEntryView),
									defaultBindingMode: BindingMode.TwoWay);

		/// <summary>
		/// The change callback fires only when the value actually changes, so leaving the default
		/// of false does not run SetIsPassword, and the icons keep whatever visibility the template
		/// gives them.
		/// </summary>
		public static readonly BindableProperty IsPasswordProperty =
			BindableProperty.Create(nameof(IsPassword),
									typeof(bool),
									typeof(GenericEntryView),
									defaultValue: false,
									defaultBindingMode: BindingMode.TwoWay,
									propertyChanged: OnIsPasswordPropertyChanged);

		public static readonly BindableProperty IsArrowVisibleProperty =
			BindableProperty.Create(nameof(IsArrowVisible),
									typeof(bool),
									typeof(GenericEntryView),
									defaultValue: false);

		/// <summary>
		/// Written by the focus handlers so bindings can observe focus; it is also read to choose
		/// the underline state.
		/// </summary>
		public static readonly BindableProperty IsEntryFocusedProperty =
			BindableProperty.Create(nameof(IsEntryFocused),
									typeof(bool),
									typeof(GenericEntryView),
									defaultValue: false);

		public static readonly BindableProperty KeyboardProperty =
			BindableProperty.Create(nameof(Keyboard),
									typeof(Keyboard),
									typeof(GenericEntryView),
									defaultBindingMode: BindingMode.TwoWay);

		public static readonly BindableProperty ReturnTypeProperty =
			BindableProperty.Create(nameof(ReturnType),
									typeof(ReturnType),
									typeof(GenericEntryView),
									defaultValue: ReturnType.Default,
									defaultBindingMode: BindingMode.TwoWay);

		/// <summary>
		/// Only a GenericEntryView target is acted on when the user presses return; any other view
		/// type is ignored.
		/// </summary>
		public static readonly BindableProperty NextViewProperty =
			BindableProperty.Create(nameof(NextView),
									typeof(View),
									typeof(GenericEntryView),
									defaultBindingMode: BindingMode.TwoWay);

		public static readonly BindableProperty ValidateCommandProperty =
			BindableProperty.Create(nameof(ValidateCommand),
									typeof(ICommand),
									typeof(GenericEntryView));

		public static readonly BindableProperty TextChangedCommandProperty =
			BindableProperty.Create(nameof(TextChangedCommand),
									typeof(ICommand),
									typeof(GenericEntryView));

		public static readonly BindableProperty ArrowClickedCommandProperty =
			BindableProperty.Create(nameof(ArrowClickedCommand),
									typeof(ICommand),
									typeof(GenericEntryView));

		/// <summary>
		/// These template parts stay null until OnApplyTemplate has run; every handler below relies
		/// on them being assigned.
		/// </summary>
		private Entry _mainEntry;
		private SvgCachedImage _seeImage;
		private SvgCachedImage _hideImage;
		private Label _titleLabel;
		private BoxView _boxView;

		public GenericEntryView()
		{
			InitializeComponent();
		}

		public ICommand ArrowClickedCommand
		{
			get { return (ICommand)GetValue(ArrowClickedCommandProperty); }
			set { SetValue(ArrowClickedCommandProperty, value); }
		}

		public string Description
		{
			get { return (string)GetValue(DescriptionProperty); }
			set { SetValue(DescriptionProperty, value); }
		}

		public bool IsErrorMessageVisible
		{
			get { return (bool)GetValue(IsErrorMessageVisibleProperty); }
			set { SetValue(IsErrorMessageVisibleProperty, value); }
		}

		public string ErrorMessage
		{
			get { return (string)GetValue(ErrorMessageProperty); }
			set { SetValue(ErrorMessageProperty, value); }
		}

		public string Text
		{
			get { return (string)GetValue(TextProperty); }
			set { SetValue(TextProperty, value); }
		}

		public string Placeholder
		{
			get { return (string)GetValue(PlaceholderProperty); }
			set { SetValue(PlaceholderProperty, value); }
		}

		public bool IsPassword
		{
			get { return (bool)GetValue(IsPasswordProperty); }
			set { SetValue(IsPasswordProperty, value); }
		}

		public bool IsArrowVisible
		{
			get { return (bool)GetValue(IsArrowVisibleProperty); }
			set { SetValue(IsArrowVisibleProperty, value); }
		}

		public bool IsEntryFocused
		{
			get { return (bool)GetValue(IsEntryFocusedProperty); }
			set { SetValue(IsEntryFocusedProperty, value); }
		}

		public Keyboard Keyboard
		{
			get { return (Keyboard)GetValue(KeyboardProperty); }
			set { SetValue(KeyboardProperty, value); }
		}

		public ReturnType ReturnType
		{
			get { return (ReturnType)GetValue(ReturnTypeProperty); }
			set { SetValue(ReturnTypeProperty, value); }
		}

		public View NextView
		{
			get { return (View)GetValue(NextViewProperty); }
			set { SetValue(NextViewProperty, value); }
		}

		public ICommand ValidateCommand
		{
			get { return (ICommand)GetValue(ValidateCommandProperty); }
			set { SetValue(ValidateCommandProperty, value); }
		}

		public ICommand TextChangedCommand
		{
			get { return (ICommand)GetValue(TextChangedCommandProperty); }
			set { SetValue(TextChangedCommandProperty, value); }
		}

		/// <summary>
		/// Re-subscribes before focusing so the target entry's focus event updates its visual
		/// states. Expects the template to be applied, since _mainEntry is used without a null
		/// check.
		/// </summary>
		public void SetFocus()
		{
			AddEventHandlers();
			_mainEntry.Focus();
		}

		/// <summary>
		/// Unsubscribing first keeps each handler attached once, even though both OnApplyTemplate
		/// and SetFocus call this method.
		/// </summary>
		public void AddEventHandlers()
		{
			RemoveEventHandlers();
			if (_mainEntry != null)
			{
				_mainEntry.Focused += MainEntry_Focused;
				_mainEntry.Unfocused += MainEntry_Unfocused;
				_mainEntry.Completed += MainEntry_Completed;
				_mainEntry.TextChanged += MainEntry_TextChanged;
			}
		}

		public void RemoveEventHandlers()
		{
			if (_mainEntry != null)
			{
				_mainEntry.Focused -= MainEntry_Focused;
				_mainEntry.Unfocused -= MainEntry_Unfocused;
				_mainEntry.Completed -= MainEntry_Completed;
				_mainEntry.TextChanged -= MainEntry_TextChanged;
			}
		}

		protected override void OnApplyTemplate()
		{
			base.OnApplyTemplate();

			// The names passed here must match the x:Name values in the control template; the
			// casts assume each part has the stated type.
			_titleLabel = (Label)GetTemplateChild("TitleLabel");
			_boxView = (BoxView)GetTemplateChild("UnderlineBoxView");
			_mainEntry = (Entry)GetTemplateChild("MainEntry");
			_seeImage = (SvgCachedImage)GetTemplateChild("SeeImage");
			_hideImage = (SvgCachedImage)GetTemplateChild("HideImage");

			AddEventHandlers();
		}

		private static void OnErrorMessageVisiblePropertyChanged(BindableObject bindable, object oldValue, object newValue)
		{
			var entryView = bindable as GenericEntryView;
			if (entryView != null)
			{
				// Reads the stored property value rather than newValue; by the time this callback
				// runs both are the same.
				UpdateBoxViewVisualState(entryView._boxView, entryView.IsEntryFocused, (bool)entryView.GetValue(IsErrorMessageVisibleProperty));
			}
		}

		private static void OnIsPasswordPropertyChanged(BindableObject bindable, object oldValue, object newValue)
		{
			var entryView = bindable as GenericEntryView;
			if (entryView != null)
			{
				// The pattern match yields null for a non-bool value, and in that case the icons
				// are left unchanged.
				bool? isPassword = newValue as bool?;
				if (isPassword != null)
				{
					entryView.SetIsPassword((bool)isPassword);
				}
			}
		}

		/// <summary>
		/// Focus takes priority over the error. For example, focused with an error gives "Focused",
		/// unfocused with an error gives "Error", and unfocused without one gives "Unfocused".
		/// </summary>
		private static void UpdateBoxViewVisualState(BoxView boxView, bool isEntryFocused, bool isErrorMessageVisible)
		{
			if (isEntryFocused)
			{
				VisualStateManager.GoToState(boxView, "Focused");
			}
			else
			{
				if (isErrorMessageVisible)
				{
					VisualStateManager.GoToState(boxView, "Error");
				}
				else
				{
					VisualStateManager.GoToState(boxView, "Unfocused");
				}
			}
		}

		private static void UpdateTitleLabelVisualState(Label labelView, bool isEntryFocused)
		{
			if (isEntryFocused)
			{
				VisualStateManager.GoToState(labelView, "Focused");
			}
			else
			{
				VisualStateManager.GoToState(labelView, "Unfocused");
			}
		}

		/// <summary>
		/// Sets IsEntryFocused before updating the states, because both update helpers are given
		/// that new value.
		/// </summary>
		private void MainEntry_Focused(object sender, FocusEventArgs e)
		{
			IsEntryFocused = true;
			UpdateTitleLabelVisualState(_titleLabel, IsEntryFocused);
			UpdateBoxViewVisualState(_boxView, IsEntryFocused, (bool)GetValue(IsErrorMessageVisibleProperty));
		}

		private void MainEntry_Unfocused(object sender, FocusEventArgs e)
		{
			IsEntryFocused = false;
			UpdateTitleLabelVisualState(_titleLabel, IsEntryFocused);
			UpdateBoxViewVisualState(_boxView, IsEntryFocused, (bool)GetValue(IsErrorMessageVisibleProperty));
		}

		/// <summary>
		/// Pressing return on the keyboard chains focus to the next field, allowing forms to be
		/// filled out in sequence.
		/// </summary>
		private void MainEntry_Completed(object sender, EventArgs e)
		{
			GenericEntryView nextView = NextView as GenericEntryView;
			if (nextView != null)
			{
				nextView.SetFocus();
			}
		}

		/// <summary>
		/// When true, only the "see" icon is visible and tappable; when false, both icons are
		/// hidden and disabled.
		/// </summary>
		private void SetIsPassword(bool isPassword)
		{
			if (isPassword)
			{
				_seeImage.IsVisible = true;
				_seeImage.IsEnabled = true;
				_hideImage.IsEnabled = false;
				_hideImage.IsVisible = false;
			}
			else
			{
				_seeImage.IsEnabled = false;
				_seeImage.IsVisible = false;
				_hideImage.IsEnabled = false;
				_hideImage.IsVisible = false;
			}
		}

		/// <summary>
		/// Setting IsPassword to false first runs the change callback, which hides both icons; the
		/// lines after it then show the "hide" icon. Reversing this order would leave both icons
		/// hidden.
		/// </summary>
		private void SeeTapGestureRecognizer_Tapped(object sender, EventArgs e)
		{
			IsPassword = false;
			_seeImage.IsEnabled = false;
			_seeImage.IsVisible = false;
			_hideImage.IsVisible = true;
			_hideImage.IsEnabled = true;
		}

		/// <summary>
		/// Setting IsPassword to true already shows "see" and hides "hide" via SetIsPassword; the
		/// explicit assignments repeat that end state.
		/// </summary>
		private void HideTapGestureRecognizer_Tapped(object sender, EventArgs e)
		{
			IsPassword = true;
			_hideImage.IsEnabled = false;
			_hideImage.IsVisible = false;
			_seeImage.IsVisible = true;
			_seeImage.IsEnabled = true;
		}

		/// <summary>
		/// Removing focus raises the Unfocused event, which moves the label and underline to their
		/// unfocused or error states.
		/// </summary>
		private void ArrowBlueDropDown_Tapped(object sender, EventArgs e)
		{
			_mainEntry.Unfocus();
		}

		private void MainEntry_TextChanged(object sender, TextChangedEventArgs e)
		{
			// The command receives no parameter, so it has to read the current Text through its
			// own binding. CanExecute is not consulted before Execute is called.
			TextChangedCommand?.Execute(null);
		}
	}
}
