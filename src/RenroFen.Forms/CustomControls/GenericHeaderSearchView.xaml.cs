/*
 * Search header control that exposes its text, placeholder and back and validate commands as
 * bindable properties for a page to bind. Once its control template is applied, it finds the entry
 * and the underline box, and each focus change on the entry switches the underline between Focused
 * and Unfocused visual states. SetFocus needs the template to be applied first, and
 * RemoveEventHandlers detaches the focus handlers.
 */
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenroFen.Forms.CustomControls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GenericHeaderSearchView : ContentView
    {
        #region Bindable Properties
        /// <summary>
        /// Two-way binding, so text typed in the entry flows back to the bound source.
        /// </summary>
        public static readonly BindableProperty SearchTextProperty =
            BindableProperty.Create(nameof(SearchText), typeof(string),
            typeof(GenericHeaderSearchView), null, BindingMode.TwoWay);

        public static readonly BindableProperty SearchPlaceholderProperty =
            BindableProperty.Create(nameof(SearchPlaceholder), typeof(string),
            typeof(GenericHeaderSearchView), null, BindingMode.OneWay);

        public static readonly BindableProperty BackCommandProperty =
            BindableProperty.Create(nameof(BackCommand), typeof(ICommand), typeof(GenericHeaderSearchView), null, BindingMode.OneWay); 
        
        public static readonly BindableProperty ValidateCommandProperty =
            BindableProperty.Create(nameof(ValidateCommand), typeof(ICommand), typeof(GenericHeaderSearchView), null, BindingMode.OneWay);
        #endregion

        #region Fields
        /// <summary>
        /// Both fields are null until OnApplyTemplate runs.
        /// </summary>
        private Entry _mainEntry;
        private BoxView _boxView;
        #endregion

        #region Constructors
        public GenericHeaderSearchView()
        {
            InitializeComponent();
        }
        #endregion

        #region Bindable Properties
        public string SearchText
        {
            get => (string)GetValue(SearchTextProperty);
            set => SetValue(SearchTextProperty, value);
        }

        public string SearchPlaceholder
        {
            get => (string)GetValue(SearchPlaceholderProperty);
            set => SetValue(SearchPlaceholderProperty, value);
        }

        public ICommand BackCommand
        {
            get => (ICommand)GetValue(BackCommandProperty);
            set => SetValue(BackCommandProperty, value);
        }

        public ICommand ValidateCommand
        {
            get => (ICommand)GetValue(ValidateCommandProperty);
            set => SetValue(ValidateCommandProperty, value);
        }
        #endregion

        #region Overridden Methods
        protected override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // The control template must contain an Entry named MainEntry and a BoxView named
            // UnderlineBoxView, because these casts and the lines after them rely on both.
            _mainEntry = (Entry)GetTemplateChild("MainEntry");
            _mainEntry.AutomationId = "catalogSearchPageEntry";
            _boxView = (BoxView)GetTemplateChild("UnderlineBoxView");

            // These subscriptions stay until RemoveEventHandlers is called.
            _mainEntry.Focused += MainEntry_Focused;
            _mainEntry.Unfocused += MainEntry_Unfocused;
        }
        #endregion

        #region Methods
        /// <summary>
        /// Uses the entry found in OnApplyTemplate, so calling this earlier finds a null field.
        /// </summary>
        public void SetFocus()
        {
            _mainEntry.Focus();
        }

        public void RemoveEventHandlers()
        {
            // With no template applied yet, nothing was subscribed, so this does nothing.
            if (_mainEntry != null)
            {
                _mainEntry.Focused -= MainEntry_Focused;
                _mainEntry.Unfocused -= MainEntry_Unfocused;
            }
        }

        /// <summary>
        /// Reads the entry's IsFocused rather than the event arguments, so both handlers can share
        /// it. The BoxView's visual states must include these two names for the underline to
        /// change.
        /// </summary>
        private static void UpdateBoxViewVisualState(BoxView boxView, Entry mainEntry)
        {
            if (mainEntry.IsFocused)
            {
                VisualStateManager.GoToState(boxView, "Focused");
            }
            else
            {
                VisualStateManager.GoToState(boxView, "Unfocused");
            }
        }
        #endregion

        #region Event Handlers
        private void MainEntry_Focused(object sender, FocusEventArgs e)
        {
            UpdateBoxViewVisualState(_boxView, _mainEntry);
        }
        private void MainEntry_Unfocused(object sender, FocusEventArgs e)
        {
            UpdateBoxViewVisualState(_boxView, _mainEntry);
        }
        #endregion
    }
}
