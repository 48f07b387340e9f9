/*
 * An Android activity for the launch screen: title and description text, two learn-more links, up
 * to two optional checkboxes and yes/no buttons, all driven by MvvmCross bindings to
 * InitializationAppLaunchViewModel. OnViewModelSet inflates the layout, OnCreate then looks up
 * every widget, and SetBindings runs last because the bound property setters touch those widgets
 * directly. The first checkbox gates the yes button, both when its bound checked state changes and
 * again on every resume.
 */
using Android.App;
using Android.Content.PM;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using Com.Airbnb.Lottie;
using RenroFen.Droid.Extensions;
using RenroFen.Utils;
using RenroFen.ViewModels;
using MvvmCross;
using MvvmCross.Binding.BindingContext;

namespace RenroFen.Droid.Views.Login
{
    /// <summary>
    /// Handling orientation and screen-size changes in place keeps the activity from being
    /// recreated on rotation, so OnCreate, the widget lookups and the bindings run once and the
    /// checkbox state stays.
    /// </summary>
    [Activity(Theme = "@style/Theme.AppCompat.Light.NoActionBar.FullScreen", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class InitializationAppLaunchView : BaseView
    {
        TextView _mainTitleLabel;
        TextView _firstDescriptionLabel;
        TextView _secondDescriptionLabel;
        TextView _learnMoreLabel;
        TextView _secondLearnMoreLabel;
        TextView _additionalInformationLabel;
        
        CheckBox _firstCheckBox;
        CheckBox _secondCheckBox;
        Button _yesButton;
        Button _noButton;

        string _yesMessage;
        string _noMessage;
        string _icon;
        string _firstCheckBoxMessage;
        string _secondCheckBoxMessage;
        
        /// <summary>
        /// Backing state for IsAnimationShown; the view model sets it through the binding.
        /// </summary>
        bool _isAnimationShown;
        
        RelativeLayout _dataSharingLayout;
        LinearLayout _buttonsContainer;
        ImageView _logo;

        View _firstSeparatorView;
        View _secondSeparatorView;

        LottieAnimationView _lottieAnimation;
        
        /// <summary>
        /// Hides the base property with a typed view. The as cast yields null if the base view
        /// model is of any other type.
        /// </summary>
        public new InitializationAppLaunchViewModel ViewModel
        {
            get => base.ViewModel as InitializationAppLaunchViewModel;
            set => base.ViewModel = value;
        }

        public bool IsAnimationShown
        { 
            get => _isAnimationShown;
            // When true, both buttons are made visible and the bundled Lottie asset starts
            // playing. When false, only the animation is removed, and the buttons keep whatever
            // visibility the message setters gave them.
            set
            {
                _isAnimationShown = value;
                if (_isAnimationShown)
                {
                    _yesButton.Visibility = ViewStates.Visible;
                    _noButton.Visibility = ViewStates.Visible;
                    _lottieAnimation.Visibility = ViewStates.Visible;
                    _lottieAnimation.SetAnimation("PushNotificationsAnimation.json");
                    _lottieAnimation.PlayAnimation();
                }
                else
                {
                    _lottieAnimation.Visibility = ViewStates.Gone;
                }
            }
        }

        public string YesMessage 
        { 
            get => _yesMessage;
            set 
            {
                _yesMessage = value;
                // An empty or null text leaves the yes button Invisible, which keeps its layout
                // space, while the no button below collapses to Gone. For example, YesMessage ""
                // with NoMessage "Later" still reserves the yes slot.
                if (!string.IsNullOrEmpty(_yesMessage))
                {
                    _yesButton.Visibility = ViewStates.Visible;
                    _yesButton.Text = _yesMessage;
                }
                else
                {
                    _yesButton.Visibility = ViewStates.Invisible;
                }
            }
        }

        public string NoMessage 
        { 
            get => _noMessage;
            set 
            {
                _noMessage = value;
                if (!string.IsNullOrEmpty(_noMessage))
                {
                    _noButton.Visibility = ViewStates.Visible;
                    _noButton.Text = _noMessage;
                }
                else
                {
                    _noButton.Visibility = ViewStates.Gone;
                }
            }
        }

        public string FirstCheckBoxMessage
        {
            get => _firstCheckBoxMessage;
            set
            {
                _firstCheckBoxMessage = value;
                // The checkbox and its separator are shown or removed together, so a missing
                // message leaves no stray divider.
                if (!string.IsNullOrEmpty(_firstCheckBoxMessage))
                {
                    _firstCheckBox.Visibility = ViewStates.Visible;
                    _firstSeparatorView.Visibility = ViewStates.Visible;
                    _firstCheckBox.Text = _firstCheckBoxMessage;
                }
                else
                {
                    _firstCheckBox.Visibility = ViewStates.Gone;
                    _firstSeparatorView.Visibility = ViewStates.Gone;
                }
            }
        }

        public bool IsFirstCheckBoxChecked
        {
            get => _firstCheckBox.Checked;
            set
            {
                // While the first checkbox is hidden, a bound value is ignored and the yes
                // button's Enabled state is left untouched. This means a screen without the
                // checkbox never has its button disabled by this property.
                if(_firstCheckBox.Visibility != ViewStates.Visible) return;
                
                _firstCheckBox.Checked = value;
                // Ticking the checkbox enables the yes button and unticking disables it; checked
                // false leaves the yes button greyed out.
                _yesButton.Enabled = value;
            }
        }
        
        public string SecondCheckBoxMessage
        {
            get => _secondCheckBoxMessage;
            set
            {
                _secondCheckBoxMessage = value;
                if (!string.IsNullOrEmpty(_secondCheckBoxMessage))
                {
                    _secondCheckBox.Visibility = ViewStates.Visible;
                    _secondSeparatorView.Visibility = ViewStates.Visible;
                    _secondCheckBox.Text = _secondCheckBoxMessage;
                }
                else
                {
                    _secondCheckBox.Visibility = ViewStates.Gone;
                    _secondSeparatorView.Visibility = ViewStates.Gone;
                }
            }
        }
        
        public override void OnBackPressed()
        {
            // Back sends the whole task to the background instead of finishing the activity, so
            // the user cannot leave the screen by going back.
            MoveTaskToBack(true);
        }
        
        protected override void OnCreate(Android.OS.Bundle bundle)
        {
            // The view model is set during base.OnCreate, which calls OnViewModelSet and sets the
            // content view; the FindViewById calls below depend on that layout already being in
            // place.
            base.OnCreate(bundle);
            
            _dataSharingLayout = FindViewById<RelativeLayout>(Resource.Id.data_sharing_screen);
            _buttonsContainer = FindViewById<LinearLayout>(Resource.Id.buttons_container);
            
            _yesButton = FindViewById<Button>(Resource.Id.yes_button);
            _noButton = FindViewById<Button>(Resource.Id.no_button);
            
            _mainTitleLabel = FindViewById<TextView>(Resource.Id.title_text_view);
            
            _firstDescriptionLabel = FindViewById<TextView>(Resource.Id.description_first_text_view);
            _secondDescriptionLabel = FindViewById<TextView>(Resource.Id.description_second_text_view);

            _learnMoreLabel = FindViewById<TextView>(Resource.Id.learn_more_text_view);
            _secondLearnMoreLabel = FindViewById<TextView>(Resource.Id.second_learn_more_text_view);
            
            _additionalInformationLabel = FindViewById<TextView>(Resource.Id.additional_information_text_view);
            _firstCheckBox = FindViewById<CheckBox>(Resource.Id.first_check_box);
            _secondCheckBox = FindViewById<CheckBox>(Resource.Id.second_check_box);
            _firstSeparatorView = FindViewById<View>(Resource.Id.first_separator_view);
            _secondSeparatorView = FindViewById<View>(Resource.Id.second_separator_view);

            _lottieAnimation = FindViewById<LottieAnimationView>(Resource.Id.lottie_animation_view);
            
            // The background is forced to white in code, regardless of what the layout declares.
            _dataSharingLayout.SetBackgroundColor(Color.White);

            // Registers this activity with the CrossCurrentActivity plugin, so plugin code asking
            // for the current activity gets this screen.
            Plugin.CurrentActivity.CrossCurrentActivity.Current.Activity = this;
        
            // Must run after every field above is assigned, since applying the bindings calls
            // setters that dereference these widgets.
            SetBindings();
        }

        protected override void OnViewModelSet()
        {
            base.OnViewModelSet();
            SetContentView(Resource.Layout.activity_initialization_app_launch);
        }

        protected override void OnResume()
        {
            base.OnResume();
            // Re-applies the yes-button gate on each resume, only when the first checkbox is
            // shown. For example, a checkbox that was left unchecked keeps the yes button disabled
            // after the app returns from the background.
            if (_firstCheckBox.Visibility != ViewStates.Visible) return;
            
            _yesButton.Enabled = _firstCheckBox.Checked;
        }

        protected override void OnDestroy()
        {
            // After base teardown, the project's disposal helpers are called on the labels,
            // checkboxes and root layout. The layout field is passed by ref so the helper can
            // reset it.
            base.OnDestroy();
            
            _mainTitleLabel.SafeDispose();
            _firstDescriptionLabel.SafeDispose();
            _secondDescriptionLabel.SafeDispose();
            _learnMoreLabel.SafeDispose();
            _secondLearnMoreLabel.SafeDispose();
            _additionalInformationLabel.SafeDispose();
            _firstCheckBox.SafeDispose();
            _secondCheckBox.SafeDispose();
            this.DisposeAndNullify(ref _dataSharingLayout);
        }
        
        private void SetBindings()
        {
            var set = this.CreateBindingSet<InitializationAppLaunchView, InitializationAppLaunchViewModel>();
            // Custom view properties are bound on this activity, so their setters can update
            // several widgets at once, such as a checkbox together with its separator.
            set.Bind(this).For(v => v.IsAnimationShown).To(vm => vm.IsAnimationShown);
            
            set.Bind(this).For(v => v.YesMessage).To(vm => vm.InitializationButtonConfirmationText);
            set.Bind(this).For(v => v.NoMessage).To(vm => vm.InitializationButtonRefusalText);
            // Button taps go to view model commands. Any enabled state a command reports is
            // separate from the checkbox gate that this view sets.
            set.Bind(_yesButton).For("Click").To(vm => vm.ConfirmationCommand);
            set.Bind(_noButton).For("Click").To(vm => vm.RefusalCommand);
            // The first checkbox reaches the view model through its toggle command; the second is bound by Checked below.
            set.Bind(_firstCheckBox).For("Click").To(vm => vm.FirstCheckboxToggleCommand);
            set.Bind(_learnMoreLabel).For("Click").To(vm => vm.LearnMoreCommand);
            set.Bind(_secondLearnMoreLabel).For("Click").To(vm => vm.SecondLearnMoreCommand);
            // Label texts are routed through the BindableTextWithHtml extension target rather than
            // bound to Text directly.
            set.Bind(this).For(v => v._mainTitleLabel.BindableTextWithHtml()).To(vm => vm.InitializationScreenTitle);
            set.Bind(this).For(v => v._firstDescriptionLabel.BindableTextWithHtml()).To(vm => vm.InitializationScreenFirstText);
            set.Bind(this).For(v => v._secondDescriptionLabel.BindableTextWithHtml()).To(vm => vm.InitializationScreenSecondText);
            set.Bind(this).For(v => v._learnMoreLabel.BindableTextWithHtml()).To(vm => vm.InitializationScreenLearnMoreText);
            set.Bind(this).For(v => v._secondLearnMoreLabel.BindableTextWithHtml()).To(vm => vm.InitializationScreenSecondLearnMoreText);
            set.Bind(this).For(v => v.SecondCheckBoxMessage).To(vm => vm.InitializationScreenSecondCheckboxText);
            // The checkbox messages decide visibility, which the IsFirstCheckBoxChecked setter
            // reads as its guard.
            set.Bind(this).For(v => v.FirstCheckBoxMessage).To(vm => vm.InitializationScreenFirstCheckboxText);
            set.Bind(this).For(v => v._additionalInformationLabel.BindableTextWithHtml()).To(vm => vm.InitializationAdditionalInformationText);
            set.Bind(this).For(v => v.IsFirstCheckBoxChecked).To(vm => vm.IsFirstCheckboxChecked);
            // The second checkbox's Checked value is bound straight to the widget; it has no
            // effect on the yes button.
            set.Bind(this).For(v => v._secondCheckBox.Checked).To(vm => vm.IsSecondCheckboxChecked);
            set.Apply();
        }
    }
}
