/*
 * Drives one step of a cabinet configurator where the user picks, for ten kinds of extra
 * component, how many of each a product must carry. Each kind has a fixed list of count items, a
 * toggle command and a visibility flag, and Initialize builds the lists and commands that every
 * other method reads. LoadDataAsync first hides kinds that no filtered product carries, then
 * UpdateItems disables counts that the other selections make unreachable and reports how many
 * products still match. Filter turns the current selections into a product predicate, used for
 * that narrowing, for the match count and by CreateFilter.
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

namespace RenroFen.ViewModels.Projects.VisionConfigurator
{
    public class VisionOptionsViewModel : StepBaseViewModel
    {
        #region Private Fields

        /// <summary>
        /// Visibility flags start true, so every block is shown until the first LoadDataAsync runs
        /// UpdateVisibleBlocks; ClearData does not reset them.
        /// </summary>
        private bool _isNumberRCBOs1PNVisible = true;
        private bool _isNumberRCBOs3PNVisible = true;
        private bool _isNumberMCBs1PNCurveBVisible = true;
        private bool _isNumberMCBs1PNCurveCVisible = true;
        private bool _isNumberMCBs1PNDirectVisible = true;
        private bool _isNumberMCBs1PDirectVisible = true;
        private bool _isNumberMCBs2x1PN16AVisible = true;
        private bool _isNumberMCBs2x1PN20AVisible = true;
        private bool _isNumberBellTransformersVisible = true;
        private bool _isNumberModularSockets2PTVisible = true;
        /// <summary>
        /// One list of count items per component kind; within a list SelectedOptions keeps at most
        /// one item selected, and Filter reads that item's Tag as the required count.
        /// </summary>
        private ObservableCollection<VisionItemViewModel<int>> _numberRCBOs1PNList;
        private ObservableCollection<VisionItemViewModel<int>> _numberRCBOs3PNList;
        private ObservableCollection<VisionItemViewModel<int>> _numberMCBs1PNCurveBList;
        private ObservableCollection<VisionItemViewModel<int>> _numberMCBs1PNCurveCList;
        private ObservableCollection<VisionItemViewModel<int>> _numberMCBs1PNDirectList;
        private ObservableCollection<VisionItemViewModel<int>> _numberMCBs1PDirectList;
        private ObservableCollection<VisionItemViewModel<int>> _numberMCBs2x1PN16AList;
        private ObservableCollection<VisionItemViewModel<int>> _numberMCBs2x1PN20AList;
        private ObservableCollection<VisionItemViewModel<int>> _numberBellTransformersList;
        private ObservableCollection<VisionItemViewModel<int>> _numberModularSockets2PTList;

        /// <summary>
        /// Toggle commands, one per list, created in Initialize; each passes the tapped item and
        /// its own list to SelectedOptions.
        /// </summary>
        private ICommand _selectNumberRCBOs1PNCommand;
        private ICommand _selectNumberRCBOs3PNCommand;
        private ICommand _selectNumberMCBs1PNCurveBCommand;
        private ICommand _selectNumberMCBs1PNCurveCCommand;
        private ICommand _selectNumberMCBs1PNDirectCommand;
        private ICommand _selectNumberMCBs1PDirectCommand;
        private ICommand _selectNumberMCBs2x1PN16ACommand;
        private ICommand _selectNumberMCBs2x1PN20ACommand;
        private ICommand _selectNumberBellTransformersCommand;
        private ICommand _selectNumberModularSockets2PTCommand;

        #endregion

        #region Properties

        /// <summary>
        /// Replacing a list swaps the items that the commands, Filter and UpdateItems act on,
        /// because they all read the property at the time they run, not when they were created.
        /// </summary>
        public ObservableCollection<VisionItemViewModel<int>> NumberRCBOs1PNList
        {
            get => _numberRCBOs1PNList;
            set => SetProperty(ref _numberRCBOs1PNList, value);
        }

        public ObservableCollection<VisionItemViewModel<int>> NumberRCBOs3PNList
        {
            get => _numberRCBOs3PNList;
            set => SetProperty(ref _numberRCBOs3PNList, value);
        }

        public ObservableCollection<VisionItemViewModel<int>> NumberMCBs1PNCurveBList
        {
            get => _numberMCBs1PNCurveBList;
            set => SetProperty(ref _numberMCBs1PNCurveBList, value);
        }

        public ObservableCollection<VisionItemViewModel<int>> NumberMCBs1PNCurveCList
        {
            get => _numberMCBs1PNCurveCList;
            set => SetProperty(ref _numberMCBs1PNCurveCList, value);
        }

        public ObservableCollection<VisionItemViewModel<int>> NumberMCBs1PNDirectList
        {
            get => _numberMCBs1PNDirectList;
            set => SetProperty(ref _numberMCBs1PNDirectList, value);
        }

        public ObservableCollection<VisionItemViewModel<int>> NumberMCBs1PDirectList
        {
            get => _numberMCBs1PDirectList;
            set => SetProperty(ref _numberMCBs1PDirectList, value);
        }

        public ObservableCollection<VisionItemViewModel<int>> NumberMCBs2x1PN16AList
        {
            get => _numberMCBs2x1PN16AList;
            set => SetProperty(ref _numberMCBs2x1PN16AList, value);
        }

        public ObservableCollection<VisionItemViewModel<int>> NumberMCBs2x1PN20AList
        {
            get => _numberMCBs2x1PN20AList;
            set => SetProperty(ref _numberMCBs2x1PN20AList, value);
        }

        public ObservableCollection<VisionItemViewModel<int>> NumberBellTransformersList
        {
            get => _numberBellTransformersList;
            set => SetProperty(ref _numberBellTransformersList, value);
        }

        public ObservableCollection<VisionItemViewModel<int>> NumberModularSockets2PTList
        {
            get => _numberModularSockets2PTList;
            set => SetProperty(ref _numberModularSockets2PTList, value);
        }

        /// <summary>
        /// Settable like the lists, but in this class they are only assigned once in Initialize.
        /// </summary>
        public ICommand SelectNumberRCBOs1PNCommand
        {
            get => _selectNumberRCBOs1PNCommand;
            set => SetProperty(ref _selectNumberRCBOs1PNCommand, value);
        }

        public ICommand SelectNumberRCBOs3PNCommand
        {
            get => _selectNumberRCBOs3PNCommand;
            set => SetProperty(ref _selectNumberRCBOs3PNCommand, value);
        }

        public ICommand SelectNumberMCBs1PNCurveBCommand
        {
            get => _selectNumberMCBs1PNCurveBCommand;
            set => SetProperty(ref _selectNumberMCBs1PNCurveBCommand, value);
        }

        public ICommand SelectNumberMCBs1PNCurveCCommand
        {
            get => _selectNumberMCBs1PNCurveCCommand;
            set => SetProperty(ref _selectNumberMCBs1PNCurveCCommand, value);
        }

        public ICommand SelectNumberMCBs1PNDirectCommand
        {
            get => _selectNumberMCBs1PNDirectCommand;
            set => SetProperty(ref _selectNumberMCBs1PNDirectCommand, value);
        }

        public ICommand SelectNumberMCBs1PDirectCommand
        {
            get => _selectNumberMCBs1PDirectCommand;
            set => SetProperty(ref _selectNumberMCBs1PDirectCommand, value);
        }

        public ICommand SelectNumberMCBs2x1PN16ACommand
        {
            get => _selectNumberMCBs2x1PN16ACommand;
            set => SetProperty(ref _selectNumberMCBs2x1PN16ACommand, value);
        }

        public ICommand SelectNumberMCBs2x1PN20ACommand
        {
            get => _selectNumberMCBs2x1PN20ACommand;
            set => SetProperty(ref _selectNumberMCBs2x1PN20ACommand, value);
        }

        public ICommand SelectNumberBellTransformersCommand
        {
            get => _selectNumberBellTransformersCommand;
            set => SetProperty(ref _selectNumberBellTransformersCommand, value);
        }

        public ICommand SelectNumberModularSockets2PTCommand
        {
            get => _selectNumberModularSockets2PTCommand;
            set => SetProperty(ref _selectNumberModularSockets2PTCommand, value);
        }

        /// <summary>
        /// Written only by UpdateVisibleBlocks here; UpdateItems skips any block whose flag is
        /// false, leaving that block's item states untouched.
        /// </summary>
        public bool IsNumberRCBOs1PNVisible
        {
            get => _isNumberRCBOs1PNVisible;
            set => SetProperty(ref _isNumberRCBOs1PNVisible, value);
        }

        public bool IsNumberRCBOs3PNVisible
        {
            get => _isNumberRCBOs3PNVisible;
            set => SetProperty(ref _isNumberRCBOs3PNVisible, value);
        }

        public bool IsNumberMCBs1PNCurveBVisible
        {
            get => _isNumberMCBs1PNCurveBVisible;
            set => SetProperty(ref _isNumberMCBs1PNCurveBVisible, value);
        }

        public bool IsNumberMCBs1PNCurveCVisible
        {
            get => _isNumberMCBs1PNCurveCVisible;
            set => SetProperty(ref _isNumberMCBs1PNCurveCVisible, value);
        }

        public bool IsNumberMCBs1PNDirectVisible
        {
            get => _isNumberMCBs1PNDirectVisible;
            set => SetProperty(ref _isNumberMCBs1PNDirectVisible, value);
        }

        public bool IsNumberMCBs1PDirectVisible
        {
            get => _isNumberMCBs1PDirectVisible;
            set => SetProperty(ref _isNumberMCBs1PDirectVisible, value);
        }

        public bool IsNumberMCBs2x1PN16AVisible
        {
            get => _isNumberMCBs2x1PN16AVisible;
            set => SetProperty(ref _isNumberMCBs2x1PN16AVisible, value);
        }

        public bool IsNumberMCBs2x1PN20AVisible
        {
            get => _isNumberMCBs2x1PN20AVisible;
            set => SetProperty(ref _isNumberMCBs2x1PN20AVisible, value);
        }

        public bool IsNumberBellTransformersVisible
        {
            get => _isNumberBellTransformersVisible;
            set => SetProperty(ref _isNumberBellTransformersVisible, value);
        }

        public bool IsNumberModularSockets2PTVisible
        {
            get => _isNumberModularSockets2PTVisible;
            set => SetProperty(ref _isNumberModularSockets2PTVisible, value);
        }

        #endregion

        #region Public Methods

        public override void Initialize()
        {
            // Title comes from the localized resources rather than a literal.
            Title = AppResources.VisionConfigurationOptionsTitle;

            // The commands are created before the lists exist, which is fine because each lambda
            // reads its list property only when the command executes.
            SelectNumberRCBOs1PNCommand = new MvxCommand<VisionItemViewModel<int>>(viewModel => SelectedOptions(viewModel, NumberRCBOs1PNList));
            SelectNumberRCBOs3PNCommand = new MvxCommand<VisionItemViewModel<int>>(viewModel => SelectedOptions(viewModel, NumberRCBOs3PNList));
            SelectNumberMCBs1PNCurveBCommand = new MvxCommand<VisionItemViewModel<int>>(viewModel => SelectedOptions(viewModel, NumberMCBs1PNCurveBList));
            SelectNumberMCBs1PNCurveCCommand = new MvxCommand<VisionItemViewModel<int>>(viewModel => SelectedOptions(viewModel, NumberMCBs1PNCurveCList));
            SelectNumberMCBs1PNDirectCommand = new MvxCommand<VisionItemViewModel<int>>(viewModel => SelectedOptions(viewModel, NumberMCBs1PNDirectList));
            SelectNumberMCBs1PDirectCommand = new MvxCommand<VisionItemViewModel<int>>(viewModel => SelectedOptions(viewModel, NumberMCBs1PDirectList));
            SelectNumberMCBs2x1PN16ACommand = new MvxCommand<VisionItemViewModel<int>>(viewModel => SelectedOptions(viewModel, NumberMCBs2x1PN16AList));
            SelectNumberMCBs2x1PN20ACommand = new MvxCommand<VisionItemViewModel<int>>(viewModel => SelectedOptions(viewModel, NumberMCBs2x1PN20AList));
            SelectNumberBellTransformersCommand = new MvxCommand<VisionItemViewModel<int>>(viewModel => SelectedOptions(viewModel, NumberBellTransformersList));
            SelectNumberModularSockets2PTCommand = new MvxCommand<VisionItemViewModel<int>>(viewModel => SelectedOptions(viewModel, NumberModularSockets2PTList));

            // Text is what the user sees and Tag is the integer compared against the product
            // property; the ranges differ per kind, and a product count with no matching Tag, for
            // example 5 here, simply has no item to pick.
            NumberRCBOs1PNList = new ObservableCollection<VisionItemViewModel<int>>
            {
                new VisionItemViewModel<int>
                {
                    Text = "0",
                    Tag = 0
                },
                new VisionItemViewModel<int>
                {
                    Text = "1",
                    Tag = 1
                },
                new VisionItemViewModel<int>
                {
                    Text = "2",
                    Tag = 2
                },
                new VisionItemViewModel<int>
                {
                    Text = "3",
                    Tag = 3
                },
                new VisionItemViewModel<int>
                {
                    Text = "4",
                    Tag = 4
                }
            };

            // Offers only counts 0 to 2, so products needing more of this kind cannot be targeted
            // through this list.
            NumberRCBOs3PNList = new ObservableCollection<VisionItemViewModel<int>>
            {
                new VisionItemViewModel<int>
                {
                    Text = "0",
                    Tag = 0
                },
                new VisionItemViewModel<int>
                {
                    Text = "1",
                    Tag = 1
                },
                new VisionItemViewModel<int>
                {
                    Text = "2",
                    Tag = 2
                }
            };

            NumberMCBs1PNCurveBList = new ObservableCollection<VisionItemViewModel<int>>
            {
                new VisionItemViewModel<int>
                {
                    Text = "0",
                    Tag = 0
                },
                new VisionItemViewModel<int>
                {
                    Text = "1",
                    Tag = 1
                },
                new VisionItemViewModel<int>
                {
                    Text = "2",
                    Tag = 2
                },
                new VisionItemViewModel<int>
                {
                    Text = "3",
                    Tag = 3
                },
                new VisionItemViewModel<int>
                {
                    Text = "4",
                    Tag = 4
                }
            };

            // Offers 0, 1 and 3 with no item for 2, so a selection here can never require exactly
            // two.
            NumberMCBs1PNCurveCList = new ObservableCollection<VisionItemViewModel<int>>
            {
                new VisionItemViewModel<int>
                {
                    Text = "0",
                    Tag = 0
                },
                new VisionItemViewModel<int>
                {
                    Text = "1",
                    Tag = 1
                },
                new VisionItemViewModel<int>
                {
                    Text = "3",
                    Tag = 3
                }
            };

            NumberMCBs1PNDirectList = new ObservableCollection<VisionItemViewModel<int>>
            {
                new VisionItemViewModel<int>
                {
                    Text = "0",
                    Tag = 0
                },
                new VisionItemViewModel<int>
                {
                    Text = "1",
                    Tag = 1
                }
            };

            NumberMCBs1PDirectList = new ObservableCollection<VisionItemViewModel<int>>
            {
                new VisionItemViewModel<int>
                {
                    Text = "0",
                    Tag = 0
                },
                new VisionItemViewModel<int>
                {
                    Text = "1",
                    Tag = 1
                },
                new VisionItemViewModel<int>
                {
                    Text = "2",
                    Tag = 2
                }
            };

            NumberMCBs2x1PN16AList = new ObservableCollection<VisionItemViewModel<int>>
            {
                new VisionItemViewModel<int>
                {
                    Text = "0",
                    Tag = 0
                },
                new VisionItemViewModel<int>
                {
                    Text = "1",
                    Tag = 1
                },
                new VisionItemViewModel<int>
                {
                    Text = "2",
                    Tag = 2
                }
            };

            NumberMCBs2x1PN20AList = new ObservableCollection<VisionItemViewModel<int>>
            {
                new VisionItemViewModel<int>
                {
                    Text = "0",
                    Tag = 0
                },
                new VisionItemViewModel<int>
                {
                    Text = "1",
                    Tag = 1
                }
            };

            NumberBellTransformersList = new ObservableCollection<VisionItemViewModel<int>>
            {
                new VisionItemViewModel<int>
                {
                    Text = "0",
                    Tag = 0
                },
                new VisionItemViewModel<int>
                {
                    Text = "1",
                    Tag = 1
                }
            };

            NumberModularSockets2PTList = new ObservableCollection<VisionItemViewModel<int>>
            {
                new VisionItemViewModel<int>
                {
                    Text = "0",
                    Tag = 0
                },
                new VisionItemViewModel<int>
                {
                    Text = "1",
                    Tag = 1
                },
                new VisionItemViewModel<int>
                {
                    Text = "2",
                    Tag = 2
                }
            };
        }

        /// <summary>
        /// After the base load, which these methods read back through FilteredSolutions, visibility
        /// must be recomputed before UpdateItems, because UpdateItems only touches blocks whose
        /// flag is already true.
        /// </summary>
        public override async Task LoadDataAsync(List<IVisionCabinetProduct> filteredSolutions, Action<int> updateSolutions)
        {
            await base.LoadDataAsync(filteredSolutions, updateSolutions);
            UpdateVisibleBlocks();
            // Also reports the number of matching products, so the match count follows every
            // reload.
            UpdateItems();
        }

        /// <summary>
        /// Clears every selection after the base reset; IsEnabled and the visibility flags keep
        /// their last values until the next LoadDataAsync.
        /// </summary>
        public override void ClearData()
        {
            base.ClearData();

            // Each list is cleared whole, so no stale selection survives to constrain a later
            // Filter call.
            NumberRCBOs1PNList.ForEach(item => item.IsSelected = false);
            NumberRCBOs3PNList.ForEach(item => item.IsSelected = false);
            NumberMCBs1PNCurveBList.ForEach(item => item.IsSelected = false);
            NumberMCBs1PNCurveCList.ForEach(item => item.IsSelected = false);
            NumberMCBs1PNDirectList.ForEach(item => item.IsSelected = false);
            NumberMCBs1PDirectList.ForEach(item => item.IsSelected = false);
            NumberMCBs2x1PN16AList.ForEach(item => item.IsSelected = false);
            NumberMCBs2x1PN20AList.ForEach(item => item.IsSelected = false);
            NumberBellTransformersList.ForEach(item => item.IsSelected = false);
            NumberModularSockets2PTList.ForEach(item => item.IsSelected = false);
        }

        /// <summary>
        /// While the step is visible the base class filter is returned unchanged; otherwise the
        /// predicate applies all ten current selections, the same as calling Filter with its
        /// defaults.
        /// </summary>
        public override Func<IVisionCabinetProduct, bool> CreateFilter()
        {
            if (IsVisible)
                return base.CreateFilter();
            return Filter(true, true, true, true, true, true, true, true, true, true);
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Builds a product predicate from the selections as they are at call time; each flag set
        /// to false drops that kind's selection, which UpdateItems uses to leave out the kind it is
        /// narrowing. Arguments are positional, so Filter(true, false) ignores only the second
        /// kind.
        /// </summary>
        private Func<IVisionCabinetProduct, bool> Filter(bool hasNumberRCBOs1PNFilter = true,
            bool hasNumberRCBOs3PNFilter = true, bool hasNumberMCBs1PNCurveBFilter = true,
            bool hasNumberMCBs1PNCurveCFilter = true, bool hasNumberMCBs1PNDirectFilter = true,
            bool hasNumberMCBs1PDirectFilter = true, bool hasNumberMCBs2x1PN16AFilter = true,
            bool hasNumberMCBs2x1PN20AFilter = true, bool hasNumberBellTransformersFilter = true,
            bool hasNumberModularSockets2PTFilter = true)
        {
            // FirstOrDefault yields null when nothing is selected or the list is null, and a null
            // value means no constraint for that kind. The Tag is copied now, so later selection
            // changes do not alter the returned predicate.
            var numberRCBOs1PN = !hasNumberRCBOs1PNFilter ? null : NumberRCBOs1PNList?.FirstOrDefault(item => item.IsSelected)?.Tag;
            var numberRCBOs3PN = !hasNumberRCBOs3PNFilter ? null : NumberRCBOs3PNList?.FirstOrDefault(item => item.IsSelected)?.Tag;
            var numberMCBs1PNCurveB = !hasNumberMCBs1PNCurveBFilter ? null : NumberMCBs1PNCurveBList?.FirstOrDefault(item => item.IsSelected)?.Tag;
            var numberMCBs1PNCurveC = !hasNumberMCBs1PNCurveCFilter ? null : NumberMCBs1PNCurveCList?.FirstOrDefault(item => item.IsSelected)?.Tag;
            var numberMCBs1PNDirect = !hasNumberMCBs1PNDirectFilter ? null : NumberMCBs1PNDirectList?.FirstOrDefault(item => item.IsSelected)?.Tag;
            var numberMCBs1PDirect = !hasNumberMCBs1PDirectFilter ? null : NumberMCBs1PDirectList?.FirstOrDefault(item => item.IsSelected)?.Tag;
            var numberMCBs2x1PN16A = !hasNumberMCBs2x1PN16AFilter ? null : NumberMCBs2x1PN16AList?.FirstOrDefault(item => item.IsSelected)?.Tag;
            var numberMCBs2x1PN20A = !hasNumberMCBs2x1PN20AFilter ? null : NumberMCBs2x1PN20AList?.FirstOrDefault(item => item.IsSelected)?.Tag;
            var numberBellTransformers = !hasNumberBellTransformersFilter ? null : NumberBellTransformersList?.FirstOrDefault(item => item.IsSelected)?.Tag;
            var numberModularSockets2PT = !hasNumberModularSockets2PTFilter ? null : NumberModularSockets2PTList?.FirstOrDefault(item => item.IsSelected)?.Tag;

            // A product passes only if it equals every captured count. Example: with 2 selected in
            // the first list and nothing else, only products whose Extra2PoleRCBO is 2 pass.
            return solution =>
            {
                // Each list is compared against one property, as written: the first list against
                // Extra2PoleRCBO, the second against Extra4PoleRCBO, and so on down to
                // ExtraModularSocket.
                if (numberRCBOs1PN.HasValue && solution.Extra2PoleRCBO != numberRCBOs1PN.Value)
                    return false;
                if (numberRCBOs3PN.HasValue && solution.Extra4PoleRCBO != numberRCBOs3PN.Value)
                    return false;
                if (numberMCBs1PNCurveB.HasValue && solution.Extra2PoleMCBCurveBBehindRCCB != numberMCBs1PNCurveB.Value)
                    return false;
                if (numberMCBs1PNCurveC.HasValue && solution.Extra2PoleMCBCurveCBehindRCCB != numberMCBs1PNCurveC.Value)
                    return false;
                if (numberMCBs1PNDirect.HasValue && solution.Extra2PoleMCBDirect != numberMCBs1PNDirect.Value)
                    return false;
                if (numberMCBs1PDirect.HasValue && solution.Extra1PoleMCBDirect != numberMCBs1PDirect.Value)
                    return false;
                if (numberMCBs2x1PN16A.HasValue && solution.Extra2X2PoleMCB16A != numberMCBs2x1PN16A.Value)
                    return false;
                if (numberMCBs2x1PN20A.HasValue && solution.Extra2X2PoleMCB20A != numberMCBs2x1PN20A.Value)
                    return false;
                if (numberBellTransformers.HasValue && solution.ExtraBellTransformer != numberBellTransformers.Value)
                    return false;
                if (numberModularSockets2PT.HasValue && solution.ExtraModularSocket != numberModularSockets2PT.Value)
                    return false;
                // Reached when every constraint is either unset or matched, so with no selections
                // at all every product passes.
                return true;
            };
        }

        /// <summary>
        /// Toggle with single selection: tapping the selected item clears it, leaving the list
        /// empty, while tapping another item clears the whole list first and then selects it. The
        /// item is dereferenced without a null check, so the command parameter must be a list item.
        /// </summary>
        private void SelectedOptions(VisionItemViewModel<int> viewModel, IEnumerable<VisionItemViewModel<int>> list)
        {
            if (viewModel.IsSelected)
            {
                viewModel.IsSelected = false;
            }
            else
            {
                // Clearing the list before selecting is what keeps at most one item selected, and
                // Filter relies on that because it reads only the first selected item.
                list.ForEach(item => item.IsSelected = false);
                viewModel.IsSelected = true;
            }

            // Any change in one kind can narrow the counts still possible in the others, so all
            // visible blocks are recalculated and the match count refreshed.
            UpdateItems();
        }

        /// <summary>
        /// A block is shown only if at least one filtered product needs a count above zero for that
        /// kind. Example: if every product has ExtraBellTransformer equal to 0, that block is
        /// hidden. The null check works because the products are interface references.
        /// </summary>
        private void UpdateVisibleBlocks()
        {
            // FirstOrDefault stops at the first product that qualifies, so the result is true as
            // soon as any product qualifies.
            IsNumberRCBOs1PNVisible = FilteredSolutions.FirstOrDefault(item => item.Extra2PoleRCBO > 0) != null;
            IsNumberRCBOs3PNVisible = FilteredSolutions.FirstOrDefault(item => item.Extra4PoleRCBO > 0) != null;
            IsNumberMCBs1PNCurveBVisible = FilteredSolutions.FirstOrDefault(item => item.Extra2PoleMCBCurveBBehindRCCB > 0) != null;
            IsNumberMCBs1PNCurveCVisible = FilteredSolutions.FirstOrDefault(item => item.Extra2PoleMCBCurveCBehindRCCB > 0) != null;
            IsNumberMCBs1PNDirectVisible = FilteredSolutions.FirstOrDefault(item => item.Extra2PoleMCBDirect > 0) != null;
            IsNumberMCBs1PDirectVisible = FilteredSolutions.FirstOrDefault(item => item.Extra1PoleMCBDirect > 0) != null;
            IsNumberMCBs2x1PN16AVisible = FilteredSolutions.FirstOrDefault(item => item.Extra2X2PoleMCB16A > 0) != null;
            IsNumberMCBs2x1PN20AVisible = FilteredSolutions.FirstOrDefault(item => item.Extra2X2PoleMCB20A > 0) != null;
            IsNumberBellTransformersVisible = FilteredSolutions.FirstOrDefault(item => item.ExtraBellTransformer > 0) != null;
            IsNumberModularSockets2PTVisible = FilteredSolutions.FirstOrDefault(item => item.ExtraModularSocket > 0) != null;
        }

        /// <summary>
        /// For each visible kind, collects the counts found among products that pass every other
        /// kind's selection, then enables only items with one of those counts. Blocks are processed
        /// in a fixed order, and each Filter call captures the selections at that moment, so a
        /// deselection made while handling the third kind already narrows kinds four to ten but not
        /// kinds one and two.
        /// </summary>
        private void UpdateItems()
        {
            // A hidden block keeps its previous enabled and selected states, and a selection left
            // in it still constrains Filter for the other kinds.
            if (IsNumberRCBOs1PNVisible)
            {
                // The kind's own selection is left out of Filter, so the user can still see and
                // switch to other counts within this kind. Distinct is lazy, so each Contains call
                // in DisableItemIfNeeded runs the query over FilteredSolutions again.
                var posibleNumberRCBOs1PN = FilteredSolutions.Where(Filter(false)).Select(item => item.Extra2PoleRCBO).Distinct();
                // Deselecting an item here does not change this set, because this kind's selection
                // is already ignored by the Filter behind it.
                NumberRCBOs1PNList.ForEach(item => DisableItemIfNeeded(item, posibleNumberRCBOs1PN));
            }
            if (IsNumberRCBOs3PNVisible)
            {
                // Passing false second ignores only the second kind; each later block moves the
                // false one position further along.
                var posibleNumberRCBOs3PN = FilteredSolutions.Where(Filter(true, false)).Select(item => item.Extra4PoleRCBO).Distinct();
                NumberRCBOs3PNList.ForEach(item => DisableItemIfNeeded(item, posibleNumberRCBOs3PN));
            }
            if (IsNumberMCBs1PNCurveBVisible)
            {
                var posibleNumberMCBs1PNCurveB = FilteredSolutions.Where(Filter(true, true, false)).Select(item => item.Extra2PoleMCBCurveBBehindRCCB).Distinct();
                NumberMCBs1PNCurveBList.ForEach(item => DisableItemIfNeeded(item, posibleNumberMCBs1PNCurveB));
            }
            if (IsNumberMCBs1PNCurveCVisible)
            {
                var posibleNumberMCBs1PNCurveC = FilteredSolutions.Where(Filter(true, true, true, false)).Select(item => item.Extra2PoleMCBCurveCBehindRCCB).Distinct();
                NumberMCBs1PNCurveCList.ForEach(item => DisableItemIfNeeded(item, posibleNumberMCBs1PNCurveC));
            }
            if (IsNumberMCBs1PNDirectVisible)
            {
                var posibleNumberMCBs1PNDirect = FilteredSolutions.Where(Filter(true, true, true, true, false)).Select(item => item.Extra2PoleMCBDirect).Distinct();
                NumberMCBs1PNDirectList.ForEach(item => DisableItemIfNeeded(item, posibleNumberMCBs1PNDirect));
            }
            if (IsNumberMCBs1PDirectVisible)
            {
                var posibleNumberMCBs1PDirect = FilteredSolutions.Where(Filter(true, true, true, true, true, false)).Select(item => item.Extra1PoleMCBDirect).Distinct();
                NumberMCBs1PDirectList.ForEach(item => DisableItemIfNeeded(item, posibleNumberMCBs1PDirect));
            }
            if (IsNumberMCBs2x1PN16AVisible)
            {
                var posibleNumberMCBs2x1PN16A = FilteredSolutions.Where(Filter(true, true, true, true, true, true, false)).Select(item => item.Extra2X2PoleMCB16A).Distinct();
                NumberMCBs2x1PN16AList.ForEach(item => DisableItemIfNeeded(item, posibleNumberMCBs2x1PN16A));
            }
            if (IsNumberMCBs2x1PN20AVisible)
            {
                var posibleNumberMCBs2x1PN20A = FilteredSolutions.Where(Filter(true, true, true, true, true, true, true, false)).Select(item => item.Extra2X2PoleMCB20A).Distinct();
                NumberMCBs2x1PN20AList.ForEach(item => DisableItemIfNeeded(item, posibleNumberMCBs2x1PN20A));
            }
            if (IsNumberBellTransformersVisible)
            {
                var posibleNumberBellTransformers = FilteredSolutions.Where(Filter(true, true, true, true, true, true, true, true, false)).Select(item => item.ExtraBellTransformer).Distinct();
                NumberBellTransformersList.ForEach(item => DisableItemIfNeeded(item, posibleNumberBellTransformers));
            }
            if (IsNumberModularSockets2PTVisible)
            {
                // The final call passes false last, so only the tenth kind's own selection is
                // ignored.
                var posibleNumberModularSockets2PT = FilteredSolutions.Where(Filter(true, true, true, true, true, true, true, true, true, false)).Select(item => item.ExtraModularSocket).Distinct();
                NumberModularSockets2PTList.ForEach(item => DisableItemIfNeeded(item, posibleNumberModularSockets2PT));
            }

            // This count uses the selections as they are after any item above was disabled and
            // deselected.
            UpdateSolutions(FilteredSolutions.Count(Filter()));
        }

        /// <summary>
        /// Enables the item only if its Tag is among the possible values. Example: Tag 3 with
        /// possible counts {0, 1} disables the item.
        /// </summary>
        private void DisableItemIfNeeded<T>(VisionItemViewModel<T> item, IEnumerable<T> list)
        {
            // Contains uses the default equality for T, which for int compares values.
            item.IsEnabled = list.Contains(item.Tag);
            // A disabled item is also deselected, so an unreachable count never stays in force and
            // is absent from the match count taken afterwards.
            if (!item.IsEnabled)
                item.IsSelected = false;
        }
        #endregion
    }
}
