/*
 * Runs the start-up screen, which offers two choice buttons and then switches to a download
 * progress area. All its texts, its animation and its state come from InitializationViewModel
 * through bindings to the setter properties below. IsDownloadStarted swaps the button area for the
 * progress area, and ProgressValue moves the bar. The activity also reports whether it is in the
 * foreground and keeps one action to run on the next resume. It tracks both through OnResume and
 * OnPause, so callers can hold back work while the app is in the background.
 */
using System;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Xamarin.Essentials;
using Java.Interop;
using System.Linq;
using Plugin.CurrentActivity;
using MvvmCross.Binding.BindingContext;
using RenroFen.Droid.Extensions;

namespace RenroFen.Droid.Views.Login
{
    [Activity(ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize, Theme = "@style/Theme.AppCompat.Light.NoActionBar.FullScreen")]
    public class InitializationView : BaseView, Droid.Services.IActivityStateService
    {
        new public ViewModels.InitializationViewModel ViewModel
        {
            get { return base.ViewModel as ViewModels.InitializationViewModel; }
            set { base.ViewModel = value; }
        }

        TextView _mainTitleLabel, _mainDescriptionLabel;
        ProgressBar _progress;
        Button _yesButton, _noButton;
        /// <summary>
        /// Holds at most one deferred action. CallOnBackOnForeground sets it, and OnResume clears
        /// it after running it.
        /// </summary>
        Action _callWhenBackOnForeground;
        double _progressValue;
        bool _isDownloadStarted;
        string _yesMessage;
        string _noMessage;
        string _iconAnimation;
        /// <summary>
        /// Starts as true, so a check made before the first OnPause reports foreground.
        /// </summary>
        bool _isInForeground = true;

        RelativeLayout _dataPackageLayout;
        LinearLayout _buttonsContainer;
        LinearLayout _downloadProgressContainer;
        Com.Airbnb.Lottie.LottieAnimationView _lottieAnimation;


        public string IconAnimation
        {
            get
            {
                return _iconAnimation;
            }
            set
            {
                _iconAnimation = value;
                // A null or empty name leaves the current animation and visibility unchanged.
                // Otherwise the name gets a .json suffix (for example, "spinner" plays
                // spinner.json) and the button area is shown.
                if (!string.IsNullOrEmpty(_iconAnimation))
                {
                    _buttonsContainer.Visibility = ViewStates.Visible;
                    _lottieAnimation.SetAnimation(_iconAnimation + ".json");
                    _lottieAnimation.PlayAnimation();
                }
            }
        }

        public double ProgressValue
        {
            get
            {
                return _progressValue;
            }
            set
            {
                _progressValue = value;
                // The value is kept in the field even while the bar has not been resolved.
                if (_progress != null)
                {
                    // The bar takes whole numbers. Math.Round uses banker's rounding by default,
                    // so 42.6 shows as 43 but 42.5 shows as 42.
                    _progress.Progress = (int)Math.Round (value);
                }
            }
        }

