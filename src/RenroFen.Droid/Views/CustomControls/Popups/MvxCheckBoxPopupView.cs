/*
 * A popup body with a title, an optional subtitle, a scrollable message, a tappable checkbox row
 * and an OK button, whose texts, checkbox state and two commands come through MvvmCross bindings
 * to its data context. Tapping the row runs ToggleCommand, and the view model's resulting checkbox
 * state flows back one way to redraw the SVG. OK runs SaveCommand and then dismisses the dialog
 * hosting the view. Detaching from the window clears the bindings, unhooks the clicks and releases
 * every child view.
 */
using System;
using System.Linq.Expressions;

using Android.App;
using Android.Content;
using Android.Text.Method;
using Android.Views;
using Android.Widget;

using MvvmCross.Base;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.Views;

using RenroFen.Droid.Converters;
using RenroFen.Droid.Extensions;
using RenroFen.ViewModels.Controls.Popups;

namespace RenroFen.Droid.Views.CustomControls.Popups
{
    public class MvxCheckBoxPopupView: LinearLayout, IMvxBindingContextOwner, IMvxDataConsumer
    {
        private TextView _title;
        private TextView _subTitle;
        private TextView _message;
        private FFImageLoading.Views.ImageViewAsync _checkImageView;
        private LinearLayout _checkBoxContainer;
        private TextView _checkBoxTextView;
        private Button _okButton;
        private bool _isCheckBoxChecked;
        /// <summary>
        /// Holds the hosting dialog weakly so that this view does not keep it alive.
        /// </summary>
        private WeakReference<AlertDialog> _weakReference;

        public MvxCheckBoxPopupView(Context context) : base(context)
        {
            // Initialize must run first, because it creates the binding context and finds the
            // child views that AddBindings subscribes to.
            Initialize();
            AddBindings();
        }

        public CheckBoxPopupBaseViewModel ViewModel
        {
            get => DataContext as CheckBoxPopupBaseViewModel;
            set => DataContext = value;
        }

        public IMvxBindingContext BindingContext { get; set; }

        public object DataContext
        {
            get => BindingContext.DataContext;
            set => BindingContext.DataContext = value;
        }

        public System.Windows.Input.ICommand ToggleCommand { get; set; }

        public System.Windows.Input.ICommand SaveCommand { get; set; }

        public bool IsCheckBoxChecked
        {
            get => _isCheckBoxChecked;
            set
            {
                _isCheckBoxChecked = value;

                // Setting this property only swaps the image. The value arrives here from the view
                // model and is never pushed back, because the binding is one-way.
                var source = _isCheckBoxChecked ? "CheckboxChecked.svg" : "CheckboxUnchecked.svg";

                _checkImageView.LoadSvg(source);
            }
        }

        public AlertDialog WeakAlertDialog
        {
            get
            {
                AlertDialog result = null;
                // Returns null when no dialog was set or when it has already been collected.
                _weakReference?.TryGetTarget(out result);
                return result;
            }
            set => _weakReference = new WeakReference<AlertDialog>(value);
        }

        protected override void OnDetachedFromWindow()
        {
            base.OnDetachedFromWindow();

            // Bindings are cleared before the views are nulled, so no late update can reach
            // IsCheckBoxChecked after _checkImageView is gone.
            this.ClearAllBindings();

            _title.SafeDispose();
            _title = null;

            _subTitle.SafeDispose();
            _subTitle = null;

            _message.SafeDispose();
            _message = null;

            _checkImageView.SafeDispose();
            _checkImageView = null;

            _checkBoxTextView.SafeDispose();
            _checkBoxTextView = null;

            _checkBoxContainer.Click -= OnToggle_Clicked;
            _checkBoxContainer.SafeDispose();
            _checkBoxContainer = null;

            _okButton.Click -= OnOkButtonClick;
            _okButton.SafeDispose();
            _okButton = null;
        }

        private void AddBindings()
        {
            // DelayBind defers building the binding set until the binding context receives its
            // data context.
            this.DelayBind(() =>
           {
               var set = this.CreateBindingSet<MvxCheckBoxPopupView, ElectricalTreeChangesViewModel>();

               set.Bind(_title).To(vm => vm.Title);
               set.Bind(_subTitle).To(vm => vm.SubTitle);
               set.Bind(_subTitle).For(v => v.Visibility).To(vm => vm.SubTitle).WithConversion(new StringToVisibilityValueConverter());
               set.Bind(_message).To(vm => vm.Message);
               set.Bind(_checkBoxTextView).To(vm => vm.CheckBoxText);
               set.Bind(_okButton).For(v => v.Text).To(vm => vm.OkButtonText);
               // The checked state and both commands flow only from the view model to the view.
               set.Bind(this).For(v => v.IsCheckBoxChecked).To(vm => vm.IsCheckboxChecked).OneWay();
               set.Bind(this).For(v => v.ToggleCommand).To(vm => vm.ToggleCommand).OneWay();
               set.Bind(this).For(v => v.SaveCommand).To(vm => vm.SaveCommand).OneWay();

               set.Apply();
           });

            _checkBoxContainer.Click += OnToggle_Clicked;

            _okButton.Clickable = true;
            _okButton.Click += OnOkButtonClick;
        }

        private void Initialize()
        {
            // The cast requires the hosting Context to implement IMvxLayoutInflaterHolder, and it
            // throws InvalidCastException otherwise.
            BindingContext = new MvxAndroidBindingContext(Context, (IMvxLayoutInflaterHolder)Context);

            // Inflates the layout with this view as its parent, so the children found below belong
            // to this view.
            var view = this.BindingInflate(Resource.Layout.MvxCheckBoxPopupView, this);

            _checkImageView = view.FindViewById<FFImageLoading.Views.ImageViewAsync>(Resource.Id.checkboxImageView);

            // Shows the unchecked image until a bound value arrives.
            _checkImageView.LoadSvg("CheckboxUnchecked.svg");

            _title = view.FindViewById<TextView>(Resource.Id.titleTextView);
            _subTitle = view.FindViewById<TextView>(Resource.Id.subTitleTextView);
            _message = view.FindViewById<TextView>(Resource.Id.messageTextView);
            _checkBoxContainer = view.FindViewById<LinearLayout>(Resource.Id.checkBoxContainerView);
            _checkBoxTextView = view.FindViewById<TextView>(Resource.Id.checkBoxTextView);
            _okButton = view.FindViewById<Button>(Resource.Id.okButton);

            // Lets a message longer than the TextView scroll inside it.
            _message.MovementMethod = new ScrollingMovementMethod();
        }

        private void OnToggle_Clicked(object sender, EventArgs e)
        {
            // A missing command counts as not executable, so the tap is ignored.
            if (ToggleCommand?.CanExecute(null) ?? false)
            {
                ToggleCommand.Execute(null);
            }
        }

        private void OnOkButtonClick(object sender, EventArgs e)
        {
            if (SaveCommand?.CanExecute(null) ?? false)
            {
                SaveCommand.Execute(null);
            }

            // The dialog is dismissed even when SaveCommand is null or cannot execute.
            WeakAlertDialog?.Dismiss();
        }
    }
}
