/*
 * Shows the tablet account screen and keeps it in step with its view model and device geometry.
 * The page binds the view model's reset-scroll interaction into a bindable property, and each
 * Requested event on it makes the account view reset its scroll. On iOS, safe area inset changes
 * go to the account view, and the top inset sets the height of a spacer. On a real size change,
 * the two grid columns get a 35/65 split in landscape and equal widths otherwise.
 */
using System;
using System.Runtime.CompilerServices;
using MvvmCross.ViewModels;
using RenroFen.ViewModels.Account;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;

namespace RenroFen.Forms.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TabletMyAccountPage
    {
        #region Public Static BindableProperties

        /// <summary>
        /// The change callback passes every new bound value to ResetScrollInteraction, so the event
        /// subscription follows the binding.
        /// </summary>
        public static readonly BindableProperty ResetScrollInteractionProperty =
            BindableProperty.Create(nameof(ResetScrollInteraction), typeof(IMvxInteraction),
                typeof(TabletMyAccountPage), null, BindingMode.OneWay,
                propertyChanged: OnInteractionChanged);

        #endregion

        #region Public Static Methods

        private static void OnInteractionChanged(BindableObject bindable, object oldValue, object newValue)
        {
            (bindable as TabletMyAccountPage).ResetScrollInteraction = (IMvxInteraction) newValue;
        }

        #endregion

        private double _oldWidth;
        private double _oldHeight;
        private IMvxInteraction _resetScrollInteraction;

        public IMvxInteraction ResetScrollInteraction
        {
            get => _resetScrollInteraction;
            set
            {
                // Detaching from the previous interaction first stops an old one from still
                // resetting the scroll; null just clears the subscription.
                if (_resetScrollInteraction != null)
                {
                    _resetScrollInteraction.Requested -= _resetScrollInteraction_Requested;
                }

                _resetScrollInteraction = value;

                if (_resetScrollInteraction != null)
                {
                    _resetScrollInteraction.Requested += _resetScrollInteraction_Requested;
                }
            }
        }

        public TabletMyAccountPage()
        {
            InitializeComponent();
        }

        #region Overrides

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            // The binding is set again on each context change, so the path resolves against the
            // new view model.
            SetBinding(ResetScrollInteractionProperty, new Binding(nameof(TabletMyAccountViewModel.ResetScrollInteraction)));
        }

        protected override void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);

            if (propertyName == Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.SafeAreaInsetsProperty.PropertyName)
            {
                var safeAreaInsets = On<iOS>().SafeAreaInsets();
                MyAccountView.SafeAreaInsets = safeAreaInsets;
                // Only the top inset is used for the spacer, so its height matches the status bar
                // area.
                TopSafeArea.HeightRequest = safeAreaInsets.Top;
            }
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);

            // Layout can pass the same size repeatedly, and this skips reassigning unchanged
            // column widths.
            if (width == _oldWidth && height == _oldHeight)
            {
                return;
            }

            _oldWidth = width;
            _oldHeight = height;

            // For 1024x768 the columns become 0.35*:0.65*; a square size falls into the
            // equal-width branch.
            if (width > height)
            {
                FirstColumn.Width = new GridLength(0.35, GridUnitType.Star);
                SecondColumn.Width = new GridLength(0.65, GridUnitType.Star);
            }
            else
            {
                FirstColumn.Width = new GridLength(1, GridUnitType.Star);
                SecondColumn.Width = new GridLength(1, GridUnitType.Star);
            }
        }

        #endregion

        #region Private Methods

        private void _resetScrollInteraction_Requested(object sender, EventArgs e)
        {
            MyAccountView.ResetScroll();
        }

        #endregion
    }
}
