/*
 * Lets the view model scroll the products list back to its top. On each binding context change,
 * the page binds a bindable property to the view model's reset interaction. That property's change
 * callback passes the interaction to the Interaction setter, which moves the Requested handler
 * from the old interaction to the new one. Each request scrolls to the first item, animating when
 * the request's value is true.
 */
using MvvmCross.Base;
using MvvmCross.ViewModels;
using RenroFen.ViewModels.Catalog;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenroFen.Forms.Pages.Catalog
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProductsPage : BasePage<ProductsViewModel>
    {
        private IMvxInteraction<bool> _interaction;

        public ProductsPage()
        {
            InitializeComponent();
        }

        public static readonly BindableProperty InteractionProperty = BindableProperty.Create(
            propertyName: nameof(Interaction),
            returnType: typeof(IMvxInteraction<bool>),
            declaringType: typeof(ProductsPage),
            defaultValue: default(IMvxInteraction<bool>), propertyChanged: OnInteractionChanged);

        public IMvxInteraction<bool> Interaction
        {
            get => _interaction;
            set
            {
                // Unsubscribing the old interaction first keeps a replaced interaction from still
                // scrolling this page.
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
            // The binding resolves against the new binding context, so it follows the current view
            // model.
            SetBinding(InteractionProperty, new Binding(nameof(ViewModel.ResetProductsScrollInteraction)));
        }

        void Interaction_Requested(object sender, MvxValueEventArgs<bool> eventArgs)
        {
            bool animate = eventArgs.Value;
            productsCollectionView.ScrollTo(0, 0, ScrollToPosition.Start, animate);
        }

        /// <summary>
        /// The Interaction getter reads the backing field rather than GetValue, so this callback is
        /// what fills that field.
        /// </summary>
        private static void OnInteractionChanged(BindableObject bindable, object oldValue, object newValue)
        {
            (bindable as ProductsPage).Interaction = newValue as IMvxInteraction<bool>;
        }
    }
}
