/*
 * A view model for a three-slide onboarding carousel in which each slide has a JSON file name, a
 * title and a message, with a skip action and a create-account-or-login action. The constructor
 * fills every slide field from localized resources and fixed file names. The commands exist only
 * once the view has appeared. Both actions replace the current screen with the main view and then
 * mark the carousel as displayed in the option repository; login does this only when the OpenID
 * service reports an authenticated user.
 */
using System;
using System.Windows.Input;
using Acr.UserDialogs;
using DataLayer.Portable.Preferences;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using Message.Portable.Resources;
using RenroFen.Extensions;
using RenroFen.Services;
using System.Threading.Tasks;

namespace RenroFen.ViewModels
{
    public class InitializationLoginCarouselViewModel : BaseViewModel
    {
        /// <summary>
        /// Both services are only read from the command handlers, not at construction time.
        /// </summary>
        private readonly IOpenIdService _openIdService;
        /// <summary>
        /// Receives the displayed flag after the user leaves the carousel.
        /// </summary>
        private readonly IOptionRepository _optionRepository;

        private string _initializationButtonSkipText;

        private string _createAccountOrLoginText;

        private string _firstSlideImage;
        private string _secondSlideImage;
        private string _thirdSlideImage;

        private string _firstSlideTitle;
        private string _secondSlideTitle;
        private string _thirdSlideTitle;

        private string _firstSlideMessage;
        private string _secondSlideMessage;
        private string _thirdSlideMessage;

        /// <summary>
        /// Null until ViewAppearing runs; each setter raises change notification, so bindings
        /// created earlier still receive the commands.
        /// </summary>
        private ICommand _skipCommand;
        private ICommand _loginCommand;

        public InitializationLoginCarouselViewModel(
            IMvxNavigationService navigationService,
            IUserDialogs userDialogs,
            IAnalyticsService analyticsService,
            IOptionRepository optionRepository,
            IOpenIdService openIdService
            ) : base(navigationService, userDialogs, analyticsService)
        {
            _optionRepository = optionRepository;
            _openIdService = openIdService;

            InitializationButtonSkipText = AppResources.GlobalSkip;

            CreateAccountOrLoginText = AppResources.GlobalCreateAccountLogin;

            // Plain file names handed to the view as they are; no loading or existence check
            // happens here.
            FirstSlideImage = "account.json";
            SecondSlideImage = "projects.json";
            ThirdSlideImage = "collaborate.json";

            FirstSlideTitle = AppResources.LoginCarouselFirstScreenTitle;
            FirstSlideMessage = AppResources.LoginCarouselFirstScreenMessage;

            SecondSlideTitle = AppResources.LoginCarouselSecondScreenTitle;
            SecondSlideMessage = AppResources.LoginCarouselSecondScreenMessage;

            ThirdSlideTitle = AppResources.LoginCarouselThirdScreenTitle;
            ThirdSlideMessage = AppResources.LoginCarouselThirdScreenMessage;

        }

        public ICommand SkipCommand
        {
            get => _skipCommand;
            set => SetProperty(ref _skipCommand, value);
        }

        public ICommand LoginCommand
        {
            get => _loginCommand;
            set => SetProperty(ref _loginCommand, value);
        }

        public string InitializationButtonSkipText
        {
            get => _initializationButtonSkipText;
            set => SetProperty(ref _initializationButtonSkipText, value);
        }

        public string CreateAccountOrLoginText
        {
            get => _createAccountOrLoginText;
            set => SetProperty(ref _createAccountOrLoginText, value);
        }

        public string FirstSlideImage
        {
            get => _firstSlideImage;
            set => SetProperty(ref _firstSlideImage, value);
        }

        public string SecondSlideImage
        {
            get => _secondSlideImage;
            set => SetProperty(ref _secondSlideImage, value);
        }

        public string ThirdSlideImage
        {
            get => _thirdSlideImage;
            set => SetProperty(ref _thirdSlideImage, value);
        }

        public string FirstSlideTitle
        {
            get => _firstSlideTitle;
            set => SetProperty(ref _firstSlideTitle, value);
        }

        public string SecondSlideTitle
        {
            get => _secondSlideTitle;
            set => SetProperty(ref _secondSlideTitle, value);
        }

        public string ThirdSlideTitle
        {
            get => _thirdSlideTitle;
            set => SetProperty(ref _thirdSlideTitle, value);
        }

        public string FirstSlideMessage
        {
            get => _firstSlideMessage;
            set => SetProperty(ref _firstSlideMessage, value);
        }

        public string SecondSlideMessage
        {
            get => _secondSlideMessage;
            set => SetProperty(ref _secondSlideMessage, value);
        }

        public string ThirdSlideMessage
        {
            get => _thirdSlideMessage;
            set => SetProperty(ref _thirdSlideMessage, value);
        }

        public override void ViewAppearing()
        {

            // Each appearance replaces both commands with new instances, and the bound view picks
            // them up through the setters.
            SkipCommand = new MvxAsyncCommand(OnSkipCommandAsync);
            LoginCommand = new MvxAsyncCommand(OnLoginCommandAsync);

            base.ViewAppearing();
        }

        private async Task OnSkipCommandAsync()
        {
            // The flag is written only after navigation completes, so if this await throws, the
            // carousel is not marked as displayed.
            await NavigationService.ReplaceImmediatelyAsync<MainViewModel>();
            //So no to display it another time
            _optionRepository.IsLoginCarouselDisplayed = true;
        }


        private async Task OnLoginCommandAsync()
        {
            // Tracked before the login attempt, so the event is recorded even when login is
            // cancelled or fails.
            AnalyticsService.TrackCreateAccountLoginEvent();

            // Success is not taken from this call's return value; the outcome is read from
            // IsAuthenticated afterwards.
            await _openIdService.LoginAsync();

            // When login does not authenticate, the user stays on the carousel with the flag
            // unchanged and can invoke the same command again.
            if (_openIdService.IsAuthenticated)
            {
                // Follows the same path as skip: replace the screen first, then set the flag.
                await NavigationService.ReplaceImmediatelyAsync<MainViewModel>();
                //So no to display it another time
                _optionRepository.IsLoginCarouselDisplayed = true;
            }
        }
    }
}
