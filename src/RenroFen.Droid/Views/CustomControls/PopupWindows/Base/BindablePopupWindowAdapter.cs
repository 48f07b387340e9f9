/*
 * A list adapter for popup windows that keeps the default item view creation of MvxAdapter.
 * Subclasses override CreateBindableView to give each row its own view type.
 */
using Android.Content;
using Android.Views;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.Views;

namespace RenroFen.Droid.Views.CustomControls.PopupWindows.Base
{
    public class BindablePopupWindowAdapter : MvxAdapter
    {
        public BindablePopupWindowAdapter(Context context) : base(context)
        {
        }

        public BindablePopupWindowAdapter(Context context, IMvxAndroidBindingContext bindingContext) : base(context, bindingContext)
        {
        }

        protected BindablePopupWindowAdapter(System.IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        protected override IMvxListItemView CreateBindableView(object dataContext, ViewGroup parent, int templateId)
        {
            // This only delegates to the base, which makes MvxListItemView the default row view.
            return base.CreateBindableView(dataContext, parent, templateId);
        }
    }
}
