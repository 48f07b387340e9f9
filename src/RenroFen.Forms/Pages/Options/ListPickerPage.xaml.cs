/*
 * Keeps the list picker usable: when shown, it scrolls its collection view to center the first
 * entry marked selected, and when hidden it clears its bindings if the view model asks for it.
 */
using System.Linq;
using MvvmCross.Binding.BindingContext;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenroFen.Forms.Pages.Options
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ListPickerPage : BasePage<RenroFen.ViewModels.Options.ListPickerViewModel>
    {
        public ListPickerPage ()
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // A null list or no selected entry leaves the scroll position unchanged.
            if (ViewModel.AvailableValues != null)
            {
                var selectedValue = ViewModel.AvailableValues.FirstOrDefault(vm => vm.IsSelected);
                if (selectedValue != null)
                {
                    CollectionView.ScrollTo(selectedValue, position: ScrollToPosition.Center, animate: true);
                }
            }
        }

        protected override void OnDisappearing()
        {
            // Teardown runs before the base call, so base disappearing logic sees bindings already
            // removed.
            if (ViewModel.IsUnapplyBindingsNeededOnDisappearing)
            {
                UnapplyBindings();
                RemoveBinding(Label.TextProperty);
                (BindingContext as IMvxBindingContext)?.ClearAllBindings();
            }

            base.OnDisappearing();
        }
    }
}
