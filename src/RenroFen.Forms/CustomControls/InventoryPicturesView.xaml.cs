/*
 * Shows inventory pictures and, while the list scrolls, slides two sibling views found by name in
 * the parent ("RoomSelectionView" and "PictureSortingView") up on downward scrolling and animates
 * them back on upward scrolling. Each time the binding context changes, the Interaction bindable
 * property is bound to the context's ResetScrollInteraction. Its change callback assigns the
 * Interaction property, whose setter moves the Requested subscription from the old interaction to
 * the new one. A raised request animates the room grid back to zero offset. Image cells take their
 * source from their item view model's ImagePath once their own binding context is set.
 */
using System;
using FFImageLoading.Forms;
using FFImageLoading.Svg.Forms;
using MvvmCross.ViewModels;
using RenroFen.ViewModels.Items;
using Xamarin.Forms;

namespace RenroFen.Forms.CustomControls
{
    public partial class InventoryPicturesView : ContentView
    {
        /// <summary>
        /// Backing field for Interaction; it is the one object this view is subscribed to, so the
        /// setter can unsubscribe it before replacing it.
        /// </summary>
        IMvxInteraction _interaction;
        
        public static readonly BindableProperty InteractionProperty =
            BindableProperty.Create(
                propertyName: "Interaction",
                returnType: typeof(IMvxInteraction),
                declaringType: typeof(InventoryPicturesView),
                defaultValue: default(IMvxInteraction),
                defaultBindingMode: BindingMode.OneWay,
                propertyChanged: OnInteractionChanged);

        public InventoryPicturesView()
        {
            InitializeComponent();
        }

        public IMvxInteraction Interaction
        {
            get
            {
                return _interaction;
            }
            set
            {
                // Unsubscribing first keeps a replaced interaction from still triggering resets on
                // this view.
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

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
                    
            // The path resolves against the new binding context, so the binding is re-created on
            // every context change.
            var binding = new Binding("ResetScrollInteraction");
            SetBinding(InteractionProperty, binding);
        }

        void Interaction_Requested(object sender, EventArgs e)
        {
            if (this.Parent.FindByName<Grid>("RoomSelectionView") is Grid grid)
            {
                grid.TranslateTo(0, 0, 200, Easing.CubicOut);
            }
        }

        static void OnInteractionChanged(BindableObject bindable, object oldValue, object newValue)
        {
            (bindable as InventoryPicturesView).Interaction = newValue as IMvxInteraction;
        }

        void Image_BindingContextChanged(object sender, EventArgs e)
        {
            var element = sender as CachedImage;
            if (element?.BindingContext != null)
            {
                var imagePath = (element.BindingContext as InventoryPictureItemViewModel).ImagePath;
                {
                    element.Source = imagePath;
                }
            }
        }

        void CollectionView_Scrolled(object sender, ItemsViewScrolledEventArgs e)
        {
            if (this.Parent.FindByName<ContentView>("PictureSortingView") is ContentView sortingView &&
                this.Parent.FindByName<Grid>("RoomSelectionView") is Grid roomsFilterView)
            {
                var gridTranslationY = roomsFilterView.TranslationY;

                // With Height 80, TranslationY 0 and VerticalDelta 30, both views move to -30, and
                // this continues until the truncated offset reaches -80. Scrolling up with any
                // nonzero offset animates both views back to 0 over 200 ms.
                if ((Convert.ToInt32(gridTranslationY) > -roomsFilterView.Height) && (e.VerticalDelta > 0))
                {
                    roomsFilterView.TranslationY = roomsFilterView.TranslationY + -e.VerticalDelta;
                    sortingView.TranslationY = sortingView.TranslationY + -e.VerticalDelta;
                }
                else if ((Convert.ToInt32(gridTranslationY) != 0) && (e.VerticalDelta < 0) && (Math.Abs(e.VerticalDelta) > 0))
                {
                    roomsFilterView.TranslateTo(0, 0, 200, Easing.CubicOut);
                    sortingView.TranslateTo(0, 0, 200, Easing.CubicOut);
                }
            }
        }
    }
}
