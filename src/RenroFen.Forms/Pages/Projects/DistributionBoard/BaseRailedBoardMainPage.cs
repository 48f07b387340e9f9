/*
 * Scrolls the page's main scroll view to a numbered rail whenever the bound view model raises an
 * integer interaction. Each binding-context change binds the Interaction property to
 * ScrollToCurrentRailInteraction, and the property-changed callback moves the event subscription
 * to the new interaction. On each request, the ghost footer is resized to the scroll view's height
 * minus one rail height, and then the view jumps to the rail's offset.
 */
using MvvmCross.Base;
using MvvmCross.ViewModels;
using Xamarin.Forms;

namespace RenroFen.Forms.Pages.Projects.DistributionBoard
{
    public abstract class BaseRailedBoardMainPage<TViewModel> : BasePage<TViewModel> where TViewModel : class, IMvxViewModel
    {
        public static readonly BindableProperty InteractionProperty =
            BindableProperty.Create("Interaction", typeof(IMvxInteraction<int>), typeof(BaseRailedBoardMainPage<ViewModels.Projects.DistributionBoard.BaseRailedBoardMainViewModel>), null, BindingMode.OneWay, null, OnInteractionChanged, null, null, null);

        private IMvxInteraction<int> _interaction;

        protected abstract ScrollView MainScrollView
        {
            get;
        }

        protected abstract VisualElement GhostFooter
        { 
            get; 
        }

        public IMvxInteraction<int> Interaction
        {
            get => _interaction;

            set
            {
                // Unsubscribing from the old interaction first stops a replaced interaction from
                // still scrolling this page.
                if (_interaction != null)
                    _interaction.Requested -= Interaction_Requested;

                _interaction = value;
                if (_interaction != null)
                    _interaction.Requested += Interaction_Requested;
            }
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            // The binding is rebuilt on every context change so that the interaction follows the
            // current view model.
            var interactionBindingSet = new Binding { Path = "ScrollToCurrentRailInteraction" };
            this.SetBinding(InteractionProperty, interactionBindingSet);
        }

        private static void OnInteractionChanged(BindableObject bindable, object oldValue, object newValue)
        {
            (bindable as BaseRailedBoardMainPage<TViewModel>).Interaction = (IMvxInteraction<int>)newValue;
        }

        private void Interaction_Requested(object sender, MvxValueEventArgs<int> eventArgs)
        {
            var railNumber = eventArgs.Value;

            // Rails take a fixed 325 units each, so rail n starts at (n - 1) * 325; for example,
            // rail 3 scrolls to 650.
            var height = 325;
            var ghostFooterHeight = MainScrollView.Height - height;

            // The footer height is clamped to zero, because a scroll view shorter than 325 would
            // otherwise give a negative height, such as 300 - 325 = -25.
            GhostFooter.HeightRequest = ghostFooterHeight > 0 ? ghostFooterHeight : 0;

            MainScrollView.ScrollToAsync(0, ((railNumber - 1) * height), false);
        }
    }
}
