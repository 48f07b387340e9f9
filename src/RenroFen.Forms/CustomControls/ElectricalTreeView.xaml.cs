/*
 * Keeps a tree-style collection view scrolled to an item that the view model asks for. Whenever
 * the binding context changes, the control binds its Interaction property to the context's
 * ScrollToCurrentItemInteraction. The property-changed callback forwards each new value to the
 * Interaction setter, which moves the Requested subscription to it. Each request then scrolls
 * collectionView to the index it carries.
 */
using System;
using System.Threading.Tasks;
using MvvmCross.Base;
using MvvmCross.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenroFen.Forms.CustomControls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ElectricalTreeView : ContentView
    {
        /// <summary>
        /// Remembers the subscribed interaction so the setter can detach from it later.
        /// </summary>
        private IMvxInteraction<int> _interaction;
        public static readonly BindableProperty InteractionProperty =
            BindableProperty.Create(
                nameof(Interaction),
                typeof(IMvxInteraction<int>),
                typeof(ElectricalTreeView),
                defaultValue: null,
                propertyChanged: OnInteractionChanged);

        public ElectricalTreeView()
        {
            InitializeComponent();
        }

        public IMvxInteraction<int> Interaction
        {
            set
            {
                // Detaching first stops a replaced interaction from still scrolling this view.
                if (_interaction != null)
                    _interaction.Requested -= Interaction_Requested;

                _interaction = value;
                if (_interaction != null)
                    _interaction.Requested += Interaction_Requested;
            }
            get
            {
                return _interaction;
            }
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            var interactionBinding = new Binding
            {
                Path = "ScrollToCurrentItemInteraction",
            };

            SetBinding(InteractionProperty, interactionBinding);
        }

        private static void OnInteractionChanged(BindableObject bindable, object oldValue, object newValue)
        {
            (bindable as ElectricalTreeView).Interaction = (IMvxInteraction<int>)newValue;
        }

        /// <summary>
        /// ConfigureAwait(true) resumes on the captured UI context, where ScrollTo has to run.
        /// </summary>
        private async void Interaction_Requested(object sender, MvxValueEventArgs<int> eventArgs)
        {
            var selectedItemIndex = eventArgs.Value;

            // Necessary to allow UI state to refresh prior to scrolling treeview.
            await Task.Delay(50).ConfigureAwait(true);

            // A group index of -1 treats the index as a position in an ungrouped list, and the
            // scroll happens without animation.
            collectionView.ScrollTo(selectedItemIndex, -1, ScrollToPosition.MakeVisible, false);
        }
    }
}
