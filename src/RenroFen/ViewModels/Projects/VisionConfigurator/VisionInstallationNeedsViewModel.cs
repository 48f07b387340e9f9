using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Acr.UserDialogs;
using DataLayer.Portable.Catalog;
using Message.Portable.Resources;
using MvvmCross.Commands;
using RenroFen.Extensions;
using RenroFen.ViewModels.Items;

namespace RenroFen.ViewModels.Projects.VisionConfigurator
{
    /// <summary>
    ///     This is the first step of the vision configurator,
    ///     it handles the input for the network type, wether
    ///     there's a power switch for incoming cables, as well
    ///     as the number of 2 pole MCBs behind RCCB, 2 pole RCBO,
    ///     and 2 pole MCBs direct
    /// </summary>
    public class VisionInstallationNeedsViewModel : StepBaseViewModel
    {
        /// <summary>
        ///     The user dialog
        /// </summary>
        private readonly IUserDialogs _userDialogs;

        /// <summary>
        ///     The power network type
        /// </summary>
        private ObservableCollection<VisionItemViewModel<PowerNetworkType>> _powerNetworkTypeList;

        /// <summary>
        ///     Returns whether the echelon has main incoming switch
        /// </summary>
        private ObservableCollection<VisionItemViewModel<bool>> _mainIncomingSwitchList;

        /// <summary>
        ///     The number of 2 pole MCBs behind RCCB
        /// </summary>
        private ObservableCollection<VisionItemViewModel<int>> _number2PoleMCBBehindRCCBList;

        /// <summary>
        ///     The number of 2 pole RCBO
        /// </summary>
        private ObservableCollection<VisionItemViewModel<int>> _number2PoleRCBOList;

        /// <summary>
        ///     The number of 2 pole MCBs direct
        /// </summary>
        private ObservableCollection<VisionItemViewModel<int>> _number2PoleMCBDirectList;

        /// <summary>
        ///     The options list
        /// </summary>
        private ObservableCollection<GenericRadioItemViewModel<bool>> _optionsList;

        /// <summary>
        ///     The select power network type command
        /// </summary>
        private ICommand _selectPowerNetworkTypeCommand;

        /// <summary>
        ///     The select main incoming switch command
        /// </summary>
        private ICommand _selectMainIncomingSwitchCommand;

        /// <summary>
        ///     The select number 2 pole MCB behind RCCB command
        /// </summary>
        private ICommand _selectNumber2PoleMCBBehindRCCBCommand;

        /// <summary>
        ///     The select number 2 pole RCBO command
        /// </summary>
        private ICommand _selectNumber2PoleRCBOCommand;

        /// <summary>
        ///     The select number 2 pole MCB direct command
        /// </summary>
        private ICommand _selectNumber2PoleMCBDirectCommand;

        /// <summary>
        ///     The select options command
        /// </summary>
        private ICommand _selectOptionsCommand;

        /// <summary>
        ///     Initializes a new instance of the <see cref="VisionInstallationNeedsViewModel" /> class.
        /// </summary>
        /// <param name="userDialogs">The user dialogs.</param>
        public VisionInstallationNeedsViewModel(IUserDialogs userDialogs)
        {
            _userDialogs = userDialogs;
        }

        /// <summary>
        ///     The power network list
        /// </summary>
        public ObservableCollection<VisionItemViewModel<PowerNetworkType>> PowerNetworkTypeList
        {
            get => _powerNetworkTypeList;
            set => SetProperty(ref _powerNetworkTypeList, value);
        }

        /// <summary>
        ///     Gets or sets the main incoming switch list.
        /// </summary>
        public ObservableCollection<VisionItemViewModel<bool>> MainIncomingSwitchList
        {
            get => _mainIncomingSwitchList;
            set => SetProperty(ref _mainIncomingSwitchList, value);
        }

        /// <summary>
        ///     The number of 2 pole MCBs behind RCCB
        /// </summary>
        public ObservableCollection<VisionItemViewModel<int>> Number2PoleMCBBehindRCCBList
        {
            get => _number2PoleMCBBehindRCCBList;
            set => SetProperty(ref _number2PoleMCBBehindRCCBList, value);
        }

