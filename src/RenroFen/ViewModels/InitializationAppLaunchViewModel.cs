/*
 * Runs a launch consent flow. On first appearance it picks a step from the market and from whether
 * both data-collection options have been recorded, then fills every bound text for that step.
 * Confirm and refuse buttons branch on the same InitializationStep: they store consent choices
 * through the option service, then initialize the device database. After that, the flow either
 * switches this screen to a push-notification step or replaces it with the login carousel or the
 * main view model. ViewDestroy resets the step and sets a flag, so an initialization that finishes
 * late neither changes the step nor navigates.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Acr.UserDialogs;
using Message.Portable.Resources;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using RenroFen.Extensions;
using RenroFen.Models;
using RenroFen.Services;
using DataLayer.Portable.Preferences;
using Xamarin.Forms;
using System.Linq.Expressions;
using Xamarin.Essentials;

namespace RenroFen.ViewModels
{
    public class InitializationAppLaunchViewModel : BaseViewModel
    {
        public InitializationAppLaunchViewModel(
            IMvxNavigationService navigationService,
            IUserDialogs userDialogs,
            IAnalyticsService analyticsService,
            ICurrentProjectService currentProjectService,
            IProjectStateService projectStateService,
            IDataPackageService dataPackageService,
            IOptionService optionService,
            IOpenLinkService openWebLinkService,
            IMarketFeatureService marketFeatureService,
            IFirebaseAnalyticsService firebaseAnalyticsService,
            IBatchService batchService,
            IOptionRepository optionRepository,
            ICloseApplication closeApplication,
            IOpenIdService openIdService) : base(navigationService, userDialogs, analyticsService)
        {
            _analyticsService = analyticsService;
            _currentProjectService = currentProjectService;
            _dataPackageService = dataPackageService;
            _optionService = optionService;
            _marketFeatureService = marketFeatureService;
            _firebaseAnalyticsService = firebaseAnalyticsService;
            _batchService = batchService;
            _openWebLinkService = openWebLinkService;
            _optionRepository = optionRepository;
            _closeApplication = closeApplication;
            _openIdService = openIdService;
            _projectStateService = projectStateService;
        }

        private readonly IAnalyticsService _analyticsService;
        private readonly ICurrentProjectService _currentProjectService;
        private readonly IProjectStateService _projectStateService;
        private readonly IDataPackageService _dataPackageService;
        private readonly IOptionService _optionService;
        private readonly IFirebaseAnalyticsService _firebaseAnalyticsService;
        private readonly IBatchService _batchService;
        private readonly IMarketFeatureService _marketFeatureService;
        private readonly IOpenLinkService _openWebLinkService;
        private readonly IOptionRepository _optionRepository;
        private readonly ICloseApplication _closeApplication;
        private readonly IOpenIdService _openIdService;

        private string _initializationScreenTitle;
        private string _initializationScreenFirstText;
        private string _initializationScreenSecondText;
        private string _initializationScreenLearnMoreText;
        private string _initializationScreenSecondLearnMoreText;
        private string _initializationButtonConfirmationText;
        private string _initializationButtonRefusalText;
        private string _initializationScreenShareDataText;
        private string _initializationScreenFirstCheckboxText;
        private string _initializationScreenAdditionalInformationText;

        private ICommand _confirmationCommand;
        private ICommand _refusalCommand;
        private ICommand _learnMoreCommand;
        private ICommand _secondLearnMoreCommand;
        private ICommand _firstCheckboxToggleCommand;
        private ICommand _secondCheckboxToggleCommand;

        private bool _isSecondCheckboxChecked;
        private bool _isFirstCheckboxChecked;
        /// <summary>
        /// Set by ViewDestroy and never cleared. GoToMainViewModelAsync checks it after its
        /// database await, so a view destroyed during that wait gets no step change and no
        /// navigation.
        /// </summary>
        private bool _destroyLifecycleEventStarted;
        /// <summary>
        /// Makes the starting step be chosen only on the first ViewAppeared; later appearances keep
        /// the current step and checkbox states.
        /// </summary>
        private bool _viewAppeared;
        private bool _isAnimationShown;

        /// <summary>
        /// Shared state read by UpdateInitializationStepAsync, IsDeviceEligibleForPushNotifications
        /// and both button handlers, which each switch on it.
        /// </summary>
        private InitializationStep _initializationStep;

        public ICommand ConfirmationCommand
        {
            get => _confirmationCommand;
            set => SetProperty(ref _confirmationCommand, value);
        }
        public ICommand RefusalCommand
        {
            get => _refusalCommand;
            set => SetProperty(ref _refusalCommand, value);
        }

        public ICommand LearnMoreCommand
        {
            get => _learnMoreCommand;
            set => SetProperty(ref _learnMoreCommand, value);
        }

        public ICommand SecondLearnMoreCommand
        {
            get => _secondLearnMoreCommand;
            set => SetProperty(ref _secondLearnMoreCommand, value);
        }

        /// <summary>
        /// Created lazily on first read and reused afterwards. Unlike the four commands set in
        /// ViewAppearing, it is never replaced.
        /// </summary>
        public ICommand FirstCheckboxToggleCommand => _firstCheckboxToggleCommand ??
                                                      (_firstCheckboxToggleCommand = new MvxCommand(OnFirstCheckboxToggleCommand));

        public ICommand SecondCheckboxToggleCommand => _secondCheckboxToggleCommand ??
                                                       (_secondCheckboxToggleCommand = new MvxCommand(OnSecondCheckboxToggleCommand));

        public string InitializationScreenTitle
        {
            get => _initializationScreenTitle;
            set => SetProperty(ref _initializationScreenTitle, value);
        }

        public string InitializationScreenFirstText
        {
            get => _initializationScreenFirstText;
            set => SetProperty(ref _initializationScreenFirstText, value);
        }

        public string InitializationScreenSecondText
        {
            get => _initializationScreenSecondText;
            set => SetProperty(ref _initializationScreenSecondText, value);
        }

        public string InitializationButtonConfirmationText
        {
            get => _initializationButtonConfirmationText;
            set => SetProperty(ref _initializationButtonConfirmationText, value);
        }

        public string InitializationButtonRefusalText
        {
            get => _initializationButtonRefusalText;
            set => SetProperty(ref _initializationButtonRefusalText, value);
        }

        public string InitializationScreenLearnMoreText
        {
            get => _initializationScreenLearnMoreText;
            set => SetProperty(ref _initializationScreenLearnMoreText, value);
        }

        public string InitializationScreenSecondLearnMoreText
        {
            get => _initializationScreenSecondLearnMoreText;
            set => SetProperty(ref _initializationScreenSecondLearnMoreText, value);
        }

        /// <summary>
        /// The backing field is _initializationScreenShareDataText. The Gtu steps put the
        /// share-data checkbox text here, and the matching IsSecondCheckboxChecked decides data
        /// collection when confirming those steps.
        /// </summary>
        public string InitializationScreenSecondCheckboxText
        {
            get => _initializationScreenShareDataText;
            set => SetProperty(ref _initializationScreenShareDataText, value);
        }

        public string InitializationScreenFirstCheckboxText
        {
            get => _initializationScreenFirstCheckboxText;
            set => SetProperty(ref _initializationScreenFirstCheckboxText, value);
        }

        public string InitializationAdditionalInformationText
        {
            get => _initializationScreenAdditionalInformationText;
            set => SetProperty(ref _initializationScreenAdditionalInformationText, value);
        }

        public bool IsAnimationShown
        {
            get => _isAnimationShown;
            set => SetProperty(ref _isAnimationShown, value);
        }

        public bool IsSecondCheckboxChecked
        {
            get => _isSecondCheckboxChecked;
            set => SetProperty(ref _isSecondCheckboxChecked, value);
        }

        public bool IsFirstCheckboxChecked
        {
            get => _isFirstCheckboxChecked;
            set => SetProperty(ref _isFirstCheckboxChecked, value);
        }

        public InitializationStep InitializationStep
        {
            get => _initializationStep;
            set => SetProperty(ref _initializationStep, value);
        }

        /// <summary>
        /// True only when the option repository reports a first start, the current step is not
        /// already PushNotifications, and the platform is iOS or Android 13 or later. The step
        /// check matters because the push step's own buttons call GoToMainViewModelAsync again;
        /// without it, that call would re-enter the push step instead of navigating on.
        /// </summary>
        private bool IsDeviceEligibleForPushNotifications
        {
            get
            {
                if (!_optionRepository.IsFirstAppStart || InitializationStep == InitializationStep.PushNotifications)
                {
                    return false;
                }
                switch (Device.RuntimePlatform)
                {
                    // The when filter applies only to the Android label. For example, Android 12
                    // falls to default and returns false, while any iOS version returns true.
                    case Device.Android when DeviceInfo.Version.Major >= 13:
                    case Device.iOS:
                        return true;
                    default:
                        return false;
                }
            }
        }

        public override void ViewAppearing()
        {
            // Rebuilt on every appearance, and each assignment raises a property change so
            // bindings pick up the new instances. These properties stay null until the first
            // ViewAppearing.
            ConfirmationCommand = new MvxAsyncCommand(OnConfirmationCommandAsync);
            RefusalCommand = new MvxAsyncCommand(OnRefusalCommandAsync);
            LearnMoreCommand = new MvxCommand(OnLearnMoreCommand);
            SecondLearnMoreCommand = new MvxCommand(OnSecondLearnMoreCommand);

            base.ViewAppearing();
        }

        public override void ViewAppeared()
        {
            base.ViewAppeared();

            if (_viewAppeared)
            {
                return;
            }
            _viewAppeared = true;

            // In the United Kingdom market, GtuDataRequired is shown if either collection option
            // was never recorded (null); if both hold a value, GtuDataUpdate is shown. Every other
            // market gets ShareNavigationData.
            if (_marketFeatureService.IsUnitedKingdomMarket)
            {
                if (_optionService.IsFirebaseDataCollectionEnabled == null ||
                    _optionService.IsBatchDataCollectionEnabled == null)
                {
                    UpdateInitializationStepAsync(InitializationStep.GtuDataRequired);
                }
                else
                {
                    UpdateInitializationStepAsync(InitializationStep.GtuDataUpdate);
                }
            }
            else
            {
                UpdateInitializationStepAsync(InitializationStep.ShareNavigationData);
            }
        }

        public override void ViewDestroy(bool viewFinishing = true)
        {
            // No button handler has an Undefined case, so after destruction any confirm or refuse
            // press falls through both switches and does nothing.
            InitializationStep = InitializationStep.Undefined;
            _destroyLifecycleEventStarted = true;
        }

        /// <summary>
        /// Stores the step first, then switches on it to set that step's texts; labels and buttons
        /// a step doesn't use are given empty strings. An Undefined step matches no case and leaves
        /// every text as it was.
        /// </summary>
        private void UpdateInitializationStepAsync(InitializationStep initializationStep)
        {
            InitializationStep = initializationStep;
            switch (InitializationStep)
            {
                case InitializationStep.ShareNavigationData:
                    IsAnimationShown = false;
                    InitializationScreenTitle = AppResources.ConsentKPIScreenTitle;
                    InitializationScreenFirstText = AppResources.InitializeDataAnalysisFirstText;
                    // Joins two resources with a blank line between them, using two newlines.
                    InitializationScreenSecondText = AppResources.InitializeDataAnalysisSecondText + Environment.NewLine + Environment.NewLine + AppResources.InitializeDataAnalysisThirdText;
                    InitializationScreenLearnMoreText = AppResources.ConsentKPIScreenLearnMore;
                    InitializationButtonConfirmationText = AppResources.ConsentKPIScreenConfirmation;
                    InitializationButtonRefusalText = AppResources.InitializationDataAnalysisRefusal;
                    InitializationScreenFirstCheckboxText = string.Empty;
                    InitializationScreenSecondCheckboxText = string.Empty;
                    InitializationAdditionalInformationText = string.Empty;
                    break;
                case InitializationStep.PushNotifications:
                    // The push step is the only one that sets IsAnimationShown to true.
                    IsAnimationShown = true;
                    InitializationScreenTitle = AppResources.InitializePushNotificationsTitle;
                    InitializationScreenFirstText = AppResources.InitializePushNotificationsFirstText;
                    InitializationScreenSecondText = AppResources.InitializePushNotificationsSecondText;
                    InitializationScreenLearnMoreText = string.Empty;
                    InitializationButtonConfirmationText = AppResources.InitializePushNotificationsConfirmation;
                    InitializationButtonRefusalText = AppResources.InitializePushNotificationsRefusal;
                    InitializationScreenFirstCheckboxText = string.Empty;
                    InitializationScreenSecondCheckboxText = string.Empty;
                    InitializationAdditionalInformationText = string.Empty;
                    break;
                case InitializationStep.GtuDataRequired:
                    IsAnimationShown = false;
                    InitializationScreenTitle = AppResources.ConsentKPIScreenTitle;
                    InitializationScreenFirstText = AppResources.GtuDataRequiredFirstText;
                    InitializationScreenSecondText = AppResources.GtuDataRequiredSecondText;
                    InitializationScreenLearnMoreText = AppResources.GtuDataRequiredReadOurGtuText;
                    InitializationScreenSecondLearnMoreText = AppResources.GtuDataRequiredPrivacyPolicyText;
                    InitializationButtonConfirmationText = AppResources.GlobalContinue;
                    InitializationButtonRefusalText = string.Empty;
                    InitializationScreenFirstCheckboxText = AppResources.InitializationScreenGtuCheckBoxText;
                    InitializationScreenSecondCheckboxText = AppResources.InitializationScreenShareDataCheckBoxText;
                    InitializationAdditionalInformationText = AppResources.InitializationScreenMandatoryFieldsText;

                    // Clears the first (mandatory) checkbox each time this step is entered. The
                    // explicit RaisePropertyChanged below still notifies when the value was
                    // already false, because SetProperty raises only on an actual change.
                    IsFirstCheckboxChecked = false;
                    RaisePropertyChanged(() => IsFirstCheckboxChecked);
                    break;
                case InitializationStep.GtuDataUpdate:
                    // Only when both options are explicitly true does the update show a plain
                    // accept screen with a refusal button. If either is false, it shows the
                    // checkbox form used by GtuDataRequired, under a different title. Null cannot
                    // reach here, because ViewAppeared picks this step only when both have values.
                    if (_optionService.IsFirebaseDataCollectionEnabled == true && _optionService.IsBatchDataCollectionEnabled == true)
                    {
                        IsAnimationShown = false;
                        InitializationScreenTitle = AppResources.InitializationScreenUpdatedGtuWithSharedDataTitle;
                        InitializationScreenFirstText = AppResources.InitializationScreenUpdatedGtuFirstText;
                        InitializationScreenSecondText = string.Empty;
                        InitializationScreenLearnMoreText = AppResources.GtuDataRequiredReadOurGtuText;
                        InitializationScreenSecondLearnMoreText = string.Empty;
                        InitializationButtonConfirmationText = AppResources.GlobalAcceptAndContinue;
                        // On this step the refusal button closes the application, as
                        // OnRefusalCommandAsync shows.
                        InitializationButtonRefusalText = AppResources.InitializationScreenUnsupportedButtonRefusalText;
                        InitializationScreenFirstCheckboxText = string.Empty;
                        InitializationScreenSecondCheckboxText = string.Empty;
                        InitializationAdditionalInformationText = string.Empty;
                    }
                    else
                    {
                        IsAnimationShown = false;
                        InitializationScreenTitle = AppResources.InitializationScreenUpdatedGtuWithoutSharedDataTitle;
                        InitializationScreenFirstText = AppResources.GtuDataRequiredFirstText;
                        InitializationScreenSecondText = AppResources.GtuDataRequiredSecondText;
                        InitializationScreenLearnMoreText = AppResources.GtuDataRequiredReadOurGtuText;
                        InitializationScreenSecondLearnMoreText = AppResources.GtuDataRequiredPrivacyPolicyText;
                        InitializationButtonConfirmationText = AppResources.GlobalContinue;
                        InitializationButtonRefusalText = string.Empty;
                        InitializationScreenFirstCheckboxText = AppResources.InitializationScreenGtuCheckBoxText;
                        InitializationScreenSecondCheckboxText = AppResources.InitializationScreenShareDataCheckBoxText;
                        InitializationAdditionalInformationText = AppResources.InitializationScreenMandatoryFieldsText;

                        IsFirstCheckboxChecked = false;
                        RaisePropertyChanged(() => IsFirstCheckboxChecked);
                    }
                    break;
            }
        }

        /// <summary>
        /// Awaits database initialization with ConfigureAwait(false), so the remaining steps may
        /// run off the original synchronization context. Then, unless the view was destroyed in the
        /// meantime, it clears the language-based download flag and either moves this screen to the
        /// push step or replaces this view model. The two project services are closed in every
        /// case, including after a destroy or a move to the push step.
        /// </summary>
        private async Task GoToMainViewModelAsync()
        {
            await DoRequiredInitializationsForDeviceDatabaseAsync().ConfigureAwait(false);

            if (!_destroyLifecycleEventStarted)
            {
                // The flag is written and saved only when it is set, which avoids a needless Save.
                if (_optionService.IsDataPackageDownloadedBasedOnLanguage)
                {
                    _optionService.IsDataPackageDownloadedBasedOnLanguage = false;
                    _optionService.Save();
                }
                // Checked in order. The push step comes first and only on a first start. The login
                // carousel comes next, and only when it is not a first start, the carousel hasn't
                // been displayed, the user has never authenticated and isn't signed in now. In
                // every other case the main view model follows. For example, a second launch by a
                // never-authenticated user who hasn't seen the carousel goes to the carousel.
                if (IsDeviceEligibleForPushNotifications)
                {
                    UpdateInitializationStepAsync(InitializationStep.PushNotifications);
                }
                else if (!_optionRepository.IsFirstAppStart &&
                    !_optionRepository.IsLoginCarouselDisplayed &&
                    !_optionRepository.HasUserAuthenticatedBefore &&
                    !_openIdService.IsAuthenticated)
                {
                    await NavigationService.ReplaceImmediatelyAsync<InitializationLoginCarouselViewModel>();
                }
                else
                {
                    await NavigationService.ReplaceImmediatelyAsync<MainViewModel>();
                }
            }

            // Runs after the navigation branch whatever its outcome, so even the in-place switch
            // to the push step closes both projects.
            _currentProjectService.CloseProject();
            _projectStateService.CloseProject();
        }

        private async Task DoRequiredInitializationsForDeviceDatabaseAsync()
        {
            await _dataPackageService.InitializeDeviceDatabaseAsync().ConfigureAwait(false);
        }

        /// <summary>
        /// In the United Kingdom market, where the Gtu steps label this link with
        /// GtuDataRequiredReadOurGtuText, it opens the legal mentions link. Other markets open the
        /// data-privacy link.
        /// </summary>
        private void OnLearnMoreCommand()
        {
            if (_marketFeatureService.IsUnitedKingdomMarket)
            {
                var legalMentionsLink = _marketFeatureService.LegalMentionsLink;
                _openWebLinkService.TryOpenWebLink(legalMentionsLink);
            }
            else
            {
                var dataPrivacyLink = _marketFeatureService.DataPrivacyLink;
                _openWebLinkService.TryOpenWebLink(dataPrivacyLink);
            }
        }

        /// <summary>
        /// Always opens the data-privacy link; the Gtu steps label it with
        /// GtuDataRequiredPrivacyPolicyText.
        /// </summary>
        private void OnSecondLearnMoreCommand()
        {
            var dataPrivacyLink = _marketFeatureService.DataPrivacyLink;
            _openWebLinkService.TryOpenWebLink(dataPrivacyLink);
        }

        /// <summary>
        /// Share-data refusal turns off both collection services, stores false for Firebase and
        /// continues. Push refusal only tracks an event before continuing. Update refusal closes
        /// the application. GtuDataRequired has no case here, and its refusal text is empty, so a
        /// press on that step does nothing.
        /// </summary>
        private async Task OnRefusalCommandAsync()
        {
            switch (InitializationStep)
            {
                case InitializationStep.ShareNavigationData:
                    _firebaseAnalyticsService.SetIsDataCollectionEnabled(false);
                    _optionService.IsFirebaseDataCollectionEnabled = false;
                    _batchService.SetIsBatchDataCollectionEnabeld(false);
                    // Saved before GoToMainViewModelAsync, so the stored choice doesn't depend on
                    // database initialization finishing.
                    _optionService.Save();
                    await GoToMainViewModelAsync();
                    break;
                case InitializationStep.PushNotifications:
                    _analyticsService.TrackNotificationsRefusalEvent();
                    await GoToMainViewModelAsync();
                    break;
                case InitializationStep.GtuDataUpdate:
                    _closeApplication.CloseApplication();
                    break;
            }
        }

        /// <summary>
        /// Each branch stores the user's choices and saves before continuing. Confirming the push
        /// step leaves InitializationStep at PushNotifications, so the eligibility check fails and
        /// GoToMainViewModelAsync navigates away instead of repeating the step.
        /// </summary>
        private async Task OnConfirmationCommandAsync()
        {
            switch (InitializationStep)
            {
                case InitializationStep.ShareNavigationData:
                    AnalyticsService.TrackAgreeToGdprEvent();
                    _firebaseAnalyticsService.SetIsDataCollectionEnabled(true);
                    _optionService.IsFirebaseDataCollectionEnabled = true;
                    _batchService.SetIsBatchDataCollectionEnabeld(true);
                    _optionService.Save();
                    await GoToMainViewModelAsync();
                    break;
                case InitializationStep.PushNotifications:
                    // Notification authorization is awaited first, so navigation happens only
                    // after that call completes.
                    await _batchService.AuthorizeNotificationAsync();
                    await GoToMainViewModelAsync();
                    break;
                case InitializationStep.GtuDataRequired:
                    // Firebase and the batch service both follow the second (share-data) checkbox;
                    // checked means collection is on, unchecked means off.
                    _firebaseAnalyticsService.SetIsDataCollectionEnabled(IsSecondCheckboxChecked);
                    _optionService.IsFirebaseDataCollectionEnabled = IsSecondCheckboxChecked;
                    _batchService.SetIsBatchDataCollectionEnabeld(IsSecondCheckboxChecked);
                    // Records local time as the acceptance time of the terms.
                    _optionService.GeneralTermsOfUseDate = DateTime.Now;
                    _optionService.Save();
                    await GoToMainViewModelAsync();
                    break;
                case InitializationStep.GtuDataUpdate:
                    // Both already true means only a new acceptance time is recorded. Otherwise
                    // the second checkbox is applied to both services, exactly as in
                    // GtuDataRequired.
                    if (_optionService.IsFirebaseDataCollectionEnabled == true &&
                        _optionService.IsBatchDataCollectionEnabled == true)
                    {
                        _optionService.GeneralTermsOfUseDate = DateTime.Now;
                        _optionService.Save();
                        await GoToMainViewModelAsync();
                    }
                    else
                    {
                        _firebaseAnalyticsService.SetIsDataCollectionEnabled(IsSecondCheckboxChecked);
                        _optionService.IsFirebaseDataCollectionEnabled = IsSecondCheckboxChecked;
                        _batchService.SetIsBatchDataCollectionEnabeld(IsSecondCheckboxChecked);
                        _optionService.GeneralTermsOfUseDate = DateTime.Now;
                        _optionService.Save();
                        await GoToMainViewModelAsync();
                    }
                    break;
            }
        }

        /// <summary>
        /// Flips the first checkbox; UpdateInitializationStepAsync resets it to false whenever a
        /// checkbox form is shown.
        /// </summary>
        private void OnFirstCheckboxToggleCommand()
        {
            IsFirstCheckboxChecked = !IsFirstCheckboxChecked;
        }

        /// <summary>
        /// Flips the share-data checkbox that the Gtu confirm branches read. Nothing in this class
        /// resets it when a step is entered.
        /// </summary>
        private void OnSecondCheckboxToggleCommand()
        {
            IsSecondCheckboxChecked = !IsSecondCheckboxChecked;
        }
    }
}
