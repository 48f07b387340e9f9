/*
 * An adapter for simple popup lists. It builds each row as a SimpleListPopupListItemView, and the
 * row view binds its text and enabled state to a SimpleListPopupItem.
 */
using Android.Content;
using Android.Views;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.Views;
using RenroFen.Droid.Views.CustomControls.PopupWindows.Base;
using System;

namespace RenroFen.Droid.Views.CustomControls.PopupWindows
{
    public class SimpleListPopupAdapter : BindablePopupWindowAdapter
    {
        public SimpleListPopupAdapter(Context context) : base(context)
        {
        }

        public SimpleListPopupAdapter(Context context, IMvxAndroidBindingContext bindingContext) : base(context, bindingContext)
        {
        }

        protected SimpleListPopupAdapter(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        protected override IMvxListItemView CreateBindableView(object dataContext, ViewGroup parent, int templateId)
        {
            // The inflater holder is taken from the adapter's binding context, so rows inflate
            // their template with the popup's inflater. The dataContext is the SimpleListPopupItem
            // for that row.
            return new SimpleListPopupListItemView(Context, BindingContext.LayoutInflaterHolder, dataContext, parent, templateId);
        }
    }
}
