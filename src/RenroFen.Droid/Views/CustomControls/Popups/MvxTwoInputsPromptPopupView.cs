/*
 * A LinearLayout that inflates a two-input prompt, binds its texts to a
 * TwoInputsPromptPopupBaseViewModel through MvvmCross, and drives the AlertDialog that hosts it.
 * The constructor first creates the binding context and finds the child views, then registers
 * delayed bindings and event handlers, so that order must hold. OK, or an editor action on the
 * second field, packs both texts into a DoubleInput, awaits the view model's SaveAsync, and
 * dismisses the dialog only on true. Cancel dismisses at once. On detach, bindings and handlers
 * are removed and the child views disposed.
 */
using System;
using Android.Content;
using Android.Util;
using Android.Views;
using Android.Widget;
using MvvmCross.Base;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.Views;
using RenroFen.Droid.Extensions;
using Android.Runtime;
using Android.App;
using Android.Views.InputMethods;
using RenroFen.ViewModels.Controls.Popups;
using RenroFen.Models;
using MvvmCross;

namespace RenroFen.Droid.Views.CustomControls.Popups
{
    public class MvxTwoInputsPromptPopupView : LinearLayout, IMvxBindingContextOwner, IMvxDataConsumer
    {
        private TextView _title;
        private TextView _subTitle;
        private TextView _firstInputTitle;
        private EditText _firstInput;
        private TextView _secondInputTitle;
        private EditText _secondInput;
        private Button _cancelButton;
        private Button _okButton;

        /// <summary>
        /// Weak, so the view does not keep its dialog alive; the builder sets it after creating the
        /// dialog.
        /// </summary>
        private WeakReference<AlertDialog> _weakReference;

        public TwoInputsPromptPopupBaseViewModel ViewModel
        {
            // Yields null when the DataContext is not a TwoInputsPromptPopupBaseViewModel.
            get => DataContext as TwoInputsPromptPopupBaseViewModel;
            set => DataContext = value;
        }

        public IMvxBindingContext BindingContext { get; set; }

        public object DataContext
        {
            // Backed by the BindingContext created in the constructor, so DataContext can already
            // be assigned in an object initializer.
            get => BindingContext.DataContext;
            set => BindingContext.DataContext = value;
        }

        public AlertDialog WeakAlertDialog
        {
            get
            {
                // Returns null once the dialog has been collected, which is why callers use the
                // null-conditional Dismiss.
                _weakReference.TryGetTarget(out var alertDialog);
                return alertDialog;
            }
            set => _weakReference = new WeakReference<AlertDialog>(value);
        }

        public MvxTwoInputsPromptPopupView(Context context) : base(context)
        {
            Initialize();
            AddBindings();
        }

        /// <summary>
        /// Reverses what AddBindings wired up: it clears the bindings, unhooks the three handlers,
        /// disposes each child view and nulls its field.
        /// </summary>
        protected override void OnDetachedFromWindow()
        {
            base.OnDetachedFromWindow();

            this.ClearAllBindings();

            _title.SafeDispose();
            _title = null;

            _subTitle.SafeDispose();
            _subTitle = null;

            _firstInputTitle.SafeDispose();
            _firstInputTitle = null;

            _secondInputTitle.SafeDispose();
            _secondInputTitle = null;

            _firstInput.SafeDispose();
            _firstInput = null;

            // Handlers are removed before disposal so the native views no longer route events back
            // into this instance.
            _secondInput.EditorAction -= OnSecondInputEditorAction;
            _secondInput.SafeDispose();
            _secondInput = null;

            _cancelButton.Click -= OnCancelButtonClick;
            _cancelButton.SafeDispose();
            _cancelButton = null;

            _okButton.Click -= OnOkButtonClick;
            _okButton.SafeDispose();
            _okButton = null;
        }

        #region Private Methods

        private void AddBindings()
        {
            // DelayBind defers the binding set until a DataContext is present, which the builder
            // supplies right after construction.
            this.DelayBind(() =>
            {
                var set = this.CreateBindingSet<MvxTwoInputsPromptPopupView, TwoInputsPromptPopupBaseViewModel>();

                set.Bind(_title).To(vm => vm.Title);

                set.Bind(_subTitle).To(vm => vm.SubTitle);

                set.Bind(_firstInput).To(vm => vm.FirstInput);

                set.Bind(_firstInput).For(v => v.Hint).To(vm => vm.FirstInputPlaceHolder);

                set.Bind(_firstInputTitle).To(vm => vm.FirstInputTitle);

                set.Bind(_secondInput).To(vm => vm.SecondInput);

                set.Bind(_secondInput).For(v => v.Hint).To(vm => vm.SecondInputPlaceHolder);

                set.Bind(_secondInputTitle).To(vm => vm.SecondInputTitle);

                set.Bind(_cancelButton).For(v => v.Text).To(vm => vm.CancelButtonText);

                set.Bind(_okButton).For(v => v.Text).To(vm => vm.OkButtonText);

                set.Apply();
            });

            _secondInput.EditorAction += OnSecondInputEditorAction;

            // A null TransformationMethod shows the bound button text exactly as given instead of
            // letting the button style transform it, e.g. into capitals.
            _cancelButton.TransformationMethod = null;
            _cancelButton.Clickable = true;
            _cancelButton.Click += OnCancelButtonClick;

            _okButton.TransformationMethod = null;
            _okButton.Clickable = true;
            _okButton.Click += OnOkButtonClick;
        }

        /// <summary>
        /// Must run before AddBindings, because it creates the binding context and fills every
        /// field used there. The context must implement IMvxLayoutInflaterHolder, or the cast
        /// throws.
        /// </summary>
        private void Initialize()
        {
            BindingContext = new MvxAndroidBindingContext(Context, (IMvxLayoutInflaterHolder)Context);

            var view = this.BindingInflate(Resource.Layout.partial_popup_two_input_prompt, this, true);

            _title = view.FindViewById<TextView>(Resource.Id.Title);
            _subTitle = view.FindViewById<TextView>(Resource.Id.SubTitle);

            _firstInput = view.FindViewById<EditText>(Resource.Id.FirstInput);
            _firstInputTitle = view.FindViewById<TextView>(Resource.Id.FirstInputTitle);

            _secondInput = view.FindViewById<EditText>(Resource.Id.SecondInput);
            _secondInputTitle = view.FindViewById<TextView>(Resource.Id.SecondInputTitle);

            _cancelButton = view.FindViewById<Button>(Resource.Id.CancelButton);
            _okButton = view.FindViewById<Button>(Resource.Id.OkButton);
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Any editor action on the second field, whatever its action id, is treated as pressing
        /// OK.
        /// </summary>
        private void OnSecondInputEditorAction(object sender, TextView.EditorActionEventArgs e)
        {
            OnOkButtonClick(sender, EventArgs.Empty);
        }

        /// <summary>
        /// The texts are read straight from the EditTexts at click time. When SaveAsync returns
        /// false the dialog stays open so the user can correct the input.
        /// </summary>
        private async void OnOkButtonClick(object sender, EventArgs e)
        {
            var doubleInput = new DoubleInput
            {
                FirstInput = _firstInput.Text,
                SecondInput = _secondInput.Text
            };

            var result = await ViewModel.SaveAsync(doubleInput);
            if (result)
            {
                WeakAlertDialog?.Dismiss();
            }
        }

        private void OnCancelButtonClick(object sender, EventArgs e)
        {
            WeakAlertDialog?.Dismiss();
        }

        #endregion
    }
}
