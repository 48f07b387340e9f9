/*
 * Provides the MvvmCross recycler row holder that adds an optional ItemClick command to the base
 * click handling. It also declares two Java-registered subclasses that add nothing and only pass
 * the item view and binding context up to it.
 */
using System;
using System.Windows.Input;
using Android.Runtime;
using Android.Views;
using MvvmCross.Binding.BindingContext;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Platforms.Android.Binding.BindingContext;

namespace RenroFen.Droid.Views.CustomControls
{
    [Register("RenroFen.Droid.Views.CustomControls.NoRoomItemViewHolder")]
    public class NoRoomItemLabelViewHolder : BaseRecyclerViewHolder
    {
        public NoRoomItemLabelViewHolder(View itemView, IMvxAndroidBindingContext context) : base(itemView, context)
        {
        }
    }

    [Register("RenroFen.Droid.Views.CustomControls.GenericEmptyHeaderViewHolder")]
    public class GenericEmptyHeaderViewHolder : BaseRecyclerViewHolder
    {
        public GenericEmptyHeaderViewHolder(View itemView, IMvxAndroidBindingContext context) : base(itemView, context)
        {
        }
    }
    public class BaseRecyclerViewHolder : MvxRecyclerViewHolder
    {
        public BaseRecyclerViewHolder(View itemView, IMvxAndroidBindingContext context)
            : base(itemView, context)
        {
        }

        /// <summary>
        /// Settable command run with the row's DataContext as its parameter on every item-view
        /// click. While it is null, a click gets only the base handling.
        /// </summary>
        public ICommand ItemClick { get; set; }

        /// <summary>
        /// The base click handling runs first; ItemClick then runs with the row's item, and only
        /// if it is set.
        /// </summary>
        protected override void OnItemViewClick(object sender, EventArgs e)
        {
            base.OnItemViewClick(sender, e);
            this.ItemClick?.Execute(DataContext);
        }
    }
}
