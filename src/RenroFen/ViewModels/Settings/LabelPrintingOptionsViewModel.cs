/*
 * Backs the label printing options screen, where the user turns modular and enclosure strips on or
 * off, picks a label format for each, picks a logo and switches horizontal lines. The constructor
 * reads each preference from the option service into a flag or a current enum value with its
 * localized label. Each toggle flips its flag, writes it to the option service and saves at once;
 * the two strip toggles keep at least one strip kind enabled. Each picker command lists the
 * choices with enum values as ints, awaits ListPickerViewModel and, if a different value comes
 * back, stores, saves and relabels it.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Acr.UserDialogs;
using DataLayer.Portable.Catalog;
using DataLayer.Portable.Infrastructure;
using Message.Portable.Resources;
using MvvmCross.Commands;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using RenroFen.Extensions;
using RenroFen.Models;
using RenroFen.Parameters;
using RenroFen.Results;
using RenroFen.Services;
using RenroFen.ViewModels.Options;

namespace RenroFen.ViewModels.Settings
{
    public class LabelPrintingOptionsViewModel : BaseNavigationViewModelResult<EmptyResult>
    {
        /// <summary>
        /// Icon names handed to the list picker in pairs: the On name for the selected entry, the
        /// Off name otherwise.
        /// </summary>
        private const string ConstantLabelingModularStripsOnlyTextOn = "LabelingModularStripOnlyTextOn";
        private const string ConstantLabelingModularStripsOnlyTextOff = "LabelingModularStripOnlyTextOff";
        private const string ConstantLabelingModularStripsIconAndTextOn = "LabelingModularStripIconAndTextOn";
        private const string ConstantLabelingModularStripsIconAndTextOff = "LabelingModularStripIconAndTextOff";
        private const string ConstantLabelingBigOn = "LabelingBigOn";
        private const string ConstantLabelingBigOff = "LabelingBigOff";
        private const string ConstantLabelingMediumPlusTextOn = "LabelingMediumPlusTextOn";
        private const string ConstantLabelingMediumPlusTextOff = "LabelingMediumPlusTextOff";
        private const string ConstantLabelingOnlyTextOn = "LabelingOnlyTextOn";
        private const string ConstantLabelingOnlyTextOff = "LabelingOnlyTextOff";

        private readonly IOptionService _optionService;

        /// <summary>
        /// Checkbox states; the toggle methods copy them into the option service, while the plain
        /// property setters do not.
        /// </summary>
        private bool _isModularStripsChecked;
        private string _labelHolderTypeValueLabel;
        /// <summary>
        /// The enum value behind LabelHolderTypeValue, which holds only localized text; the picker
        /// compares against this field, not the label.
        /// </summary>
        private LabelHolderType _currentLabelHolderType;

        private bool _isEnclosureStripsChecked;
        /// <summary>
        /// Same pairing as above, for the enclosure strip template and its display label.
        /// </summary>
        private LabelingTemplateType _currentEnclosureStripLabelingType;
        private string _labelingEnclosureStripTypeValueLabel;

        /// <summary>
        /// Unlike the other two choices, the logo value is also exposed publicly through
        /// LabelingLogoType.
        /// </summary>
        private LabelingLogoType _labelingLogoType;
        private string _labelingLogoTypeValueLabel;

        private bool _isPrintHorizontalLinesChecked;

        public LabelPrintingOptionsViewModel(IOptionService optionService,
            IMvxLogProvider logProvider, IMvxNavigationService navigationService, IUserDialogs userDialogs, IAnalyticsService analyticsService)
            : base(logProvider, navigationService, userDialogs, analyticsService)
        {
            _optionService = optionService;

            // Property setters are used, so change notifications fire during construction.
            IsModularStripsChecked = _optionService.AreModularStripsRequired;

            // Each label is derived from the stored enum with ToLocalizedText, so the current
            // value and its label start in step.
            _currentLabelHolderType = _optionService.LabelHolderTypePreference;
            LabelHolderTypeValue = _currentLabelHolderType.ToLocalizedText();

            IsEnclosureStripsChecked = _optionService.AreEnclosureStripsRequired;

            _currentEnclosureStripLabelingType = _optionService.LabelingTemplatePreference;
            LabelingEnclosureStripTypeValueLabel = _currentEnclosureStripLabelingType.ToLocalizedText();

            _labelingLogoType = _optionService.LabelingLogoTypePreference;
            LabelingLogoTypeValueLabel = LabelingLogoType.ToLocalizedText();

            IsPrintHorizontalLinesChecked = _optionService.IsLabelConfiguratorPrintHorizontalLinesUsed;
        }

        public bool IsModularStripsChecked
        {
            get { return _isModularStripsChecked; }
            set { SetProperty(ref _isModularStripsChecked, value); }
        }

        public bool IsEnclosureStripsChecked
        {
            get { return _isEnclosureStripsChecked; }
            set { SetProperty(ref _isEnclosureStripsChecked, value); }
        }

        public bool IsPrintHorizontalLinesChecked
        {
            get { return _isPrintHorizontalLinesChecked; }
            set { SetProperty(ref _isPrintHorizontalLinesChecked, value); }
        }

        /// <summary>
        /// Display text only; it is set together with _currentLabelHolderType after a picker
        /// change.
        /// </summary>
        public string LabelHolderTypeValue
        {
            get { return _labelHolderTypeValueLabel; }
            set { SetProperty(ref _labelHolderTypeValueLabel, value); }
        }

        public string LabelingEnclosureStripTypeValueLabel
        {
            get { return _labelingEnclosureStripTypeValueLabel; }
            set { SetProperty(ref _labelingEnclosureStripTypeValueLabel, value); }
        }

        public LabelingLogoType LabelingLogoType
        {
            get { return _labelingLogoType; }
            set { SetProperty(ref _labelingLogoType, value); }
        }

        public string LabelingLogoTypeValueLabel
        {
            get { return _labelingLogoTypeValueLabel; }
            set { SetProperty(ref _labelingLogoTypeValueLabel, value); }
        }

        private System.Windows.Input.ICommand _toggleModularStripsCommand;
        public System.Windows.Input.ICommand ToggleModularStripsCommand
        {
            get { return _toggleModularStripsCommand; }
            set { SetProperty(ref _toggleModularStripsCommand, value); }
        }

        private System.Windows.Input.ICommand _toggleEnclosureStripsCommand;
        public System.Windows.Input.ICommand ToggleEnclosureStripsCommand
        {
            get { return _toggleEnclosureStripsCommand; }
            set { SetProperty(ref _toggleEnclosureStripsCommand, value); }
        }

        private System.Windows.Input.ICommand _togglePrintHorizontalLinesCommand;
        public System.Windows.Input.ICommand TogglePrintHorizontalLinesCommand
        {
            get { return _togglePrintHorizontalLinesCommand; }
            set { SetProperty(ref _togglePrintHorizontalLinesCommand, value); }
        }

        private System.Windows.Input.ICommand _selectModularStripsLabelFormatCommand;
        public System.Windows.Input.ICommand SelectModularStripsLabelFormatCommand
        {
            get { return _selectModularStripsLabelFormatCommand; }
            set { SetProperty(ref _selectModularStripsLabelFormatCommand, value); }
        }

        private System.Windows.Input.ICommand _selectEnclosureStripsLabelFormatCommand;
        public System.Windows.Input.ICommand SelectEnclosureStripsLabelFormatCommand
        {
            get { return _selectEnclosureStripsLabelFormatCommand; }
            set { SetProperty(ref _selectEnclosureStripsLabelFormatCommand, value); }
        }

        private System.Windows.Input.ICommand _selectLogoTypeCommand;
        public System.Windows.Input.ICommand SelectLogoTypeCommand
        {
            get { return _selectLogoTypeCommand; }
            set { SetProperty(ref _selectLogoTypeCommand, value); }
        }

        private System.Windows.Input.ICommand _saveAndCloseCommand;
        public System.Windows.Input.ICommand SaveAndCloseCommand
        {
            get { return _saveAndCloseCommand; }
            set { SetProperty(ref _saveAndCloseCommand, value); }
        }

        /// <summary>
        /// Every command is async and shares the base CanExecute; the base setup runs last.
        /// </summary>
        protected override void SetupCommands()
        {
            ToggleModularStripsCommand = new MvxAsyncCommand(OnToggleModularStripsAsync, CanExecute);
            SelectModularStripsLabelFormatCommand = new MvxAsyncCommand(OnSelectModularStripsLabelFormatAsync, CanExecute);

            ToggleEnclosureStripsCommand = new MvxAsyncCommand(OnToggleEnclosureStripsAsync, CanExecute);
            SelectEnclosureStripsLabelFormatCommand = new MvxAsyncCommand(OnSelectEnclosureStripsLabelFormatAsync, CanExecute);

            SelectLogoTypeCommand = new MvxAsyncCommand(OnSelectLogoTypeAsync, CanExecute);

            TogglePrintHorizontalLinesCommand = new MvxAsyncCommand(OnTogglePrintHorizontalLinesAsync, CanExecute);

            SaveAndCloseCommand = new MvxAsyncCommand(OnSaveAndCloseAsync, CanExecute);

            base.SetupCommands();
        }

        /// <summary>
        /// Flip, store, then make sure modular and enclosure strips are not both off. Example:
        /// modular on, enclosure off; turning modular off would leave both off, so enclosure is
        /// switched on and stored too. From both off, the toggle turns modular on and the check
        /// does nothing, so after any call at least one is on.
        /// </summary>
        private async Task OnToggleModularStripsAsync()
        {
            IsModularStripsChecked = !IsModularStripsChecked;
            _optionService.AreModularStripsRequired = IsModularStripsChecked;

            if (!IsEnclosureStripsChecked && !IsModularStripsChecked)
            {
                IsEnclosureStripsChecked = true;
                _optionService.AreEnclosureStripsRequired = true;
            }

            // One Save persists both writes above.
            _optionService.Save();

            // Nothing asynchronous happens here; this only gives the method the Task shape that
            // MvxAsyncCommand takes.
            await Task.CompletedTask;
        }

        private async Task OnSelectModularStripsLabelFormatAsync()
        {
            // Captured before navigation and compared with the picker result to skip unchanged
            // choices.
            var previouslySelectedValue = _currentLabelHolderType;

            var valueList = new List<ListPickerValueModel>()
            {
                new ListPickerValueModel()
                {
                    // Enum values travel as ints through the picker and are cast back when the
                    // result arrives; IsSelected marks the entry matching the current value.
                    Value = (int)LabelHolderType.ModularStripIconAndMarkingText,
                    Label = AppResources.OptionScreenLabelingModularStripIconAndMarkingTextTitle,
                    Description = AppResources.OptionScreenLabelingModularStripIconAndMarkingTextDescription,
                    IconSelectedFileName = ConstantLabelingModularStripsIconAndTextOn,
                    IconNotSelectedFileName = ConstantLabelingModularStripsIconAndTextOff,
                    IsSelected = previouslySelectedValue == LabelHolderType.ModularStripIconAndMarkingText
                },
                new ListPickerValueModel()
                {
                    Value = (int)LabelHolderType.ModularStripMarkingTextOnly,
                    Label = AppResources.OptionScreenLabelingModularStripOnlyMarkingTextTitle,
                    Description = AppResources.OptionScreenLabelingModularStripOnlyMarkingTextDescription,
                    IconSelectedFileName = ConstantLabelingModularStripsOnlyTextOn,
                    IconNotSelectedFileName = ConstantLabelingModularStripsOnlyTextOff,
                    IsSelected = previouslySelectedValue == LabelHolderType.ModularStripMarkingTextOnly
                },
            };

            var listPickerParameter = new ListPickerParameter()
            {
                AvailableValues = valueList,
                Title = AppResources.LabelPrintingOptionsLabelFormatForModularStrips
            };

            // Awaits until the picker screen closes and hands back its result.
            var listPickerResult = await NavigationService.Navigate<ListPickerViewModel, ListPickerParameter, ListPickerResult>(listPickerParameter);

            // A null result leaves everything as is. Example: current value
            // ModularStripMarkingTextOnly and the user picks that entry again; the ints match, so
            // nothing is written or saved.
            if (listPickerResult != null && listPickerResult.Value != (int)previouslySelectedValue)
            {
                var newValue = (LabelHolderType)listPickerResult.Value;

                // The preference is saved first, then the cached value and label are updated, so
                // the next picker opens with the new entry marked.
                _optionService.LabelHolderTypePreference = newValue;
                _optionService.Save();

                _currentLabelHolderType = newValue;
                LabelHolderTypeValue = newValue.ToLocalizedText();
            }
        }

        private async Task OnToggleEnclosureStripsAsync()
        {
            // Mirror of the modular toggle: if both would end up off, modular strips are switched
            // back on and stored, so at least one kind stays enabled.
            IsEnclosureStripsChecked = !IsEnclosureStripsChecked;
            _optionService.AreEnclosureStripsRequired = IsEnclosureStripsChecked;

            if (!IsEnclosureStripsChecked && !IsModularStripsChecked)
            {
                IsModularStripsChecked = true;
                _optionService.AreModularStripsRequired = true;
            }

            // One Save persists both writes above.
            _optionService.Save();

            await Task.CompletedTask;
        }

        /// <summary>
        /// Lists the three enclosure strip templates and follows the same compare-then-save path as
        /// the modular picker.
        /// </summary>
        private async Task OnSelectEnclosureStripsLabelFormatAsync()
        {
            var previouslySelectedValue = _currentEnclosureStripLabelingType;

            var valueList = new List<ListPickerValueModel>()
            {
                new ListPickerValueModel()
                {
                    // The SmallIcon entry uses the MediumPlusText icon pair; the other two use
                    // their own Big and OnlyText pairs.
                    Value = (int)LabelingTemplateType.SmallIcon,
                    Label = AppResources.LabelPrintingOptionsLabelSmallApplicationIcon,
                    Description = AppResources.LabelPrintingOptionsDescriptionIconPlusApplicationTextPlusLocationText,
                    IconSelectedFileName = ConstantLabelingMediumPlusTextOn,
                    IconNotSelectedFileName = ConstantLabelingMediumPlusTextOff,
                    IsSelected = previouslySelectedValue == LabelingTemplateType.SmallIcon
                },
                new ListPickerValueModel()
                {
                    Value = (int)LabelingTemplateType.BigIcon,
                    Label = AppResources.LabelPrintingOptionsLabelBigApplicationIcon,
                    Description = AppResources.LabelPrintingOptionsDescriptionIconPlusLocationText,
                    IconSelectedFileName = ConstantLabelingBigOn,
                    IconNotSelectedFileName = ConstantLabelingBigOff,
                    IsSelected = previouslySelectedValue == LabelingTemplateType.BigIcon
                },
                new ListPickerValueModel()
                {
                    Value = (int)LabelingTemplateType.DisplayTextOnly,
                    Label = AppResources.LabelPrintingOptionsLabelNoIcon,
                    Description = AppResources.LabelPrintingOptionsLabelDescriptionApplicationTextPlusLocationText,
                    IconSelectedFileName = ConstantLabelingOnlyTextOn,
                    IconNotSelectedFileName = ConstantLabelingOnlyTextOff,
                    IsSelected = previouslySelectedValue == LabelingTemplateType.DisplayTextOnly
                },
            };

            var listPickerParameter = new ListPickerParameter()
            {
                AvailableValues = valueList,
                Title = AppResources.LabelPrintingOptionsLabelFormatForEnclosureStrips
            };

            var listPickerResult = await NavigationService.Navigate<ListPickerViewModel, ListPickerParameter, ListPickerResult>(listPickerParameter);

            // Same rule as the modular picker: only a non-null, different value is stored, saved
            // and relabeled.
            if (listPickerResult != null && listPickerResult.Value != (int)previouslySelectedValue)
            {
                var newValue = (LabelingTemplateType)listPickerResult.Value;

                _optionService.LabelingTemplatePreference = newValue;
                _optionService.Save();

                _currentEnclosureStripLabelingType = newValue;
                LabelingEnclosureStripTypeValueLabel = newValue.ToLocalizedText();
            }
        }

        private async Task OnTogglePrintHorizontalLinesAsync()
        {
            // Independent of the strip flags; the flag is stored and saved straight away.
            IsPrintHorizontalLinesChecked = !IsPrintHorizontalLinesChecked;
            _optionService.IsLabelConfiguratorPrintHorizontalLinesUsed = IsPrintHorizontalLinesChecked;

            _optionService.Save();

            await Task.CompletedTask;
        }

        /// <summary>
        /// Opens a list picker for the logo: none, a custom logo or the Braroren logo. These entries
        /// have no icons or descriptions.
        /// </summary>
        private async Task OnSelectLogoTypeAsync()
        {
            // Read through the property; this value is what the picker result is compared against
            // afterwards.
            var previouslySelectedValue = LabelingLogoType;

            var valueList = new List<ListPickerValueModel>()
            {
                new ListPickerValueModel()
                {
                    Value = (int)LabelingLogoType.None,
                    Label = AppResources.LabelPrintingOptionsNoLogo,
                    IsSelected = previouslySelectedValue == LabelingLogoType.None
                },
                new ListPickerValueModel()
                {
                    Value = (int)LabelingLogoType.CustomMadeLogo,
                    Label = AppResources.LabelPrintingOptionsMyLogo,
                    IsSelected = previouslySelectedValue == LabelingLogoType.CustomMadeLogo
                },
                new ListPickerValueModel()
                {
                    Value = (int)LabelingLogoType.BrarorenLogo,
                    Label = AppResources.LabelPrintingOptionsBrarorenLogo,
                    IsSelected = previouslySelectedValue == LabelingLogoType.BrarorenLogo
                },
            };

            var listPickerParameter = new ListPickerParameter()
            {
                AvailableValues = valueList,
                Title = AppResources.LabelPrintingOptionsLogoScreenTitle
            };

            var listPickerResult = await NavigationService.Navigate<ListPickerViewModel, ListPickerParameter, ListPickerResult>(listPickerParameter);

            // Example: current None and the picker returns the int of BrarorenLogo; the values
            // differ, so the preference becomes BrarorenLogo, is saved, and the label is rebuilt
            // from the new property value.
            if (listPickerResult != null && listPickerResult.Value != (int)previouslySelectedValue)
            {
                var newValue = (LabelingLogoType)listPickerResult?.Value;

                _optionService.LabelingLogoTypePreference = newValue;
                _optionService.Save();

                // Setting through the property raises change notifications for the logo value
                // before the label is rebuilt from it.
                LabelingLogoType = newValue;
                LabelingLogoTypeValueLabel = LabelingLogoType.ToLocalizedText();
            }
        }

        private async Task OnSaveAndCloseAsync()
        {
            // IsClosing is set before anything else runs. Toggles and pickers have already saved
            // their own changes, so this Save covers whatever is still pending in the option
            // service before the base close path runs.
            IsClosing = true;

            _optionService.Save();

            await OnCloseCommandAsync();
        }
    }
}
