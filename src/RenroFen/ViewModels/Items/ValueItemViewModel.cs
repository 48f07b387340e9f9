/*
 * Selectable integer value with display text and an already-used flag; these auto-properties raise
 * no change notifications.
 */
using MvvmCross.ViewModels;

namespace RenroFen.ViewModels.Items
{
    public class ValueItemViewModel : MvxNotifyPropertyChanged
    {
        public bool IsSelected { get; set; }

        public int Value { get; set; }

        public string Text { get; set; }

        public bool IsAlreadyUsed { get; set; }
    }
}
