/*
 * Scrolls the page's collection view back to its first item, without animation, each time the view
 * model's ScrollToTopInteraction raises Requested. When the binding context changes, the page
 * binds its Interaction bindable property to that view-model property. The property-changed
 * callback copies the new value into Interaction, whose setter moves the Requested handler from
 * the old interaction to the new one.
 */
using System;
using MvvmCross.ViewModels;
using RenroFen.ViewModels.Projects;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenroFen.Forms.Pages.Projects
{
    /// <inheritdoc cref="BasePage{T}"/>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WizardPage : BasePage<WizardViewModel>
    {
        /// <summary>
        /// Interaction the page is currently subscribed to, kept so the setter can unsubscribe from
        /// it before switching.
        /// </summary>
        private IMvxInteraction _interaction;

        public WizardPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Called via data binding when interaction property changed.
        /// </summary>
        /// <param name="bindable">The element that received action.</param>
        /// <param name="oldValue">The old value.</param>
        /// <param name="newValue">The new value.</param>
        private static void OnInteractionChanged(BindableObject bindable, object oldValue, object newValue)
        {
            // The as cast gives null for any other bindable type, so the callback then does
            // nothing.
            var view = bindable as WizardPage;
            if (view != null)
            {
                view.Interaction = (IMvxInteraction)newValue;
            }
        }

        private void Interaction_Requested(object sender, EventArgs eventArgs)
        {
            // Index 0 is the first item, so this scrolls to the top.
            collectionView.ScrollTo(0, animate: false);
        }

        /// <inheritdoc cref="BindableObject.OnBindingContextChanged"/>
        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            // The binding path is looked up on whatever the new binding context is.
            this.SetBinding(InteractionProperty, "ScrollToTopInteraction");
        }

        /// <summary>
        /// Scroll to top interaction backing bindable property.
        /// </summary>
        public static readonly BindableProperty InteractionProperty =
            BindableProperty.Create(
                nameof(Interaction),
                typeof(IMvxInteraction),
                typeof(WizardPage),
                defaultBindingMode: BindingMode.OneWay,
                propertyChanged: OnInteractionChanged);

        /// <summary>
        /// Scroll to top interaction.
        /// </summary>
        public IMvxInteraction Interaction
        {
            get
            {
                return _interaction;
            }
            set
            {
                // Unsubscribing first means a replaced interaction can no longer scroll this page;
                // setting null only clears the subscription.
                if (_interaction != null)
                {
                    _interaction.Requested -= Interaction_Requested;
                }

                _interaction = value;
                if (_interaction != null)
                {
                    _interaction.Requested += Interaction_Requested;
                }
            }
        }
    }
}
