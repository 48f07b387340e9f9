/*
 * A base view model for a popup list that holds the rows it shows and sends each clicked row to
 * the subclass through OnItemClicked.
 */
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using System.Collections.Generic;

namespace RenroFen.Droid.Views.CustomControls.PopupWindows.Base
{
    public abstract class BindablePopupViewModel<TItem> : MvxViewModel
    {
        private List<TItem> _items = new List<TItem>();

        protected abstract void OnItemClicked(TItem item);

        public List<TItem> Items
        {
            get
            {
                return _items;
            }

            set
            {
                // SetProperty raises a change notice, so assigning a new list updates the bound
                // adapter. Adding to the same list does not.
                SetProperty(ref _items, value);
            }
        }

        public System.Windows.Input.ICommand ItemClickedCommand
        {
            get
            {
                // A new command is built on every read, and each one calls OnItemClicked with the
                // clicked row.
                return new MvxCommand<TItem>(OnItemClicked);
            }
        }
    }
}