        /// <summary>
        ///     The number of 2 pole RCBOs
        /// </summary>
        public ObservableCollection<VisionItemViewModel<int>> Number2PoleRCBOList
        {
            get => _number2PoleRCBOList;
            set => SetProperty(ref _number2PoleRCBOList, value);
        }

        /// <summary>
        ///     Gets or sets the number 2 pole MCB direct list.
        /// </summary>
        public ObservableCollection<VisionItemViewModel<int>> Number2PoleMCBDirectList
        {
            get => _number2PoleMCBDirectList;
            set => SetProperty(ref _number2PoleMCBDirectList, value);
        }

        /// <summary>
        ///     Gets or sets the options list.
        /// </summary>
        public ObservableCollection<GenericRadioItemViewModel<bool>> OptionsList
        {
            get => _optionsList;
            set => SetProperty(ref _optionsList, value);
        }

        /// <summary>
        ///     Gets or sets the select power network type command.
        /// </summary>
        public ICommand SelectPowerNetworkTypeCommand
        {
            get => _selectPowerNetworkTypeCommand;
            set => SetProperty(ref _selectPowerNetworkTypeCommand, value);
        }

        /// <summary>
        ///     Gets or sets the select main incoming switch command.
        /// </summary>
        public ICommand SelectMainIncomingSwitchCommand
        {
            get => _selectMainIncomingSwitchCommand;
            set => SetProperty(ref _selectMainIncomingSwitchCommand, value);
        }

        /// <summary>
        ///     Gets or sets the select number 2 pole MCB behind RCCB command.
        /// </summary>
        public ICommand SelectNumber2PoleMCBBehindRCCBCommand
        {
            get => _selectNumber2PoleMCBBehindRCCBCommand;
            set => SetProperty(ref _selectNumber2PoleMCBBehindRCCBCommand, value);
        }

        /// <summary>
        ///     Gets or sets the select number 2 pole Rcbo command.
        /// </summary>
        public ICommand SelectNumber2PoleRCBOCommand
        {
            get => _selectNumber2PoleRCBOCommand;
            set => SetProperty(ref _selectNumber2PoleRCBOCommand, value);
        }

        /// <summary>
        ///     Gets or sets the select number 2 pole MCB direct command.
        /// </summary>
        public ICommand SelectNumber2PoleMCBDirectCommand
        {
            get => _selectNumber2PoleMCBDirectCommand;
            set => SetProperty(ref _selectNumber2PoleMCBDirectCommand, value);
        }

        /// <summary>
        ///     Gets or sets the select options command.
        /// </summary>
        public ICommand SelectOptionsCommand
        {
            get => _selectOptionsCommand;
            set => SetProperty(ref _selectOptionsCommand, value);
        }

