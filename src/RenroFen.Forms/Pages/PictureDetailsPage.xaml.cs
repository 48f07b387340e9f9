/*
 * Connects the page to its view model's share-icon-bounds interaction so the view model can show a
 * share popup anchored at the icon. Each binding context change rebinds the bindable property,
 * whose change callback feeds the Interaction setter, which moves the Requested subscription to
 * the new interaction. On each request, the page measures the icon and passes its converted bounds
 * back to the view model.
 */
using MvvmCross.ViewModels;
using RenroFen.Forms.Helpers;
using RenroFen.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Rectangle = Xamarin.Forms.Rectangle;

namespace RenroFen.Forms.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PictureDetailsPage : BasePage<PictureDetailsViewModel>
    {
        /// <summary>
        /// Bound one-way, so changes only flow from the view model into the page.
        /// </summary>
        public static readonly BindableProperty InteractionProperty = BindableProperty.Create(
            nameof(Interaction),
            typeof(IMvxInteraction),
            typeof(PictureDetailsPage),
            null,
            BindingMode.OneWay,
            propertyChanged: OnInteractionChanged);

        private IMvxInteraction _interaction;

        // ReSharper disable once MemberCanBePrivate.Global
        public IMvxInteraction Interaction
        {
            get => _interaction;
            set
            {
                // Detaching from the previous interaction stops a replaced view model from still
                // triggering this page.
                if (_interaction != null)
                    _interaction.Requested -= Interaction_Requested;

                _interaction = value;
                if (_interaction != null)
                    _interaction.Requested += Interaction_Requested;
            }
        }

        public PictureDetailsPage()
        {
            InitializeComponent();
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            var binding = new Binding { Path = nameof(PictureDetailsViewModel.CalculateShareIconBoundsInteraction) };
            SetBinding(InteractionProperty, binding);
        }

        private static void OnInteractionChanged(BindableObject bindable, object oldValue, object newValue)
        {
            (bindable as PictureDetailsPage).Interaction = (IMvxInteraction)newValue;
        }

        private async void Interaction_Requested(object sender, System.EventArgs eventArgs)
        {
            // Measured at request time, so the bounds reflect the icon's current on-screen layout.
            Rectangle shareIconBounds = ViewHelper.GetAbsoluteBounds(shareIcon);

            await ViewModel.DisplaySharePopupAsync(ViewHelper.ToSystemRectangle(shareIconBounds));
        }
    }
}
