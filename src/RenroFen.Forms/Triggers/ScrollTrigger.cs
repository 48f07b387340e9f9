/*
 * Scrolls a CollectionView so an item sits centred after a 50 ms pause; it uses the binding
 * context's SelectedMarking when that context is a MarkingOptionsViewModel, and a new
 * ValueItemViewModel otherwise.
 */
using System;
namespace RenroFen.Forms.Triggers
{
    public class ScrollTrigger : Xamarin.Forms.TriggerAction<Xamarin.Forms.CollectionView>
    {
        protected override async void Invoke(Xamarin.Forms.CollectionView sender)
        {
            var item = new ViewModels.Items.ValueItemViewModel();

           
            // Awaiting the delay hands control back to the trigger's caller before the binding
            // context is read and the scroll runs.
            await System.Threading.Tasks.Task.Delay(50);
            if (sender.BindingContext is ViewModels.Projects.DistributionBoard.MarkingOptionsViewModel) {
                item = (sender.BindingContext as ViewModels.Projects.DistributionBoard.MarkingOptionsViewModel).SelectedMarking;
            }
            sender.ScrollTo(item, Xamarin.Forms.ScrollToPosition.Center, Xamarin.Forms.ScrollToPosition.MakeVisible, false);
        }
    }
}