        /// <summary>
        ///     Gets a value indicating whether the selected option is yes.
        /// </summary>
        public bool IsOptionOn
        {
            get
            {
                // This throws if Initialize has not built OptionsList yet. The result is false
                // both when No is picked and when nothing is picked.
                var option = OptionsList.FirstOrDefault(item => item.IsSelected);

                if (option != null && option.Tag)
                {
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        ///     Initializes this instance.
        /// </summary>
        public override void Initialize()
        {
            Title = AppResources.VisionConfigurationInstallationNeedsTitle;

            // The lambdas read the list properties when a command runs, not here, so creating the
            // commands before the lists are assigned below works.
            SelectPowerNetworkTypeCommand = new MvxCommand<VisionItemViewModel>(viewModel =>
                SelectViewModelView(viewModel, PowerNetworkTypeList)
            );

            SelectMainIncomingSwitchCommand = new MvxCommand<VisionItemViewModel>(viewModel =>
                SelectViewModelView(viewModel, MainIncomingSwitchList)
            );

            SelectNumber2PoleMCBBehindRCCBCommand = new MvxCommand<VisionItemViewModel>(viewModel =>
                SelectViewModelView(viewModel, Number2PoleMCBBehindRCCBList)
            );

            SelectNumber2PoleRCBOCommand = new MvxCommand<VisionItemViewModel>(viewModel =>
                SelectViewModelView(viewModel, Number2PoleRCBOList)
            );

            SelectNumber2PoleMCBDirectCommand = new MvxCommand<VisionItemViewModel>(viewModel =>
                SelectViewModelView(viewModel, Number2PoleMCBDirectList)
            );

            SelectOptionsCommand = new MvxCommand<GenericRadioItemViewModel>(OnSelectOptions);

            // The labels are phase counts: 1 for Monophase, 3 for Triphase. UpdateItems never
            // disables items in this list or in MainIncomingSwitchList.
            PowerNetworkTypeList = new ObservableCollection<VisionItemViewModel<PowerNetworkType>>(
                new List<VisionItemViewModel<PowerNetworkType>>
                {
                    new VisionItemViewModel<PowerNetworkType> {Text = "1", Tag = PowerNetworkType.Monophase},
                    new VisionItemViewModel<PowerNetworkType> {Text = "3", Tag = PowerNetworkType.Triphase}
                }
            );

            MainIncomingSwitchList = new ObservableCollection<VisionItemViewModel<bool>>(
                new List<VisionItemViewModel<bool>>
                {
                    new VisionItemViewModel<bool> { Text = AppResources.GlobalYes, Tag = true },
                    new VisionItemViewModel<bool> { Text = AppResources.GlobalNo, Tag = false }
                }
            );

            // Only the counts listed here can be picked, so a catalogue value outside 0 to 12
            // never shows up. Text and Tag must agree, since the label is what the user sees and
            // the Tag is what the filter compares.
            Number2PoleMCBBehindRCCBList = new ObservableCollection<VisionItemViewModel<int>>(
                new List<VisionItemViewModel<int>>
                {
                    new VisionItemViewModel<int> {Text = "0", Tag = 0},
                    new VisionItemViewModel<int> {Text = "1", Tag = 1},
                    new VisionItemViewModel<int> {Text = "2", Tag = 2},
                    new VisionItemViewModel<int> {Text = "3", Tag = 3},
                    new VisionItemViewModel<int> {Text = "4", Tag = 4},
                    new VisionItemViewModel<int> {Text = "5", Tag = 5},
                    new VisionItemViewModel<int> {Text = "6", Tag = 6},
                    new VisionItemViewModel<int> {Text = "7", Tag = 7},
                    new VisionItemViewModel<int> {Text = "8", Tag = 8},
                    new VisionItemViewModel<int> {Text = "9", Tag = 9},
                    new VisionItemViewModel<int> {Text = "10", Tag = 10},
                    new VisionItemViewModel<int> {Text = "11", Tag = 11},
                    new VisionItemViewModel<int> {Text = "12", Tag = 12}
                }
            );

            Number2PoleRCBOList = new ObservableCollection<VisionItemViewModel<int>>(
                new List<VisionItemViewModel<int>>
                {
                    new VisionItemViewModel<int> {Text = "0", Tag = 0},
                    new VisionItemViewModel<int> {Text = "1", Tag = 1},
                    new VisionItemViewModel<int> {Text = "2", Tag = 2},
                    new VisionItemViewModel<int> {Text = "3", Tag = 3},
                    new VisionItemViewModel<int> {Text = "4", Tag = 4},
                    new VisionItemViewModel<int> {Text = "5", Tag = 5},
                    new VisionItemViewModel<int> {Text = "6", Tag = 6},
                    new VisionItemViewModel<int> {Text = "7", Tag = 7},
                    new VisionItemViewModel<int> {Text = "8", Tag = 8},
                    new VisionItemViewModel<int> {Text = "9", Tag = 9},
                    new VisionItemViewModel<int> {Text = "10", Tag = 10},
                    new VisionItemViewModel<int> {Text = "11", Tag = 11},
                    new VisionItemViewModel<int> {Text = "12", Tag = 12}
                }
            );

            // MCB direct stops at 8, against 12 for the other two count lists.
            Number2PoleMCBDirectList = new ObservableCollection<VisionItemViewModel<int>>(
                new List<VisionItemViewModel<int>>
                {
                    new VisionItemViewModel<int> {Text = "0", Tag = 0},
                    new VisionItemViewModel<int> {Text = "1", Tag = 1},
                    new VisionItemViewModel<int> {Text = "2", Tag = 2},
                    new VisionItemViewModel<int> {Text = "3", Tag = 3},
                    new VisionItemViewModel<int> {Text = "4", Tag = 4},
                    new VisionItemViewModel<int> {Text = "5", Tag = 5},
                    new VisionItemViewModel<int> {Text = "6", Tag = 6},
                    new VisionItemViewModel<int> {Text = "7", Tag = 7},
                    new VisionItemViewModel<int> {Text = "8", Tag = 8}
                }
            );

            // Yes must stay ahead of No, because ClearData selects the first enabled entry.
            // UpdateItems finds each option by its Tag, so exactly one true and one false entry
            // are required.
            OptionsList = new ObservableCollection<GenericRadioItemViewModel<bool>>(new List<GenericRadioItemViewModel<bool>>
                {
                    new GenericRadioItemViewModel<bool>
                    { Label = AppResources.VisionConfigurationInstallationNeedsOptionsYes, Tag = true },
                    new GenericRadioItemViewModel<bool>
                    { Label = AppResources.VisionConfigurationInstallationNeedsOptionsNo, Tag = false }
                }
            );
        }

        /// <summary>
        ///     Loads the data.
        /// </summary>
        /// <param name="filteredSolutions">The filtered solutions.</param>
        /// <param name="updateSolutions">The update solutions.</param>
        /// <returns></returns>
        public override async System.Threading.Tasks.Task LoadDataAsync(List<IVisionCabinetProduct> filteredSolutions, Action<int> updateSolutions)
        {
            //Do initial loading
            await base.LoadDataAsync(filteredSolutions, updateSolutions);
 
            //Update the selected items
            UpdateItems();

        }

        /// <summary>
        ///     Clears the data.
        /// </summary>
        public override void ClearData()
        {
            //First clear base data
            base.ClearData();

            //Iterate over all the power network type items and de-select them
            PowerNetworkTypeList.ForEach(item => item.IsSelected = false);

            //Iterate over all the has main incoming switch items and de-select them
            MainIncomingSwitchList.ForEach(item => item.IsSelected = false);

            //Iterate over all the number 2 pole MCB behind RCCB items and de-select them
            Number2PoleMCBBehindRCCBList.ForEach(item => item.IsSelected = false);

            //Iterate over all the number 2 pole RCBO items and de-select them
            Number2PoleRCBOList.ForEach(item => item.IsSelected = false);

            //Iterate over all the number 2 pole MCB direct items and de-select them
            Number2PoleMCBDirectList.ForEach(item => item.IsSelected = false);

            //Iterate over all the option items and de-select them
            OptionsList.ForEach(item => item.IsSelected = false);

            //Select first available option
            var option = OptionsList.FirstOrDefault(item => item.IsEnabled);

            // IsEnabled still reflects the last UpdateItems. Yes comes first in OptionsList, so it
            // is chosen unless it is disabled; with both options disabled, none is selected.
            if (option != null)
            {
                option.IsSelected = true;
            }
        }

        /// <summary>
        /// Creates the filter.
        /// </summary>
        /// <returns></returns>
        public override Func<IVisionCabinetProduct, bool> CreateFilter()
        {
            //Regenerate the filter based on visibility
            return IsVisible ? base.CreateFilter() : Filter(true, true, true, true);
        }

        /// <summary>
        ///     Returns a <see cref="T:System.Func`2" />, which gets the filter for the selected items
        /// </summary>
        /// <returns></returns>
        private Func<IVisionCabinetProduct, bool> Filter(bool hasNumber2PoleMCBBehindRCCBFilter = true, 
                                                         bool hasNumber2PoleRCBOFilter = true, 
                                                         bool hasNumber2PoleMCBDirectFilter = true, 
                                                         bool hasOptionsFilter = true)
        {
            //Get the selected power network
            var powerNetworkType = PowerNetworkTypeList?.FirstOrDefault(item => item.IsSelected)?.Tag;

            //Get whether the echelon has main incoming switch
            var hasMainIncomingSwitch = MainIncomingSwitchList?.FirstOrDefault(item => item.IsSelected)?.Tag;

            //Get the number of 2pole MCB behind RCCB
            var number2PoleMCBBehindRCCB = hasNumber2PoleMCBBehindRCCBFilter ? Number2PoleMCBBehindRCCBList?.FirstOrDefault(item => item.IsSelected)?.Tag : null;

            //Get the number of 2pole RCBO
            var number2PoleRCBO = hasNumber2PoleRCBOFilter ? Number2PoleRCBOList?.FirstOrDefault(item => item.IsSelected)?.Tag : null;

            //Get the number of 2pole MCB direct
            var number2PoleMCBDirect = hasNumber2PoleMCBDirectFilter ? Number2PoleMCBDirectList?.FirstOrDefault(item => item.IsSelected)?.Tag : null;

            //Get whether the selected option is the yes or no
            var isOptionsSelected = hasOptionsFilter ? OptionsList?.FirstOrDefault(item => item.IsSelected)?.Tag : null;

            //Return the filter
            return (IVisionCabinetProduct solution) =>
            {
                //Check whether go actual power network match
                if (powerNetworkType != null && solution.PowerNetworkType != powerNetworkType.GetValueOrDefault())
                {
                    // The selections are read when Filter is called, so the returned delegate
                    // keeps that snapshot even if the user changes a pick afterwards, which is why
                    // UpdateItems calls Filter afresh on every pass. A list with nothing selected
                    // yields null and its check is skipped, so with no selections at all every
                    // solution passes. Power network type and main incoming switch are always
                    // checked; only the other four criteria can be switched off by the parameters.
                    return false;
                }

                //Check whether go actual has main incoming switch match
                if (hasMainIncomingSwitch != null && solution.HasMainIncomingSwitch != hasMainIncomingSwitch.GetValueOrDefault())
                {
                    return false;
                }

                //Check whether go actual number of 2pole MCB behind RCCB match
                if (number2PoleMCBBehindRCCB != null && solution.Number2PoleMCBBehindRCCB != number2PoleMCBBehindRCCB.GetValueOrDefault())
                {
                    // UpdateItems switches this check off when it collects the values still
                    // possible for this list, so the list's own pick never disables its other
                    // values. Every other pick, the options pick included, still applies.
                    return false;
                }

                //Check whether go actual number of 2pole RCBO match
                if (number2PoleRCBO != null && solution.Number2PoleRCBO != number2PoleRCBO.GetValueOrDefault())
                {
                    // UpdateItems calls Filter(true, false) for the RCBO list, which drops only
                    // this check, for the same reason.
                    return false;
                }

                //Check whether go actual number of 2pole MCB direct match
                if (number2PoleMCBDirect != null && solution.Number2PoleMCBDirect != number2PoleMCBDirect.GetValueOrDefault())
                {
                    // UpdateItems calls Filter(true, true, false) to list the possible MCB direct
                    // counts, which drops only this check.
                    return false;
                }

                //Check whether the echelon doesn't have extra items
                if (isOptionsSelected!=null && isOptionsSelected.Value==false)
                {
                    // Only a No pick narrows by extras: a solution passes when its ten extra
                    // counts sum to zero. For example, ExtraBellTransformer = 1 with every other
                    // extra at 0 sums to 1 and is rejected. Yes adds no condition, so with Yes
                    // picked, solutions without extras still pass. The same ten-term sum appears
                    // in IsYesOptionEnable and IsNoOptionEnable, so a new extra must be added in
                    // all three places.
                    return solution.Extra2PoleRCBO + solution.Extra4PoleRCBO + solution.Extra2PoleMCBCurveBBehindRCCB + 
                           solution.Extra2PoleMCBCurveCBehindRCCB + solution.Extra2PoleMCBDirect + solution.Extra1PoleMCBDirect + 
                           solution.Extra2X2PoleMCB16A + solution.Extra2X2PoleMCB20A + solution.ExtraBellTransformer + solution.ExtraModularSocket == 0;
                }

                return true;
            };
        }

        /// <summary>
        ///     Toggles the selection of an input view model view <see cref="VisionItemViewModel" /> within a collection of items.
        /// </summary>
        /// <param name="viewModel">The view model.</param>
        /// <param name="list">The list.</param>
        /// <typeparam name="T"></typeparam>
        private void SelectViewModelView<T>(VisionItemViewModel viewModel, ObservableCollection<VisionItemViewModel<T>> list)
        {
            // Tapping a selected item clears it, which leaves that list without a pick and drops
            // its criterion from the filter. Tapping another item makes it the only selection. The
            // caller must pass the list that holds viewModel, as each command in Initialize does.
            if (viewModel.IsSelected)
            {
                //De-select the current item
                viewModel.IsSelected = false;
            }
            else
            {
                //Iterate over each item and de-select them
                list.ForEach(item => item.IsSelected = false);

                //Select the current item
                viewModel.IsSelected = true;
            }

            //Update items
            UpdateItems();
        }

        /// <summary>
        ///     Updates the items.
        /// </summary>
        private void UpdateItems()
        {
            //Update the number of solutions
            UpdateSolutions(FilteredSolutions.Count(Filter()));

            //Hold value for whether we've had selected but now disabled item
            var hadSelectedAndDisabledItem = false;

            //Verify possibilities for Number2PoleMCBDirect
            IList<int> posibleNumber2PoleMCBDirect = FilteredSolutions
                .Where(Filter(true, true, false))
                .Select(item => item.Number2PoleMCBDirect)
                .Distinct()
                .ToList();

            //Verify all options for Number2PoleMCBDirect
            Number2PoleMCBDirectList.ForEach(item => 
                hadSelectedAndDisabledItem |= DisableItemIfNeeded(item, posibleNumber2PoleMCBDirect)
            );

            //Verify possibilities for Number2PoleRCBO
            IList<int> posibleNumber2PoleRCBO = FilteredSolutions
                .Where(Filter(true, false))
                .Select(item => item.Number2PoleRCBO)
                .Distinct()
                .ToList();

            //Verify all options for Number2PoleRCBO
            Number2PoleRCBOList.ForEach(item =>
                hadSelectedAndDisabledItem |= DisableItemIfNeeded(item, posibleNumber2PoleRCBO)
            );

            //Verify possibilities for Number2PoleMCBBehindRCCB
            IList<int> posibleNumber2PoleMCBBehindRCCB = FilteredSolutions
                .Where(Filter(false))
                .Select(item => item.Number2PoleMCBBehindRCCB)
                .Distinct()
                .ToList();

            //Verify all options for Number2PoleMCBBehindRCCB
            Number2PoleMCBBehindRCCBList.ForEach(item =>
                hadSelectedAndDisabledItem |= DisableItemIfNeeded(item, posibleNumber2PoleMCBBehindRCCB)
            );

            //Check whether there's any echelon that has the extra products available for yes
            bool isYesOptionEnable = IsYesOptionEnable();

            //Check whether there's any echelon that doesn't have extra products available for no
            bool isNoOptionEnable = IsNoOptionEnable();

            //Get the yes option reference
            var yesOption = OptionsList.FirstOrDefault(item => item.Tag);

            //Get the no option reference
            var noOption = OptionsList.FirstOrDefault(item => !item.Tag);

            //If we have yes option disabled
            if (!isYesOptionEnable)
            {
                // Yes and No are weighed against the solutions that match every other pick, with
                // the options criterion left out. Landing here means none of those solutions
                // carries an extra, so Yes cannot hold. This branch also runs when nothing matches
                // at all, which leaves No selected. yesOption and noOption are non-null only
                // because Initialize adds one true and one false entry. A Yes that was selected
                // counts as a selected item being disabled. That makes UpdateItems run a second
                // pass, which also refreshes the solution count taken at its start with the old
                // picks, and then the alert is shown. A nested pass that again disables a
                // selection shows its own alert as well.
                hadSelectedAndDisabledItem |= yesOption.IsSelected;
                yesOption.IsEnabled = false;
                yesOption.IsSelected = false;
                noOption.IsSelected = true;
            }
            
            //else, if we have no option disabled
            
            else if (!isNoOptionEnable)
            {
                // Here every matching solution carries some extra, so No cannot hold and Yes is
                // forced. A No that was selected triggers the second pass and the alert.
                hadSelectedAndDisabledItem |= noOption.IsSelected;
                noOption.IsEnabled = false;
                noOption.IsSelected = false;
                yesOption.IsSelected = true;
            }
            else
            {
                //We have both items enabled, select one of them
                yesOption.IsEnabled = true;
                // Both options are possible. Yes is selected exactly when No is not, so with
                // neither selected, Yes becomes the pick.
                yesOption.IsSelected = !noOption.IsSelected;
                noOption.IsEnabled = true;
            }

            //Check again if we had selected and now disabled item
            if (hadSelectedAndDisabledItem)
            {
                //Update items
                UpdateItems();

                //Display message
                _userDialogs.Alert(AppResources.VisionConfigurationInstallationNeedsConfigurationUpdatedDetails, AppResources.VisionConfigurationInstallationNeedsConfigurationUpdatedTitle, null);
            }
        }

        /// <summary>
        ///     Disables the item if needed and returns a value indicatig whether we had selected and now disabled item
        /// </summary>
        /// <param name="viewModel">The view model.</param>
        /// <param name="list">The list.</param>
        /// <typeparam name="T"></typeparam>
        private bool DisableItemIfNeeded<T>(VisionItemViewModel<T> viewModel, IList<T> list)
        {
            //Initialize result variable
            bool result = false;

            //Check whether the view model is enabled
            viewModel.IsEnabled = list.Contains(viewModel.Tag);

            //Check whether the item is disabled
            if (!viewModel.IsEnabled)
            {
                //Check whether is selected
                if (viewModel.IsSelected)
                {
                    //Set flag to true
                    result = true;
                }

                //Also deselect it
                viewModel.IsSelected = false;
            }

            //Return the result
            return result;
        }

        /// <summary>
        ///     Called when [select options].
        /// </summary>
        /// <param name="viewModel">The view model.</param>
        private void OnSelectOptions(GenericRadioItemViewModel viewModel)
        {
            //Check whether we had already this view model selected
            if (viewModel.IsSelected)
            {
                // Tapping the selected option is ignored, unlike the count lists. Once one option
                // is picked, Yes/No cannot be left empty, and no refresh is needed since nothing
                // changed.
                return;
            }

            //Iterate over each item and de-select them
            OptionsList.ForEach(item => item.IsSelected = false);

            //Select the current item
            viewModel.IsSelected = true;

            //Update items
            UpdateItems();
        }

        /// <summary>
        ///     Determines whether yes option is enabled.
        /// </summary>
        private bool IsYesOptionEnable()
        {
            // Yes is possible when at least one solution matching the other picks has an extra.
            // The options criterion is off so the current Yes or No pick cannot hide the other
            // choice. Comparing FirstOrDefault with null serves as an existence check.
            return FilteredSolutions.Where(Filter(true, true, true, false)).FirstOrDefault(solution =>
                    solution.Extra2PoleRCBO + solution.Extra4PoleRCBO + solution.Extra2PoleMCBCurveBBehindRCCB + 
                    solution.Extra2PoleMCBCurveCBehindRCCB + solution.Extra2PoleMCBDirect + solution.Extra1PoleMCBDirect + 
                    solution.Extra2X2PoleMCB16A + solution.Extra2X2PoleMCB20A + solution.ExtraBellTransformer + solution.ExtraModularSocket> 0
                ) != null;
        }

        /// <summary>
        ///     Determines whether no option is enabled.
        /// </summary>
        private bool IsNoOptionEnable()
        {
            // This mirrors IsYesOptionEnable: No is possible when some matching solution has no
            // extras at all.
            return FilteredSolutions.Where(Filter(true, true, true, false)).FirstOrDefault(solution =>
                    solution.Extra2PoleRCBO + solution.Extra4PoleRCBO + solution.Extra2PoleMCBCurveBBehindRCCB + 
                    solution.Extra2PoleMCBCurveCBehindRCCB + solution.Extra2PoleMCBDirect + solution.Extra1PoleMCBDirect + 
                    solution.Extra2X2PoleMCB16A + solution.Extra2X2PoleMCB20A + solution.ExtraBellTransformer + solution.ExtraModularSocket == 0
                ) != null;
        }
    }
}
