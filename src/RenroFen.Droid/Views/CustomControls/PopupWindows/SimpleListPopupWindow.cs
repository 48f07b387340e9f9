/*
 * A popup window that lists SimpleListPopupItem rows through a SimpleListPopupAdapter.
 */
using Android.Content;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.Views;
using RenroFen.Droid.Views.CustomControls.PopupWindows.Base;
using System;

namespace RenroFen.Droid.Views.CustomControls.PopupWindows
{
    public class SimpleListPopupWindow : BindablePopupWindow<SimpleListPopupItem>
    {
        public SimpleListPopupWindow(Context context, BindablePopupViewModel<SimpleListPopupItem> viewModel) : base(context, viewModel)
        {
        }

        public SimpleListPopupWindow(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        protected override IMvxAdapter CreateAdapter()
        {
            // The base constructor calls this after it sets ContentView and BindingContext. The
            // cast holds because the base assigns an MvxAndroidBindingContext.
            return new SimpleListPopupAdapter(ContentView.Context, (IMvxAndroidBindingContext)BindingContext);
        }
    }
}
