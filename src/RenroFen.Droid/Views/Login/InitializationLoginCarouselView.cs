/*
 * Shows a three-slide onboarding carousel with skip and login buttons. OnCreate finds the buttons
 * and pager, copies each slide's image, title and message from the view model into fixed items for
 * LoginCarouselAdapter, and then binds the button texts and clicks to the view model. The button
 * texts arrive through the SkipMessage and LoginMessage properties, whose setters drive the
 * buttons directly. The bindings are therefore applied only after the buttons have been found.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.ViewPager.Widget;
using RenroFen.Droid.Views.Initialization;
using Plugin.CurrentActivity;
using MvvmCross.Binding.BindingContext;
using RenroFen.ViewModels;

namespace RenroFen.Droid.Views.Login
{
    [Activity(ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize, Theme = "@style/Theme.AppCompat.Light.NoActionBar.FullScreen", ScreenOrientation = ScreenOrientation.Portrait)]
    public class InitializationLoginCarouselView : BaseView
    {
        /// <summary>
        /// Hides the base property behind a typed one. The as cast returns null rather than
        /// throwing when the view model is of another type.
        /// </summary>
        new public InitializationLoginCarouselViewModel ViewModel
        {
            get { return base.ViewModel as InitializationLoginCarouselViewModel; }
            set { base.ViewModel = value; }
        }

        /// <summary>
        /// Back sends the whole task to the background instead of finishing, so the carousel is not
        /// closed by back.
        /// </summary>
        public override void OnBackPressed()
        {
            MoveTaskToBack(true);
        }

        private string _skipMessage;
        public string SkipMessage
        {
            get
            {
                return _skipMessage;
            }
            set
            {
                _skipMessage = value;
                // A null or empty text makes the button Invisible, which still keeps its space in
                // the layout. Any other text shows the button with that label.
                if (!string.IsNullOrEmpty(_skipMessage))
                {
                    _skipButton.Visibility = ViewStates.Visible;
                    _skipButton.Text = _skipMessage;
                }
                else
                {
                    _skipButton.Visibility = ViewStates.Invisible;
                }
            }
        }

        private string _loginMessage;
        public string LoginMessage
        {
            get
            {
                return _loginMessage;
            }
            set
            {
                _loginMessage = value;
                // Same rule as SkipMessage, applied to the login button.
                if (!string.IsNullOrEmpty(_loginMessage))
                {
                    _loginButton.Visibility = ViewStates.Visible;
                    _loginButton.Text = _loginMessage;
                }
                else
                {
                    _loginButton.Visibility = ViewStates.Invisible;
                }
            }
        }

        Button _skipButton, _loginButton;
        ViewPager _viewPager;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            _skipButton = FindViewById<Button>(Resource.Id.sign_skip_btn);
            _loginButton = FindViewById<Button>(Resource.Id.sign_in_btn);
            _viewPager = FindViewById<ViewPager>(Resource.Id.login_carousel_pager);

            // The slide data is read once here and is not bound, so later changes to the view
            // model's slide properties never reach the pager.
            LoginCarouselItem[] items =
            {
                new LoginCarouselItem()
                {
                    Image = ViewModel.FirstSlideImage,
                    Title = ViewModel.FirstSlideTitle,
                    Message = ViewModel.FirstSlideMessage
                },
                new LoginCarouselItem()
                {
                    Image = ViewModel.SecondSlideImage,
                    Title = ViewModel.SecondSlideTitle,
                    Message = ViewModel.SecondSlideMessage
                },
                new LoginCarouselItem()
                {
                    Image = ViewModel.ThirdSlideImage,
                    Title = ViewModel.ThirdSlideTitle,
                    Message = ViewModel.ThirdSlideMessage
                },
            };

            LoginCarouselAdapter adapter = new LoginCarouselAdapter(SupportFragmentManager, new LoginCarouselItems(items));
            _viewPager.Adapter = adapter;

            // Must come after the FindViewById calls, because applying the bindings can push
            // values into SkipMessage and LoginMessage, whose setters use the buttons.
            SetBindings();
            // Registers this activity as the current one for any code that looks it up through
            // CrossCurrentActivity.
            CrossCurrentActivity.Current.Activity = this;
        }

		protected override void OnViewModelSet()
		{
			base.OnViewModelSet();

			SetContentView(Resource.Layout.initialization_login_carousel);
		}

        void SetBindings()
        {
            var bindingsSet = this.CreateBindingSet<InitializationLoginCarouselView, InitializationLoginCarouselViewModel>();

            bindingsSet.Bind<InitializationLoginCarouselView>(this)
                       .For(view => view.SkipMessage)
                       .To(viewModel => viewModel.InitializationButtonSkipText);

            bindingsSet.Bind<InitializationLoginCarouselView>(this)
                       .For(view => view.LoginMessage)
                       .To(viewModel => viewModel.CreateAccountOrLoginText);

            // Taps on each button execute the matching view model command through the Click event
            // binding.
            bindingsSet.Bind(_skipButton).For("Click").To(viewModel => viewModel.SkipCommand);
            bindingsSet.Bind(_loginButton).For("Click").To(viewModel => viewModel.LoginCommand);

            bindingsSet.Apply();
        }
    }
}
