/*
 * Shows a prompt with a title, subtitle, text input and two buttons, bound to an
 * InputPromptPopupBaseViewModel, and dismisses its owning dialog. The constructor sets up the
 * binding context, inflates the layout and finds the child views. It then queues bindings that
 * apply once a data context is set, and hooks the button and editor events. OK and the keyboard
 * editor action both save through the view model and close the dialog only on success. Cancel
 * closes it without saving. The dialog is held weakly and must be assigned after it is created.
 * Detaching from the window clears the bindings, unhooks the handlers and disposes the child
 * views.
 */
using System;

using Android.Content;
using Android.Views;
using Android.Widget;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.Views;
using RenroFen.Droid.Extensions;
using RenroFen.ViewModels.Controls.Popups;

namespace RenroFen.Droid.Views.CustomControls.Popups
{
	public class MvxInputPromptPopupView : LinearLayout, IMvxBindingContextOwner
	{
		TextView _title;
		TextView _subTitle;
		EditText _input;
		Button _cancelButton;
		Button _okButton;

		System.WeakReference<Android.App.AlertDialog> _weakReference;

		/// <summary>
		/// Initialize must run first, because AddBindings subscribes to events on the views that
		/// Initialize looks up.
		/// </summary>
		public MvxInputPromptPopupView(Context context) : base(context)
		{
			Initialize();
			AddBindings();
		}

		public InputPromptPopupBaseViewModel ViewModel
		{
			get { return DataContext as InputPromptPopupBaseViewModel; }
			set { DataContext = value; }
		}

		public IMvxBindingContext BindingContext { get; set; }

		/// <summary>
		/// Forwards to BindingContext, which exists once the constructor has run, so an object
		/// initializer can set this. The first set also triggers the DelayBind bindings.
		/// </summary>
		public object DataContext
		{
			get => BindingContext.DataContext;
			set => BindingContext.DataContext = value;
		}

		/// <summary>
		/// Held through a weak reference so the view does not keep its dialog alive. The getter
		/// yields null once the dialog has been collected.
		/// </summary>
		public Android.App.AlertDialog WeakAlertDialog
		{
			get
			{
				_weakReference.TryGetTarget(out Android.App.AlertDialog alertDialog);
				return alertDialog;
			}
			set
			{
				_weakReference = new System.WeakReference<Android.App.AlertDialog>(value);
			}
		}

		protected override void OnDetachedFromWindow()
		{
			base.OnDetachedFromWindow();

			// Bindings are cleared before the bound views are disposed and nulled, so no binding
			// writes to a released view.
			this.ClearAllBindings();

			_title?.SafeDispose();
			_title = null;

			_subTitle?.SafeDispose();
			_subTitle = null;

			_input.EditorAction -= OnEditNameEditorAction;
			_input?.SafeDispose();
			_input = null;

			_cancelButton.Click -= OnCancelButtonClick;
			_cancelButton?.SafeDispose();
			_cancelButton = null;

			_okButton.Click -= OnOkButtonClickAsync;
			_okButton?.SafeDispose();
			_okButton = null;
		}

		void AddBindings()
		{
			// DelayBind defers the binding set until a data context is available, since the view
			// is constructed before DataContext is assigned.
			this.DelayBind(() =>
			{
				var bindingSet = this.CreateBindingSet<MvxInputPromptPopupView, InputPromptPopupBaseViewModel>();

				//Title
				bindingSet.Bind(_title).To(vm => vm.Title);
				bindingSet.Bind(_subTitle).To(vm => vm.SubTitle);

				//Input
				bindingSet.Bind(_input).To(vm => vm.Input);

				//Buttons
				bindingSet.Bind(_cancelButton).For(v => v.Text).To(vm => vm.CancelButtonText);
				bindingSet.Bind(_okButton).For(v => v.Text).To(vm => vm.OkButtonText);

				bindingSet.Apply();
			});

			_input.EditorAction += OnEditNameEditorAction;

			// Removing the transformation method shows the bound button text exactly as given,
			// without a style-applied transformation such as all-caps.
			_cancelButton.TransformationMethod = null;
			_cancelButton.Clickable = true;
			_cancelButton.Click += OnCancelButtonClick;
			_okButton.TransformationMethod = null;
			_okButton.Clickable = true;
			_okButton.Click += OnOkButtonClickAsync;
		}

		void Initialize()
		{
			// The context is cast to IMvxLayoutInflaterHolder, so the view must be created from a
			// context implementing it, or the cast throws.
			BindingContext = new MvxAndroidBindingContext(this.Context, (IMvxLayoutInflaterHolder)this.Context, null);
			// Inflates with attachToRoot true, so the layout's views become children of this
			// LinearLayout and can be found from the returned view.
			var view = this.BindingInflate(Resource.Layout.fragment_mvx_input_prompt_popup, this, true);

			_title = view.FindViewById<TextView>(Resource.Id.popupInput_Tv_Title);
			_subTitle = view.FindViewById<TextView>(Resource.Id.popupInput_Tv_SubTitle);
			_input = view.FindViewById<EditText>(Resource.Id.popupInput_Et_Input);
			_cancelButton = view.FindViewById<Button>(Resource.Id.popupInput_Bt_Cancel);
			_okButton = view.FindViewById<Button>(Resource.Id.popupInput_Bt_Ok);
		}

		/// <summary>
		/// Any editor action on the input, such as the keyboard's done key, runs the same
		/// save-and-close path as the OK button.
		/// </summary>
		private void OnEditNameEditorAction(object sender, TextView.EditorActionEventArgs e)
		{
			OnOkButtonClickAsync(sender, EventArgs.Empty);
		}

		private async void OnOkButtonClickAsync(object sender, EventArgs e)
		{
			// When SaveAsync returns false the dialog stays open, so the user can change the input
			// and try again.
			if (await ViewModel.SaveAsync())
			{
				WeakAlertDialog?.Dismiss();
			}
		}

		private void OnCancelButtonClick(object sender, EventArgs e)
		{
			WeakAlertDialog?.Dismiss();
		}
	}
}
