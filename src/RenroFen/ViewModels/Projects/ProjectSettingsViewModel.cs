/*
 * Builds and drives a settings screen whose rows depend on market feature flags. Start checks
 * those flags, adds one row per applicable option to Items and then fills in each row's key and
 * value text. Each row is a key/value item whose command opens a list picker. The picker is built
 * from the option's possible values, and the current one is marked as selected. When the picker
 * returns a different value, the handler writes it to the option service, calls Save and refreshes
 * only that row's value text; every current value lives in the option service, and Start must run
 * before UpdateItemsLabels or any row command because the row fields are assigned only while Start
 * builds Items.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Input;
using Acr.UserDialogs;
using DataLayer.Portable.Catalog;
using DataLayer.Portable.Infrastructure;
using DataLayer.Portable.Installation;
using Message.Portable.Resources;
using MvvmCross.Commands;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using RenroFen.Extensions;
using RenroFen.Models;
using RenroFen.Parameters;
using RenroFen.Results;
using RenroFen.Services;
using RenroFen.ViewModels.Items;
using RenroFen.ViewModels.Options;
using RenroFen.ViewModels.Settings;

namespace RenroFen.ViewModels.Projects
{
    /// <summary>
    /// Settings view model that returns an EmptyResult to its caller; it holds no option values of
    /// its own and reads and writes each preference through the option service.
    /// </summary>
    public class ProjectSettingsViewModel : BaseNavigationViewModelResult<EmptyResult>
    {
        #region Constants

        /// <summary>
        /// Icon file names handed to picker entries in On/Off pairs: the On name goes to
        /// IconSelectedFileName and the Off name to IconNotSelectedFileName, so each pair must stay
        /// together when an option is added or renamed.
        /// </summary>
        private const string ConstantLabelingBigOn = "LabelingBigOn";
        private const string ConstantLabelingBigOff = "LabelingBigOff";
        private const string ConstantLabelingMediumPlusTextOn = "LabelingMediumPlusTextOn";
        private const string ConstantLabelingMediumPlusTextOff = "LabelingMediumPlusTextOff";
        private const string ConstantLabelingOnlyTextOn = "LabelingOnlyTextOn";
        private const string ConstantLabelingOnlyTextOff = "LabelingOnlyTextOff";
        private const string ConstantLabelingRibbonOn = "LabelingRibbonOn";
        private const string ConstantLabelingRibbonOff = "LabelingRibbonOff";
        private const string ConstantTopToBottomOn = "TopToBottomOn";
        private const string ConstantTopToBottomOff = "TopToBottomOff";
        private const string ConstantBottomToTopOn = "BottomToTopOn";
        private const string ConstantBottomToTopOff = "BottomToTopOff";
        private const string ConstantQuickConnectBusbarNoneOn = "QuickConnectBusbarNoneOn";
        private const string ConstantQuickConnectBusbarNoneOff = "QuickConnectBusbarNoneOff";
        private const string ConstantQuickConnectBusbarHorizontalOn = "QuickConnectBusbarHorizontalOn";
        private const string ConstantQuickConnectBusbarHorizontalOff = "QuickConnectBusbarHorizontalOff";
        private const string ConstantQuickConnectBusbarHorizontalVerticalOn = "QuickConnectBusbarHorizontalVerticalOn";
        private const string ConstantQuickConnectBusbarHorizontalVerticalOff = "QuickConnectBusbarHorizontalVerticalOff";
        private const string ConstantLabelingModularStripOnlyTextOn = "LabelingModularStripOnlyTextOn";
        private const string ConstantLabelingModularStripOnlyTextOff = "LabelingModularStripOnlyTextOff";
        private const string ConstantLabelingModularStripIconAndTextOn = "LabelingModularStripIconAndTextOn";
        private const string ConstantLabelingModularStripIconAndTextOff = "LabelingModularStripIconAndTextOff";

        #endregion

        #region Services

        /// <summary>
        /// The market feature service decides which rows exist; the option service is the single
        /// store for every value shown or changed here.
        /// </summary>
        private readonly IOptionService _optionService;
        private readonly IMarketFeatureService _marketFeatureService;
        private readonly ICurrentProjectService _currentProjectService;

        #endregion

        #region Commands

        /// <summary>
        /// Backing field for the public command property; it is created in SetupCommands, not in
        /// the constructor.
        /// </summary>
        private ICommand _goToCompanyProfileInformationCommand;

        #endregion

        #region Items

        /// <summary>
        /// Each row field is assigned only when Start adds that row to Items, so a row the market
        /// does not show stays null, and any code touching a row must use the same market condition
        /// as Start or test for null.
        /// </summary>
        private GenericKeyValueCommandItemViewModel _itemMarking;
        private GenericKeyValueCommandItemViewModel _itemCableType;
        private GenericKeyValueCommandItemViewModel _itemProductPreference;
        private GenericKeyValueCommandItemViewModel _itemLabelling;
        private GenericKeyValueCommandItemViewModel _itemVisionLabelling;
        private GenericKeyValueCommandItemViewModel _itemMeterBoardLabelling;
        private GenericKeyValueCommandItemViewModel _itemLabelingModularStripType;
        private GenericKeyValueCommandItemViewModel _itemQuickConnectBusBarType;
        private GenericKeyValueCommandItemViewModel _itemMarkingSheet;
        private GenericKeyValueCommandItemViewModel _itemPreferredRcdCaliber;
        private GenericKeyValueCommandItemViewModel _itemPreferredRcdType;
        private GenericKeyValueCommandItemViewModel _itemSynchro;
        private GenericKeyValueCommandItemViewModel _labelPrintingOptions;

        #endregion

        #region Labels

        /// <summary>
        /// Maps the stored marking direction to its resource text; any value other than the two
        /// known directions gives an empty string, so the row shows a blank value rather than
        /// throwing.
        /// </summary>
        public string OptionsScreenLabelMarkingDirectionDescription
        {
            get
            {
                switch (_optionService.MarkingDirectionType)
                {
                    case MarkingDirectionType.TopBottom:
                        return AppResources.OptionScreenMarkingDirectionTopBottomLabel;
                    case MarkingDirectionType.BottomTop:
                        return AppResources.OptionScreenMarkingDirectionBottomTopLabel;
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// Formats the stored integer caliber with the same extension used for the picker labels in
        /// CreateRcdCaliberItem, so the row text matches the entry the user picked.
        /// </summary>
        public string PreferredRcdCaliberDescription => _optionService.PreferredRcdCaliber.AsAmperageWithValueAndUnit();
        /// <summary>
        /// Shares GetRcdTypeDescription with the picker entries, so an unknown device type shows as
        /// an empty string in both places.
        /// </summary>
        public string PreferredRcdTypeDescription => GetRcdTypeDescription(_optionService.PreferredResidualCurrentDeviceType);

        /// <summary>
        /// Delegates to GetProductConnectionPreferenceDescription, which falls back to an empty
        /// string for values other than QuickConnect and WithScrew.
        /// </summary>
        public string OptionsScreenProductConnectionPreferenceDescription =>
            GetProductConnectionPreferenceDescription(_optionService.ProductConnectionPreference);

        /// <summary>
        /// Covers all four template types, including RibbonAndIconAndMarkingCode, which the main
        /// labeling picker does not offer; a stored ribbon value therefore still shows its text on
        /// the row.
        /// </summary>
        public string OptionsScreenLabelingTemplatePreferenceDescription
        {
            get
            {
                switch (_optionService.LabelingTemplatePreference)
                {
                    case LabelingTemplateType.OnlyTwoTexts:
                        return AppResources.OptionScreenLabelingTemplateOnlyTwoTextsLabel;
                    case LabelingTemplateType.IconAndOneText:
                        return AppResources.OptionScreenLabelingTemplateIconAndOneTextLabel;
                    case LabelingTemplateType.IconAndTwoTexts:
                        return AppResources.OptionScreenLabelingTemplateIconAndTwoTextsLabel;
                    case LabelingTemplateType.RibbonAndIconAndMarkingCode:
                        return AppResources.OptionScreenLabelingTemplateRibbonAndIconAndMarkingCodeLabel;
                    default:
                        return string.Empty;
                }
            }
        }

        /// <summary>
        /// Same mapping as the main labeling description but reads the vision preference; the
        /// vision picker is the only one here that offers all four template types.
        /// </summary>
        public string OptionsScreenVisionLabelingTemplatePreferenceDescription
        {
            get
            {
                switch (_optionService.VisionLabelingTemplatePreference)
                {
                    case LabelingTemplateType.OnlyTwoTexts:
                        return AppResources.OptionScreenLabelingTemplateOnlyTwoTextsLabel;
                    case LabelingTemplateType.IconAndOneText:
                        return AppResources.OptionScreenLabelingTemplateIconAndOneTextLabel;
                    case LabelingTemplateType.IconAndTwoTexts:
                        return AppResources.OptionScreenLabelingTemplateIconAndTwoTextsLabel;
                    case LabelingTemplateType.RibbonAndIconAndMarkingCode:
                        return AppResources.OptionScreenLabelingTemplateRibbonAndIconAndMarkingCodeLabel;
                    default:
                        return string.Empty;
                }
            }
        }

        /// <summary>
        /// Reads the meter board preference with the same four-way mapping; an unmapped value
        /// yields an empty string.
        /// </summary>
        public string OptionsScreenMeterBoardLabelingTemplatePreferenceDescription
        {
            get
            {
                switch (_optionService.MeterBoardLabelingTemplatePreference)
                {
                    case LabelingTemplateType.OnlyTwoTexts:
                        return AppResources.OptionScreenLabelingTemplateOnlyTwoTextsLabel;
                    case LabelingTemplateType.IconAndOneText:
                        return AppResources.OptionScreenLabelingTemplateIconAndOneTextLabel;
                    case LabelingTemplateType.IconAndTwoTexts:
                        return AppResources.OptionScreenLabelingTemplateIconAndTwoTextsLabel;
                    case LabelingTemplateType.RibbonAndIconAndMarkingCode:
                        return AppResources.OptionScreenLabelingTemplateRibbonAndIconAndMarkingCodeLabel;
                    default:
                        return string.Empty;
                }
            }
        }

        /// <summary>
        /// The row uses these short resources, while the picker entries use separate Title and
        /// Description resources, so changing the wording may need edits in both places.
        /// </summary>
        public string OptionsScreenLabelingModularStripTypeDescription
        {
            get
            {
                switch (_optionService.LabelHolderTypePreference)
                {
                    case LabelHolderType.OnlyMarkingText:
                        return AppResources.OptionScreenLabelingModularStripOnlyMarkingText;
                    case LabelHolderType.IconAndMarkingText:
                        return AppResources.OptionScreenLabelingModularStripIconAndMarkingText;
                    default:
                        return string.Empty;
                }
            }
        }

        /// <summary>
        /// Three busbar choices, the same three the busbar picker offers, each with its own
        /// resource label.
        /// </summary>
        public string OptionsScreenQuickConnectBusBarTypeDescription
        {
            get
            {
                switch (_optionService.QuickConnectBusbarType)
                {
                    case QuickConnectBusbarType.None:
                        return AppResources.OptionScreenQuickConnectBusBarNoneLabel;
                    case QuickConnectBusbarType.HorizontalBusbar:
                        return AppResources.OptionScreenQuickConnectBusBarHorizontalLabel;
                    case QuickConnectBusbarType.HorizontalAndVerticalBusbar:
                        return AppResources.OptionScreenQuickConnectBusBarHorizontalVerticalLabel;
                    default:
                        return string.Empty;
                }
            }
        }

        /// <summary>
        /// Only Standard and TechnicalInformation have text; any other stored sheet type shows as
        /// blank.
        /// </summary>
        public string OptionsScreenMarkingSheetTypeDescription
        {
            get
            {
                switch (_optionService.MarkingSheetType)
                {
                    case MarkingSheetType.Standard:
                        return AppResources.OptionsScreenMarkingSheetStandard;
                    case MarkingSheetType.TechnicalInformation:
                        return AppResources.OptionsScreenMarkingSheetTechnicalInformation;
                    default:
                        return string.Empty;
                }
            }
        }

        /// <summary>
        /// Describes the synchronisation choice; it is the one value row shown in both the
        /// distribution-board and the non-board layouts.
        /// </summary>
        public string OptionsScreenSynchronisationPreferenceDescription
        {
            get
            {
                switch (_optionService.SynchronisationPreference)
                {
                    case SynchronisationPreference.Automatic:
                        return AppResources.OptionScreenSynchronisationAutomaticLabel;
                    case SynchronisationPreference.Manual:
                        return AppResources.OptionScreenSynchronisationManualLabel;
                    default:
                        return string.Empty;
                }
            }
        }

        /// <summary>
        /// Takes the native name of the application culture and passes it through
        /// ToUpperFirstLetter, since native names can start in lower case; nothing in this class
        /// binds it to a row.
        /// </summary>
        public string OptionsScreenLabelLanguageDescription => _optionService.ApplicationCultureInfo
            .NativeName
            .ToUpperFirstLetter();

        /// <summary>
        /// Same capitalisation for the data culture's native name; like the language description,
        /// no row here uses it.
        /// </summary>
        public string OptionsScreenLabelDataPackageDescription => _optionService.DataCultureInfo.NativeName
            .ToUpperFirstLetter();

        /// <summary>
        /// Only the two cable types offered by the cable picker map to text; anything else shows as
        /// empty.
        /// </summary>
        public string OptionsScreenCableTypePreferenceDescription
        {
            get
            {
                switch (_optionService.CableType)
                {
                    case CableType.CableType15:
                        return AppResources.OptionScreenCableType15Label;
                    case CableType.CableType25:
                        return AppResources.OptionScreenCableType25Label;
                    default:
                        return string.Empty;
                }
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Pass-through to the option service. The setter writes and raises PropertyChanged on
        /// every assignment, even when the value is unchanged, and does not call Save.
        /// </summary>
        public MarkingDirectionType MarkingDirectionPreference
        {
            get => _optionService.MarkingDirectionType;
            set
            {
                _optionService.MarkingDirectionType = value;
                RaisePropertyChanged(() => MarkingDirectionPreference);
            }
        }

        /// <summary>
        /// Same pattern: the value is written straight into the option service and bindings are
        /// notified without an equality check or a save.
        /// </summary>
        public ProductConnectionPreference ProductConnectionPreference
        {
            get => _optionService.ProductConnectionPreference;
            set
            {
                _optionService.ProductConnectionPreference = value;
                RaisePropertyChanged(() => ProductConnectionPreference);
            }
        }

        /// <summary>
        /// Writing here changes the shared preference at once; the label text in the rows is not
        /// refreshed by this setter.
        /// </summary>
        public LabelingTemplateType LabelingTemplatePreference
        {
            get => _optionService.LabelingTemplatePreference;
            set
            {
                _optionService.LabelingTemplatePreference = value;
                RaisePropertyChanged(() => LabelingTemplatePreference);
            }
        }

        /// <summary>
        /// Pass-through with no change check; Start assigns it the value it already holds just to
        /// raise the notification.
        /// </summary>
        public QuickConnectBusbarType QuickConnectBusbarType
        {
            get => _optionService.QuickConnectBusbarType;
            set
            {
                _optionService.QuickConnectBusbarType = value;
                RaisePropertyChanged(() => QuickConnectBusbarType);
            }
        }

        /// <summary>
        /// Vision template preference exposed for binding; it writes to the service and notifies
        /// without saving.
        /// </summary>
        public LabelingTemplateType VisionLabelingTemplatePreference
        {
            get => _optionService.VisionLabelingTemplatePreference;
            set
            {
                _optionService.VisionLabelingTemplatePreference = value;
                RaisePropertyChanged(() => VisionLabelingTemplatePreference);
            }
        }

        /// <summary>
        /// Meter board template preference, stored only in the option service; nothing in this
        /// class assigns it.
        /// </summary>
        public LabelingTemplateType MeterBoardLabelingTemplatePreference
        {
            get => _optionService.MeterBoardLabelingTemplatePreference;
            set
            {
                _optionService.MeterBoardLabelingTemplatePreference = value;
                RaisePropertyChanged(() => MeterBoardLabelingTemplatePreference);
            }
        }

        /// <summary>
        /// Start assigns this in every market before the branch, so bindings to it are refreshed
        /// whether or not a distribution board exists.
        /// </summary>
        public SynchronisationPreference SynchronisationPreference
        {
            get => _optionService.SynchronisationPreference;
            set
            {
                _optionService.SynchronisationPreference = value;
                RaisePropertyChanged(() => SynchronisationPreference);
            }
        }

        /// <summary>
        /// Unlike the enum properties above, this setter skips both the write and the notification
        /// when the value is the same as the stored one.
        /// </summary>
        public int PreferredRcdCaliber
        {
            get => _optionService.PreferredRcdCaliber;
            set
            {
                if (value != _optionService.PreferredRcdCaliber)
                {
                    _optionService.PreferredRcdCaliber = value;
                    RaisePropertyChanged(() => PreferredRcdCaliber);
                }
            }
        }

        /// <summary>
        /// Guarded the same way as the caliber: an equal value neither writes to the service nor
        /// raises PropertyChanged.
        /// </summary>
        public ProductElectricalBehaviorType PreferredRcdType
        {
            get => _optionService.PreferredResidualCurrentDeviceType;
            set
            {
                if (value != _optionService.PreferredResidualCurrentDeviceType)
                {
                    _optionService.PreferredResidualCurrentDeviceType = value;
                    RaisePropertyChanged(() => PreferredRcdType);
                }
            }
        }

        /// <summary>
        /// Rows shown by the view. SetProperty notifies only when the whole collection is replaced;
        /// rows added later are reported by the ObservableCollection itself.
        /// </summary>
        public ObservableCollection<MvxNotifyPropertyChanged> Items
        {
            get => _items;
            set => this.SetProperty(ref _items, value);
        }

        #endregion

        #region Private properties

        /// <summary>
        /// Starts as an empty collection so Start can add to it without a null check.
        /// </summary>
        private ObservableCollection<MvxNotifyPropertyChanged> _items = new ObservableCollection<MvxNotifyPropertyChanged>();

        /// <summary>
        /// The null-conditional makes a missing service count as false, and &amp;&amp;
        /// short-circuits so the two market checks are never reached in that case; for example,
        /// wiring accessories true with Swedish and UK both false makes the row visible.
        /// </summary>
        private bool IsCableTypeOptionVisible =>
            _marketFeatureService?.HasWiringAccessories == true &&
                                         !_marketFeatureService.IsSwedishMarket &&
                                         !_marketFeatureService.IsUnitedKingdomMarket;

        #endregion

        #region Constructor

        /// <summary>
        /// Stores the three services used here and passes the shared ones to the base class, which
        /// supplies NavigationService and the command helpers.
        /// </summary>
        public ProjectSettingsViewModel(IMvxLogProvider logProvider, IMvxNavigationService navigationService, IUserDialogs userDialogs, IOptionService optionService, IAnalyticsService analyticsService, IMarketFeatureService marketFeatureService, ICurrentProjectService currentProjectService) : base(logProvider, navigationService, userDialogs, analyticsService)
        {
            _optionService = optionService;
            _marketFeatureService = marketFeatureService;
            _currentProjectService = currentProjectService;
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Row order on screen follows the order of the Add calls below, and each assignment inside
        /// Add both stores the row field and adds the row in one step.
        /// </summary>
        public override void Start()
        {
            // The base Start runs first, before any rows exist.
            base.Start();
            // Assigning a property to its own stored value writes the same value back and raises
            // PropertyChanged, refreshing bindings without changing data.
            SynchronisationPreference = _optionService.SynchronisationPreference;
            // Markets with a distribution board get the full set of rows; all others get only
            // label printing options and synchronisation.
            if (_marketFeatureService.HasDistributionBoard)
            {
                MarkingDirectionPreference = _optionService.MarkingDirectionType;
                ProductConnectionPreference = _optionService.ProductConnectionPreference;
                LabelingTemplatePreference = _optionService.LabelingTemplatePreference;
                VisionLabelingTemplatePreference = _optionService.VisionLabelingTemplatePreference;
                QuickConnectBusbarType = _optionService.QuickConnectBusbarType;
                // The marking direction row is left out for the UK market, which UpdateItemsLabels
                // mirrors with the same test.
                if (!_marketFeatureService.IsUnitedKingdomMarket) Items.Add(_itemMarking = BuildItem(GoMarkingAsync));
                // Cable type needs wiring accessories and is hidden for the Swedish and UK
                // markets, so _itemCableType may stay null even when a board exists.
                if (IsCableTypeOptionVisible) Items.Add(_itemCableType = BuildItem(GoCableTypesAsync));
                // Product preference is hidden for both the Swiss and UK markets;
                // UpdateItemsLabels repeats this exact condition before touching the row.
                if (!_marketFeatureService.IsSwissMarket && !_marketFeatureService.IsUnitedKingdomMarket)
                    Items.Add(_itemProductPreference = BuildItem(GoProductPreferenceAsync));
                // Labeling and modular strip rows are added in every board market, so their fields
                // are non-null whenever HasDistributionBoard is true.
                Items.Add(_itemLabelling = BuildItem(GoLabelingAsync));
                // The vision labeling row appears only for the Netherlands market.
                if (_marketFeatureService.IsNetherlandsMarket)
                    Items.Add(_itemVisionLabelling = BuildItem(GoVisionLabelingAsync));
                // The meter board row depends on a feature flag rather than a market check.
                if (_marketFeatureService.HasMeterBoardFeature)
                    Items.Add(_itemMeterBoardLabelling = BuildItem(GoMeterBoardLabelingAsync));
                Items.Add(_itemLabelingModularStripType = BuildItem(GoLabelingModularStripTypesAsync));
                // Quick connect busbar is the one row reserved for the Swiss market, the same
                // market that loses the product preference row.
                if (_marketFeatureService.IsSwissMarket)
                    Items.Add(_itemQuickConnectBusBarType = BuildItem(GoQuickConnectBusbarAsync));
                // The marking sheet row exists only when technical-information sheets are
                // available.
                if (_marketFeatureService.IsMarkingSheetTechnicalInformationAvailable)
                    Items.Add(_itemMarkingSheet = BuildItem(GoMarkingSheetAsync));
                // The German market gets two extra rows for preferred RCD caliber and type, added
                // one after the other.
                if (_marketFeatureService.IsGermanMarket)
                {
                    Items.Add(_itemPreferredRcdCaliber = BuildItem(GoSelectPreferredRcdCaliberAsync));
                    Items.Add(_itemPreferredRcdType = BuildItem(GoSelectPreferredRcdTypeAsync));
                }
            }
            else
            {
                // Without a distribution board, this row opens a separate screen instead of a
                // picker.
                Items.Add(_labelPrintingOptions = BuildItem(GoLabelPrintingOptionsAsync));
            }

            // Synchronisation is added last in both layouts, so it is the bottom row.
            Items.Add(_itemSynchro = BuildItem(GoSynchroAsync));
            // Labels are filled only after every row exists, since UpdateItemsLabels dereferences
            // the row fields.
            UpdateItemsLabels();
        }

        /// <summary>
        /// The new command uses the base CanExecute like the row commands. It is assigned before
        /// base.SetupCommands, so the base sees it already set.
        /// </summary>
        protected override void SetupCommands()
        {
            GoToCompanyProfileInformationCommand = new MvxAsyncCommand(GoToCompanyProfileInformationAsync, CanExecute);
            base.SetupCommands();
        }

        public ICommand GoToCompanyProfileInformationCommand
        {
            get => _goToCompanyProfileInformationCommand;
            set => SetProperty(ref _goToCompanyProfileInformationCommand, value);
        }

        public override void ViewAppearing()
        {
            // Once the view model is closed, appearing again does nothing, so its commands are not
            // registered a second time after closing.
            if (IsClosed) return;

            base.ViewAppearing();

            // Each row's command is cast to MvxAsyncCommandBase and handed to the base's
            // DistinctCommands. Items must therefore hold only key/value command rows built by
            // BuildItem, or the casts throw InvalidCastException.
            foreach (GenericKeyValueCommandItemViewModel item in Items) DistinctCommands.Add((MvxAsyncCommandBase) item.Command);
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Wraps a handler in an MvxAsyncCommand that is gated by the base CanExecute and shows the
        /// arrow; key and value text are left for UpdateItemsLabels to fill in.
        /// </summary>
        private GenericKeyValueCommandItemViewModel BuildItem(Func<Task> executeFunc) =>
            new GenericKeyValueCommandItemViewModel
            {
                Command = new MvxAsyncCommand(executeFunc, CanExecute),
                IsArrowVisible = true
            };

        /// <summary>
        /// Every market test here must match the one in Start that created the row. For example, if
        /// Start skipped the Swiss busbar row but this method still labeled it,
        /// _itemQuickConnectBusBarType would be null and throw.
        /// </summary>
        private void UpdateItemsLabels()
        {
            if (_marketFeatureService.HasDistributionBoard)
            {
                // Same UK test that kept _itemMarking out of Items in Start.
                if (!_marketFeatureService.IsUnitedKingdomMarket)
                {
                    _itemMarking.KeyLabel = AppResources.OptionsScreenLabelMarkingDirection;
                    _itemMarking.ValueLabel = OptionsScreenLabelMarkingDirectionDescription;
                }

                // Cable type is tested for null rather than re-evaluating its three-flag
                // condition, which gives the same outcome.
                if (_itemCableType != null)
                {
                    _itemCableType.KeyLabel = AppResources.OptionsScreenLabelCableType;
                    _itemCableType.ValueLabel = OptionsScreenCableTypePreferenceDescription;
                }

                // Swiss-only busbar row, created under the identical condition in Start.
                if (_marketFeatureService.IsSwissMarket)
                {
                    _itemQuickConnectBusBarType.KeyLabel = AppResources.OptionsScreenQuickConnectBusbar;
                    _itemQuickConnectBusBarType.ValueLabel = OptionsScreenQuickConnectBusBarTypeDescription;
                }

                // Mirrors Start's Swiss-or-UK exclusion for the product preference row.
                if (!_marketFeatureService.IsSwissMarket && !_marketFeatureService.IsUnitedKingdomMarket)
                {
                    _itemProductPreference.KeyLabel = AppResources.OptionsScreenLabelProductPreferences;
                    _itemProductPreference.ValueLabel = OptionsScreenProductConnectionPreferenceDescription;
                }

                // German users see a distribution-specific key; GoLabelingAsync uses the same
                // choice for the picker title, so the two must change together.
                _itemLabelling.KeyLabel = _marketFeatureService.IsGermanMarket
                    ? AppResources.OptionsScreenLabelLabelingForDistributionTemplate
                    : AppResources.OptionsScreenLabelLabelingTemplate;
                _itemLabelling.ValueLabel = OptionsScreenLabelingTemplatePreferenceDescription;

                // Netherlands-only vision row; its value uses the vision preference, not the main
                // labeling one.
                if (_marketFeatureService.IsNetherlandsMarket)
                {
                    _itemVisionLabelling.KeyLabel = AppResources.OptionsScreenLabelVisionLabelingTemplate;
                    _itemVisionLabelling.ValueLabel = OptionsScreenVisionLabelingTemplatePreferenceDescription;
                }

                // The meter board row is labeled only when the feature flag that created it is on.
                if (_marketFeatureService.HasMeterBoardFeature)
                {
                    _itemMeterBoardLabelling.KeyLabel = AppResources.OptionsScreenLabelMeterboardLabelingTemplate;
                    _itemMeterBoardLabelling.ValueLabel = OptionsScreenMeterBoardLabelingTemplatePreferenceDescription;
                }

                // The modular strip row exists in every board market, so no condition is needed.
                _itemLabelingModularStripType.KeyLabel = AppResources.OptionsScreenLabelingModularStripType;
                _itemLabelingModularStripType.ValueLabel = OptionsScreenLabelingModularStripTypeDescription;

                // This checks both the field and the availability flag; either check alone is
                // enough given how Start creates the row.
                if (_itemMarkingSheet != null && _marketFeatureService.IsMarkingSheetTechnicalInformationAvailable)
                {
                    _itemMarkingSheet.KeyLabel = AppResources.OptionsScreenLabelMarkingSheet;
                    _itemMarkingSheet.ValueLabel = OptionsScreenMarkingSheetTypeDescription;
                }

                // Both German RCD rows are labeled together, because Start creates them together.
                if (_marketFeatureService.IsGermanMarket)
                {
                    _itemPreferredRcdCaliber.KeyLabel = AppResources.OptionsScreenPreferredRcdCaliber;
                    _itemPreferredRcdCaliber.ValueLabel = PreferredRcdCaliberDescription;
                    _itemPreferredRcdType.KeyLabel = AppResources.OptionsScreenPreferredRcdType;
                    _itemPreferredRcdType.ValueLabel = PreferredRcdTypeDescription;
                }

                // Synchronisation is labeled in both branches because the early return below skips
                // the shared tail.
                _itemSynchro.KeyLabel = AppResources.OptionScreenLabelSynchronisation;
                _itemSynchro.ValueLabel = OptionsScreenSynchronisationPreferenceDescription;

                // Returning here keeps the non-board lines below from touching
                // _labelPrintingOptions, which is null in board markets.
                return;
            }

            // In the non-board layout only these two rows exist.
            _itemSynchro.KeyLabel = AppResources.OptionScreenLabelSynchronisation;
            _itemSynchro.ValueLabel = OptionsScreenSynchronisationPreferenceDescription;
            // The label printing row gets a key but no value text.
            _labelPrintingOptions.KeyLabel = AppResources.OptionsScreenLabelPrintingOptions;
        }

        /// <summary>
        /// Picker handler pattern shared by the option rows. It captures the current value, builds
        /// entries with the current one marked, awaits the picker result and saves only a real
        /// change.
        /// </summary>
        private async Task GoMarkingAsync()
        {
            // The value is captured before navigating, so the comparison after the picker uses the
            // value shown when the picker opened.
            var previouslySelectedValue = (int) _optionService.MarkingDirectionType;

            var availableValues = new List<ListPickerValueModel>
            {
                new ListPickerValueModel
                {
                    // Entries carry the enum's integer value because the picker works in ints; the
                    // result is cast back to the enum after it returns.
                    Value = (int) MarkingDirectionType.TopBottom,
                    Label = AppResources.OptionScreenMarkingDirectionTopBottomLabel,
                    IconSelectedFileName = ConstantTopToBottomOn,
                    IconNotSelectedFileName = ConstantTopToBottomOff,
                    IsSelected = _optionService.MarkingDirectionType == MarkingDirectionType.TopBottom
                },
                new ListPickerValueModel
                {
                    Value = (int) MarkingDirectionType.BottomTop,
                    Label = AppResources.OptionScreenMarkingDirectionBottomTopLabel,
                    IconSelectedFileName = ConstantBottomToTopOn,
                    IconNotSelectedFileName = ConstantBottomToTopOff,
                    IsSelected = _optionService.MarkingDirectionType == MarkingDirectionType.BottomTop
                }
            };

            // The awaited picker returns a ListPickerResult; a null result is treated as no choice
            // and leaves everything untouched.
            var result = (await NavigationService.Navigate<ListPickerViewModel, ListPickerParameter, ListPickerResult>(
                new ListPickerParameter
                {
                    AvailableValues = availableValues,
                    Title = AppResources.OptionsScreenLabelMarkingDirection
                }));

            // Picking the value that is already set, for example TopBottom while TopBottom is
            // stored, skips both the save and the label refresh.
            if (result != null && result.Value != previouslySelectedValue)
            {
                // The cast turns the picked integer back into the enum without checking it is a
                // defined value, so the picker must only return values from availableValues.
                _optionService.MarkingDirectionType = (MarkingDirectionType) result?.Value;
                // Save runs only after the new value is set, so the stored options include it.
                _optionService.Save();
                // Only this row's value text is refreshed, using the same description property
                // that UpdateItemsLabels used.
                _itemMarking.ValueLabel = OptionsScreenLabelMarkingDirectionDescription;
            }
        }

        /// <summary>
        /// Two cable types are offered without icons. The picked value is stored and saved, and the
        /// cable row's text is refreshed.
        /// </summary>
        private async Task GoCableTypesAsync()
        {
            var previouslySelectedValue = (int) _optionService.CableType;

            var availableValues = new List<ListPickerValueModel>
            {
                new ListPickerValueModel
                {
                    Value = (int) CableType.CableType15,
                    Label = AppResources.OptionScreenCableType15Label,
                    IsSelected = _optionService.CableType == CableType.CableType15
                },
                new ListPickerValueModel
                {
                    Value = (int) CableType.CableType25,
                    Label = AppResources.OptionScreenCableType25Label,
                    IsSelected = _optionService.CableType == CableType.CableType25
                }
            };

            // The picker title reuses the row's key resource, so the row and the picker heading
            // read the same.
            var result = (await NavigationService.Navigate<ListPickerViewModel, ListPickerParameter, ListPickerResult>(
                new ListPickerParameter
                {
                    AvailableValues = availableValues,
                    Title = AppResources.OptionsScreenLabelCableType
                }));

            // An unchanged or null result leaves the cable type and the saved options as they
            // were.
            if (result != null && result.Value != previouslySelectedValue)
            {
                _optionService.CableType = (CableType) result?.Value;
                _optionService.Save();
                _itemCableType.ValueLabel = OptionsScreenCableTypePreferenceDescription;
            }
        }

        /// <summary>
        /// Offers QuickConnect and WithScrew; this row exists only outside the Swiss and UK
        /// markets, so _itemProductPreference is set whenever this runs.
        /// </summary>
        private async Task GoProductPreferenceAsync()
        {
            var previouslySelectedValue = (int) _optionService.ProductConnectionPreference;

            var availableValues = new List<ListPickerValueModel>
            {
                new ListPickerValueModel
                {
                    Value = (int) ProductConnectionPreference.QuickConnect,
                    Label = AppResources.OptionScreenProductConnectionQuickConnectLabel,
                    IsSelected = _optionService.ProductConnectionPreference == ProductConnectionPreference.QuickConnect
                },
                new ListPickerValueModel
                {
                    Value = (int) ProductConnectionPreference.WithScrew,
                    Label = AppResources.OptionScreenProductConnectionWithScrewLabel,
                    IsSelected = _optionService.ProductConnectionPreference == ProductConnectionPreference.WithScrew
                }
            };

            var result = (await NavigationService.Navigate<ListPickerViewModel, ListPickerParameter, ListPickerResult>(
                new ListPickerParameter
                {
                    AvailableValues = availableValues,
                    Title = AppResources.OptionsScreenLabelProductPreferences
                }));

            if (result != null && result.Value != previouslySelectedValue)
            {
                // Stores the picked connection preference through the option service, not the
                // ProductConnectionPreference property, so no PropertyChanged is raised for it.
                _optionService.ProductConnectionPreference = (ProductConnectionPreference) result?.Value;
                _optionService.Save();
                _itemProductPreference.ValueLabel = OptionsScreenProductConnectionPreferenceDescription;
            }
        }

        /// <summary>
        /// The main labeling picker offers three templates; RibbonAndIconAndMarkingCode is not
        /// among them here, so a stored ribbon value shows with no entry selected.
        /// </summary>
        private async Task GoLabelingAsync()
        {
            var previouslySelectedValue = (int) _optionService.LabelingTemplatePreference;

            var availableValues = new List<ListPickerValueModel>
            {
                new ListPickerValueModel
                {
                    Value = (int) LabelingTemplateType.IconAndOneText,
                    Label = AppResources.OptionScreenLabelingTemplateIconAndOneTextLabel,
                    IconSelectedFileName = ConstantLabelingBigOn,
                    IconNotSelectedFileName = ConstantLabelingBigOff,
                    IsSelected = _optionService.LabelingTemplatePreference == LabelingTemplateType.IconAndOneText
                },
                new ListPickerValueModel
                {
                    Value = (int) LabelingTemplateType.IconAndTwoTexts,
                    Label = AppResources.OptionScreenLabelingTemplateIconAndTwoTextsLabel,
                    IconSelectedFileName = ConstantLabelingMediumPlusTextOn,
                    IconNotSelectedFileName = ConstantLabelingMediumPlusTextOff,
                    IsSelected = _optionService.LabelingTemplatePreference == LabelingTemplateType.IconAndTwoTexts
                },
                new ListPickerValueModel
                {
                    Value = (int) LabelingTemplateType.OnlyTwoTexts,
                    Label = AppResources.OptionScreenLabelingTemplateOnlyTwoTextsLabel,
                    IconSelectedFileName = ConstantLabelingOnlyTextOn,
                    IconNotSelectedFileName = ConstantLabelingOnlyTextOff,
                    IsSelected = _optionService.LabelingTemplatePreference == LabelingTemplateType.OnlyTwoTexts
                }
            };

            // The title uses the same German-specific choice as the row key in UpdateItemsLabels.
            var result = (await NavigationService.Navigate<ListPickerViewModel, ListPickerParameter, ListPickerResult>(
                new ListPickerParameter
                {
                    AvailableValues = availableValues,
                    Title = _marketFeatureService.IsGermanMarket
                        ? AppResources.OptionsScreenLabelLabelingForDistributionTemplate
                        : AppResources.OptionsScreenLabelLabelingTemplate
                }));

            // A changed template is saved, and the row's text is refreshed from the description
            // property, which also handles the ribbon value.
            if (result != null && result.Value != previouslySelectedValue)
            {
                _optionService.LabelingTemplatePreference = (LabelingTemplateType) result?.Value;
                _optionService.Save();
                _itemLabelling.ValueLabel = OptionsScreenLabelingTemplatePreferenceDescription;
            }
        }

        /// <summary>
        /// Busbar picker with three icon-backed entries, reachable only from the Swiss-only row.
        /// </summary>
        private async Task GoQuickConnectBusbarAsync()
        {
            var previouslySelectedValue = (int) _optionService.QuickConnectBusbarType;

            var availableValues = new List<ListPickerValueModel>
            {
                new ListPickerValueModel
                {
                    Value = (int) QuickConnectBusbarType.None,
                    Label = AppResources.OptionScreenQuickConnectBusBarNoneLabel,
                    IconSelectedFileName = ConstantQuickConnectBusbarNoneOn,
                    IconNotSelectedFileName = ConstantQuickConnectBusbarNoneOff,
                    IsSelected = _optionService.QuickConnectBusbarType == QuickConnectBusbarType.None
                },
                new ListPickerValueModel
                {
                    Value = (int) QuickConnectBusbarType.HorizontalBusbar,
                    Label = AppResources.OptionScreenQuickConnectBusBarHorizontalLabel,
                    IconSelectedFileName = ConstantQuickConnectBusbarHorizontalOn,
                    IconNotSelectedFileName = ConstantQuickConnectBusbarHorizontalOff,
                    IsSelected = _optionService.QuickConnectBusbarType == QuickConnectBusbarType.HorizontalBusbar
                },
                new ListPickerValueModel
                {
                    Value = (int) QuickConnectBusbarType.HorizontalAndVerticalBusbar,
                    Label = AppResources.OptionScreenQuickConnectBusBarHorizontalVerticalLabel,
                    IconSelectedFileName = ConstantQuickConnectBusbarHorizontalVerticalOn,
                    IconNotSelectedFileName = ConstantQuickConnectBusbarHorizontalVerticalOff,
                    IsSelected = _optionService.QuickConnectBusbarType == QuickConnectBusbarType.HorizontalAndVerticalBusbar
                }
            };

            var result = (await NavigationService.Navigate<ListPickerViewModel, ListPickerParameter, ListPickerResult>(
                new ListPickerParameter
                {
                    AvailableValues = availableValues,
                    Title = AppResources.OptionsScreenQuickConnectBusbar
                }));

            if (result != null && result.Value != previouslySelectedValue)
            {
                // The picked integer is cast to QuickConnectBusbarType and written through the
                // service, then saved.
                _optionService.QuickConnectBusbarType = (QuickConnectBusbarType) result?.Value;
                _optionService.Save();
                _itemQuickConnectBusBarType.ValueLabel = OptionsScreenQuickConnectBusBarTypeDescription;
            }
        }

        /// <summary>
        /// Vision labeling adds the ribbon template as a fourth entry, with its own On/Off icon
        /// pair.
        /// </summary>
        private async Task GoVisionLabelingAsync()
        {
            var previouslySelectedValue = (int) _optionService.VisionLabelingTemplatePreference;

            var availableValues = new List<ListPickerValueModel>
            {
                new ListPickerValueModel
                {
                    Value = (int) LabelingTemplateType.IconAndOneText,
                    Label = AppResources.OptionScreenLabelingTemplateIconAndOneTextLabel,
                    IconSelectedFileName = ConstantLabelingBigOn,
                    IconNotSelectedFileName = ConstantLabelingBigOff,
                    IsSelected = _optionService.VisionLabelingTemplatePreference == LabelingTemplateType.IconAndOneText
                },
                new ListPickerValueModel
                {
                    Value = (int) LabelingTemplateType.IconAndTwoTexts,
                    Label = AppResources.OptionScreenLabelingTemplateIconAndTwoTextsLabel,
                    IconSelectedFileName = ConstantLabelingMediumPlusTextOn,
                    IconNotSelectedFileName = ConstantLabelingMediumPlusTextOff,
                    IsSelected = _optionService.VisionLabelingTemplatePreference == LabelingTemplateType.IconAndTwoTexts
                },
                new ListPickerValueModel
                {
                    Value = (int) LabelingTemplateType.OnlyTwoTexts,
                    Label = AppResources.OptionScreenLabelingTemplateOnlyTwoTextsLabel,
                    IconSelectedFileName = ConstantLabelingOnlyTextOn,
                    IconNotSelectedFileName = ConstantLabelingOnlyTextOff,
                    IsSelected = _optionService.VisionLabelingTemplatePreference == LabelingTemplateType.OnlyTwoTexts
                },
                new ListPickerValueModel
                {
                    Value = (int) LabelingTemplateType.RibbonAndIconAndMarkingCode,
                    Label = AppResources.OptionScreenLabelingTemplateRibbonAndIconAndMarkingCodeLabel,
                    IconSelectedFileName = ConstantLabelingRibbonOn,
                    IconNotSelectedFileName = ConstantLabelingRibbonOff,
                    IsSelected = _optionService.VisionLabelingTemplatePreference ==
                                 LabelingTemplateType.RibbonAndIconAndMarkingCode
                }
            };

            var result = (await NavigationService.Navigate<ListPickerViewModel, ListPickerParameter, ListPickerResult>(
                new ListPickerParameter
                {
                    AvailableValues = availableValues,
                    Title = AppResources.OptionsScreenLabelVisionLabelingTemplate
                }));

            // The same change test as the other handlers compares the integer picked with the
            // integer captured before opening.
            if (result != null && result.Value != previouslySelectedValue)
            {
                _optionService.VisionLabelingTemplatePreference = (LabelingTemplateType) result?.Value;
                _optionService.Save();
                _itemVisionLabelling.ValueLabel = OptionsScreenVisionLabelingTemplatePreferenceDescription;
            }
        }

        /// <summary>
        /// Meter board labeling offers the same three templates as the main labeling picker, read
        /// from and written to the meter board preference.
        /// </summary>
        private async Task GoMeterBoardLabelingAsync()
        {
            var previouslySelectedValue = (int) _optionService.MeterBoardLabelingTemplatePreference;

            var availableValues = new List<ListPickerValueModel>
            {
                new ListPickerValueModel
                {
                    Value = (int) LabelingTemplateType.IconAndOneText,
                    Label = AppResources.OptionScreenLabelingTemplateIconAndOneTextLabel,
                    IconSelectedFileName = ConstantLabelingBigOn,
                    IconNotSelectedFileName = ConstantLabelingBigOff,
                    IsSelected = _optionService.MeterBoardLabelingTemplatePreference ==
                                 LabelingTemplateType.IconAndOneText
                },
                new ListPickerValueModel
                {
                    Value = (int) LabelingTemplateType.IconAndTwoTexts,
                    Label = AppResources.OptionScreenLabelingTemplateIconAndTwoTextsLabel,
                    IconSelectedFileName = ConstantLabelingMediumPlusTextOn,
                    IconNotSelectedFileName = ConstantLabelingMediumPlusTextOff,
                    IsSelected = _optionService.MeterBoardLabelingTemplatePreference ==
                                 LabelingTemplateType.IconAndTwoTexts
                },
                new ListPickerValueModel
                {
                    Value = (int) LabelingTemplateType.OnlyTwoTexts,
                    Label = AppResources.OptionScreenLabelingTemplateOnlyTwoTextsLabel,
                    IconSelectedFileName = ConstantLabelingOnlyTextOn,
                    IconNotSelectedFileName = ConstantLabelingOnlyTextOff,
                    IsSelected = _optionService.MeterBoardLabelingTemplatePreference ==
                                 LabelingTemplateType.OnlyTwoTexts
                }
            };

            var result = (await NavigationService.Navigate<ListPickerViewModel, ListPickerParameter, ListPickerResult>(
                new ListPickerParameter
                {
                    AvailableValues = availableValues,
                    Title = AppResources.OptionsScreenLabelMeterboardLabelingTemplate
                }));

            if (result != null && result.Value != previouslySelectedValue)
            {
                // Stores the meter board template only; the main and vision preferences are
                // untouched.
                _optionService.MeterBoardLabelingTemplatePreference = (LabelingTemplateType) result?.Value;
                _optionService.Save();
                _itemMeterBoardLabelling.ValueLabel = OptionsScreenMeterBoardLabelingTemplatePreferenceDescription;
            }
        }

        /// <summary>
        /// Modular strip entries carry both a title and a description, unlike the other pickers,
        /// which set only a label.
        /// </summary>
        private async Task GoLabelingModularStripTypesAsync()
        {
            var previouslySelectedValue = (int) _optionService.LabelHolderTypePreference;

            var availableValues = new List<ListPickerValueModel>
            {
                new ListPickerValueModel
                {
                    Value = (int) LabelHolderType.OnlyMarkingText,
                    Label = AppResources.OptionScreenLabelingModularStripOnlyMarkingTextTitle,
                    Description = AppResources.OptionScreenLabelingModularStripOnlyMarkingTextDescription,
                    IconSelectedFileName = ConstantLabelingModularStripOnlyTextOn,
                    IconNotSelectedFileName = ConstantLabelingModularStripOnlyTextOff,
                    IsSelected = _optionService.LabelHolderTypePreference == LabelHolderType.OnlyMarkingText
                },
                new ListPickerValueModel
                {
                    Value = (int) LabelHolderType.IconAndMarkingText,
                    Label = AppResources.OptionScreenLabelingModularStripIconAndMarkingTextTitle,
                    Description = AppResources.OptionScreenLabelingModularStripIconAndMarkingTextDescription,
                    IconSelectedFileName = ConstantLabelingModularStripIconAndTextOn,
                    IconNotSelectedFileName = ConstantLabelingModularStripIconAndTextOff,
                    IsSelected = _optionService.LabelHolderTypePreference == LabelHolderType.IconAndMarkingText
                }
            };

            var result = (await NavigationService.Navigate<ListPickerViewModel, ListPickerParameter, ListPickerResult>(
                new ListPickerParameter
                {
                    AvailableValues = availableValues,
                    Title = AppResources.OptionsScreenLabelingModularStripType
                }));

            if (result != null && result.Value != previouslySelectedValue)
            {
                // The picked integer is cast to LabelHolderType and saved.
                _optionService.LabelHolderTypePreference = (LabelHolderType) result?.Value;
                _optionService.Save();
                // The row's text comes from the short labels in the description property, not the
                // picker's title resources.
                _itemLabelingModularStripType.ValueLabel = OptionsScreenLabelingModularStripTypeDescription;
            }
        }

        /// <summary>
        /// Marking sheet picker with Standard and TechnicalInformation, reachable only when
        /// technical-information sheets are available.
        /// </summary>
        private async Task GoMarkingSheetAsync()
        {
            var previouslySelectedValue = (int) _optionService.MarkingSheetType;

            var availableValues = new List<ListPickerValueModel>
            {
                new ListPickerValueModel
                {
                    Value = (int) MarkingSheetType.Standard,
                    Label = AppResources.OptionsScreenMarkingSheetStandard,
                    IsSelected = _optionService.MarkingSheetType == MarkingSheetType.Standard
                },
                new ListPickerValueModel
                {
                    Value = (int) MarkingSheetType.TechnicalInformation,
                    Label = AppResources.OptionsScreenMarkingSheetTechnicalInformation,
                    IsSelected = _optionService.MarkingSheetType == MarkingSheetType.TechnicalInformation
                }
            };

            var result = (await NavigationService.Navigate<ListPickerViewModel, ListPickerParameter, ListPickerResult>(
                new ListPickerParameter
                {
                    AvailableValues = availableValues,
                    Title = AppResources.OptionsScreenLabelMarkingSheet
                }));

            if (result != null && result.Value != previouslySelectedValue)
            {
                // Stores and saves the chosen sheet type before refreshing the row.
                _optionService.MarkingSheetType = (MarkingSheetType) result?.Value;
                _optionService.Save();
                _itemMarkingSheet.ValueLabel = OptionsScreenMarkingSheetTypeDescription;
            }
        }

        /// <summary>
        /// Caliber choices are the fixed amperages 40 and 63 passed as plain integers, so no enum
        /// cast is involved and the picked value is stored as is.
        /// </summary>
        private async Task GoSelectPreferredRcdCaliberAsync()
        {
            var availableValues = new List<ListPickerValueModel>
            {
                CreateRcdCaliberItem(40),
                CreateRcdCaliberItem(63)
            };

            var result = (await NavigationService.Navigate<ListPickerViewModel, ListPickerParameter, ListPickerResult>(
                new ListPickerParameter
                {
                    AvailableValues = availableValues,
                    Title = AppResources.OptionsScreenPreferredRcdCaliber
                }));

            // Compared against the stored caliber at the time the picker returns rather than a
            // value captured before opening.
            if (result != null && _optionService.PreferredRcdCaliber != result.Value)
            {
                _optionService.PreferredRcdCaliber = result.Value;
                _optionService.Save();
                // The row text is formatted straight from the picked value with the same extension
                // used by PreferredRcdCaliberDescription.
                _itemPreferredRcdCaliber.ValueLabel = result.Value.AsAmperageWithValueAndUnit();
            }
        }

        /// <summary>
        /// Offers Rccb and Rcbo, with labels from GetRcdTypeDescription so row and picker wording
        /// match.
        /// </summary>
        private async Task GoSelectPreferredRcdTypeAsync()
        {
            var availableValues = new List<ListPickerValueModel>
            {
                CreateRcdTypeItem(ProductElectricalBehaviorType.Rccb),
                CreateRcdTypeItem(ProductElectricalBehaviorType.Rcbo)
            };

            var result = (await NavigationService.Navigate<ListPickerViewModel, ListPickerParameter, ListPickerResult>(
                new ListPickerParameter
                {
                    AvailableValues = availableValues,
                    Title = AppResources.OptionsScreenPreferredRcdType
                }));

            // The stored enum is cast to int to compare with the picker's integer; an equal value
            // skips the save.
            if (result != null && (int) _optionService.PreferredResidualCurrentDeviceType != result.Value)
            {
                // Writes through the option service, bypassing the PreferredRcdType property, so
                // no PropertyChanged is raised for it.
                _optionService.PreferredResidualCurrentDeviceType = (ProductElectricalBehaviorType) result.Value;
                _optionService.Save();
                _itemPreferredRcdType.ValueLabel = PreferredRcdTypeDescription;
            }
        }

        /// <summary>
        /// Opens the label printing options screen and waits for its EmptyResult; no row text
        /// changes afterwards.
        /// </summary>
        private async Task GoLabelPrintingOptionsAsync() =>
            await NavigationService.Navigate<LabelPrintingOptionsViewModel, EmptyResult>();

        /// <summary>
        /// Synchronisation picker, reachable in every market; Automatic and Manual are its only
        /// entries.
        /// </summary>
        private async Task GoSynchroAsync()
        {
            var previouslySelectedValue = (int) _optionService.SynchronisationPreference;

            var availableValues = new List<ListPickerValueModel>
            {
                new ListPickerValueModel
                {
                    Value = (int) SynchronisationPreference.Automatic,
                    Label = AppResources.OptionScreenSynchronisationAutomaticLabel,
                    IsSelected = _optionService.SynchronisationPreference == SynchronisationPreference.Automatic
                },
                new ListPickerValueModel
                {
                    Value = (int) SynchronisationPreference.Manual,
                    Label = AppResources.OptionScreenSynchronisationManualLabel,
                    IsSelected = _optionService.SynchronisationPreference == SynchronisationPreference.Manual
                }
            };

            var result = (await NavigationService.Navigate<ListPickerViewModel, ListPickerParameter, ListPickerResult>(
                new ListPickerParameter
                {
                    AvailableValues = availableValues,
                    Title = AppResources.OptionScreenLabelSynchronisation
                }));

            if (result != null && result.Value != previouslySelectedValue)
            {
                // Stores the chosen mode directly in the service, so the SynchronisationPreference
                // property is not notified.
                _optionService.SynchronisationPreference = (SynchronisationPreference) result?.Value;
                _optionService.Save();
                // Only the synchronisation row's value text is refreshed after saving.
                _itemSynchro.ValueLabel = OptionsScreenSynchronisationPreferenceDescription;
            }
        }

        /// <summary>
        /// Maps the two connection preferences to resource text and returns an empty string for
        /// anything else.
        /// </summary>
        private string GetProductConnectionPreferenceDescription(
            ProductConnectionPreference productConnectionPreference)
        {
            switch (productConnectionPreference)
            {
                case ProductConnectionPreference.QuickConnect:
                    return AppResources.OptionScreenProductConnectionQuickConnectLabel;
                case ProductConnectionPreference.WithScrew:
                    return AppResources.OptionScreenProductConnectionWithScrewLabel;
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Builds one caliber entry: the integer amperage is both the value and, once formatted,
        /// the label; for example 63 gives Value 63 and IsSelected true when 63 is stored.
        /// </summary>
        private ListPickerValueModel CreateRcdCaliberItem(int amperageValue) =>
            new ListPickerValueModel
            {
                Value = amperageValue,
                Label = amperageValue.AsAmperageWithValueAndUnit(),
                IsSelected = _optionService.PreferredRcdCaliber == amperageValue
            };

        /// <summary>
        /// Stores the device type's integer as the entry value so the handler can cast the result
        /// back to ProductElectricalBehaviorType.
        /// </summary>
        private ListPickerValueModel CreateRcdTypeItem(ProductElectricalBehaviorType preferredResidualCurrentDeviceType) =>
            new ListPickerValueModel
            {
                Value = (int) preferredResidualCurrentDeviceType,
                Label = GetRcdTypeDescription(preferredResidualCurrentDeviceType),
                IsSelected = _optionService.PreferredResidualCurrentDeviceType == preferredResidualCurrentDeviceType
            };

        /// <summary>
        /// Shared by the row description and the picker entries; types other than Rccb and Rcbo
        /// give an empty string.
        /// </summary>
        private string GetRcdTypeDescription(ProductElectricalBehaviorType preferredResidualCurrentDeviceType)
        {
            switch (preferredResidualCurrentDeviceType)
            {
                case ProductElectricalBehaviorType.Rccb:
                    return AppResources.OptionScreenPreferredResidualCurrentDeviceTypeRccb;
                case ProductElectricalBehaviorType.Rcbo:
                    return AppResources.OptionScreenPreferredResidualCurrentDeviceTypeRcbo;
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Opens the company information screen through the command set up in SetupCommands and
        /// waits for its EmptyResult.
        /// </summary>
        private async Task GoToCompanyProfileInformationAsync() =>
            await NavigationService.Navigate<ProjectCompanyInformationViewModel, EmptyResult>();

        #endregion
    }
}
