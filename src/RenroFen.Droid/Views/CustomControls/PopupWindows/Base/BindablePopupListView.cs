/*
 * A list view for popup lists that removes the divider between rows by clearing its drawable and
 * setting its height to zero.
 */
using Android.Content;
using Android.Widget;
using MvvmCross.Platforms.Android.Binding.Views;
using System;
using Android.Util;

namespace RenroFen.Droid.Views.CustomControls.PopupWindows.Base
{
    public class BindablePopupListView : MvxListView
    {
        public BindablePopupListView(Context context, IAttributeSet attrs) : base(context, attrs, null)
        {
            // The divider height is also set to zero below so that no space is left between rows.
            this.Divider = null;

            this.DividerHeight = 0;
        }

        protected BindablePopupListView(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }
    }
}
