/*
 * A popup window that inflates a list layout and gives it an adapter from the subclass. It binds
 * the adapter's ItemsSource to the view model's Items and the list's ItemClick to
 * ItemClickedCommand. It also subscribes to the messenger, so any published PopupDismissMessage
 * closes it. Dispose clears the bindings, ends the subscription and detaches the adapter.
 */
using Android.Content;
using Android.Views;
using Android.Widget;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.Views;
using RenroFen.Droid.Views.CustomControls.PopupWindows.Base.Message;
using System;
using MvvmCross;
using MvvmCross.Plugin.Messenger;

namespace RenroFen.Droid.Views.CustomControls.PopupWindows.Base
{
    public abstract class BindablePopupWindow<TItem> : PopupWindow, IMvxBindingContextOwner, IMvxLayoutInflaterHolder where TItem : class
    {
        private Context _context;
        private MvxListView _mvxListView;
        private IMvxMessenger _messenger;
        private MvxSubscriptionToken _dismissSubscriptionToken;

        public BindablePopupWindow(Context context, BindablePopupViewModel<TItem> viewModel) : base(context)
        {
            // This must be set before the inflate below, because the LayoutInflater property reads
            // _context.
            _context = context;

            this.CreateBindingContext();

            BindingContext = new MvxAndroidBindingContext(context, this, viewModel);

            // The view model becomes the binding context's data context, so the binding set below
            // resolves Items and ItemClickedCommand against it.
            ContentView = LayoutInflater.Inflate(Resource.Layout.popup_list_view, null);

            // Outside touches are allowed and the window can take focus, so a tap outside the
            // popup or the back key closes it.
            this.OutsideTouchable = true;

            this.Focusable = true;

            this.SetBackgroundDrawable(new Android.Graphics.Drawables.ColorDrawable(Android.Graphics.Color.White));

            this.Elevation = 20.0f;

            _messenger = Mvx.IoCProvider.Resolve<IMvxMessenger>();
            // MvvmCross messenger subscriptions hold the handler weakly by default, so the token
            // is kept in a field to keep the subscription alive.
            _dismissSubscriptionToken = _messenger.Subscribe<PopupDismissMessage>(OnDismissMessage);

            ContentView.LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);

            _mvxListView = ContentView.FindViewById<MvxListView>(Resource.Id.popup_list_ItemsListView);
            // The adapter has to exist before the binding set, because the first binding targets
            // _mvxListView.Adapter.
            _mvxListView.Adapter = CreateAdapter();

            var set = this.CreateBindingSet<BindablePopupWindow<TItem>, BindablePopupViewModel<TItem>>();

            set.Bind(_mvxListView.Adapter)
               .For(v => v.ItemsSource)
               .To(vm => vm.Items);

            set.Bind(_mvxListView)
               .For(v => v.ItemClick)
               .To(vm => vm.ItemClickedCommand);

            set.Apply();
        }

        protected BindablePopupWindow(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public IMvxBindingContext BindingContext { get; set; }

        public object DataContext
        {
            get { return BindingContext.DataContext; }
            set { BindingContext.DataContext = value; }
        }

        public LayoutInflater LayoutInflater
        {
            // The inflater is fetched from the stored context on every read.
            get { return (LayoutInflater)_context.GetSystemService(Context.LayoutInflaterService); }
        }

        protected abstract IMvxAdapter CreateAdapter();

        protected override void Dispose(bool disposing)
        {
            // Bindings are cleared first so that no binding writes into the list or adapter while
            // they are being torn down.
            this.ClearAllBindings();

            _messenger.Unsubscribe<PopupDismissMessage>(_dismissSubscriptionToken);
            _dismissSubscriptionToken.Dispose();
            _dismissSubscriptionToken = null;
            _messenger = null;

            _mvxListView.Adapter = null;

            base.Dispose(disposing);
        }

        private void OnDismissMessage(PopupDismissMessage message)
        {
            this.Dismiss();
        }
    }
}