        public string YesMessage
        {
            get
            {
                return _yesMessage;
            }
            set
            {
                _yesMessage = value;
                // A null or empty text leaves the button Invisible but still taking its layout
                // space.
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

        public bool IsDownloadStarted
        {
            get { return _isDownloadStarted; }
            set
            {
                _isDownloadStarted = value;
                // Only one of the two areas is visible at a time. True hides the buttons and shows
                // progress, and false does the reverse.
                if (_isDownloadStarted)
                {
                    _buttonsContainer.Visibility = ViewStates.Invisible;
                    _downloadProgressContainer.Visibility = ViewStates.Visible;
                }
                else
                {
                    _buttonsContainer.Visibility = ViewStates.Visible;
                    _downloadProgressContainer.Visibility = ViewStates.Invisible;
                }
            }
        }

        public string NoMessage
        {
            get
            {
                return _noMessage;
            }
            set
            {
                _noMessage = value;
                // Same visibility rule as YesMessage, applied to the second button.
                if (!string.IsNullOrEmpty(_noMessage))
                {
                    _noButton.Visibility = ViewStates.Visible;
                    _noButton.Text = _noMessage;
                }
                else
                {
                    _noButton.Visibility = ViewStates.Invisible;
                }
            }
        }

        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults)
        {
            // Always forwards to Xamarin.Essentials, since an empty array comes from a cancelled
            // request that must still complete.
            Platform.OnRequestPermissionsResult(requestCode, permissions, grantResults);

            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        }

        public override void OnBackPressed()
        {
            // Back moves the task to the background, so this screen stays alive instead of
            // closing.
            MoveTaskToBack(true);
        }

        /// <summary>
        /// Export makes this method callable from Java under that name. All it does is finish the
        /// activity.
        /// </summary>
        [Export("InitializationCloseActivityBackdoor")]
        public void InitializationCloseActivityBackdoor()
        {
            Finish();
        }

        protected override void OnStart()
        {
            base.OnStart();

            // Every start shows the progress area only while a download is in progress.
            _downloadProgressContainer.Visibility = _isDownloadStarted ? ViewStates.Visible : ViewStates.Invisible;
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            _dataPackageLayout = FindViewById<RelativeLayout>(Resource.Id.initPanel);
            _buttonsContainer = FindViewById<LinearLayout>(Resource.Id.buttonsContainer);
            _downloadProgressContainer = FindViewById<LinearLayout>(Resource.Id.progressContainer);
            _lottieAnimation = FindViewById<Com.Airbnb.Lottie.LottieAnimationView>(Resource.Id.downloadLottieAnimation);
            _yesButton = FindViewById<Button>(Resource.Id.sign_in_btn);
            _noButton = FindViewById<Button>(Resource.Id.sign_skip_btn);
            _progress = FindViewById<ProgressBar>(Resource.Id.download_progress);
            _mainTitleLabel = FindViewById<TextView>(Resource.Id.title_text);
            _mainDescriptionLabel = FindViewById<TextView>(Resource.Id.description_text);

            _dataPackageLayout.SetBackgroundColor(Android.Graphics.Color.White);

            // Makes this activity the one returned to code that asks CrossCurrentActivity for the
            // current activity.
            CrossCurrentActivity.Current.Activity = this;

            // Bindings come last because their setters use the buttons, containers and Lottie view
            // found above.
            SetBindings();
        }

        protected override void OnResume()
        {
            base.OnResume();

            _isInForeground = true;

            // The stored action runs only once and is then cleared. It runs before the view model
            // is told that the app is back in the foreground.
            if (_callWhenBackOnForeground != null)
            {
                _callWhenBackOnForeground();
                _callWhenBackOnForeground = null;
            }

            ViewModel.OnAppEnteredForeground();
        }

        protected override void OnPause()
        {
            base.OnPause();

            // From here until the next OnResume, IsActivityInForeground returns false.
            _isInForeground = false;
        }

        protected override void OnViewModelSet()
		{
			base.OnViewModelSet();

			SetContentView(Resource.Layout.activity_initialisation_loading);
		}

        protected override void OnDestroy()
        {
            base.OnDestroy();

            // These run after base.OnDestroy. The layout field is passed by ref so that the helper
            // can change the field itself.
            _progress.SafeDispose();
            _mainTitleLabel.SafeDispose();
            _mainDescriptionLabel.SafeDispose();
            DisposeAndNullify(ref _dataPackageLayout);
        }

        void SetBindings()
        {
            var bindingsSet = this.CreateBindingSet<InitializationView, ViewModels.InitializationViewModel>();

            bindingsSet.Bind<InitializationView>(this)
                       .For(v => v.IconAnimation)
                       .To(vm => vm.IconAnimation);

            bindingsSet.Bind<InitializationView>(this)
                       .For(v => v.ProgressValue)
                       .To(vm => vm.ProgressValue);

            bindingsSet.Bind<InitializationView>(this)
                       .For(v => v.YesMessage)
                       .To(vm => vm.InitializationButtonConfirmationText);

            bindingsSet.Bind<InitializationView>(this)
                       .For(v => v.NoMessage)
                       .To(vm => vm.InitializationButtonRefusalText);

            // Taps on the two buttons execute the confirmation and refusal commands.
            bindingsSet.Bind(_yesButton).For("Click").To(vm => vm.ConfirmationCommand);
            bindingsSet.Bind(_noButton).For("Click").To(vm => vm.RefusalCommand);

            bindingsSet.Bind<InitializationView>(this)
                       .For(v => v.IsDownloadStarted)
                       .To(vm => vm.IsDownloadStarted);

            // No For is given, so the library's default target for a TextView, its text, is bound.
            bindingsSet.Bind(_mainTitleLabel)
                       .To(vm => vm.InitializationScreenTitle);

            bindingsSet.Bind(_mainDescriptionLabel)
                       .To(vm => vm.InitializationScreenText);

            bindingsSet.Apply();
        }

        /// <summary>
        /// Returns true between OnResume and OnPause, and false from OnPause until the next resume.
        /// </summary>
        public bool IsActivityInForeground()
        {
            return _isInForeground;
        }

        /// <summary>
        /// Replaces any action already waiting. The action runs on the next OnResume even if the
        /// activity is in the foreground now, and it never runs if no resume follows.
        /// </summary>
        public void CallOnBackOnForeground(Action action)
        {
            _callWhenBackOnForeground = action;
        }
    }
}
