/*
 * A popup view model that runs the clicked row's own command. It ignores null rows and rows
 * without a command.
 */
using RenroFen.Droid.Views.CustomControls.PopupWindows.Base;

namespace RenroFen.Droid.Views.CustomControls.PopupWindows
{
    public class SimpleListPopupViewModel : BindablePopupViewModel<SimpleListPopupItem>
    {
        protected override void OnItemClicked(SimpleListPopupItem item)
        {
            if (item == null)
            {
                return;
            }

            item.ItemClickCommand?.Execute(null);
        }
    }
}
