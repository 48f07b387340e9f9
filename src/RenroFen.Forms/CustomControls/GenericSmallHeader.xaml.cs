/*
 * Drives a header view whose title, search strip and bottom border line fade in and out as a page
 * scrolls. A caller passes the current scroll offset to HeaderTransformAsync. It compares the
 * offset with TitleHeight and with TitleHeight plus SearchHeight, then fades each part to opacity
 * 0 or 1 over 250 ms, awaiting each fade in turn. ResetHeaderAsync, which the constructor also
 * runs, hides all three parts at once, except a fixed title, which stays shown. The three named
 * children are looked up once after InitializeComponent and used by every method.
 */
using System;
using FFImageLoading.Svg.Forms;
using FFImageLoading.Forms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Windows.Input;
using RenroFen.Forms.ResourceDictionaries;
using RenroFen.Forms.MarkupExtensions;

namespace RenroFen.Forms.CustomControls
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class GenericSmallHeader : ContentView
	{
		public static readonly BindableProperty TitleProperty = BindableProperty.Create(
			propertyName: nameof(Title),
			returnType: typeof(string),
			declaringType: typeof(GenericSmallHeader),
			defaultValue: null,
			defaultBindingMode: BindingMode.TwoWay);

		public static readonly BindableProperty SearchPlaceholderProperty = BindableProperty.Create(
			propertyName: nameof(SearchPlaceholder),
			returnType: typeof(string),
			declaringType: typeof(GenericSmallHeader),
			defaultValue: null,
			defaultBindingMode: BindingMode.TwoWay);

		public static readonly BindableProperty SearchCommandProperty = BindableProperty.Create(
			propertyName: nameof(SearchCommand),
			returnType: typeof(ICommand),
			declaringType: typeof(GenericSmallHeader),
			defaultValue: null,
			defaultBindingMode: BindingMode.TwoWay);

		public static readonly BindableProperty SettingsCommandProperty = BindableProperty.Create(
			propertyName: nameof(SettingsCommand),
			returnType: typeof(ICommand),
			declaringType: typeof(GenericSmallHeader),
			defaultValue: null,
			defaultBindingMode: BindingMode.TwoWay);

		public static readonly BindableProperty HasSearchProperty = BindableProperty.Create(
			propertyName: nameof(HasSearch),
			returnType: typeof(bool),
			declaringType: typeof(GenericSmallHeader),
			defaultValue: false,
			defaultBindingMode: BindingMode.TwoWay);

		public static readonly BindableProperty HasSettingsProperty = BindableProperty.Create(
			propertyName: nameof(HasSettings),
			returnType: typeof(bool),
			declaringType: typeof(GenericSmallHeader),
			defaultValue: false,
			defaultBindingMode: BindingMode.TwoWay);

		/// <summary>
		/// Defaults to true, so the border line follows the scroll unless this is turned off.
		/// </summary>
		public static readonly BindableProperty HasBorderProperty = BindableProperty.Create(
			propertyName: nameof(HasBorder),
			returnType: typeof(bool),
			declaringType: typeof(GenericSmallHeader),
			defaultValue: true,
			defaultBindingMode: BindingMode.TwoWay);

		/// <summary>
		/// The change takes effect at once, because FadeTo with a duration of 0 jumps the title
		/// straight to full or zero opacity and overrides whatever scrolling last set.
		/// </summary>
		public static readonly BindableProperty HasFixedTitleProperty = BindableProperty.Create(
			propertyName: nameof(HasFixedTitle),
			returnType: typeof(bool),
			declaringType: typeof(GenericSmallHeader),
			defaultValue: false,
			defaultBindingMode: BindingMode.OneWay,
			propertyChanged: (bindable, oldValue, newValue) =>
				((GenericSmallHeader) bindable)._titleField.FadeTo((bool) newValue ? 1 : 0, 0));
		
		/// <summary>
		/// With TitleHeight 40, the title shows from scrollY 40 onward.
		/// </summary>
		public static readonly BindableProperty TitleHeightProperty = BindableProperty.Create(
			propertyName: nameof(TitleHeight),
			returnType: typeof(double),
			declaringType: typeof(GenericSmallHeader),
			defaultValue: 0.0,
			defaultBindingMode: BindingMode.TwoWay);
		
		/// <summary>
		/// This is added to TitleHeight to form the search threshold. With TitleHeight 40 and
		/// SearchHeight 60, the search strip shows from scrollY 100 onward.
		/// </summary>
		public static readonly BindableProperty SearchHeightProperty = BindableProperty.Create(
			propertyName: nameof(SearchHeight),
			returnType: typeof(double),
			declaringType: typeof(GenericSmallHeader),
			defaultValue: 0.0,
			defaultBindingMode: BindingMode.TwoWay);

		private const string ConstantNameTitleField = "titleField";
		private const string ConstantSearchView = "searchView";
		private const string ConstantBoxView = "boxView";

		private readonly Label _titleField;
		private readonly StackLayout _searchView;
		private readonly BoxView _boxView;
		
		public string Title
		{
			get => (string) GetValue(TitleProperty);
			set => SetValue(TitleProperty, value);
		}

		public string SearchPlaceholder
		{
			get => (string) GetValue(SearchPlaceholderProperty);
			set => SetValue(SearchPlaceholderProperty, value);
		}

		public ICommand SearchCommand
		{
			get => (ICommand) GetValue(SearchCommandProperty);
			set => SetValue(SearchCommandProperty, value);
		}

		public ICommand SettingsCommand
		{
			get => (ICommand) GetValue(SettingsCommandProperty);
			set => SetValue(SettingsCommandProperty, value);
		}

		public bool HasSearch
		{
			get => (bool) GetValue(HasSearchProperty);
			set => SetValue(HasSearchProperty, value);
		}

		public bool HasSettings
		{
			get => (bool) GetValue(HasSettingsProperty);
			set => SetValue(HasSettingsProperty, value);
		}

		public bool HasBorder
		{
			get => (bool) GetValue(HasBorderProperty);
			set => SetValue(HasBorderProperty, value);
		}
		
		public bool HasFixedTitle
		{
			get => (bool) GetValue(HasFixedTitleProperty);
			set => SetValue(HasFixedTitleProperty, value);
		}

		public double TitleHeight
		{
			get => (double) GetValue(TitleHeightProperty);
			set => SetValue(TitleHeightProperty, value);
		}

		public double SearchHeight
		{
			get => (double) GetValue(SearchHeightProperty);
			set => SetValue(SearchHeightProperty, value);
		}

		public GenericSmallHeader()
		{
			InitializeComponent();
			// The lookups come after InitializeComponent so that the named children exist. The as
			// casts yield null if a name or type does not match.
			_titleField = GetTemplateChild(ConstantNameTitleField) as Label;
			_searchView = GetTemplateChild(ConstantSearchView) as StackLayout;
			_boxView = GetTemplateChild(ConstantBoxView) as BoxView;
			// This call is not awaited, because a constructor cannot await.
			ResetHeaderAsync();
		}

		/// <summary>
		/// Callers cannot await an async void method, so calls from quick successive scroll events
		/// may overlap. A part caught mid-fade, with opacity between 0 and 1, matches neither
		/// opacity check and is left alone.
		/// </summary>
		public async void HeaderTransformAsync(double scrollY)
		{
			// With a fixed title the title stays visible, as HasFixedTitle and ResetHeaderAsync set
			// it, and the line is not changed by scrolling unless search is enabled.
			if (!HasFixedTitle)
			{
				// For example, with TitleHeight 40, scrollY 30 fades the title out and scrollY 50
				// fades it in. The border follows the title only when there is no search strip.
				if (scrollY < TitleHeight)
				{
					if (_titleField.Opacity == 1)
					{
						await _titleField.FadeTo(0, 250);
					}

					if (HasBorder && _boxView.Opacity == 1 && !HasSearch)
					{
						await _boxView.FadeTo(0, 250);
					}
				}
				else
				{
					if (_titleField.Opacity == 0)
					{
						await _titleField.FadeTo(1, 250);
					}

					if (HasBorder && _boxView.Opacity == 0 && !HasSearch)
					{
						await _boxView.FadeTo(1, 250);
					}
				}
			}

			if (!HasSearch)
			{
				return;
			}

			// Here the border fades without an opacity check, so with search enabled it follows
			// the search strip rather than the title.
			if (scrollY < SearchHeight + TitleHeight)
			{
				if (_searchView.Opacity == 1)
				{
					await _searchView.FadeTo(0, 250);
				}
				
				if (HasBorder)
				{
					await _boxView.FadeTo(0, 250);
				}
			}
			else
			{
				if (_searchView.Opacity == 0)
				{
					await _searchView.FadeTo(1, 250);
				}

				if (HasBorder)
				{
					await _boxView.FadeTo(1, 250);
				}
			}
		}

		/// <summary>
		/// Starting every part at opacity 0 means the first HeaderTransformAsync call fades a part
		/// in only once the scroll passes its threshold.
		/// </summary>
		public async void ResetHeaderAsync()
		{
			if (!HasFixedTitle)
			{
				await _titleField.FadeTo(0, 0);
			}
			else
			{
				await _titleField.FadeTo(1, 0);
			}
			await _searchView.FadeTo(0, 0);
			await _boxView.FadeTo(0, 0);
		}
	}
}
