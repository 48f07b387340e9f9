/*
 * Shows a three-button prompt inside an Android AlertDialog, bound to a
 * MultipleOptionsPromptPopupBaseViewModel. The builder creates the view on the current top
 * activity, sets the view model as its data context, wraps it in a dialog and gives the view a
 * weak reference to that dialog. The constructor inflates the layout and looks up child views
 * before bindings and click handlers are attached. A button click awaits the view model's
 * SaveAsync with the matching option, then dismisses the dialog if it still exists. Detaching from
 * the window clears bindings, unhooks handlers and disposes the child views.
 */
using System;
using Android.App;
using Android.Widget;
using RenroFen.Droid.Extensions;
using MvvmCross;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.Views;
using RenroFen.ViewModels.Controls.Popups;
using System.Threading.Tasks;
using RenroFen.Models;

namespace RenroFen.Droid.Views.CustomControls.Popups
{
    public class MvxMultipleOptionsPromptPopupView : Android.Widget.LinearLayout, IMvxBindingContextOwner
    {
        private Android.Widget.TextView _title;
        private Android.Widget.TextView _subTitle;

        private Android.Widget.Button _cancelButton;
        private Android.Widget.Button _okButton;
        private Android.Widget.Button _neutralButton;

        /// <summary>
        /// Lets the view reach the dialog that contains it without holding a strong reference back
        /// to it.
        /// </summary>
        private WeakReference<AlertDialog> _weakReference;

        public MvxMultipleOptionsPromptPopupView(Android.Content.Context context) : base(context)
        {
            // Initialize must run first, because AddBindings reads the child views it finds;
            // reversed, the handler hookups would hit null fields.
            Initialize();
            AddBindings();
        }

        public MultipleOptionsPromptPopupBaseViewModel ViewModel
        {
            get => DataContext as MultipleOptionsPromptPopupBaseViewModel;
            set => DataContext = value;
        }

        public IMvxBindingContext BindingContext { get; set; }

        public object DataContext
        {
            get => BindingContext.DataContext;
            set => BindingContext.DataContext = value;
        }

        /// <summary>
        /// The setter must run before the getter, since the getter dereferences _weakReference. The
        /// getter returns null once the dialog has been collected.
        /// </summary>
        public AlertDialog WeakAlertDialog
        {
            get
            {
                _weakReference.TryGetTarget(out AlertDialog result);

                return result;
            }
            set => _weakReference = new WeakReference<AlertDialog>(value);
        }

        protected override void OnDetachedFromWindow()
        {
            base.OnDetachedFromWindow();

            // Bindings are cleared before the views are disposed, so no binding writes to a
            // disposed view.
            this.ClearAllBindings();

            _title.SafeDispose();
            _title = null;

            _subTitle.SafeDispose();
            _subTitle = null;

            _cancelButton.Click -= OnCancelButtonClick;
            _cancelButton.SafeDispose();
            _cancelButton = null;

            _okButton.Click -= OnOkButtonClick;
            _okButton.SafeDispose();
            _okButton = null;

            _neutralButton.Click -= OnNeutralButtonClick;
            _neutralButton.SafeDispose();
            _neutralButton = null;
        }

        private void AddBindings()
        {
            // The block runs only once a data context is set. The builder sets DataContext right
            // after construction, so the bindings apply at that point.
            this.DelayBind(() =>
            {
                var set = this.CreateBindingSet<MvxMultipleOptionsPromptPopupView, MultipleOptionsPromptPopupBaseViewModel>();

                set.Bind(_title).To(vm => vm.Title);
                set.Bind(_subTitle).To(vm => vm.SubTitle);
                set.Bind(_cancelButton).For(v => v.Text).To(vm => vm.CancelButtonText);
                set.Bind(_okButton).For(v => v.Text).To(vm => vm.OkButtonText);
                set.Bind(_neutralButton).For(v => v.Text).To(vm => vm.NeutralButtonText);

                set.Apply();
            });

            // A null transformation method shows the view model's text as given, rather than in
            // the all-caps form a button theme may apply.
            _cancelButton.TransformationMethod = null;
            _cancelButton.Clickable = true;
            _cancelButton.Click += OnCancelButtonClick;

            _okButton.TransformationMethod = null;
            _okButton.Clickable = true;
            _okButton.Click += OnOkButtonClick;

            _neutralButton.TransformationMethod = null;
            _neutralButton.Clickable = true;
            _neutralButton.Click += OnNeutralButtonClick;
        }

        private void Initialize()
        {
            BindingContext = new MvxAndroidBindingContext(this.Context, (Context as IMvxLayoutInflaterHolder), source: null);
            // With attachToRoot true, the inflated layout becomes children of this LinearLayout,
            // so the lookups below search this view.
            var view = this.BindingInflate(Resource.Layout.layout_multiple_select_prompt_popup, this, true);

            _title = view.FindViewById<TextView>(Resource.Id.txtViewTitle);
            _subTitle = view.FindViewById<TextView>(Resource.Id.txtViewSubTitle);
            _cancelButton = view.FindViewById<Button>(Resource.Id.btnCancel);
            _okButton = view.FindViewById<Button>(Resource.Id.btnOk);
            _neutralButton = view.FindViewById<Button>(Resource.Id.btnNeutral);
        }

        /// <summary>
        /// Each button passes its own DialogOptionType, which lets the view model tell which choice
        /// closed the prompt.
        /// </summary>
        private async void OnOkButtonClick(object sender, EventArgs e)
        {
            await DismissDialogAsync(DialogOptionType.Ok);
        }

        private async void OnCancelButtonClick(object sender, EventArgs e)
        {
            await DismissDialogAsync(DialogOptionType.Cancel);
        }

        private async void OnNeutralButtonClick(object sender, EventArgs e)
        {
            await DismissDialogAsync(DialogOptionType.Neutral);
        }

        private async Task DismissDialogAsync(DialogOptionType optionType)
        {
            // Dismissal waits for the save to finish. If SaveAsync throws, Dismiss is not reached
            // and the dialog stays open.
            await ViewModel.SaveAsync(optionType);
            WeakAlertDialog?.Dismiss();
        }
    }

    public static class MvxMultipleOptionsPromptPopupViewBuilder
    {
        public static AlertDialog BuildBindableDialog(MultipleOptionsPromptPopupBaseViewModel dataContext)
        {
            // The dialog and the view share the top activity as their context, so the
            // inflater-holder cast in Initialize uses that activity.
            var currentTopActivity = Mvx.IoCProvider.Resolve<IMvxAndroidCurrentTopActivity>();
            var builder = new AlertDialog.Builder(currentTopActivity.Activity);

            var view = new MvxMultipleOptionsPromptPopupView(currentTopActivity.Activity)
            {
                DataContext = dataContext
            };
            builder.SetView(view);

            var dialog = builder.Create();

            // The dialog is returned unshown, and the caller decides when to call Show.
            view.WeakAlertDialog = dialog;

            return dialog;
        }
    }
}
