/*
 * Builds and runs a settings screen made of tappable rows, each showing an option's name and its
 * current value from the option service. Start uses the market feature flags to decide which rows
 * exist, keeps each row in its own field, and then fills in their labels through
 * UpdateItemsLabels. UpdateItemsLabels repeats the same flag tests, so the two methods must stay
 * in step. Each row's command opens a list picker built from the current option; a changed answer
 * is written to the option service, saved, and shown in that row's value label. ViewAppearing
 * registers every row command with the base class.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Acr.UserDialogs;
using DataLayer.Portable.Catalog;
using DataLayer.Portable.Infrastructure;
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

namespace RenroFen.ViewModels.Settings
{
    /// <summary>
    /// Screen model whose navigation result is EmptyResult, so opening it hands no data back to the
    /// caller. The option values it shows are read from and written to the injected option service
    /// on each access; the class itself keeps only the row models.
    /// </summary>
    public class ConfigurationViewModel : BaseNavigationViewModelResult<EmptyResult>
    {
        /// <summary>
        /// Icon file names given to list picker entries in On/Off pairs: an entry gets the On name
        /// as IconSelectedFileName and the matching Off name as IconNotSelectedFileName. The four
        /// labeling names are shared by the general, vision and meter board template pickers.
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

        /// <summary>
        /// Holds every preference this screen shows or edits. The description getters read it each
        /// time they run, so a refreshed label always reflects what the service holds at that
        /// moment.
        /// </summary>
        private readonly IOptionService _optionService;
        /// <summary>
        /// Its flags decide, in Start and again in UpdateItemsLabels, which rows are built and
        /// which are labelled.
        /// </summary>
        private readonly IMarketFeatureService _marketFeatureService;

        /// <summary>
        /// Created empty at construction so Start can append rows at once; the order of the Add
        /// calls in Start is the order the rows appear in. Every element is a
        /// GenericKeyValueCommandItemViewModel from BuildItem, which the cast in ViewAppearing
        /// depends on.
        /// </summary>
        private ObservableCollection<MvxNotifyPropertyChanged> _items = new ObservableCollection<MvxNotifyPropertyChanged>();

        /// <summary>
        /// Each row field stays null unless Start creates it for the current market.
        /// UpdateItemsLabels and the picker methods use most of them without a null check, so a row
        /// used there must be created under the same condition.
        /// </summary>
        private GenericKeyValueCommandItemViewModel _itemMarking;
         /// <summary>
         /// Set only when IsCableTypeOptionVisible is true during Start; UpdateItemsLabels checks
         /// it for null before use.
         /// </summary>
         private GenericKeyValueCommandItemViewModel _itemCableType;
        private GenericKeyValueCommandItemViewModel _itemProductPreference;
        private GenericKeyValueCommandItemViewModel _itemLabelling;
        private GenericKeyValueCommandItemViewModel _itemVisionLabelling;
        private GenericKeyValueCommandItemViewModel _itemMeterBoardLabelling;
        private GenericKeyValueCommandItemViewModel _itemLabelingModularStripType;
        private GenericKeyValueCommandItemViewModel _itemQuickConnectBusBarType;
        private GenericKeyValueCommandItemViewModel _itemMarkingSheet;
        /// <summary>
        /// The two RCD rows are created together, for the German market only, and are labelled
        /// under that same test.
        /// </summary>
        private GenericKeyValueCommandItemViewModel _itemPreferredRcdCaliber;
        private GenericKeyValueCommandItemViewModel _itemPreferredRcdType;
        private GenericKeyValueCommandItemViewModel _itemSynchro;

        /// <summary>
        /// Built only when the market has no distribution board. It opens another screen and gets a
        /// key label but never a value label.
        /// </summary>
        private GenericKeyValueCommandItemViewModel _labelPrintingOptions;

        /// <summary>
        /// Stores the two services this class uses itself and passes the rest to the base class. No
        /// rows are built here; that waits for Start, where the market flags are read.
        /// </summary>
        public ConfigurationViewModel(
            IOptionService optionService,
            IMvxLogProvider logProvider,
            IMvxNavigationService navigationService,
            IUserDialogs userDialogs,
            IAnalyticsService analyticsService,
            IMarketFeatureService marketFeatureService)
            : base(logProvider, navigationService, userDialogs, analyticsService)
        {
            _optionService = optionService;
            _marketFeatureService = marketFeatureService;
        }

        /// <summary>
        /// Maps the stored marking direction to its resource label; for example, TopToBottom gives
        /// OptionScreenMarkingDirectionTopBottomLabel. Any value outside the two cases gives an
        /// empty string, which leaves the row's value blank.
        /// </summary>
        public string OptionsScreenLabelMarkingDirectionDescription
        {
            get
            {
                switch (_optionService.MarkingDirectionType)
                {
                    case DataLayer.Portable.Installation.MarkingDirectionType.TopToBottom:
                        return Message.Portable.Resources.AppResources.OptionScreenMarkingDirectionTopBottomLabel;
                    case DataLayer.Portable.Installation.MarkingDirectionType.BottomToTop:
                        return Message.Portable.Resources.AppResources.OptionScreenMarkingDirectionBottomTopLabel;
                    default:
                        return string.Empty;
                }
            }
        }

        /// <summary>
        /// Formats the stored caliber with AsAmperageWithValueAndUnit, the same formatting
        /// CreateRcdCaliberItem uses for picker labels, so the row text matches the chosen entry's
        /// label.
        /// </summary>
        public string PreferredRcdCaliberDescription => _optionService.PreferredRcdCaliber.AsAmperageWithValueAndUnit();

        /// <summary>
        /// Uses GetRcdTypeDescription, which also labels the RCD type picker entries, so the row
        /// shows the same text as the entry that was picked.
        /// </summary>
        public string PreferredRcdTypeDescription => GetRcdTypeDescription(_optionService.PreferredResidualCurrentDeviceType);

        /// <summary>
        /// Uses GetProductConnectionPreferenceDescription, the same two-case mapping whose strings
        /// label the product preference picker entries.
        /// </summary>
        public string OptionsScreenProductConnectionPreferenceDescription => GetProductConnectionPreferenceDescription(_optionService.ProductConnectionPreference);

        /// <summary>
        /// Maps all four template values, although the general labeling picker offers only three. A
        /// stored RibbonAndIconAndMarkingCode value still gets its label here; anything else
        /// unmapped gives an empty string.
        /// </summary>
        public string OptionsScreenLabelingTemplatePreferenceDescription
        {
            get
            {
                switch (_optionService.LabelingTemplatePreference)
                {
                    case LabelingTemplateType.OnlyTwoTexts:
                        return Message.Portable.Resources.AppResources.OptionScreenLabelingTemplateOnlyTwoTextsLabel;
                    case LabelingTemplateType.IconAndOneText:
                        return Message.Portable.Resources.AppResources.OptionScreenLabelingTemplateIconAndOneTextLabel;
                    case LabelingTemplateType.IconAndTwoTexts:
                        return Message.Portable.Resources.AppResources.OptionScreenLabelingTemplateIconAndTwoTextsLabel;
                    case LabelingTemplateType.RibbonAndIconAndMarkingCode:
                        return Message.Portable.Resources.AppResources.OptionScreenLabelingTemplateRibbonAndIconAndMarkingCodeLabel;
                    default:
                        return string.Empty;
                }
            }
        }

        /// <summary>
        /// Same four-way mapping as the general template description, applied to the vision
        /// preference. Its picker is the only one that offers the ribbon template.
        /// </summary>
        public string OptionsScreenVisionLabelingTemplatePreferenceDescription
        {
            get
            {
                switch (_optionService.VisionLabelingTemplatePreference)
                {
                    case LabelingTemplateType.OnlyTwoTexts:
                        return Message.Portable.Resources.AppResources.OptionScreenLabelingTemplateOnlyTwoTextsLabel;
                    case LabelingTemplateType.IconAndOneText:
                        return Message.Portable.Resources.AppResources.OptionScreenLabelingTemplateIconAndOneTextLabel;
                    case LabelingTemplateType.IconAndTwoTexts:
                        return Message.Portable.Resources.AppResources.OptionScreenLabelingTemplateIconAndTwoTextsLabel;
                    case LabelingTemplateType.RibbonAndIconAndMarkingCode:
                        return Message.Portable.Resources.AppResources.OptionScreenLabelingTemplateRibbonAndIconAndMarkingCodeLabel;
                    default:
                        return string.Empty;
                }
            }
        }

        /// <summary>
        /// Same four-way mapping applied to the meter board preference; its picker offers three of
        /// these values.
        /// </summary>
        public string OptionsScreenMeterBoardLabelingTemplatePreferenceDescription
        {
            get
            {
                switch (_optionService.MeterBoardLabelingTemplatePreference)
                {
                    case LabelingTemplateType.OnlyTwoTexts:
                        return Message.Portable.Resources.AppResources.OptionScreenLabelingTemplateOnlyTwoTextsLabel;
                    case LabelingTemplateType.IconAndOneText:
                        return Message.Portable.Resources.AppResources.OptionScreenLabelingTemplateIconAndOneTextLabel;
                    case LabelingTemplateType.IconAndTwoTexts:
                        return Message.Portable.Resources.AppResources.OptionScreenLabelingTemplateIconAndTwoTextsLabel;
                    case LabelingTemplateType.RibbonAndIconAndMarkingCode:
                        return Message.Portable.Resources.AppResources.OptionScreenLabelingTemplateRibbonAndIconAndMarkingCodeLabel;
                    default:
                        return string.Empty;
                }
            }
        }

        /// <summary>
        /// Uses the short OnlyMarkingText and IconAndMarkingText strings for the row value. The
        /// picker entries use separate Title and Description strings instead.
        /// </summary>
        public string OptionsScreenLabelingModularStripTypeDescription
        {
            get
            {
                switch (_optionService.LabelHolderTypePreference)
                {
                    case LabelHolderType.MarkingText:
                        return Message.Portable.Resources.AppResources.OptionScreenLabelingModularStripOnlyMarkingText;
                    case LabelHolderType.IconAndMarkingText:
                        return Message.Portable.Resources.AppResources.OptionScreenLabelingModularStripIconAndMarkingText;
                    default:
                        return string.Empty;
                }
            }
        }

        /// <summary>
        /// Covers all three busbar values offered by GoQuickConnectBusbarAsync; any other value
        /// gives an empty string.
        /// </summary>
        public string OptionsScreenQuickConnectBusBarTypeDescription
        {
            get
            {
                switch (_optionService.QuickConnectBusbarType)
                {
                    case DataLayer.Portable.Installation.QuickConnectBusbarType.None:
                        return Message.Portable.Resources.AppResources.OptionScreenQuickConnectBusBarNoneLabel;
                    case DataLayer.Portable.Installation.QuickConnectBusbarType.Horizontal:
                        return Message.Portable.Resources.AppResources.OptionScreenQuickConnectBusBarHorizontalLabel;
                    case DataLayer.Portable.Installation.QuickConnectBusbarType.HorizontalVertical:
                        return Message.Portable.Resources.AppResources.OptionScreenQuickConnectBusBarHorizontalVerticalLabel;
                    default:
                        return string.Empty;
                }
            }
        }

        /// <summary>
        /// Two-case mapping matching the two entries in GoMarkingSheetAsync.
        /// </summary>
        public string OptionsScreenMarkingSheetTypeDescription
        {
            get
            {
                switch (_optionService.MarkingSheetType)
                {
                    case MarkingSheetType.Standard:
                        return Message.Portable.Resources.AppResources.OptionsScreenMarkingSheetStandard;
                    case MarkingSheetType.TechnicalInformation:
                        return Message.Portable.Resources.AppResources.OptionsScreenMarkingSheetTechnicalInformation;
                    default:
                        return string.Empty;
                }
            }
        }

        /// <summary>
        /// Two-case mapping; used for the synchronisation row in both branches of
        /// UpdateItemsLabels.
        /// </summary>
        public string OptionsScreenSynchronisationPreferenceDescription
        {
            get
            {
                switch (_optionService.SynchronisationPreference)
                {
                    case SynchronisationPreference.Automatic:
                        return Message.Portable.Resources.AppResources.OptionScreenSynchronisationAutomaticLabel;
                    case SynchronisationPreference.Manual:
                        return Message.Portable.Resources.AppResources.OptionScreenSynchronisationManualLabel;
                    default:
                        return string.Empty;
                }
            }
        }

        /// <summary>
        /// Shows the application culture's native name after ToUpperFirstLetter. Unlike the
        /// switch-based descriptions there is no empty-string fallback; the text comes straight
        /// from the culture object.
        /// </summary>
        public string OptionsScreenLabelLanguageDescription
        {
            get
            {
                return _optionService.ApplicationCultureInfo.NativeName.ToUpperFirstLetter();
            }
        }

        /// <summary>
        /// Same formatting as the language description, applied to the data culture rather than the
        /// application culture.
        /// </summary>
        public string OptionsScreenLabelDataPackageDescription
        {
            get
            {
                return _optionService.DataCultureInfo.NativeName.ToUpperFirstLetter();
            }
        }

        /// <summary>
        /// Two-case mapping of the cable type; the same two resource strings label the cable type
        /// picker entries.
        /// </summary>
        public string OptionsScreenCableTypePreferenceDescription
        {
            get
            {
                switch (_optionService.CableType)
                {
                    case DataLayer.Portable.Installation.CableType.Item15:
                        return Message.Portable.Resources.AppResources.OptionScreenCableType15Label;
                    case DataLayer.Portable.Installation.CableType.Item25:
                        return Message.Portable.Resources.AppResources.OptionScreenCableType25Label;
                    default:
                        return string.Empty;
                }
            }
        }

        /// <summary>
        /// Write-through property: the setter stores the value in the option service without
        /// calling Save, and raises change notification on every assignment, even when the value is
        /// unchanged.
        /// </summary>
        public DataLayer.Portable.Installation.MarkingDirectionType MarkingDirectionPreference
        {
            get => _optionService.MarkingDirectionType;
            set
            {
                _optionService.MarkingDirectionType = value;
                RaisePropertyChanged(() => MarkingDirectionPreference);
            }
        }

        /// <summary>
        /// Write-through like MarkingDirectionPreference: no Save, and notification on every set.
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
        /// Write-through; the picker method writes the service directly and calls Save instead of
        /// going through this setter.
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
        /// Write-through; notification on every assignment, with no equality check.
        /// </summary>
        public DataLayer.Portable.Installation.QuickConnectBusbarType QuickConnectBusbarType
        {
            get => _optionService.QuickConnectBusbarType;
            set
            {
                _optionService.QuickConnectBusbarType = value;
                RaisePropertyChanged(() => QuickConnectBusbarType);
            }
        }

        /// <summary>
        /// Write-through for the vision template preference; no Save.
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
        /// Write-through for the meter board template preference; no Save.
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
        /// Write-through; Start assigns it for every market before any rows are built.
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
        /// Unlike the properties above, it writes and notifies only when the value differs; for
        /// example, assigning 63 while 63 is stored does nothing. Like them, it does not call Save.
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
        /// Same change-only rule as PreferredRcdCaliber, comparing enum values directly.
        /// </summary>
        public ProductElectricalBehaviorType PreferredRcdType
        {
            get =>_optionService.PreferredResidualCurrentDeviceType;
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
        /// SetProperty notifies only when a different collection is assigned. Rows appended to the
        /// existing collection are announced through ObservableCollection's own change events.
        /// </summary>
        public ObservableCollection<MvxNotifyPropertyChanged> Items
        {
            get => _items;
            set => SetProperty(ref _items, value);
        }

        /// <summary>
        /// True only with wiring accessories outside the Swedish and UK markets; comparing with ==
        /// true makes a null service count as false. For example, a UK market with wiring
        /// accessories gives false, so no cable type row is built or labelled.
        /// </summary>
        private bool IsCableTypeOptionVisible =>
            _marketFeatureService?.HasWiringAccessories == true
            && _marketFeatureService.IsSwedishMarket == false
            && _marketFeatureService.IsUnitedKingdomMarket == false;

        /// <summary>
        /// Runs after the base start. It reassigns stored values through the write-through
        /// properties so bindings get change notifications, then appends rows in display order.
        /// Labels are filled last because UpdateItemsLabels dereferences the row fields Start has
        /// just set.
        /// </summary>
        public override void Start()
        {
            base.Start();

            // Assigns the option's own value back; the effect is a change notification for
            // bindings, not a new value.
            SynchronisationPreference = _optionService.SynchronisationPreference;

            // Distribution-board markets get the full, flag-dependent set of rows; every other
            // market gets only the label printing row followed by the synchronisation row.
            if (_marketFeatureService.HasDistributionBoard)
            {
                // Same reassign-for-notification step as above. MeterBoard and modular strip
                // preferences are not reassigned here, so no notification is raised for them.
                MarkingDirectionPreference = _optionService.MarkingDirectionType;
                ProductConnectionPreference = _optionService.ProductConnectionPreference;
                LabelingTemplatePreference = _optionService.LabelingTemplatePreference;
                VisionLabelingTemplatePreference = _optionService.VisionLabelingTemplatePreference;
                QuickConnectBusbarType = _optionService.QuickConnectBusbarType;

                // The marking direction row is left out for the UK market; UpdateItemsLabels tests
                // the same flag before touching _itemMarking.
                if (_marketFeatureService.IsUnitedKingdomMarket == false)
                {
                    Items.Add(_itemMarking = BuildItem(GoMarkingAsync));
                }

                // The cable type row depends on three flags combined in IsCableTypeOptionVisible.
                if (IsCableTypeOptionVisible)
                {
                    Items.Add(_itemCableType = BuildItem(GoCableTypesAsync));
                }

                // Product preference is left out for both the Swiss and UK markets;
                // UpdateItemsLabels repeats this exact test.
                if (!_marketFeatureService.IsSwissMarket && !_marketFeatureService.IsUnitedKingdomMarket)
                {
                    Items.Add(_itemProductPreference = BuildItem(GoProductPreferenceAsync));
                }

                // The labeling template row is always present in distribution-board markets, so
                // its field is used unconditionally afterwards.
                Items.Add(_itemLabelling = BuildItem(GoLabelingAsync));

                // The vision labeling row exists only for the Netherlands market.
                if (_marketFeatureService.IsNetherlandsMarket)
                {
                    Items.Add(_itemVisionLabelling = BuildItem(GoVisionLabelingAsync));
                }

                // The meter board labeling row follows its own feature flag rather than a market
                // check.
                if (_marketFeatureService.HasMeterBoardFeature)
                {
                    Items.Add(_itemMeterBoardLabelling = BuildItem(GoMeterBoardLabelingAsync));
                }

                // The modular strip row is always present in distribution-board markets.
                Items.Add(_itemLabelingModularStripType = BuildItem(GoLabelingModularStripTypesAsync));

                // The busbar row exists only for the Swiss market, the same market that loses the
                // product preference row above.
                if (_marketFeatureService.IsSwissMarket)
                {
                    Items.Add(_itemQuickConnectBusBarType = BuildItem(GoQuickConnectBusbarAsync));
                }

                // The marking sheet row depends on a feature flag; its label update also checks
                // the field for null.
                if (_marketFeatureService.IsMarkingSheetTechnicalInformationAvailable)
                {
                    Items.Add(_itemMarkingSheet = BuildItem(GoMarkingSheetAsync));
                }

                // Both RCD rows come together, caliber first, so they sit next to each other in
                // the list.
                if (_marketFeatureService.IsGermanMarket)
                {
                    Items.Add(_itemPreferredRcdCaliber = BuildItem(GoSelectPreferredRcdCaliberAsync));
                    Items.Add(_itemPreferredRcdType = BuildItem(GoSelectPreferredRcdTypeAsync));
                }
            }
            else
            {
                // Without a distribution board, only this row and the synchronisation row exist,
                // and none of the other row fields are ever set.
                Items.Add(_labelPrintingOptions = BuildItem(GoLabelPrintingOptionsAsync));
            }

            // Appended after every branch, so synchronisation is always the last row.
            Items.Add(_itemSynchro = BuildItem(GoSynchroAsync));

            // Must follow all the Add calls: the labels are written into the row objects those
            // calls just created.
            UpdateItemsLabels();
        }

        /// <summary>
        /// Returns before the base call when the screen is already closed. Otherwise, after the
        /// base step, it adds each row's command to the base class's DistinctCommands collection.
        /// </summary>
        public override void ViewAppearing()
        {
            if (IsClosed)
            {
                return;
            }

            base.ViewAppearing();

            // The foreach cast holds because Items only ever receives BuildItem results.
            foreach (GenericKeyValueCommandItemViewModel item in Items)
            {
                // BuildItem always creates an MvxAsyncCommand, which derives from
                // MvxAsyncCommandBase, so this cast matches every row.
                DistinctCommands.Add((MvxAsyncCommandBase)item.Command);
            }
        }

        /// <summary>
        /// Wraps a picker method in an MvxAsyncCommand guarded by CanExecute and shows the row's
        /// arrow. Key and value labels are left unset for UpdateItemsLabels to fill.
        /// </summary>
        private GenericKeyValueCommandItemViewModel BuildItem(Func<Task> executeFunc)
        {
            return new GenericKeyValueCommandItemViewModel()
                   {
                       Command = new MvxAsyncCommand(executeFunc, CanExecute),
                       IsArrowVisible = true
                   };
        }

        /// <summary>
        /// Sets key and value labels for the rows Start built. The marking, busbar, product,
        /// vision, meter board and RCD rows are used without null checks, so their tests must match
        /// Start's exactly. Cable type and marking sheet rows are checked for null.
        /// </summary>
        private void UpdateItemsLabels()
        {
            if (_marketFeatureService.HasDistributionBoard)
            {
                if (_marketFeatureService.IsUnitedKingdomMarket == false)
                {
                    _itemMarking.KeyLabel = Message.Portable.Resources.AppResources.OptionsScreenLabelMarkingDirection;
                    _itemMarking.ValueLabel = OptionsScreenLabelMarkingDirectionDescription;
                }

                if (_itemCableType != null)
                {
                    _itemCableType.KeyLabel = Message.Portable.Resources.AppResources.OptionsScreenLabelCableType;
                    _itemCableType.ValueLabel = OptionsScreenCableTypePreferenceDescription;
                }

                if (_marketFeatureService.IsSwissMarket)
                {
                    _itemQuickConnectBusBarType.KeyLabel = Message.Portable.Resources.AppResources.OptionsScreenQuickConnectBusbar;
                    _itemQuickConnectBusBarType.ValueLabel = OptionsScreenQuickConnectBusBarTypeDescription;
                }

                if (!_marketFeatureService.IsSwissMarket && !_marketFeatureService.IsUnitedKingdomMarket)
                {
                    _itemProductPreference.KeyLabel = Message.Portable.Resources.AppResources.OptionsScreenLabelProductPreferences;
                    _itemProductPreference.ValueLabel = OptionsScreenProductConnectionPreferenceDescription;
                }

                // German markets use the distribution-template wording as the key label;
                // GoLabelingAsync makes the same choice for the picker title.
                _itemLabelling.KeyLabel = _marketFeatureService.IsGermanMarket ? Message.Portable.Resources.AppResources.OptionsScreenLabelLabelingForDistributionTemplate : Message.Portable.Resources.AppResources.OptionsScreenLabelLabelingTemplate;
                _itemLabelling.ValueLabel = OptionsScreenLabelingTemplatePreferenceDescription;

                if (_marketFeatureService.IsNetherlandsMarket)
                {
                    _itemVisionLabelling.KeyLabel = Message.Portable.Resources.AppResources.OptionsScreenLabelVisionLabelingTemplate;
                    _itemVisionLabelling.ValueLabel = OptionsScreenVisionLabelingTemplatePreferenceDescription;
                }

                if (_marketFeatureService.HasMeterBoardFeature)
                {
                    _itemMeterBoardLabelling.KeyLabel = Message.Portable.Resources.AppResources.OptionsScreenLabelMeterboardLabelingTemplate;
                    _itemMeterBoardLabelling.ValueLabel = OptionsScreenMeterBoardLabelingTemplatePreferenceDescription;
                }

                _itemLabelingModularStripType.KeyLabel= Message.Portable.Resources.AppResources.OptionsScreenLabelingModularStripType;
                _itemLabelingModularStripType.ValueLabel = OptionsScreenLabelingModularStripTypeDescription;

                // Checks the field as well as the flag; either check alone would match Start,
                // since the field is set only under that flag.
                if (_itemMarkingSheet != null && _marketFeatureService.IsMarkingSheetTechnicalInformationAvailable)
                {
                    _itemMarkingSheet.KeyLabel = Message.Portable.Resources.AppResources.OptionsScreenLabelMarkingSheet;
                    _itemMarkingSheet.ValueLabel = OptionsScreenMarkingSheetTypeDescription;
                }

                if (_marketFeatureService.IsGermanMarket)
                {
                    _itemPreferredRcdCaliber.KeyLabel = Message.Portable.Resources.AppResources.OptionsScreenPreferredRcdCaliber;
                    _itemPreferredRcdCaliber.ValueLabel = PreferredRcdCaliberDescription;

                    _itemPreferredRcdType.KeyLabel = Message.Portable.Resources.AppResources.OptionsScreenPreferredRcdType;
                    _itemPreferredRcdType.ValueLabel = PreferredRcdTypeDescription;
                }

                // The synchronisation label is set here and again in the other branch, because
                // _itemSynchro exists in both.
                _itemSynchro.KeyLabel = Message.Portable.Resources.AppResources.OptionScreenLabelSynchronisation;
                _itemSynchro.ValueLabel = OptionsScreenSynchronisationPreferenceDescription;
            }
            else
            {
                _itemSynchro.KeyLabel = Message.Portable.Resources.AppResources.OptionScreenLabelSynchronisation;
                _itemSynchro.ValueLabel = OptionsScreenSynchronisationPreferenceDescription;
                // Only a key label: this row opens a separate screen and has no single value to
                // show.
                _labelPrintingOptions.KeyLabel = Message.Portable.Resources.AppResources.OptionsScreenLabelPrintingOptions;
            }
        }

        /// <summary>
        /// The picker methods share one pattern: remember the stored value as an int, offer one
        /// entry per value with IsSelected marking the stored one, and await the picker. A non-null
        /// result whose Value differs is cast back, stored, saved and shown in this row's label; a
        /// null result or the same value changes nothing.
        /// </summary>
        private async Task GoMarkingAsync()
        {
            // Captured before navigating, so the check afterwards compares against the value that
            // was stored when the picker opened.
            var previouslySelectedValue = (int)_optionService.MarkingDirectionType;

            var listPickerValues = new List<ListPickerValueModel>
                                   {
                                       new ListPickerValueModel
                                       {
                                           // Each entry's Value is the enum's int, so the returned
                                           // Value can be cast straight back. For example, with
                                           // TopToBottom stored, the first entry is selected;
                                           // picking the second returns (int)BottomToTop, which
                                           // differs, so it is saved.
                                           Value = (int)DataLayer.Portable.Installation.MarkingDirectionType.TopToBottom,
                                           Label = Message.Portable.Resources.AppResources.OptionScreenMarkingDirectionTopBottomLabel,
                                           IconSelectedFileName = ConstantTopToBottomOn,
                                           IconNotSelectedFileName = ConstantTopToBottomOff,
                                           IsSelected = _optionService.MarkingDirectionType == DataLayer.Portable.Installation.MarkingDirectionType.TopToBottom
                                       },
                                       new ListPickerValueModel
                                       {
                                           Value = (int)DataLayer.Portable.Installation.MarkingDirectionType.BottomToTop,
                                           Label = Message.Portable.Resources.AppResources.OptionScreenMarkingDirectionBottomTopLabel,
                                           IconSelectedFileName = ConstantBottomToTopOn,
                                           IconNotSelectedFileName = ConstantBottomToTopOff,
                                           IsSelected = _optionService.MarkingDirectionType == DataLayer.Portable.Installation.MarkingDirectionType.BottomToTop
                                       }
                                   };

            // Awaits the picker screen until it closes and hands back its ListPickerResult.
            var result = await NavigationService.Navigate<ListPickerViewModel, ListPickerParameter, ListPickerResult>(new ListPickerParameter
            {
                AvailableValues = listPickerValues,
                Title = Message.Portable.Resources.AppResources.OptionsScreenLabelMarkingDirection
            });

            // Both conditions matter: a null result skips everything, and an unchanged value
            // avoids a needless Save and label refresh.
            if (result != null && result.Value != previouslySelectedValue)
            {
                // The assignment comes before Save so that Save sees the new value. The label is
                // then read back through the description getter, the same mapping
                // UpdateItemsLabels uses.
                _optionService.MarkingDirectionType = (DataLayer.Portable.Installation.MarkingDirectionType)result?.Value;
                _optionService.Save();
                _itemMarking.ValueLabel = OptionsScreenLabelMarkingDirectionDescription;
            }
        }

        /// <summary>
        /// Same pattern as GoMarkingAsync, but the entries carry no icon names, so they are text
        /// only.
        /// </summary>
        private async Task GoCableTypesAsync()
        {
            var previouslySelectedValue = (int)_optionService.CableType;

            var listPickerValues = new List<ListPickerValueModel>
                                   {
                                       new ListPickerValueModel
                                       {
                                           // Uses the same two resource strings as
                                           // OptionsScreenCableTypePreferenceDescription, so the
                                           // row label matches the chosen entry.
                                           Value = (int)DataLayer.Portable.Installation.CableType.Item15,
                                           Label = Message.Portable.Resources.AppResources.OptionScreenCableType15Label,
                                           IsSelected = _optionService.CableType == DataLayer.Portable.Installation.CableType.Item15
                                       },
                                       new ListPickerValueModel
                                       {
                                           Value = (int)DataLayer.Portable.Installation.CableType.Item25,
                                           Label = Message.Portable.Resources.AppResources.OptionScreenCableType25Label,
                                           IsSelected = _optionService.CableType == DataLayer.Portable.Installation.CableType.Item25
                                       }
                                   };

            var result = await NavigationService.Navigate<ListPickerViewModel, ListPickerParameter, ListPickerResult>(new ListPickerParameter
            {
                AvailableValues = listPickerValues,
                Title = Message.Portable.Resources.AppResources.OptionsScreenLabelCableType
            });

            if (result != null && result.Value != previouslySelectedValue)
            {
                _optionService.CableType = (DataLayer.Portable.Installation.CableType)result?.Value;
                _optionService.Save();
                _itemCableType.ValueLabel = OptionsScreenCableTypePreferenceDescription;
            }
        }

        /// <summary>
        /// Same pattern, for the product connection preference; no icons are used.
        /// </summary>
        private async Task GoProductPreferenceAsync()
        {
            var previouslySelectedValue = (int)_optionService.ProductConnectionPreference;

            var listPickerValues = new List<ListPickerValueModel>
                                   {
                                       new ListPickerValueModel
                                       {
                                           // C# resolves ProductConnectionPreference.QuickConnect
                                           // to the enum member, even though a property of this
                                           // class has the same name as the type.
                                           Value = (int)ProductConnectionPreference.QuickConnect,
                                           Label = Message.Portable.Resources.AppResources.OptionScreenProductConnectionQuickConnectLabel,
                                           IsSelected = _optionService.ProductConnectionPreference == ProductConnectionPreference.QuickConnect
                                       },
                                       new ListPickerValueModel
                                       {
                                           Value = (int)ProductConnectionPreference.WithScrew,
                                           Label = Message.Portable.Resources.AppResources.OptionScreenProductConnectionWithScrewLabel,
                                           IsSelected = _optionService.ProductConnectionPreference == ProductConnectionPreference.WithScrew
                                       }
                                   };

            var result = await NavigationService.Navigate<ListPickerViewModel, ListPickerParameter, ListPickerResult>(new ListPickerParameter
            {
                AvailableValues = listPickerValues,
                Title = Message.Portable.Resources.AppResources.OptionsScreenLabelProductPreferences
            });

            if (result != null && result.Value != previouslySelectedValue)
            {
                _optionService.ProductConnectionPreference = (ProductConnectionPreference)result?.Value;
                _optionService.Save();
                _itemProductPreference.ValueLabel = OptionsScreenProductConnectionPreferenceDescription;
            }
        }

        /// <summary>
        /// Offers three templates in the order icon and one text, icon and two texts, only texts;
        /// the ribbon template is not offered here.
        /// </summary>
        private async Task GoLabelingAsync()
        {
            var previouslySelectedValue = (int)_optionService.LabelingTemplatePreference;

            var listPickerValues = new List<ListPickerValueModel>
                                   {
                                       new ListPickerValueModel
                                       {
                                           // The labeling icon names here are the same ones the
                                           // vision and meter board pickers use for these three
                                           // templates.
                                           Value = (int)LabelingTemplateType.IconAndOneText,
                                           Label = Message.Portable.Resources.AppResources.OptionScreenLabelingTemplateIconAndOneTextLabel,
                                           IconSelectedFileName = ConstantLabelingBigOn,
                                           IconNotSelectedFileName = ConstantLabelingBigOff,
                                           IsSelected = _optionService.LabelingTemplatePreference == LabelingTemplateType.IconAndOneText
                                       },
                                       new ListPickerValueModel
                                       {
                                           Value = (int)LabelingTemplateType.IconAndTwoTexts,
                                           Label = Message.Portable.Resources.AppResources.OptionScreenLabelingTemplateIconAndTwoTextsLabel,
                                           IconSelectedFileName = ConstantLabelingMediumPlusTextOn,
                                           IconNotSelectedFileName = ConstantLabelingMediumPlusTextOff,
                                           IsSelected = _optionService.LabelingTemplatePreference == LabelingTemplateType.IconAndTwoTexts
                                       },
                                       new ListPickerValueModel
                                       {
                                           Value = (int)LabelingTemplateType.OnlyTwoTexts,
                                           Label = Message.Portable.Resources.AppResources.OptionScreenLabelingTemplateOnlyTwoTextsLabel,
                                           IconSelectedFileName = ConstantLabelingOnlyTextOn,
                                           IconNotSelectedFileName = ConstantLabelingOnlyTextOff,
                                           IsSelected = _optionService.LabelingTemplatePreference == LabelingTemplateType.OnlyTwoTexts
                                       }
                                   };

            // The title follows the same German-market choice as the row's key label in
            // UpdateItemsLabels.
            var result = await NavigationService.Navigate<ListPickerViewModel, ListPickerParameter, ListPickerResult>(new ListPickerParameter
            {
                AvailableValues = listPickerValues,
                Title = _marketFeatureService.IsGermanMarket ? Message.Portable.Resources.AppResources.OptionsScreenLabelLabelingForDistributionTemplate : Message.Portable.Resources.AppResources.OptionsScreenLabelLabelingTemplate
            });

            if (result != null && result.Value != previouslySelectedValue)
            {
                _optionService.LabelingTemplatePreference = (LabelingTemplateType)result?.Value;
                _optionService.Save();
                _itemLabelling.ValueLabel = OptionsScreenLabelingTemplatePreferenceDescription;
            }
        }

        /// <summary>
        /// Offers all three busbar values, each with its own icon pair. The result handling matches
        /// the other pickers.
        /// </summary>
        private async Task GoQuickConnectBusbarAsync()
        {
            var previouslySelectedValue = (int)_optionService.QuickConnectBusbarType;

            var listPickerValues = new List<ListPickerValueModel>
                                   {
                                       new ListPickerValueModel
                                       {
                                           // The None entry is offered first, so an unset busbar
                                           // preference can be chosen explicitly.
                                           Value = (int)DataLayer.Portable.Installation.QuickConnectBusbarType.None,
                                           Label = Message.Portable.Resources.AppResources.OptionScreenQuickConnectBusBarNoneLabel,
                                           IconSelectedFileName = ConstantQuickConnectBusbarNoneOn,
                                           IconNotSelectedFileName = ConstantQuickConnectBusbarNoneOff,
                                           IsSelected = _optionService.QuickConnectBusbarType == DataLayer.Portable.Installation.QuickConnectBusbarType.None
                                       },
                                       new ListPickerValueModel
                                       {
                                           Value = (int)DataLayer.Portable.Installation.QuickConnectBusbarType.Horizontal,
                                           Label = Message.Portable.Resources.AppResources.OptionScreenQuickConnectBusBarHorizontalLabel,
                                           IconSelectedFileName = ConstantQuickConnectBusbarHorizontalOn,
                                           IconNotSelectedFileName = ConstantQuickConnectBusbarHorizontalOff,
                                           IsSelected = _optionService.QuickConnectBusbarType == DataLayer.Portable.Installation.QuickConnectBusbarType.Horizontal
                                       },
                                       new ListPickerValueModel
                                       {
                                           Value = (int)DataLayer.Portable.Installation.QuickConnectBusbarType.HorizontalVertical,
                                           Label = Message.Portable.Resources.AppResources.OptionScreenQuickConnectBusBarHorizontalVerticalLabel,
                                           IconSelectedFileName = ConstantQuickConnectBusbarHorizontalVerticalOn,
                                           IconNotSelectedFileName = ConstantQuickConnectBusbarHorizontalVerticalOff,
                                           IsSelected = _optionService.QuickConnectBusbarType == DataLayer.Portable.Installation.QuickConnectBusbarType.HorizontalVertical
                                       }
                                   };

            var result = await NavigationService.Navigate<ListPickerViewModel, ListPickerParameter, ListPickerResult>(new ListPickerParameter
            {
                AvailableValues = listPickerValues,
                Title = Message.Portable.Resources.AppResources.OptionsScreenQuickConnectBusbar
            });

            if (result != null && result.Value != previouslySelectedValue)
            {
                _optionService.QuickConnectBusbarType = (DataLayer.Portable.Installation.QuickConnectBusbarType)result?.Value;
                _optionService.Save();
                _itemQuickConnectBusBarType.ValueLabel = OptionsScreenQuickConnectBusBarTypeDescription;
            }
        }

        /// <summary>
        /// The only template picker with four entries: the ribbon template is added last with its
        /// own icon pair.
        /// </summary>
        private async Task GoVisionLabelingAsync()
        {
            var previouslySelectedValue = (int)_optionService.VisionLabelingTemplatePreference;

            var listPickerValues = new List<ListPickerValueModel>
                                   {
                                       new ListPickerValueModel
                                       {
                                           // The first three entries are the same as in
                                           // GoLabelingAsync, but they are compared against the
                                           // vision preference.
                                           Value = (int)LabelingTemplateType.IconAndOneText,
                                           Label = Message.Portable.Resources.AppResources.OptionScreenLabelingTemplateIconAndOneTextLabel,
                                           IconSelectedFileName = ConstantLabelingBigOn,
                                           IconNotSelectedFileName = ConstantLabelingBigOff,
                                           IsSelected = _optionService.VisionLabelingTemplatePreference == LabelingTemplateType.IconAndOneText
                                       },
                                       new ListPickerValueModel
                                       {
                                           Value = (int)LabelingTemplateType.IconAndTwoTexts,
                                           Label = Message.Portable.Resources.AppResources.OptionScreenLabelingTemplateIconAndTwoTextsLabel,
                                           IconSelectedFileName = ConstantLabelingMediumPlusTextOn,
                                           IconNotSelectedFileName = ConstantLabelingMediumPlusTextOff,
                                           IsSelected = _optionService.VisionLabelingTemplatePreference == LabelingTemplateType.IconAndTwoTexts
                                       },
                                       new ListPickerValueModel
                                       {
                                           Value = (int)LabelingTemplateType.OnlyTwoTexts,
                                           Label = Message.Portable.Resources.AppResources.OptionScreenLabelingTemplateOnlyTwoTextsLabel,
                                           IconSelectedFileName = ConstantLabelingOnlyTextOn,
                                           IconNotSelectedFileName = ConstantLabelingOnlyTextOff,
                                           IsSelected = _optionService.VisionLabelingTemplatePreference == LabelingTemplateType.OnlyTwoTexts
                                       },
                                       new ListPickerValueModel
                                       {
                                           Value = (int)LabelingTemplateType.RibbonAndIconAndMarkingCode,
                                           Label = Message.Portable.Resources.AppResources.OptionScreenLabelingTemplateRibbonAndIconAndMarkingCodeLabel,
                                           IconSelectedFileName = ConstantLabelingRibbonOn,
                                           IconNotSelectedFileName = ConstantLabelingRibbonOff,
                                           IsSelected = _optionService.VisionLabelingTemplatePreference == LabelingTemplateType.RibbonAndIconAndMarkingCode
                                       }
                                   };

            var result = await NavigationService.Navigate<ListPickerViewModel, ListPickerParameter, ListPickerResult>(new ListPickerParameter
            {
                AvailableValues = listPickerValues,
                Title = Message.Portable.Resources.AppResources.OptionsScreenLabelVisionLabelingTemplate
            });

            if (result != null && result.Value != previouslySelectedValue)
            {
                _optionService.VisionLabelingTemplatePreference = (LabelingTemplateType)result?.Value;
                _optionService.Save();
                _itemVisionLabelling.ValueLabel = OptionsScreenVisionLabelingTemplatePreferenceDescription;
            }
        }

        /// <summary>
        /// Same three entries as GoLabelingAsync, read from and written to the meter board
        /// preference, with a fixed title.
        /// </summary>
        private async Task GoMeterBoardLabelingAsync()
        {
            var previouslySelectedValue = (int)_optionService.MeterBoardLabelingTemplatePreference;

            var listPickerValues = new List<ListPickerValueModel>
                                   {
                                       new ListPickerValueModel
                                       {
                                           Value = (int)LabelingTemplateType.IconAndOneText,
                                           Label = Message.Portable.Resources.AppResources.OptionScreenLabelingTemplateIconAndOneTextLabel,
                                           IconSelectedFileName = ConstantLabelingBigOn,
                                           IconNotSelectedFileName = ConstantLabelingBigOff,
                                           IsSelected = _optionService.MeterBoardLabelingTemplatePreference == LabelingTemplateType.IconAndOneText
                                       },
                                       new ListPickerValueModel
                                       {
                                           Value = (int)LabelingTemplateType.IconAndTwoTexts,
                                           Label = Message.Portable.Resources.AppResources.OptionScreenLabelingTemplateIconAndTwoTextsLabel,
                                           IconSelectedFileName = ConstantLabelingMediumPlusTextOn,
                                           IconNotSelectedFileName = ConstantLabelingMediumPlusTextOff,
                                           IsSelected = _optionService.MeterBoardLabelingTemplatePreference == LabelingTemplateType.IconAndTwoTexts
                                       },
                                       new ListPickerValueModel
                                       {
                                           Value = (int)LabelingTemplateType.OnlyTwoTexts,
                                           Label = Message.Portable.Resources.AppResources.OptionScreenLabelingTemplateOnlyTwoTextsLabel,
                                           IconSelectedFileName = ConstantLabelingOnlyTextOn,
                                           IconNotSelectedFileName = ConstantLabelingOnlyTextOff,
                                           IsSelected = _optionService.MeterBoardLabelingTemplatePreference == LabelingTemplateType.OnlyTwoTexts
                                       }
                                   };

            var result = await NavigationService.Navigate<ListPickerViewModel, ListPickerParameter, ListPickerResult>(new ListPickerParameter
            {
                AvailableValues = listPickerValues,
                Title = Message.Portable.Resources.AppResources.OptionsScreenLabelMeterboardLabelingTemplate
            });

            if (result != null && result.Value != previouslySelectedValue)
            {
                _optionService.MeterBoardLabelingTemplatePreference = (LabelingTemplateType)result?.Value;
                _optionService.Save();
                _itemMeterBoardLabelling.ValueLabel = OptionsScreenMeterBoardLabelingTemplatePreferenceDescription;
            }
        }

        /// <summary>
        /// Entries carry a Description as well as a Label, using the longer Title strings, whereas
        /// the row value uses the short strings from
        /// OptionsScreenLabelingModularStripTypeDescription.
        /// </summary>
        private async Task GoLabelingModularStripTypesAsync()
        {
            var previouslySelectedValue = (int)_optionService.LabelHolderTypePreference;

            var listPickerValues = new List<ListPickerValueModel>
                                   {
                                       new ListPickerValueModel
                                       {
                                           // Each holder type has its own modular strip icon pair
                                           // rather than the shared labeling icons.
                                           Value = (int)LabelHolderType.MarkingText,
                                           Label = Message.Portable.Resources.AppResources.OptionScreenLabelingModularStripOnlyMarkingTextTitle,
                                           Description = Message.Portable.Resources.AppResources.OptionScreenLabelingModularStripOnlyMarkingTextDescription,
                                           IconSelectedFileName = ConstantLabelingModularStripOnlyTextOn,
                                           IconNotSelectedFileName = ConstantLabelingModularStripOnlyTextOff,
                                           IsSelected = _optionService.LabelHolderTypePreference == LabelHolderType.MarkingText
                                       },
                                       new ListPickerValueModel
                                       {
                                           Value = (int)LabelHolderType.IconAndMarkingText,
                                           Label = Message.Portable.Resources.AppResources.OptionScreenLabelingModularStripIconAndMarkingTextTitle,
                                           Description = Message.Portable.Resources.AppResources.OptionScreenLabelingModularStripIconAndMarkingTextDescription,
                                           IconSelectedFileName = ConstantLabelingModularStripIconAndTextOn,
                                           IconNotSelectedFileName = ConstantLabelingModularStripIconAndTextOff,
                                           IsSelected = _optionService.LabelHolderTypePreference == LabelHolderType.IconAndMarkingText
                                       }
                                   };

            var result = await NavigationService.Navigate<ListPickerViewModel, ListPickerParameter, ListPickerResult>(new ListPickerParameter
            {
                AvailableValues = listPickerValues,
                Title = Message.Portable.Resources.AppResources.OptionsScreenLabelingModularStripType
            });

            if (result != null && result.Value != previouslySelectedValue)
            {
                _optionService.LabelHolderTypePreference = (LabelHolderType)result?.Value;
                _optionService.Save();
                _itemLabelingModularStripType.ValueLabel = OptionsScreenLabelingModularStripTypeDescription;
            }
        }

        /// <summary>
        /// Two text-only entries; the row exists only when the technical information sheet feature
        /// is available.
        /// </summary>
        private async Task GoMarkingSheetAsync()
        {
            var previouslySelectedValue = (int)_optionService.MarkingSheetType;

            var listPickerValues = new List<ListPickerValueModel>
                                   {
                                       new ListPickerValueModel
                                       {
                                           Value = (int)MarkingSheetType.Standard,
                                           Label = Message.Portable.Resources.AppResources.OptionsScreenMarkingSheetStandard,
                                           IsSelected = _optionService.MarkingSheetType == MarkingSheetType.Standard
                                       },
                                       new ListPickerValueModel
                                       {
                                           Value = (int)MarkingSheetType.TechnicalInformation,
                                           Label = Message.Portable.Resources.AppResources.OptionsScreenMarkingSheetTechnicalInformation,
                                           IsSelected = _optionService.MarkingSheetType == MarkingSheetType.TechnicalInformation
                                       }
                                   };

            var result = await NavigationService.Navigate<ListPickerViewModel, ListPickerParameter, ListPickerResult>(new ListPickerParameter
            {
                AvailableValues = listPickerValues,
                Title = Message.Portable.Resources.AppResources.OptionsScreenLabelMarkingSheet
            });

            if (result != null && result.Value != previouslySelectedValue)
            {
                _optionService.MarkingSheetType = (MarkingSheetType)result?.Value;
                _optionService.Save();
                _itemMarkingSheet.ValueLabel = OptionsScreenMarkingSheetTypeDescription;
            }
        }

        /// <summary>
        /// Offers two fixed calibers, 40 and 63. The value is a plain amperage rather than an enum,
        /// so it needs no cast. For example, with 40 stored, the 40 entry is selected; picking 63
        /// stores 63, saves it, and formats 63 into the row label.
        /// </summary>
        private async Task GoSelectPreferredRcdCaliberAsync()
        {
            var availableValues = new List<ListPickerValueModel>
                                  {
                                      CreateRcdCaliberItem(40),
                                      CreateRcdCaliberItem(63),
                                  };

            // Uses the same caliber resource as the row's key label for the picker title.
            var result = await NavigationService.Navigate<ListPickerViewModel, ListPickerParameter, ListPickerResult>(new ListPickerParameter
            {
                AvailableValues = availableValues,
                Title = Message.Portable.Resources.AppResources.OptionsScreenPreferredRcdCaliber
            });

            // Compares against the service's value at the moment the picker returns, since no copy
            // is taken before navigating.
            if (result != null && _optionService.PreferredRcdCaliber != result.Value)
            {
                _optionService.PreferredRcdCaliber = result.Value;
                _optionService.Save();
                // Formats the returned number directly, which gives the same text as
                // PreferredRcdCaliberDescription once the value is stored.
                _itemPreferredRcdCaliber.ValueLabel = result.Value.AsAmperageWithValueAndUnit();
            }
        }

        /// <summary>
        /// Offers the two residual current device types, Rccb then Rcbo, built by CreateRcdTypeItem
        /// so that labels and selection follow one rule.
        /// </summary>
        private async Task GoSelectPreferredRcdTypeAsync()
        {
            var availableValues = new List<ListPickerValueModel>
                                  {
                                      CreateRcdTypeItem(ProductElectricalBehaviorType.Rccb),
                                      CreateRcdTypeItem(ProductElectricalBehaviorType.Rcbo)
                                  };

            var result = await NavigationService.Navigate<ListPickerViewModel, ListPickerParameter, ListPickerResult>(new ListPickerParameter
            {
                AvailableValues = availableValues,
                Title = Message.Portable.Resources.AppResources.OptionsScreenPreferredRcdType
            });

            // The stored enum is cast to int because the picker result carries an int Value.
            if (result != null
                && (int)_optionService.PreferredResidualCurrentDeviceType != result.Value)
            {
                // Cast back to the enum; the row label is then rebuilt through
                // GetRcdTypeDescription via PreferredRcdTypeDescription.
                _optionService.PreferredResidualCurrentDeviceType = (ProductElectricalBehaviorType)result.Value;
                _optionService.Save();
                _itemPreferredRcdType.ValueLabel = PreferredRcdTypeDescription;
            }
        }

        /// <summary>
        /// Opens the label printing options screen and ignores its EmptyResult. Nothing is stored
        /// here and no row label is refreshed afterwards.
        /// </summary>
        private async Task GoLabelPrintingOptionsAsync()
        {
            await NavigationService.Navigate<LabelPrintingOptionsViewModel, EmptyResult>();
        }

        /// <summary>
        /// Same pattern for the synchronisation preference; this row exists for every market.
        /// </summary>
        private async Task GoSynchroAsync()
        {
            var previouslySelectedValue = (int)_optionService.SynchronisationPreference;

            var listPickerValues = new List<ListPickerValueModel>
                                   {
                                       new ListPickerValueModel
                                       {
                                           // Text-only entries whose labels match
                                           // OptionsScreenSynchronisationPreferenceDescription, so
                                           // the row and the picker read alike.
                                           Value = (int)SynchronisationPreference.Automatic,
                                           Label = Message.Portable.Resources.AppResources.OptionScreenSynchronisationAutomaticLabel,
                                           IsSelected = _optionService.SynchronisationPreference == SynchronisationPreference.Automatic
                                       },
                                       new ListPickerValueModel
                                       {
                                           Value = (int)SynchronisationPreference.Manual,
                                           Label = Message.Portable.Resources.AppResources.OptionScreenSynchronisationManualLabel,
                                           IsSelected = _optionService.SynchronisationPreference == SynchronisationPreference.Manual
                                       }
                                   };

            var result = await NavigationService.Navigate<ListPickerViewModel, ListPickerParameter, ListPickerResult>(new ListPickerParameter
            {
                AvailableValues = listPickerValues,
                Title = Message.Portable.Resources.AppResources.OptionScreenLabelSynchronisation
            });

            if (result != null && result.Value != previouslySelectedValue)
            {
                _optionService.SynchronisationPreference = (SynchronisationPreference)result?.Value;
                _optionService.Save();
                _itemSynchro.ValueLabel = OptionsScreenSynchronisationPreferenceDescription;
            }
        }

        /// <summary>
        /// Two-case mapping; any other connection preference gives an empty string.
        /// </summary>
        private string GetProductConnectionPreferenceDescription(ProductConnectionPreference productConnectionPreference)
        {
            switch (productConnectionPreference)
            {
                case ProductConnectionPreference.QuickConnect:
                    return Message.Portable.Resources.AppResources.OptionScreenProductConnectionQuickConnectLabel;
                case ProductConnectionPreference.WithScrew:
                    return Message.Portable.Resources.AppResources.OptionScreenProductConnectionWithScrewLabel;
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Builds one caliber entry: Value is the raw amperage, the label uses the shared amperage
        /// formatting, and the entry is selected when it equals the stored caliber; for example, 63
        /// is selected when 63 is stored.
        /// </summary>
        private ListPickerValueModel CreateRcdCaliberItem(int amperageValue)
        {
            return new ListPickerValueModel
            {
                Value = amperageValue,
                Label = amperageValue.AsAmperageWithValueAndUnit(),
                IsSelected = _optionService.PreferredRcdCaliber == amperageValue
            };
        }

        /// <summary>
        /// Builds one RCD type entry whose Value is the enum's int and whose label comes from
        /// GetRcdTypeDescription. It is selected when it equals the stored type.
        /// </summary>
        private ListPickerValueModel CreateRcdTypeItem(ProductElectricalBehaviorType preferredResidualCurrentDeviceType)
        {
            return new ListPickerValueModel
            {
                Value = (int)preferredResidualCurrentDeviceType,
                Label = GetRcdTypeDescription(preferredResidualCurrentDeviceType),
                IsSelected = _optionService.PreferredResidualCurrentDeviceType == preferredResidualCurrentDeviceType
            };
        }

        /// <summary>
        /// Shared by the row value and the picker entries; only Rccb and Rcbo have labels, and any
        /// other type gives an empty string.
        /// </summary>
        private string GetRcdTypeDescription(ProductElectricalBehaviorType preferredResidualCurrentDeviceType)
        {
            switch (preferredResidualCurrentDeviceType)
            {
                case ProductElectricalBehaviorType.Rccb:
                    return Message.Portable.Resources.AppResources.OptionScreenPreferredResidualCurrentDeviceTypeRccb;
                case ProductElectricalBehaviorType.Rcbo:
                    return Message.Portable.Resources.AppResources.OptionScreenPreferredResidualCurrentDeviceTypeRcbo;
                default:
                    return string.Empty;
            }
        }
    }
}
