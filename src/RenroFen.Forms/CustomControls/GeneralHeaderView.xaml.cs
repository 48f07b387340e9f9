/*
 * Provides a reusable header view whose title and optional buttons are switched on or off, and
 * given commands, through bindable properties. Each public property is a thin wrapper over
 * GetValue and SetValue on its static BindableProperty, so bindings and direct assignments share
 * one stored value. The only logic is a callback that runs when the search flag changes: it looks
 * up the element named by the search constant and fades it in or out. The constructor must run
 * InitializeComponent, which loads the compiled XAML markup of this partial class, before any
 * visual content exists.
 */
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenroFen.Forms.CustomControls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GeneralHeaderView : ContentView
    {
        /// <summary>
        /// Each property is registered against this type with nameof, so the registered name always
        /// matches its wrapper. Flags default to false and commands to null, except where a
        /// registration below says otherwise.
        /// </summary>
        public static readonly BindableProperty TitleProperty = BindableProperty.Create(nameof(Title), typeof(string), typeof(GeneralHeaderView), default(string));
        public static readonly BindableProperty IsUserVisibleProperty = BindableProperty.Create(nameof(IsUserVisible), typeof(bool), typeof(GeneralHeaderView), false);
        public static readonly BindableProperty UserCommandProperty = BindableProperty.Create(nameof(UserCommand), typeof(ICommand), typeof(GeneralHeaderView), default(ICommand));
        public static readonly BindableProperty IsBackVisibleProperty = BindableProperty.Create(nameof(IsBackVisible), typeof(bool), typeof(GeneralHeaderView), false);
        public static readonly BindableProperty BackCommandProperty = BindableProperty.Create(nameof(BackCommand), typeof(ICommand), typeof(GeneralHeaderView), default(ICommand));
        public static readonly BindableProperty IsNotificationVisibleProperty = BindableProperty.Create(nameof(IsNotificationVisible), typeof(bool), typeof(GeneralHeaderView), false);
        public static readonly BindableProperty IsFilterVisibleProperty = BindableProperty.Create(nameof(IsFilterVisible), typeof(bool), typeof(GeneralHeaderView), false);
        public static readonly BindableProperty FilterCommandProperty = BindableProperty.Create(nameof(FilterCommand), typeof(ICommand), typeof(GeneralHeaderView), default(ICommand));
        public static readonly BindableProperty IsCloseVisibleProperty = BindableProperty.Create(nameof(IsCloseVisible), typeof(bool), typeof(GeneralHeaderView), false);
        /// <summary>
        /// default(bool) is false, so this default is the same as the plain false used by the other
        /// flags.
        /// </summary>
        public static readonly BindableProperty IsLeftCloseVisibleProperty = BindableProperty.Create(nameof(IsLeftCloseVisible), typeof(bool), typeof(GeneralHeaderView), default(bool));
        public static readonly BindableProperty CloseCommandProperty = BindableProperty.Create(nameof(CloseCommand), typeof(ICommand), typeof(GeneralHeaderView), default(ICommand));
        /// <summary>
        /// Only this registration supplies a propertyChanged callback. Xamarin.Forms calls it only
        /// after the stored value actually changes, so setting the same value again plays no
        /// animation. Leaving the default false also plays none.
        /// </summary>
        public static readonly BindableProperty IsSearchVisibleProperty = BindableProperty.Create(nameof(IsSearchVisible), typeof(bool), typeof(GeneralHeaderView), false, propertyChanged: OnIsSearchVisiblePropertyChanged);
        /// <summary>
        /// This is the name the search callback looks up in the template. It must match a
        /// StackLayout there; otherwise the as cast yields null and the fade is skipped.
        /// </summary>
        private const string ConstantNameSearchView = "searchView";
        public static readonly BindableProperty SearchCommandProperty = BindableProperty.Create(nameof(SearchCommand), typeof(ICommand), typeof(GeneralHeaderView), default(ICommand));
        public static readonly BindableProperty IsLeftSearchVisibleProperty = BindableProperty.Create(nameof(IsLeftSearchVisible), typeof(bool), typeof(GeneralHeaderView), default(bool));
        public static readonly BindableProperty IsThreeDotsVisibleProperty = BindableProperty.Create(nameof(IsThreeDotsVisible), typeof(bool), typeof(GeneralHeaderView), false);
        public static readonly BindableProperty IsValidateVisibleProperty = BindableProperty.Create(nameof(IsValidateVisible), typeof(bool), typeof(GeneralHeaderView), false);
        public static readonly BindableProperty ThreeDotsCommandProperty = BindableProperty.Create(nameof(ThreeDotsCommand), typeof(ICommand), typeof(GeneralHeaderView), default(ICommand));
        public static readonly BindableProperty ValidateCommandProperty = BindableProperty.Create(nameof(ValidateCommand), typeof(ICommand), typeof(GeneralHeaderView), default(ICommand));
        public static readonly BindableProperty IsClearAllVisibleProperty = BindableProperty.Create(nameof(IsClearAllVisible), typeof(bool), typeof(GeneralHeaderView), false);
        public static readonly BindableProperty IsClearAllEnabledProperty = BindableProperty.Create(nameof(IsClearAllEnabled), typeof(bool), typeof(GeneralHeaderView), false);
        public static readonly BindableProperty ClearAllCommandProperty = BindableProperty.Create(nameof(ClearAllCommand), typeof(ICommand), typeof(GeneralHeaderView), default(ICommand));
        public static readonly BindableProperty IsDownloadVisibleProperty = BindableProperty.Create(nameof(IsDownloadVisible), typeof(bool), typeof(GeneralHeaderView), false);
        public static readonly BindableProperty DownloadCommandProperty = BindableProperty.Create(nameof(DownloadCommand), typeof(ICommand), typeof(GeneralHeaderView), default(ICommand));
        /// <summary>
        /// Unlike the other flags, this one defaults to true. It also registers TwoWay as its
        /// default binding mode, so a binding that omits Mode writes changes made on the view back
        /// to its source.
        /// </summary>
        public static readonly BindableProperty IsBottomBorderVisibleProperty = BindableProperty.Create(nameof(IsBottomBorderVisible), typeof(bool), typeof(GeneralHeaderView), true, BindingMode.TwoWay);

        /// <summary>
        /// The constructor only loads the markup and applies no values. Each property keeps its
        /// registered default until it is set or bound.
        /// </summary>
        public GeneralHeaderView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The wrappers carry no logic of their own. A binding to TitleProperty sets the value
        /// without going through this setter, so any reaction to a change must go in a
        /// propertyChanged callback like the search one.
        /// </summary>
        public string Title
        {
            get { return (string)GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
        }

        public bool IsUserVisible
        {
            get { return (bool)GetValue(IsUserVisibleProperty); }
            set { SetValue(IsUserVisibleProperty, value); }
        }

        public ICommand UserCommand
        {
            get { return (ICommand)GetValue(UserCommandProperty); }
            set { SetValue(UserCommandProperty, value); }
        }

        public bool IsNotificationVisible
        {
            get { return (bool)GetValue(IsNotificationVisibleProperty); }
            set { SetValue(IsNotificationVisibleProperty, value); }
        }

        public bool IsBackVisible
        {
            get { return (bool)GetValue(IsBackVisibleProperty); }
            set { SetValue(IsBackVisibleProperty, value); }
        }

        public ICommand BackCommand
        {
            get { return (ICommand)GetValue(BackCommandProperty); }
            set { SetValue(BackCommandProperty, value); }
        }

        public bool IsFilterVisible
        {
            get { return (bool)GetValue(IsFilterVisibleProperty); }
            set { SetValue(IsFilterVisibleProperty, value); }
        }

        /// <summary>
        /// This reads and writes the same IsClearAllVisibleProperty as IsClearAllVisible, so both
        /// names always report the same value.
        /// </summary>
        public bool IClearAllVisible
        {
            get { return (bool)GetValue(IsClearAllVisibleProperty); }
            set { SetValue(IsClearAllVisibleProperty, value); }
        }

        public ICommand FilterCommand
        {
            get { return (ICommand)GetValue(FilterCommandProperty); }
            set { SetValue(FilterCommandProperty, value); }
        }

        public bool IsCloseVisible
        {
            get { return (bool)GetValue(IsCloseVisibleProperty); }
            set { SetValue(IsCloseVisibleProperty, value); }
        }

        public bool IsLeftCloseVisible
        {
            get { return (bool)GetValue(IsLeftCloseVisibleProperty); }
            set { SetValue(IsLeftCloseVisibleProperty, value); }
        }

        public ICommand CloseCommand
        {
            get { return (ICommand)GetValue(CloseCommandProperty); }
            set { SetValue(CloseCommandProperty, value); }
        }

        /// <summary>
        /// Changing this value triggers the fade callback below, whether it comes from this setter
        /// or from a binding.
        /// </summary>
        public bool IsSearchVisible
        {
            get { return (bool)GetValue(IsSearchVisibleProperty); }
            set { SetValue(IsSearchVisibleProperty, value); }
        }

        public bool IsLeftSearchVisible
        {
            get { return (bool)GetValue(IsLeftSearchVisibleProperty); }
            set { SetValue(IsLeftSearchVisibleProperty, value); }
        }

        /// <summary>
        /// The callback is static because BindableProperty.Create takes a static delegate. The
        /// changed instance arrives as bindable and both values arrive as object, so each is
        /// type-checked before use.
        /// </summary>
        private static void OnIsSearchVisiblePropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            // The as cast gives null for any bindable that is not a GeneralHeaderView, and the
            // null check then makes the callback do nothing.
            var thisElement = bindable as GeneralHeaderView;

            if (thisElement is not null)
            {
                // GetTemplateChild searches the control template applied to this view. If no
                // template child has this name, or the child is not a StackLayout, searchView is
                // null and neither branch below runs.
                var searchView = thisElement.GetTemplateChild(ConstantNameSearchView) as StackLayout;

                // For example, setting IsSearchVisible from false to true makes newValue a boxed
                // true. This branch then fades the layout's opacity up to 1 over 200 ms with
                // SpringIn easing.
                if (newValue is bool search && search && searchView is not null)
                {
                    // The task returned by FadeTo is discarded, so the callback returns at once
                    // without awaiting the animation, and its result is ignored.
                    _ = searchView.FadeTo(1, 200, Easing.SpringIn);
                }
                else if (newValue is bool search2 && !search2 && searchView is not null)
                {
                    // Setting the flag back to false takes this branch and fades opacity to 0 over
                    // 100 ms, half the fade-in time. Only opacity is animated; the element's
                    // IsVisible is not touched here.
                    _ = searchView.FadeTo(0, 100, Easing.SpringOut);
                }
            }
        }

        public ICommand SearchCommand
        {
            get { return (ICommand)GetValue(SearchCommandProperty); }
            set { SetValue(SearchCommandProperty, value); }
        }

        public bool IsThreeDotsVisible
        {
            get { return (bool)GetValue(IsThreeDotsVisibleProperty); }
            set { SetValue(IsThreeDotsVisibleProperty, value); }
        }

        public bool IsValidateVisible
        {
            get { return (bool)GetValue(IsValidateVisibleProperty); }
            set { SetValue(IsValidateVisibleProperty, value); }
        }

        public ICommand ThreeDotsCommand
        {
            get { return (ICommand)GetValue(ThreeDotsCommandProperty); }
            set { SetValue(ThreeDotsCommandProperty, value); }
        }

        public ICommand ValidateCommand
        {
            get { return (ICommand)GetValue(ValidateCommandProperty); }
            set { SetValue(ValidateCommandProperty, value); }
        }

        public bool IsClearAllVisible
        {
            get { return (bool)GetValue(IsClearAllVisibleProperty); }
            set { SetValue(IsClearAllVisibleProperty, value); }
        }

        public bool IsClearAllEnabled
        {
            get { return (bool)GetValue(IsClearAllEnabledProperty); }
            set { SetValue(IsClearAllEnabledProperty, value); }
        }

        public ICommand ClearAllCommand
        {
            get { return (ICommand)GetValue(ClearAllCommandProperty); }
            set { SetValue(ClearAllCommandProperty, value); }
        }

        public bool IsDownloadVisible
        {
            get { return (bool)GetValue(IsDownloadVisibleProperty); }
            set { SetValue(IsDownloadVisibleProperty, value); }
        }

        public ICommand DownloadCommand
        {
            get { return (ICommand)GetValue(DownloadCommandProperty); }
            set { SetValue(DownloadCommandProperty, value); }
        }

        /// <summary>
        /// This is the only flag that starts true, and it is the only one whose property defaults
        /// to TwoWay binding.
        /// </summary>
        public bool IsBottomBorderVisible
        {
            get { return (bool)GetValue(IsBottomBorderVisibleProperty); }
            set { SetValue(IsBottomBorderVisibleProperty, value); }
        }
    }
}
