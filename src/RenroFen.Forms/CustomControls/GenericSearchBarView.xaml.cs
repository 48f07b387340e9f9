/*
 * Wraps a templated Entry, an underline BoxView and a tap-catching Grid into a search bar whose
 * text is exposed through the two-way SearchText property. OnApplyTemplate looks up the three
 * parts by name, and the event handlers then rely on them. Focusing the entry hides the tap grid
 * and moves the underline to its Focused state, and unfocusing reverses both. A tap on the grid
 * runs TapCommand and, when editing is allowed, moves focus into the entry.
 */
using System;
using System.Windows.Input;
using FFImageLoading.Forms;
using RenroFen.Forms.CustomControls;
using RenroFen.Forms.MarkupExtensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenroFen.Forms.CustomControls
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class GenericSearchBarView : ContentView
	{
        /// <summary>
        /// Template parts that stay null until OnApplyTemplate runs, so every member that touches
        /// them depends on the template having been applied.
        /// </summary>
        private Entry _mainEntry;
        private BoxView _boxView;
        private Grid _tapGrid;

        public GenericSearchBarView()
		{
			InitializeComponent();
		}

        #region Bindable Properties
        /// <summary>
        /// Two-way by default, so text typed into the entry flows back to the bound source without
        /// the binding asking for it.
        /// </summary>
        public static readonly BindableProperty SearchTextProperty = BindableProperty.Create(nameof(SearchText),
            typeof(string), typeof(GenericSearchBarView), null, BindingMode.TwoWay);

        public string SearchText
        {
            get { return (string)GetValue(SearchTextProperty); }
            set { SetValue(SearchTextProperty, value); }
        }

        public static readonly BindableProperty SearchPlaceholderProperty = BindableProperty.Create(nameof(SearchPlaceholder),
            typeof(string), typeof(GenericSearchBarView), null);

        public string SearchPlaceholder
        {
            get { return (string)GetValue(SearchPlaceholderProperty); }
            set { SetValue(SearchPlaceholderProperty, value); }
        }

        public static readonly BindableProperty TapCommandProperty = BindableProperty.Create(nameof(TapCommand),
            typeof(ICommand), typeof(GenericSearchBarView), null);

        public ICommand TapCommand
        {
            get { return (ICommand)GetValue(TapCommandProperty); }
            set { SetValue(TapCommandProperty, value); }
        }

        /// <summary>
        /// Gates the whole tap handler: when false, the command does not run and focus does not
        /// move.
        /// </summary>
        public static readonly BindableProperty IsTapEnabledProperty = BindableProperty.Create(nameof(IsTapEnabled),
        typeof(bool), typeof(GenericSearchBarView), true);

        public bool IsTapEnabled
        {
            get { return (bool)GetValue(IsTapEnabledProperty); }
            set { SetValue(IsTapEnabledProperty, value); }
        }
        #endregion

        /// <summary>
        /// Defaults to true and is read by the tap handler to decide whether a tap also focuses the
        /// entry.
        /// </summary>
        public static readonly BindableProperty IsEditableProperty = BindableProperty.Create(nameof(IsEditable),
            typeof(bool), typeof(GenericSearchBarView), true);

        public bool IsEditable
        {
            get { return (bool)GetValue(IsEditableProperty); }
            set { SetValue(IsEditableProperty, value); }
        }

        public static readonly BindableProperty IsUnderLineVisibleProperty = BindableProperty.Create(nameof(IsUnderLineVisible),
            typeof(bool), typeof(GenericSearchBarView), true);

        public bool IsUnderLineVisible
        {
            get { return (bool)GetValue(IsUnderLineVisibleProperty); }
            set { SetValue(IsUnderLineVisibleProperty, value); }
        }

        /// <summary>
        /// Calling this before OnApplyTemplate has assigned _mainEntry throws.
        /// </summary>
        public void SetFocus() => _mainEntry.Focus();

		protected override void OnApplyTemplate()
		{
			base.OnApplyTemplate();

            // These names must match x:Name values in the control template, and a part of another
            // type makes the cast throw.
            _boxView = (BoxView)GetTemplateChild("UnderlineBoxView");
			_mainEntry = (Entry)GetTemplateChild("MainEntry");
            _tapGrid = (Grid)GetTemplateChild("TapGrid");
		}

		/// <summary>
		/// Both state names must exist in the BoxView's visual state groups for the underline to
		/// change.
		/// </summary>
		private static void UpdateBoxViewVisualState(BoxView boxView, bool isEntryFocused)
		{
			if (isEntryFocused)
				VisualStateManager.GoToState(boxView, "Focused");
			else
				VisualStateManager.GoToState(boxView, "Unfocused");
		}

		private void MainEntry_TextChanged(object sender, TextChangedEventArgs e)
		{
            // Because SetValue goes through the TwoWay binding, every keystroke pushes
            // e.NewTextValue to the source.
            SetValue(SearchTextProperty, e.NewTextValue);
		}

        private void MainEntry_Focused(object sender, FocusEventArgs e)
        {
            // The grid stays hidden only while the entry holds focus, and the unfocus handler
            // makes it visible again.
            _tapGrid.IsVisible = false;
            UpdateBoxViewVisualState(_boxView, true);

        }

        private void MainEntry_Unfocused(object sender, FocusEventArgs e)
        {
            _tapGrid.IsVisible = true;
            UpdateBoxViewVisualState(_boxView, false);
		}

        private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            // For example, with IsTapEnabled true and IsEditable false, the command runs but focus
            // stays where it was.
            if (IsTapEnabled)
            {
                // The null-conditional call means a missing command still lets the focus step
                // below run, and any command gets a null parameter.
                TapCommand?.Execute(null);

                if (IsEditable)
                    SetFocus();
            }
        }
    }
}
