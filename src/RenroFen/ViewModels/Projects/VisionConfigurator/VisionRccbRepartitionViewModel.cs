/*
 * Drives one step of a cabinet configurator. The user narrows a list of candidate products by
 * picking how many RCCBs there are (1–3), how many MCBs sit under each one, each RCCB's pole type,
 * and the number of rows. Initialize builds the fixed option lists and the commands that toggle
 * them. LoadDataAsync sets the type-block visibility flags from FilteredSolutions and then runs
 * UpdateItems. Each selection change also reruns UpdateItems. That pass builds a predicate from
 * the current selections through Filter, reports the match count, enables only the options that
 * still lead to at least one product, and clears selections that became impossible. It repeats
 * until no selection changes.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;

using DataLayer.Portable.Catalog;

using Message.Portable.Resources;

using MvvmCross.Commands;

using RenroFen.Extensions;
using RenroFen.ViewModels.Items;

using static RenroFen.Extensions.EnumerableExtensions;

namespace RenroFen.ViewModels.Projects.VisionConfigurator
{
    /// <summary>
    /// Holds eight option lists with one command each and seven visibility flags. Filter reads a
    /// list's selected Tag only when its block's flags are set, so the flags and selections must be
    /// kept consistent by UpdateItems.
    /// </summary>
    public class VisionRccbRepartitionViewModel : StepBaseViewModel
    {
        #region Properties
        /// <summary>
        /// Options for how many RCCBs the product has. Its selected Tag also decides which per-RCCB
        /// blocks are shown: 1 shows RCCB1, 2 adds RCCB2, 3 adds RCCB3.
        /// </summary>
        private ObservableCollection<VisionItemViewModel<int>> _numberRCCBsList;
        public ObservableCollection<VisionItemViewModel<int>> NumberRCCBsList
        {
            get { return _numberRCCBsList; }
            set { SetProperty(ref _numberRCCBsList, value); }
        }

        /// <summary>
        /// MCB-count options for the first RCCB, compared against Number2PoleMCBBehindRCCB1. The
        /// RCCB2 and RCCB3 lists below follow the same pattern.
        /// </summary>
        private ObservableCollection<VisionItemViewModel<int>> _numberMBCSsUnderRCCB1List;
        public ObservableCollection<VisionItemViewModel<int>> NumberMBCSsUnderRCCB1List
        {
            get { return _numberMBCSsUnderRCCB1List; }
            set { SetProperty(ref _numberMBCSsUnderRCCB1List, value); }
        }

        /// <summary>
        /// Radio options whose Tag is a pole count from PowerNetworkTypeExtensions.NumberOfPoles,
        /// compared against NumberPoleRCCB1. The RCCB2 and RCCB3 type lists work the same way.
        /// </summary>
        private ObservableCollection<GenericRadioItemViewModel<int>> _typeOfRCCB1List;
        public ObservableCollection<GenericRadioItemViewModel<int>> TypeOfRCCB1List
        {
            get { return _typeOfRCCB1List; }
            set { SetProperty(ref _typeOfRCCB1List, value); }
        }

        private ObservableCollection<VisionItemViewModel<int>> _numberMBCSsUnderRCCB2List;
        public ObservableCollection<VisionItemViewModel<int>> NumberMBCSsUnderRCCB2List
        {
            get { return _numberMBCSsUnderRCCB2List; }
            set { SetProperty(ref _numberMBCSsUnderRCCB2List, value); }
        }

        private ObservableCollection<GenericRadioItemViewModel<int>> _typeOfRCCB2List;
        public ObservableCollection<GenericRadioItemViewModel<int>> TypeOfRCCB2List
        {
            get { return _typeOfRCCB2List; }
            set { SetProperty(ref _typeOfRCCB2List, value); }
        }

        private ObservableCollection<VisionItemViewModel<int>> _numberMBCSsUnderRCCB3List;
        public ObservableCollection<VisionItemViewModel<int>> NumberMBCSsUnderRCCB3List
        {
            get { return _numberMBCSsUnderRCCB3List; }
            set { SetProperty(ref _numberMBCSsUnderRCCB3List, value); }
        }

        private ObservableCollection<GenericRadioItemViewModel<int>> _typeOfRCCB3List;
        public ObservableCollection<GenericRadioItemViewModel<int>> TypeOfRCCB3List
        {
            get { return _typeOfRCCB3List; }
            set { SetProperty(ref _typeOfRCCB3List, value); }
        }

        /// <summary>
        /// Row-count options; Filter reads this one regardless of any visibility flag.
        /// </summary>
        private ObservableCollection<VisionItemViewModel<int>> _numberRowsList;
        public ObservableCollection<VisionItemViewModel<int>> NumberRowsList
        {
            get { return _numberRowsList; }
            set { SetProperty(ref _numberRowsList, value); }
        }

        /// <summary>
        /// Each Select...Command is created in Initialize and bound to SelectedOptions or
        /// OnSelectRadioItem with its matching list.
        /// </summary>
        private ICommand _selectNumberRCCBsCommand;
        public ICommand SelectNumberRCCBsCommand
        {
            get { return _selectNumberRCCBsCommand; }
            set { SetProperty(ref _selectNumberRCCBsCommand, value); }
        }

        private ICommand _selectNumberMBCSsUnderRCCB1Command;
        public ICommand SelectNumberMBCSsUnderRCCB1Command
        {
            get { return _selectNumberMBCSsUnderRCCB1Command; }
            set { SetProperty(ref _selectNumberMBCSsUnderRCCB1Command, value); }
        }

        private ICommand _selectTypeOfRCCB1Command;
        public ICommand SelectTypeOfRCCB1Command
        {
            get { return _selectTypeOfRCCB1Command; }
            set { SetProperty(ref _selectTypeOfRCCB1Command, value); }
        }

        private ICommand _selectNumberMBCSsUnderRCCB2Command;
        public ICommand SelectNumberMBCSsUnderRCCB2Command
        {
            get { return _selectNumberMBCSsUnderRCCB2Command; }
            set { SetProperty(ref _selectNumberMBCSsUnderRCCB2Command, value); }
        }

        private ICommand _selectTypeOfRCCB2Command;
        public ICommand SelectTypeOfRCCB2Command
        {
            get { return _selectTypeOfRCCB2Command; }
            set { SetProperty(ref _selectTypeOfRCCB2Command, value); }
        }

        private ICommand _selectNumberMBCSsUnderRCCB3Command;
        public ICommand SelectNumberMBCSsUnderRCCB3Command
        {
            get { return _selectNumberMBCSsUnderRCCB3Command; }
            set { SetProperty(ref _selectNumberMBCSsUnderRCCB3Command, value); }
        }

        private ICommand _selectTypeOfRCCB3Command;
        public ICommand SelectTypeOfRCCB3Command
        {
            get { return _selectTypeOfRCCB3Command; }
            set { SetProperty(ref _selectTypeOfRCCB3Command, value); }
        }

        private ICommand _selectNumberRowsCommand;
        public ICommand SelectNumberRowsCommand
        {
            get { return _selectNumberRowsCommand; }
            set { SetProperty(ref _selectNumberRowsCommand, value); }
        }

        /// <summary>
        /// Starts true but is recomputed in SetBlocksVisibility on every load, so the initial value
        /// only matters before the first load.
        /// </summary>
        private bool _isNumberRCCBsVisible = true;
        public bool IsNumberRCCBsVisible
        {
            get { return _isNumberRCCBsVisible; }
            set { SetProperty(ref _isNumberRCCBsVisible, value); }
        }

        /// <summary>
        /// The three IsRCCBnVisible flags are derived in UpdateItems from the selected RCCB count,
        /// not set directly by the view.
        /// </summary>
        private bool _isRCCB1Visible;
        public bool IsRCCB1Visible
        {
            get { return _isRCCB1Visible; }
            set { SetProperty(ref _isRCCB1Visible, value); }
        }

        /// <summary>
        /// The three IsRCCBnTypeVisible flags are set in SetBlocksVisibility from the pole counts
        /// present in FilteredSolutions. They gate both the type radio block and whether its
        /// selection takes part in Filter.
        /// </summary>
        private bool _isRCCB1TypeVisible;
        public bool IsRCCB1TypeVisible
        {
            get { return _isRCCB1TypeVisible; }
            set { SetProperty(ref _isRCCB1TypeVisible, value); }
        }

        private bool _isRCCB2Visible;
        public bool IsRCCB2Visible
        {
            get { return _isRCCB2Visible; }
            set { SetProperty(ref _isRCCB2Visible, value); }
        }

        private bool _isRCCB2TypeVisible;
        public bool IsRCCB2TypeVisible
        {
            get { return _isRCCB2TypeVisible; }
            set { SetProperty(ref _isRCCB2TypeVisible, value); }
        }

        private bool _isRCCB3Visible;
        public bool IsRCCB3Visible
        {
            get { return _isRCCB3Visible; }
            set { SetProperty(ref _isRCCB3Visible, value); }
        }

        private bool _isRCCB3TypeVisible;
        public bool IsRCCB3TypeVisible
        {
            get { return _isRCCB3TypeVisible; }
            set { SetProperty(ref _isRCCB3TypeVisible, value); }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Builds commands and static option lists once. Each command lambda reads its list
        /// property when executed, so creating the commands before the lists are assigned is fine.
        /// </summary>
        public override void Initialize()
        {
            Title = AppResources.VisionConfigurationRccbRepartitionTitle;

            // Count-style lists use SelectedOptions, which allows deselecting. Type lists use
            // OnSelectRadioItem, which only switches between choices.
            SelectNumberRCCBsCommand = new MvxCommand<VisionItemViewModel<int>>(viewModel => SelectedOptions(viewModel, NumberRCCBsList));
            SelectNumberMBCSsUnderRCCB1Command = new MvxCommand<VisionItemViewModel<int>>(viewModel => SelectedOptions(viewModel, NumberMBCSsUnderRCCB1List));
            SelectTypeOfRCCB1Command = new MvxCommand<GenericRadioItemViewModel<int>>(viewModel => OnSelectRadioItem(viewModel, TypeOfRCCB1List));
            SelectNumberMBCSsUnderRCCB2Command = new MvxCommand<VisionItemViewModel<int>>(viewModel => SelectedOptions(viewModel, NumberMBCSsUnderRCCB2List));
            SelectTypeOfRCCB2Command = new MvxCommand<GenericRadioItemViewModel<int>>(viewModel => OnSelectRadioItem(viewModel, TypeOfRCCB2List));
            SelectNumberMBCSsUnderRCCB3Command = new MvxCommand<VisionItemViewModel<int>>(viewModel => SelectedOptions(viewModel, NumberMBCSsUnderRCCB3List));
            SelectTypeOfRCCB3Command = new MvxCommand<GenericRadioItemViewModel<int>>(viewModel => OnSelectRadioItem(viewModel, TypeOfRCCB3List));
            SelectNumberRowsCommand = new MvxCommand<VisionItemViewModel<int>>(viewModel => SelectedOptions(viewModel, NumberRowsList));

            // Tags are the integers compared against the product fields in Filter. Text is only
            // what the user sees.
            NumberRCCBsList = new ObservableCollection<VisionItemViewModel<int>>
            {
                new VisionItemViewModel<int>{ Text = "1", Tag = 1 },
                new VisionItemViewModel<int>{ Text = "2", Tag = 2 },
                new VisionItemViewModel<int>{ Text = "3", Tag = 3 },
            };


            // Offers 0 to 5 MCBs. Which of these stay enabled is decided later by
            // DisableItemIfNeeded against the products still possible.
            NumberMBCSsUnderRCCB1List = new ObservableCollection<VisionItemViewModel<int>>
            {
                new VisionItemViewModel<int>{ Text = "0", Tag = 0 },
                new VisionItemViewModel<int>{ Text = "1", Tag = 1 },
                new VisionItemViewModel<int>{ Text = "2", Tag = 2 },
                new VisionItemViewModel<int>{ Text = "3", Tag = 3 },
                new VisionItemViewModel<int>{ Text = "4", Tag = 4 },
                new VisionItemViewModel<int>{ Text = "5", Tag = 5 },
            };

            // Tag uses the same NumberOfPoles mapping that SetBlocksVisibility compares against,
            // so a product's NumberPoleRCCB1 value can match a radio Tag directly.
            TypeOfRCCB1List = new ObservableCollection<GenericRadioItemViewModel<int>>(new List<GenericRadioItemViewModel<int>>
            {
                new GenericRadioItemViewModel<int>{ Label = PowerNetworkTypeExtensions.ToShortText(PowerNetworkType.Single), Tag = PowerNetworkTypeExtensions.NumberOfPoles(PowerNetworkType.Single) },
                new GenericRadioItemViewModel<int>{ Label = PowerNetworkTypeExtensions.ToShortText(PowerNetworkType.Three), Tag = PowerNetworkTypeExtensions.NumberOfPoles(PowerNetworkType.Three) }
            });

            NumberMBCSsUnderRCCB2List = new ObservableCollection<VisionItemViewModel<int>>
            {
                new VisionItemViewModel<int>{ Text = "0", Tag = 0 },
                new VisionItemViewModel<int>{ Text = "1", Tag = 1 },
                new VisionItemViewModel<int>{ Text = "2", Tag = 2 },
                new VisionItemViewModel<int>{ Text = "3", Tag = 3 },
                new VisionItemViewModel<int>{ Text = "4", Tag = 4 },
                new VisionItemViewModel<int>{ Text = "5", Tag = 5 },
            };

            TypeOfRCCB2List = new ObservableCollection<GenericRadioItemViewModel<int>>(new List<GenericRadioItemViewModel<int>>
            {
                new GenericRadioItemViewModel<int>{ Label = PowerNetworkTypeExtensions.ToShortText(PowerNetworkType.Single), Tag = PowerNetworkTypeExtensions.NumberOfPoles(PowerNetworkType.Single) },
                new GenericRadioItemViewModel<int>{ Label = PowerNetworkTypeExtensions.ToShortText(PowerNetworkType.Three), Tag = PowerNetworkTypeExtensions.NumberOfPoles(PowerNetworkType.Three) }
            });

            NumberMBCSsUnderRCCB3List = new ObservableCollection<VisionItemViewModel<int>>
            {
                new VisionItemViewModel<int>{ Text = "0", Tag = 0 },
                new VisionItemViewModel<int>{ Text = "1", Tag = 1 },
                new VisionItemViewModel<int>{ Text = "2", Tag = 2 },
                new VisionItemViewModel<int>{ Text = "3", Tag = 3 },
                new VisionItemViewModel<int>{ Text = "4", Tag = 4 },
                new VisionItemViewModel<int>{ Text = "5", Tag = 5 },
            };

            TypeOfRCCB3List = new ObservableCollection<GenericRadioItemViewModel<int>>(new List<GenericRadioItemViewModel<int>>
            {
                new GenericRadioItemViewModel<int>{ Label = PowerNetworkTypeExtensions.ToShortText(PowerNetworkType.Single), Tag = PowerNetworkTypeExtensions.NumberOfPoles(PowerNetworkType.Single) },
                new GenericRadioItemViewModel<int>{ Label = PowerNetworkTypeExtensions.ToShortText(PowerNetworkType.Three), Tag = PowerNetworkTypeExtensions.NumberOfPoles(PowerNetworkType.Three) }
            });

            // Row counts 1 to 3, pruned in UpdateItems to those present in the remaining products.
            NumberRowsList = new ObservableCollection<VisionItemViewModel<int>>
            {
                new VisionItemViewModel<int>{ Text = "1", Tag = 1 },
                new VisionItemViewModel<int>{ Text = "2", Tag = 2 },
                new VisionItemViewModel<int>{ Text = "3", Tag = 3 },
            };
        }

        /// <summary>
        /// SetBlocksVisibility must run before UpdateItems, because Filter and UpdateItems read the
        /// type-visibility flags it sets from FilteredSolutions.
        /// </summary>
        public override async Task LoadDataAsync(List<IVisionCabinetProduct> filteredSolutions, Action<int> updateSolutions)
        {
            await base.LoadDataAsync(filteredSolutions, updateSolutions);

            SetBlocksVisibility();
            UpdateItems();
        }

        /// <summary>
        /// Clears only the selections. Enabled state and visibility flags stay as they are until
        /// the next LoadDataAsync or UpdateItems recomputes them.
        /// </summary>
        public override void ClearData()
        {
            base.ClearData();

            NumberRCCBsList.ForEach(item => item.IsSelected = false);
            NumberMBCSsUnderRCCB1List.ForEach(item => item.IsSelected = false);
            TypeOfRCCB1List.ForEach(item => item.IsSelected = false);
            NumberMBCSsUnderRCCB2List.ForEach(item => item.IsSelected = false);
            TypeOfRCCB2List.ForEach(item => item.IsSelected = false);
            NumberMBCSsUnderRCCB3List.ForEach(item => item.IsSelected = false);
            TypeOfRCCB3List.ForEach(item => item.IsSelected = false);
            NumberRowsList.ForEach(item => item.IsSelected = false);
        }

        /// <summary>
        /// When the step is visible, the base filter is used. Otherwise it returns this class's
        /// Filter with every flag on, which still applies whatever selections the visible blocks
        /// currently hold.
        /// </summary>
        public override Func<IVisionCabinetProduct, bool> CreateFilter()
        {
            if (IsVisible)
            {
                //aplica todos los filtros
                return base.CreateFilter();
            }

            //no aplica ningún filtro
            return Filter(true, true,
                true, true, true, true,
                true, true);
        }

        #region Private methods
        /// <summary>
        /// Computes the visibility flags from FilteredSolutions alone, ignoring the current
        /// selections.
        /// </summary>
        void SetBlocksVisibility()
        {
            // With no candidate products the distinct count is 0, so the RCCB-count block, and
            // with it every per-RCCB block in UpdateItems, is hidden.
            var numberRCCBsUnique = FilteredSolutions.Select(item => item.NumberRCCB).Distinct().Count();
            IsNumberRCCBsVisible = numberRCCBsUnique > 0;

            // si aparece número de modulos 1 > Por el tipo de RCCB y número de módulos
            var numberPolesRCCB1Unique = FilteredSolutions.Where(item => item.NumberPoleRCCB1.HasValue).Select(item => item.NumberPoleRCCB1.Value).Distinct();
            // The type choice is shown when products disagree on RCCB1's pole count, or when they
            // all agree on the Three network's pole count. If every product has only the Single
            // pole count, the block stays hidden. Products with no RCCB1 are ignored.
            IsRCCB1TypeVisible = numberPolesRCCB1Unique.Count() > 1 ||
                (numberPolesRCCB1Unique.Count() == 1 && numberPolesRCCB1Unique.First() == PowerNetworkTypeExtensions.NumberOfPoles(PowerNetworkType.Three));

            // si aparece número de modulos 2 > Por el tipo de RCCB y número de módulos
            var numberPolesRCCB2Unique = FilteredSolutions.Where(item => item.NumberPoleRCCB2.HasValue).Select(item => item.NumberPoleRCCB2.Value).Distinct();
            IsRCCB2TypeVisible = numberPolesRCCB2Unique.Count() > 1 ||
                (numberPolesRCCB2Unique.Count() == 1 && numberPolesRCCB2Unique.First() == PowerNetworkTypeExtensions.NumberOfPoles(PowerNetworkType.Three));

            // si aparece número de modulos 3 > Por el tipo de RCCB y número de módulos
            var numberPolesRCCB3Unique = FilteredSolutions.Where(item => item.NumberPoleRCCB3.HasValue).Select(item => item.NumberPoleRCCB3.Value).Distinct();
            IsRCCB3TypeVisible = numberPolesRCCB3Unique.Count() > 1 ||
                (numberPolesRCCB3Unique.Count() == 1 && numberPolesRCCB3Unique.First() == PowerNetworkTypeExtensions.NumberOfPoles(PowerNetworkType.Three));
        }

        /// <summary>
        /// Returns a predicate over products. Each has...Filter flag lets a caller leave one
        /// criterion out, so UpdateItems can ask which values of that criterion remain possible
        /// given all the others.
        /// </summary>
        Func<IVisionCabinetProduct, bool> Filter(bool hasNumberRCCBsFilter = true, bool hasNumberMBCSsUnderRCCB1Filter = true,
            bool hasTypeOfRCCB1Filter = true, bool hasNumberMBCSsUnderRCCB2Filter = true,
            bool hasTypeOfRCCB2Filter = true, bool hasNumberMBCSsUnderRCCB3Filter = true,
            bool hasTypeOfRCCB3Filter = true, bool hasNumberRowsFilter = true)
        {
            // A null value means the criterion is not applied. A criterion stays null when its
            // flag is off, its block is hidden, or nothing is selected in its list.
            int? numberRCCBs = null;
            int? numberMBCSsUnderRCCB1 = null;
            int? typeOfRCCB1 = null;
            int? numberMBCSsUnderRCCB2 = null;
            int? typeOfRCCB2 = null;
            int? numberMBCSsUnderRCCB3 = null;
            int? typeOfRCCB3 = null;
            int? numberRows;

            // si es visible nos tenemos que quedar con el que está seleccionado
            if (IsNumberRCCBsVisible)
            {
                // Takes the first selected item's Tag; the lists are kept to at most one selection
                // by the selection handlers.
                numberRCCBs = hasNumberRCCBsFilter ? NumberRCCBsList?.FirstOrDefault(item => item.IsSelected)?.Tag : null;

                // Per-RCCB criteria are nested under the count block, so hiding the RCCB-count
                // block disables every per-RCCB criterion even if items are still selected.
                if (IsRCCB1Visible)
                {
                    numberMBCSsUnderRCCB1 = hasNumberMBCSsUnderRCCB1Filter ? NumberMBCSsUnderRCCB1List?.FirstOrDefault(item => item.IsSelected)?.Tag : null;
                    if (IsRCCB1TypeVisible)
                    {
                        typeOfRCCB1 = hasTypeOfRCCB1Filter ? TypeOfRCCB1List?.FirstOrDefault(item => item.IsSelected)?.Tag : null;
                    }
                }

                if (IsRCCB2Visible)
                {
                    numberMBCSsUnderRCCB2 = hasNumberMBCSsUnderRCCB2Filter ? NumberMBCSsUnderRCCB2List?.FirstOrDefault(item => item.IsSelected)?.Tag : null;
                    if (IsRCCB2TypeVisible)
                    {
                        typeOfRCCB2 = hasTypeOfRCCB2Filter ? TypeOfRCCB2List?.FirstOrDefault(item => item.IsSelected)?.Tag : null;
                    }
                }

                if (IsRCCB3Visible)
                {
                    numberMBCSsUnderRCCB3 = hasNumberMBCSsUnderRCCB3Filter ? NumberMBCSsUnderRCCB3List?.FirstOrDefault(item => item.IsSelected)?.Tag : null;
                    if (IsRCCB3TypeVisible)
                    {
                        typeOfRCCB3 = hasTypeOfRCCB3Filter ? TypeOfRCCB3List?.FirstOrDefault(item => item.IsSelected)?.Tag : null;
                    }
                }
            }

            // Rows are read outside the visibility checks, so a selected row count always filters
            // when hasNumberRowsFilter is true.
            numberRows = hasNumberRowsFilter ? NumberRowsList?.FirstOrDefault(item => item.IsSelected)?.Tag : null;

            // filter
            bool PredicateSolution(IVisionCabinetProduct solution)
            {
                // The selections were captured when Filter was called, so later selection changes
                // do not affect a predicate already built. Comparisons use lifted nullable
                // semantics: a product with a null NumberPoleRCCB2 fails when typeOfRCCB2 is 3,
                // because null != 3 is true.
                if ((numberRCCBs != null && solution.NumberRCCB != numberRCCBs) ||
                    (numberMBCSsUnderRCCB1 != null && solution.Number2PoleMCBBehindRCCB1 != numberMBCSsUnderRCCB1) ||
                    (typeOfRCCB1 != null && solution.NumberPoleRCCB1 != typeOfRCCB1) ||
                    (numberMBCSsUnderRCCB2 != null && solution.Number2PoleMCBBehindRCCB2 != numberMBCSsUnderRCCB2) ||
                    (typeOfRCCB2 != null && solution.NumberPoleRCCB2 != typeOfRCCB2) ||
                    (numberMBCSsUnderRCCB3 != null && solution.Number2PoleMCBBehindRCCB3 != numberMBCSsUnderRCCB3) ||
                    (typeOfRCCB3 != null && solution.NumberPoleRCCB3 != typeOfRCCB3) ||
                    (numberRows != null && solution.NumberRow != numberRows))
                {
                    return false;
                }

                return true;
            }

            // Returns the local function as a delegate that keeps the captured values.
            return PredicateSolution;
        }

        /// <summary>
        /// Toggle handler for count-style lists. Tapping the selected item clears the list, and
        /// tapping another item moves the single selection to it. UpdateItems then recounts and
        /// prunes.
        /// </summary>
        void SelectedOptions(VisionItemViewModel<int> viewModel, IEnumerable<VisionItemViewModel<int>> list)
        {
            // si ya estaba seleccionado lo deseleccionamos
            if (viewModel.IsSelected)
            {
                viewModel.IsSelected = false;
            }
            else // si estaba sin seleccionar deseleccionamos todos los items de la lista y seleccionamos este
            {
                // Clears the whole list first so that at most one item stays selected.
                list.ForEach(item => item.IsSelected = false);

                viewModel.IsSelected = true;
            }

            UpdateItems();
        }

        /// <summary>
        /// Recounts the matches, then, for each block, enables only the values that are reachable
        /// when that block's own criterion is left out. Visibility of the RCCB blocks follows the
        /// selected count. The order matters: the count and type blocks are settled before the MCB
        /// blocks, so their pruning already sees the types chosen in this pass.
        /// </summary>
        void UpdateItems()
        {
            // The count is reported through UpdateSolutions before pruning. If pruning then
            // changes a selection, the recursive call at the end reports a new count.
            var filteredCount = FilteredSolutions.Count(Filter());
            UpdateSolutions(filteredCount);

            // Becomes true whenever this pass changes a selection, whether by clearing one that
            // became impossible or by auto-selecting a type. That triggers another full pass.
            var hadSelectedAndDisabledItem = false;

            #region NumberRCCBs
            if (IsNumberRCCBsVisible)
            {
                // actualizar opciones RCCBs
                var numberRCCBs = NumberRCCBsList?.FirstOrDefault(item => item.IsSelected)?.Tag ?? 0;

                // Example: a selected count of 2 shows RCCB1 and RCCB2 and hides RCCB3. With
                // nothing selected the count is 0 and all three are hidden.
                IsRCCB1Visible = numberRCCBs > 0;
                IsRCCB2Visible = numberRCCBs > 1;
                IsRCCB3Visible = numberRCCBs > 2;

                // Possible RCCB counts ignore the count itself and all three type selections, but
                // keep the MCB counts and the rows.
                var posibleNumberRCCBs = FilteredSolutions.Where(Filter(false, true, false, true, false, true, false, true)).Select(item => item.NumberRCCB).Distinct();
                NumberRCCBsList.ForEach(item => hadSelectedAndDisabledItem |= DisableItemIfNeeded(item, posibleNumberRCCBs));
                #endregion


                #region TypeOfRCCB1
                // Type pruning runs only when this RCCB is in use and its type choice is offered.
                // Otherwise any selected type is cleared, which counts as a change.
                if (IsRCCB1Visible && IsRCCB1TypeVisible)
                {
                    // Leaves out only RCCB1's type criterion, then collects the pole counts that
                    // the remaining products actually carry for RCCB1.
                    var posibleTypeOfRCCB1 = FilteredSolutions.Where(Filter(true, true, false, true, true, true, true, true)).Where(item => item.NumberPoleRCCB1.HasValue).Select(item => item.NumberPoleRCCB1.Value).Distinct();
                    TypeOfRCCB1List.ForEach(item => hadSelectedAndDisabledItem |= DisableRadioItemIdNeeded(item, posibleTypeOfRCCB1));

                    // If at least one type is enabled and none is selected, the first enabled one
                    // is selected. The flag is set so that the next pass recounts with that type
                    // applied.
                    var typeToSelect = TypeOfRCCB1List.FirstOrDefault(item => item.IsEnabled);
                    if (typeToSelect != null)
                    {
                        var selectedTypeOfRCCB1 = TypeOfRCCB1List.FirstOrDefault(item => item.IsSelected);
                        if (selectedTypeOfRCCB1 == null)
                        {
                            hadSelectedAndDisabledItem = true;
                            typeToSelect.IsSelected = true;
                        }
                    }
                }
                else
                {
                    // Records the change only when something was selected, so a block that is
                    // already empty does not cause another pass.
                    hadSelectedAndDisabledItem |= TypeOfRCCB1List.Any(item => item.IsSelected);
                    TypeOfRCCB1List.ForEach(item => item.IsSelected = false);
                }
                #endregion

                #region TypeOfRCCB2
                // Same pruning and auto-select as RCCB1, applied to the second RCCB's pole count.
                if (IsRCCB2Visible && IsRCCB2TypeVisible)
                {
                    var posibleTypeOfRCCB2 = FilteredSolutions.Where(Filter(true, true, true, true, false, true, true, true)).Where(item => item.NumberPoleRCCB2.HasValue).Select(item => item.NumberPoleRCCB2.Value).Distinct();
                    TypeOfRCCB2List.ForEach(item => hadSelectedAndDisabledItem |= DisableRadioItemIdNeeded(item, posibleTypeOfRCCB2));

                    var typeToSelect = TypeOfRCCB2List.FirstOrDefault(item => item.IsEnabled);
                    if (typeToSelect != null)
                    {
                        var selectedTypeOfRCCB2 = TypeOfRCCB2List.FirstOrDefault(item => item.IsSelected);
                        if (selectedTypeOfRCCB2 == null)
                        {
                            hadSelectedAndDisabledItem = true;
                            typeToSelect.IsSelected = true;
                        }
                    }
                }
                else
                {
                    hadSelectedAndDisabledItem |= TypeOfRCCB2List.Any(item => item.IsSelected);
                    TypeOfRCCB2List.ForEach(item => item.IsSelected = false);
                }
                #endregion

                #region TypeOfRCCB3
                // Same pruning and auto-select as RCCB1, applied to the third RCCB's pole count.
                if (IsRCCB3Visible && IsRCCB3TypeVisible)
                {
                    var posibleTypeOfRCCB3 = FilteredSolutions.Where(Filter(true, true, true, true, true, true, false, true)).Where(item => item.NumberPoleRCCB3.HasValue).Select(item => item.NumberPoleRCCB3.Value).Distinct();
                    TypeOfRCCB3List.ForEach(item => hadSelectedAndDisabledItem |= DisableRadioItemIdNeeded(item, posibleTypeOfRCCB3));

                    var typeToSelect = TypeOfRCCB3List.FirstOrDefault(item => item.IsEnabled);
                    if (typeToSelect != null)
                    {
                        var selectedTypeOfRCCB3 = TypeOfRCCB3List.FirstOrDefault(item => item.IsSelected);
                        if (selectedTypeOfRCCB3 == null)
                        {
                            hadSelectedAndDisabledItem = true;
                            typeToSelect.IsSelected = true;
                        }
                    }
                }
                else
                {
                    hadSelectedAndDisabledItem |= TypeOfRCCB3List.Any(item => item.IsSelected);
                    TypeOfRCCB3List.ForEach(item => item.IsSelected = false);
                }
                #endregion

                #region NumberMBCSsUnderRCCB1
                // MCB counts for a shown RCCB are pruned to the values still reachable. For a
                // hidden RCCB they are simply deselected.
                if (IsRCCB1Visible)
                {
                    // Products without a value for this field add nothing to the possible set, so
                    // every option can end up disabled.
                    var posibleNumberMBCSsUnderRCCB1 = FilteredSolutions.Where(Filter(true, false, true, true, true, true, true, true)).Where(item => item.Number2PoleMCBBehindRCCB1.HasValue).Select(item => item.Number2PoleMCBBehindRCCB1.Value).Distinct();
                    NumberMBCSsUnderRCCB1List.ForEach(item => hadSelectedAndDisabledItem |= DisableItemIfNeeded(item, posibleNumberMBCSsUnderRCCB1));
                }
                else
                {
                    // Hiding RCCB1 drops its MCB selection, so reducing the RCCB count clears the
                    // now unused blocks.
                    hadSelectedAndDisabledItem |= NumberMBCSsUnderRCCB1List.Any(item => item.IsSelected);
                    NumberMBCSsUnderRCCB1List.ForEach(item => item.IsSelected = false);
                }
                #endregion

                #region NumberMBCSsUnderRCCB2
                if (IsRCCB2Visible)
                {
                    var posibleNumberMBCSsUnderRCCB2 = FilteredSolutions.Where(Filter(true, true, true, false, true, true, true, true)).Where(item => item.Number2PoleMCBBehindRCCB2.HasValue).Select(item => item.Number2PoleMCBBehindRCCB2.Value).Distinct();
                    NumberMBCSsUnderRCCB2List.ForEach(item => hadSelectedAndDisabledItem |= DisableItemIfNeeded(item, posibleNumberMBCSsUnderRCCB2));
                }
                else
                {
                    hadSelectedAndDisabledItem |= NumberMBCSsUnderRCCB2List.Any(item => item.IsSelected);
                    NumberMBCSsUnderRCCB2List.ForEach(item => item.IsSelected = false);
                }
                #endregion

                #region NumberMBCSsUnderRCCB3
                if (IsRCCB3Visible)
                {
                    var posibleNumberMBCSsUnderRCCB3 = FilteredSolutions.Where(Filter(true, true, true, true, true, false, true, true)).Where(item => item.Number2PoleMCBBehindRCCB3.HasValue).Select(item => item.Number2PoleMCBBehindRCCB3.Value).Distinct();
                    NumberMBCSsUnderRCCB3List.ForEach(item => hadSelectedAndDisabledItem |= DisableItemIfNeeded(item, posibleNumberMBCSsUnderRCCB3));
                }
                else
                {
                    hadSelectedAndDisabledItem |= NumberMBCSsUnderRCCB3List.Any(item => item.IsSelected);
                    NumberMBCSsUnderRCCB3List.ForEach(item => item.IsSelected = false);
                }
                #endregion
            }

            // actualizar opciones numero de filas
            var posibleNumberRows = FilteredSolutions.Where(Filter(true, true, true, true, true, true, true, false)).Select(item => item.NumberRow).Distinct();
            // Row options are pruned even when the RCCB blocks are hidden.
            NumberRowsList.ForEach(item => hadSelectedAndDisabledItem |= DisableItemIfNeeded(item, posibleNumberRows));

            // Each extra pass starts from the updated selections. A cleared selection removes a
            // criterion and an auto-selected type adds one, so the enabled sets are recomputed
            // until a pass makes no change.
            if (hadSelectedAndDisabledItem)
            {
                UpdateItems();
            }
        }

        /// <summary>
        /// Enables the item only if its Tag is in the reachable set, and deselects it otherwise.
        /// Returns true only when that deselection actually removed a selection.
        /// </summary>
        bool DisableItemIfNeeded<T>(VisionItemViewModel<T> viewModel, IEnumerable<T> list)
        {
            bool hadSelectedAndDisabledItem = false;

            // Example: with reachable counts {0, 2}, the items tagged 1, 3, 4 and 5 are disabled,
            // and if 3 was selected it is cleared and true is returned.
            viewModel.IsEnabled = list.Contains(viewModel.Tag);

            // deseleccionar si hay uno seleccionado pero no está habilitado
            if (!viewModel.IsEnabled)
            {
                if (viewModel.IsSelected)
                {
                    hadSelectedAndDisabledItem = true;
                }

                viewModel.IsSelected = false;
            }

            return hadSelectedAndDisabledItem;
        }

        /// <summary>
        /// Radio-style handler: tapping the already selected item does nothing, so one type stays
        /// chosen once picked.
        /// </summary>
        void OnSelectRadioItem<T>(GenericRadioItemViewModel<T> viewModel, IEnumerable<GenericRadioItemViewModel<T>> list)
        {
            if (viewModel.IsSelected)
            {
                return;
            }

            // Clears the whole list first so that only the tapped item ends up selected.
            list.ForEach(item => item.IsSelected = false);
            viewModel.IsSelected = true;

            // update solutions because the type of RCCB could have a new value
            UpdateItems();
        }

        /// <summary>
        /// Same enable-and-deselect rule as DisableItemIfNeeded, for radio items. The true result
        /// feeds the flag that triggers another pass of UpdateItems.
        /// </summary>
        bool DisableRadioItemIdNeeded<T>(GenericRadioItemViewModel<T> viewModel, IEnumerable<T> list)
        {
            bool hadSelectedAndDisabledItem = false;

            // Tag holds a pole count, and the list holds the pole counts seen on the products
            // still reachable.
            viewModel.IsEnabled = list.Contains(viewModel.Tag);

            // deseleccionar si hay uno seleccionado pero no está habilitado
            if (!viewModel.IsEnabled)
            {
                if (viewModel.IsSelected)
                {
                    hadSelectedAndDisabledItem = true;
                }

                viewModel.IsSelected = false;
            }

            return hadSelectedAndDisabledItem;
        }
        #endregion
        #endregion
    }
}
