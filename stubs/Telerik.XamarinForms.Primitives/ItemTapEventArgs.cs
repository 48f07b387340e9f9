// Stand-in for Telerik.XamarinForms.Primitives (not served here): the arguments of a list item tap.
using System;

namespace Telerik.XamarinForms.Primitives
{
    public class ItemTapEventArgs : EventArgs
    {
        public ItemTapEventArgs(object dataItem)
        {
            DataItem = dataItem;
        }

        /// <summary>The tapped item's data.</summary>
        public object DataItem { get; }
    }
}
