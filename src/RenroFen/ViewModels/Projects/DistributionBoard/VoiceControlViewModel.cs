/*
 * Voice screen that listens for one spoken phrase, resolves it to an appliance and a product, and
 * publishes a message asking for that product to be added. Initialize chooses the no-match text by
 * comparing the application and data cultures, subscribes to the speech service's property
 * changes, initialises recognition and loads every appliance. ViewAppearing checks permissions,
 * sets the status message and awaits one detection. A parsed phrase is matched to an appliance by
 * id, and its product can be refined by caliber or by module count depending on the market
 * feature. A failed match shows the no-match text and restarts listening. IsClosing guards these
 * restarts, and the property-change handler is detached on the close paths.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using RenroFen.Models.SpeechRecognition;
using RenroFen.Services;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using RenroFen.Messages;
using RenroFen.Parameters;
using RenroFen;
using Acr.UserDialogs;
using MvvmCross.Logging;
using RenroFen.Results;
using System.Globalization;
using DataLayer.Portable.Installation;
using System.ComponentModel;
using DataLayer.Portable.Catalog;
using Message.Portable.Resources;
using Xamarin.Essentials;

namespace RenroFen.ViewModels.Projects.DistributionBoard
{
    public class VoiceControlViewModel :
        BaseNavigationViewModelResult<EmptyResult>
    {
        #region - Fields -

        private readonly IOptionService _optionService;
        private readonly IProductRepository _productRepository;
        private readonly ITextRecognitionService _textRecognitionService;
        private readonly IApplianceRepository _applianceRepository;
        private readonly ISystemProperties _systemProperties;
        private readonly IMarketFeatureService _marketFeatureService;
        private readonly IMicrophoneService _microphoneService;
        private readonly ISpeechService _speechService;
        private readonly IMvxMessenger _messenger;
        /// <summary>
        /// Raised just before the listening command closes the screen, so a bound view can react
        /// first.
        /// </summary>
        private readonly MvxInteraction _voiceControlListeningInteraction = new MvxInteraction();

        private bool _isListening;
        private bool _isMatching;
        private bool _isMicroAvailable;
        private bool _hasPermissionsGranted;
        private ICommand _voiceControlListeningCommand;
        private IEnumerable<IAppliance> _appliances;
        private string _voiceRecognitionMessage;
        private string _applianceNotFoundText;
        private List<string> _partialMatches;

        #endregion

        public VoiceControlViewModel(IMvxLogProvider logProvider, IMvxNavigationService navigationService, IUserDialogs userDialogs, IAnalyticsService analyticsService,
            IOptionService optionService,
            IMarketFeatureService marketFeatureService,
            IProductRepository productRepository,
            ITextRecognitionService textRecognitionService,
            IApplianceRepository applianceRepository,
            ISystemProperties systemProperties,
            IMicrophoneService microphoneService,
            IMvxMessenger messenger,
            ISpeechService speechService) : base(logProvider, navigationService, userDialogs, analyticsService)
        {
            _productRepository = productRepository;
            _optionService = optionService;
            _textRecognitionService = textRecognitionService;
            _applianceRepository = applianceRepository;
            _systemProperties = systemProperties;
            _marketFeatureService = marketFeatureService;
            _microphoneService = microphoneService;
            _messenger = messenger;
            _speechService = speechService;
        }

        #region - Properties -

        public IMvxInteraction VoiceControlListeningInteraction => _voiceControlListeningInteraction;

        public ICommand VoiceControlListeningCommand
        {
            get => _voiceControlListeningCommand;
            set => SetProperty(ref _voiceControlListeningCommand, value);
        }

        public string VoiceRecognitionMessage
        {
            get => _voiceRecognitionMessage;
            set => SetProperty(ref _voiceRecognitionMessage, value);
        }

        public bool IsListening
        {
            get => _isListening;
            set => SetProperty(ref _isListening, value);
        }

        public bool IsMicroAvailable
        {
            get => _isMicroAvailable;
            set => SetProperty(ref _isMicroAvailable, value);
        }

        public bool IsMatchingAppliance
        {
            get => _isMatching;
            set => SetProperty(ref _isMatching, value);
        }

        public bool HasPermissionsGranted
        {
            get => _hasPermissionsGranted;
            set => SetProperty(ref _hasPermissionsGranted, value);
        }

        public List<string> PartialMatches
        {
            get => _partialMatches;
            set => SetProperty(ref _partialMatches, value);
        }

        /// <summary>
        /// The market feature chooses both the syntax sample text and whether a phrase is refined
        /// by caliber (with a board) or by module count (without one).
        /// </summary>
        public bool HasDistributionBoard => _marketFeatureService.HasDistributionBoard;

        public string Syntax => HasDistributionBoard ? AppResources.VoiceRecognitionScreenSyntaxSamples : AppResources.VoiceRecognitionScreenSyntaxLabelingSamples;

        #endregion

        /// <summary>
        /// Feeds recognizer matches to the speech service; the listening command reuses it to push
        /// the stored partial matches.
        /// </summary>
        public void SpeechToTextResult(IList<string> matches) => _textRecognitionService.SpeechService.OnSpeechToTextResult(matches);

        #region - Lifecycle -

        public async override Task Initialize()
        {
            #region - Setting up texts -
            // When the interface and data languages match, the plain no-match text is used;
            // otherwise the message also asks the user to speak in the data language and names
            // that language natively.
            if (_optionService.ApplicationCultureInfo.LanguageCulture == _optionService.DataCultureInfo.LanguageCulture)
            {
                _applianceNotFoundText = AppResources.VoiceRecognitionScreenNoMatch;
            }
            else
            {
                // DataCultureInfo.ToString() must give a valid culture name, or the CultureInfo
                // constructor throws CultureNotFoundException.
                CultureInfo dataCultureInfo = new CultureInfo(_optionService.DataCultureInfo.ToString());
                _applianceNotFoundText = string.Format(AppResources.VoiceRecognitionScreenNoMatchAndSpeakInLanguage, dataCultureInfo.NativeName);
            }
            #endregion

            // Subscribing before InitialiseAsync means property changes raised during
            // initialisation are already mirrored into this view model.
            _textRecognitionService.SpeechService.PropertyChanged += SpeechService_PropertyChanged;
            await _textRecognitionService.InitialiseAsync();
            // AddApplianceFromParsedPhraseAsync searches _appliances, which stays null until this
            // load finishes.
            _appliances = await _applianceRepository.GetAllAsync();
        }

        /// <summary>
        /// Because this is async void, the framework does not await it and its exceptions cannot
        /// reach the caller; a screen that is already closed is ignored.
        /// </summary>
        public async override void ViewAppearing()
        {
            if (IsClosed)
            {
                return;
            }
            base.ViewAppearing();

            // The check can show system permission prompts before the status text is chosen.
            HasPermissionsGranted = await HasPermissionAsync();
            VoiceRecognitionMessage = AppResources.VoiceRecognitionScreenIsListening;
            if (HasPermissionsGranted)
            {
                #region - Micro Status -
                // Non-null PartialMatches is treated as proof the microphone works, so the
                // microphone service is not queried.
                if (PartialMatches != null || _microphoneService.CheckMicroAvailability())
                {
                    VoiceRecognitionMessage = AppResources.VoiceRecognitionScreenIsListening;
                }
                else
                {
                    VoiceRecognitionMessage = AppResources.VoiceRecognitionMicroNotAvailable;
                }
                #endregion
            }
            else
            {
                StopListening();
                VoiceRecognitionMessage = AppResources.VoiceRecognitionAudioPermission;
            }
            // Each appearance refreshes the recognizer and then awaits one detection, which can
            // add a product and close the screen.
            _speechService.UpdateSpeechRecognizer();
            await AddApplianceFromSpeechAsync();
        }

        public override void ViewAppeared()
        {
            if (IsClosed)
            {
                return;
            }
            base.ViewAppeared();
            // This event carries no properties, unlike the "Voice" event sent when an appliance is
            // recognized.
            AnalyticsService.TrackEvent("Voice");
        }

        public override void ViewDisappeared()
        {
            base.ViewDisappeared();
            // The speech service is disposed whenever the view disappears; the null-conditional
            // call skips disposal if no service is set.
            _textRecognitionService.StopListening(true);
            _textRecognitionService.SpeechService?.Dispose();
        }

        #endregion

        public void StopListening() => _textRecognitionService.StopListening(false);

        /// <summary>
        /// Async void with an early return while closing, so a restart cannot reopen recognition on
        /// a screen being torn down.
        /// </summary>
        public async void RestartListening()
        {
            if (IsClosing)
            {
                return;
            }

            StopListening();

            await _textRecognitionService.InitialiseAsync();
            // Detection resumes only if the last IsMicroAvailable value mirrored from the speech
            // service was true.
            if(IsMicroAvailable)
            {
                await AddApplianceFromSpeechAsync();
            }
        }

        /// <summary>
        /// Without permission nothing happens here: the message is left as it is and listening is
        /// not restarted.
        /// </summary>
        public void SetNoMatchAndRestart()
        {
            if (HasPermissionsGranted)
            {
                if (PartialMatches != null || _microphoneService.CheckMicroAvailability())
                {
                    VoiceRecognitionMessage = _applianceNotFoundText;
                }
                else
                {
                    VoiceRecognitionMessage = AppResources.VoiceRecognitionMicroNotAvailable;
                }
                RestartListening();
            }
        }

        protected async override Task OnCloseCommandAsync()
        {
            // Raised first, so a RestartListening triggered while the close is still running
            // returns early.
            IsClosing = true;
            _textRecognitionService.StopListening(true);
            // Detaching here stops speech updates from changing the properties of a closed screen.
            _textRecognitionService.SpeechService.PropertyChanged -= SpeechService_PropertyChanged;
            await base.OnCloseCommandAsync();
        }

        protected override void SetupCommands()
        {
            VoiceControlListeningCommand = new MvxAsyncCommand(VoiceControlListeningAsync, CanExecute);
            base.SetupCommands();
        }

        protected async override void ReloadFromBundle(IMvxBundle state)
        {
            base.ReloadFromBundle(state);
            // After state is restored, permissions are checked again; the listening message is
            // shown only when they are granted.
            HasPermissionsGranted = await HasPermissionAsync();
            if (HasPermissionsGranted)
            {
                VoiceRecognitionMessage = AppResources.VoiceRecognitionScreenIsListening;
            }
        }

        protected override void SaveStateToBundle(IMvxBundle bundle)
        {
            // Listening stops before the base class saves the bundle.
            _textRecognitionService.StopListening(false);
            base.SaveStateToBundle(bundle);
        }

        #region - Methods -

        /// <summary>
        /// IsClosing is raised up front so restarts triggered while matching are suppressed; it is
        /// reset whenever the screen stays open.
        /// </summary>
        private async Task VoiceControlListeningAsync()
        {
            IsClosing = true;
            if (HasPermissionsGranted == false)
            {
                IsClosing = false;
                await DisplayPermissionsErrorAsync();
            }
            else if (IsListening == true)
            {
                // IsMatchingAppliance is read right after the partial matches are forwarded; when
                // it is true, the screen stays open and IsClosing is cleared.
                SpeechToTextResult(_partialMatches);
                if (IsMatchingAppliance == false)
                {
                    // The close path raises the interaction, stops with true and detaches the
                    // handler, in the same way OnCloseCommandAsync does.
                    _voiceControlListeningInteraction.Raise();
                    _textRecognitionService.StopListening(true);
                    _textRecognitionService.SpeechService.PropertyChanged -= SpeechService_PropertyChanged;
                    await NavigationService.Close(this);
                }
                else
                {
                    IsClosing = false;
                }
            }
            else
            {
                // When not listening, the tap only clears IsClosing.
                IsClosing = false;
            }
        }

        private async Task AddApplianceFromSpeechAsync()
        {
            var parsedPhrase = await _textRecognitionService.DetectSpeechAsync();
            // A null phrase means nothing was parsed; no no-match message is shown and listening
            // is not restarted from here.
            if (parsedPhrase != null) await AddApplianceFromParsedPhraseAsync(parsedPhrase);
        }

        private async Task DisplayPermissionsErrorAsync()
        {
            // ConfirmAsync receives a null title and uses Settings as its OK text, so it returns
            // true only when Settings is chosen, and the app settings page then opens.
            if (await UserDialogs.ConfirmAsync(AppResources.VoiceRecognitionAlertPermissionsrequired, null, AppResources.GlobalSettings, AppResources.GlobalOK))
            {
                _textRecognitionService.SpeechService.OpenAppSettings();
            }
        }

        private async Task AddApplianceFromParsedPhraseAsync(ParsedPhrase phrase)
        {
            // A failed parse leaves idAppliance at 0, so only an appliance whose Id is 0 could
            // match.
            int.TryParse(phrase.IdAppliance,out int idAppliance);
            var matchedAppliance = _appliances.FirstOrDefault(appliance => appliance.Id == idAppliance);
            if (matchedAppliance != null)
            {
                AnalyticsService.TrackEvent("Voice", new Dictionary<string, string> { { "RecognizedAppliance", matchedAppliance.Name } });
                IsMatchingAppliance = true;
                var productId = 0;
                // An appliance with no products, or one for which the computing service returns
                // null, keeps productId at 0.
                if (matchedAppliance.Products.Any())
                {
                    var productConnectionPreference = _optionService.ProductConnectionPreference;
                    var product = _marketFeatureService.GetApplianceComputingService().GetProductFromAppliance(matchedAppliance, false, false);
                    if (product != null)
                    {
                        productId = product.Id;
                    }
                }
                // When productId is 0, nothing is published and no restart occurs; execution falls
                // through to clear IsMatchingAppliance.
                if (productId > 0)
                {
                    // The -1 values are sentinels that are replaced only when the phrase provides
                    // a caliber or a size.
                    var caliber = -1M;
                    var size = -1M;
                    string location = null;
                    if (string.IsNullOrEmpty(phrase.LocationLabel) == false)
                    {
                        location = phrase.LocationLabel;
                    }
                    IProduct productWithMatchingCaliber = null;
                    if (HasDistributionBoard && phrase.IdCaliber != null)
                    {
                        // The label found for the caliber id is parsed as a decimal; decimal.Parse
                        // throws on text that is not a number.
                        caliber = decimal.Parse(_textRecognitionService.GetLabelFromId(phrase.IdCaliber, SpeechTokenType.Caliber));
                        var product = await _productRepository.FindByIdAsync(productId);
                        foreach (var matchingCaliberVariation in await _productRepository.GetListToCaliberPickingAsync(product))
                        {
                            // Later matches overwrite earlier ones, so if two variations both have
                            // caliber 16, the second is kept.
                            if (matchingCaliberVariation.Caliber == caliber)
                            {
                                productWithMatchingCaliber = matchingCaliberVariation;
                            }
                        }
                    }

                    IProduct productWithMatchingSize = null;
                    if (HasDistributionBoard == false && phrase.IdSize != null)
                    {
                        // For example, with products id 5 (2 modules) and id 7 (2 modules), a
                        // productId of 7 and a spoken size of 2, product 7 sorts first and is
                        // picked.
                        size = decimal.Parse(phrase.IdSize);
                        // The appliance's product of that module count, the matched one first.
                        productWithMatchingSize = matchedAppliance.Products.OrderBy(item => item.Id != productId).FirstOrDefault(item=> item.NumberModule == size);
                    }

                    // The two refinements test opposite HasDistributionBoard values, so at most
                    // one applies; otherwise the computed product is used.
                    var addProductParameter = new AddProduct
                    {
                        ProductId = productWithMatchingCaliber?.Id ?? productWithMatchingSize?.Id ?? productId,
                        ApplianceId = matchedAppliance.Id,
                        ApplianceLabel = phrase.ApplianceLabel,
                        Location = location
                    };

                    // After publishing, the screen closes, and the return skips the
                    // IsMatchingAppliance reset.
                    _messenger.Publish(new DistributionBoardAddProductMessage(this) { ProductToAdd = addProductParameter });
                    await NavigationService.Close(this);
                    return;
                }
            }
            else
            {
                // Only an unknown appliance shows the no-match text and restarts; an appliance
                // without a usable product does neither.
                SetNoMatchAndRestart();
            }
            IsMatchingAppliance = false;
        }

        private void SpeechService_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                // nameof gives only the member name, for example "DetectedText"; the values
                // themselves are read from _textRecognitionService.SpeechService.
                case nameof(_speechService.DetectedText):
                    VoiceRecognitionMessage = _textRecognitionService.SpeechService.DetectedText;
                    break;
                case nameof(_speechService.IsRunning):
                    IsListening = _textRecognitionService.SpeechService.IsRunning;
                    break;
                case nameof(_speechService.IsMicroAvailable):
                    IsMicroAvailable = _textRecognitionService.SpeechService.IsMicroAvailable;
                    break;
                default:
                    break;
            }
        }

        private async Task<bool> HasPermissionAsync()
        {
            // On the Touch platform, speech permission is required in addition to the microphone;
            // on other platforms the microphone alone decides.
            var isOnTouch = _systemProperties.ApplicationPlatform == ApplicationPlatform.Touch;
            // A request is made only when the permission is not already granted, and it may show a
            // system prompt.
            var status = await Permissions.CheckStatusAsync<Permissions.Microphone>();
            if (status != PermissionStatus.Granted)
            {
                status = await Permissions.RequestAsync<Permissions.Microphone>();
            }
            var permissionsGranted = false;
            if(isOnTouch)
            {
                var micAndTextStatus = await Permissions.CheckStatusAsync<Permissions.Speech>();
                if (micAndTextStatus != PermissionStatus.Granted)
                {
                    micAndTextStatus = await Permissions.RequestAsync<Permissions.Speech>();
                }
                permissionsGranted = status == PermissionStatus.Granted && micAndTextStatus == PermissionStatus.Granted;
            }
            else
            {

                permissionsGranted = status == PermissionStatus.Granted;
            }
            return permissionsGranted;
        }
        #endregion
    }
}
