/*
 * Account page that lets its view model trigger a scroll reset on MyAccountView and passes iOS
 * safe-area insets on to that view. On each binding-context change, the page binds
 * ResetScrollInteractionProperty to the view model's property of the same name. When that value
 * changes, OnInteractionChanged copies it into the CLR property. The property's setter then moves
 * the Requested handler from the old interaction to the new one, so each request ends in
 * MyAccountView.ResetScroll.
 */
using MvvmCross.ViewModels;
using RenroFen.ViewModels.Account;
using System;
using System.Runtime.CompilerServices;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;

namespace RenroFen.Forms.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MyAccountPage : BasePage<MyAccountViewModel>
    {
        public static readonly BindableProperty ResetScrollInteractionProperty =
            BindableProperty.Create(
                "ResetScrollInteraction",
                typeof(IMvxInteraction),
                typeof(MyAccountPage),
                null,
                BindingMode.TwoWay,
                null,
                OnInteractionChanged);

        /// <summary>
        /// Holds the interaction currently subscribed to, kept apart from the bindable property's
        /// stored value.
        /// </summary>
        private IMvxInteraction _resetScrollInteraction;

        public MyAccountPage()
        {
            InitializeComponent();
        }

        private static void OnInteractionChanged(BindableObject bindable, object oldValue, object newValue)
        {
            (bindable as MyAccountPage).ResetScrollInteraction = ((IMvxInteraction)newValue);
        }

        public IMvxInteraction ResetScrollInteraction
        {
            get
            {
                return _resetScrollInteraction;
            }
            set
            {
                // Unsubscribe first so a replaced or cleared interaction can no longer reset this
                // page's scroll.
                if (_resetScrollInteraction != null)
                {
                    _resetScrollInteraction.Requested -= _resetScrollInteraction_Requested;
                }

                _resetScrollInteraction = value;
                // A null value is accepted and simply leaves the page with no subscription.
                if (_resetScrollInteraction != null)
                {
                    _resetScrollInteraction.Requested += _resetScrollInteraction_Requested;
                }
            }
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            // With no Source, the binding resolves against the new BindingContext, so the view
            // model must expose a property named ResetScrollInteraction.
            Binding binding = new Binding { Path = nameof(ResetScrollInteraction) };
            SetBinding(ResetScrollInteractionProperty, binding);
        }

        protected override void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);
            // Only the iOS safe-area change is acted on; every other change just reaches the base
            // handler.
            if (propertyName == Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.SafeAreaInsetsProperty.PropertyName)
            {
                var thickness = On<iOS>().SafeAreaInsets();
                MyAccountView.SafeAreaInsets = thickness;
            }
        }

        private void _resetScrollInteraction_Requested(object sender, EventArgs e)
        {
            MyAccountView.ResetScroll();
        }
    }
}
