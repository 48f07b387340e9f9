/*
 * Narrows a catalogue of consumer unit products by seven criteria: incomer type, caliber, RCCB
 * count, number of outgoing ways, surge protection, high integrity and arc fault suitability.
 * Initialize loads every product once and builds the option lists. LoadDataAsync takes the
 * products left by earlier steps, defaults the way count and calls UpdateItems. UpdateItems counts
 * the matching products and disables any option that would leave no match. Initialize must run
 * first, because LoadDataAsync, ClearData and the commands dereference the lists it creates.
 */
using DataLayer.Portable.Catalog;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using RenroFen.Extensions;
using RenroFen.Parameters;
using RenroFen.Results;
using RenroFen.ViewModels.Items;
using RenroFen.ViewModels.Options;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using RenroFen.Models;

namespace RenroFen.ViewModels.Projects.ConsumerUnit
{
    using Constants = Message.Portable.Resources.AppResources;
    public class ConsumerUnitPage1ViewModel : StepBaseViewModel
    {
        private ObservableCollection<CheckboxItemViewModel<int>> _incomerTypeList;
        private ObservableCollection<CheckboxItemViewModel<decimal>> _incomerCaliberList;
        private ObservableCollection<CheckboxItemViewModel<int>> _numberOfRCCBsList;
        private List<ListPickerValueModel> _numberOfWaysList;
        private ObservableCollection<CheckboxItemViewModel<bool>> _spdList;
        private ObservableCollection<CheckboxItemViewModel<bool>> _highIntegrityList;
        private ObservableCollection<CheckboxItemViewModel<bool>> _arcFaultList;
        /// <summary>
        /// Single checkbox that decides how NumberOfWays is read: checked means "this many ways or
        /// more", unchecked means "exactly this many".
        /// </summary>
        private CheckboxItemViewModel _numberOfWaysExactOrMore;
        /// <summary>
        /// Null until LoadDataAsync picks a default or the user chooses a value; ClearData sets it
        /// back to null.
        /// </summary>
        private int? _numberOfWays;
        private ICommand _selectCommand;
        private ICommand _selectNumberOfWaysCommand;
        /// <summary>
        /// Set to false just before the way-count picker opens; in this class only Initialize sets
        /// it back to true.
        /// </summary>
        private bool _isResetScrollEnabled = true;

        public ObservableCollection<CheckboxItemViewModel<int>> IncomerTypeList
        {
            get => _incomerTypeList;
            set => SetProperty(ref _incomerTypeList, value);
        }

        public ObservableCollection<CheckboxItemViewModel<decimal>> IncomerCaliberList
        {
            get => _incomerCaliberList;
            set => SetProperty(ref _incomerCaliberList, value);
        }

        public ObservableCollection<CheckboxItemViewModel<int>> NumberOfRCCBsList
        {
            get => _numberOfRCCBsList;
            set => SetProperty(ref _numberOfRCCBsList, value);
        }

        public List<ListPickerValueModel> NumberOfWaysList
        {
            get => _numberOfWaysList;
            set => SetProperty(ref _numberOfWaysList, value);
        }

        public ObservableCollection<CheckboxItemViewModel<bool>> SpdList
        {
            get => _spdList;
            set => SetProperty(ref _spdList, value);
        }

        public ObservableCollection<CheckboxItemViewModel<bool>> HighIntegrityList
        {
            get => _highIntegrityList;
            set => SetProperty(ref _highIntegrityList, value);
        }

        public ObservableCollection<CheckboxItemViewModel<bool>> ArcFaultList
        {
            get => _arcFaultList;
            set => SetProperty(ref _arcFaultList, value);
        }

        public CheckboxItemViewModel NumberOfWaysExactOrMore
        {
            get => _numberOfWaysExactOrMore;
            set => SetProperty(ref _numberOfWaysExactOrMore, value);
        }

        public int? NumberOfWays
        {
            get => _numberOfWays;
            set => SetProperty(ref _numberOfWays, value);
        }

        public bool IsResetScrollEnabled
        {
            get => _isResetScrollEnabled;
            set => SetProperty(ref _isResetScrollEnabled, value);
        }

        public ICommand SelectCommand
        {
            get => _selectCommand;
            set => SetProperty(ref _selectCommand, value);
        }

        public ICommand SelectNumberOfWaysCommand
        {
            get => _selectNumberOfWaysCommand;
            set => SetProperty(ref _selectNumberOfWaysCommand, value);
        }

        public override void Initialize()
        {
            Title = Constants.ConsumerUnitPage1Title;
            IsResetScrollEnabled = true;
            SelectCommand = new MvxCommand<CheckboxItemViewModel>(SelectedOptions);
            SelectNumberOfWaysCommand = new MvxAsyncCommand(OnSelectNumberOfWaysAsync);
            // Initialize is synchronous, so it blocks on the repository's async call to get the
            // full catalogue that every list below is built from.
            IEnumerable<IConsumerUnitProduct> allItems = Mvx.IoCProvider.Resolve<IConsumerUnitProductRepository>().GetAllAsync().GetAwaiter().GetResult();
            IEnumerable<IConsumerUnitType> consumerUnitTypes = allItems.Select(item => item.ConsumerUnitType).Distinct().OrderBy(item => item.Order);
            // Tag holds the type Id, which Filter compares with each product's IdConsumerUnitType.
            IncomerTypeList = new ObservableCollection<CheckboxItemViewModel<int>>(consumerUnitTypes.OrderBy(type => type.Order).Select(type => new CheckboxItemViewModel<int>
            {
                Text = type.Label,
                Tag = type.Id
            }));
            // Calibers are listed largest first and labelled with an "A" suffix, so a caliber of
            // 63 shows as "63A".
            IncomerCaliberList = new ObservableCollection<CheckboxItemViewModel<decimal>>(allItems.Select(solution => solution.Caliber).Distinct().OrderByDescending(item => item)
                .Select(item => new CheckboxItemViewModel<decimal>
                {
                    Text = $"{item}A",
                    Tag = item
                }));
            NumberOfRCCBsList = new ObservableCollection<CheckboxItemViewModel<int>>(allItems.Select(solution => solution.NumberRCCB).Distinct().OrderBy(item => item)
                .Select(item => new CheckboxItemViewModel<int>
                {
                    Text = item.ToString(),
                    Tag = item
                }));
            // Way counts are listed in ascending order, which OnSelectNumberOfWaysAsync hands to
            // the list picker; each entry carries the message used when that count cannot be
            // chosen.
            NumberOfWaysList = allItems.Select(item => item.OutgoingWayCount).Distinct().OrderBy(item => item).Select(item => new ListPickerValueModel
            {
                Label = item.ToString(),
                Value = item,
                ErrorMessageIfNotChoosable = Constants.ConsumerUnitPage1NumberOfWaysNotAvailable
            }).ToList();
            // Starts checked, so the default way count works as a minimum; ClearData restores this
            // state.
            NumberOfWaysExactOrMore = new CheckboxItemViewModel<bool>
            {
                Text = Constants.ConsumerUnitPage1ExactOrMore,
                Tag = true,
                IsChecked = true
            };
            // The Tag of each Yes/No item is the boolean that Filter looks for; for SPD, Yes
            // matches any product whose SurgeProtectionDeviceType is not None.
            SpdList = new ObservableCollection<CheckboxItemViewModel<bool>>
            {
                new CheckboxItemViewModel<bool>
                {
                    Text = Constants.GlobalYes,
                    Tag = true
                },
                new CheckboxItemViewModel<bool>
                {
                    Text = Constants.GlobalNo,
                    Tag = false
                }
            };
            HighIntegrityList = new ObservableCollection<CheckboxItemViewModel<bool>>
            {
                new CheckboxItemViewModel<bool>
                {
                    Text = Constants.GlobalYes,
                    Tag = true
                },
                new CheckboxItemViewModel<bool>
                {
                    Text = Constants.GlobalNo,
                    Tag = false
                }
            };
            ArcFaultList = new ObservableCollection<CheckboxItemViewModel<bool>>
            {
                new CheckboxItemViewModel<bool>
                {
                    Text = Constants.GlobalYes,
                    Tag = true
                },
                new CheckboxItemViewModel<bool>
                {
                    Text = Constants.GlobalNo,
                    Tag = false
                }
            };
        }

        /// <summary>
        /// When NumberOfWays is still null, filteredSolutions must hold at least one product,
        /// because Min on an empty sequence throws.
        /// </summary>
        public override async Task LoadDataAsync(List<IConsumerUnitProduct> filteredSolutions, Action<int> updateSolutions)
        {
            await base.LoadDataAsync(filteredSolutions, updateSolutions);
            if (!NumberOfWays.HasValue)
            {
                NumberOfWays = filteredSolutions.Select(item => item.OutgoingWayCount).Min();
            }

            // Runs after the default way count is set, because Filter and the option enabling both
            // read NumberOfWays.
            UpdateItems();
        }

        /// <summary>
        /// Returns every choice to its Initialize state; with NumberOfWays back to null, the next
        /// LoadDataAsync picks the smallest available way count again.
        /// </summary>
        public override void ClearData()
        {
            base.ClearData();
            IncomerTypeList.ForEach(item => item.IsChecked = false);
            IncomerCaliberList.ForEach(item => item.IsChecked = false);
            NumberOfRCCBsList.ForEach(item => item.IsChecked = false);
            NumberOfWaysList.ForEach(item => item.IsSelected = false);
            NumberOfWays = null;
            NumberOfWaysExactOrMore.IsChecked = true;
            SpdList.ForEach(item => item.IsChecked = false);
            HighIntegrityList.ForEach(item => item.IsChecked = false);
            ArcFaultList.ForEach(item => item.IsChecked = false);
        }

        /// <summary>
        /// While the page is visible the base class supplies the filter; otherwise this step
        /// applies its full predicate with all seven criteria.
        /// </summary>
        public override Func<IConsumerUnitProduct, bool> CreateFilter()
        {
            if (IsVisible)
            {
                return base.CreateFilter();
            }

            return Filter();
        }

        /// <summary>
        /// Each flag set to false drops one criterion, so UpdateItems can ask which values of a
        /// group remain reachable given only the other groups' choices. A null set of allowed
        /// values means no restriction, because the predicate falls back to true.
        /// </summary>
        private Func<IConsumerUnitProduct, bool> Filter(bool hasIncomerTypeFilter = true, bool hasIncomerCaliberFilter = true,
            bool hasNumberOfRCCBsFilter = true, bool hasNumberOfWaysFilter = true, bool hasSpdFilter = true,
            bool hasHighIntegrityFilter = true, bool hasArcFaultFilter = true)
        {
            IEnumerable<int> possibleIncomerTypes = GetPossibleValues(IncomerTypeList, hasIncomerTypeFilter);
            IEnumerable<decimal> possibleIncomerCalibers = GetPossibleValues(IncomerCaliberList, hasIncomerCaliberFilter);
            IEnumerable<int> possibleNumberOfRCCBs = GetPossibleValues(NumberOfRCCBsList, hasNumberOfRCCBsFilter);
            IEnumerable<bool> possibleSpds = GetPossibleValues(SpdList, hasSpdFilter);
            IEnumerable<bool> possibleHighIntegrities = GetPossibleValues(HighIntegrityList, hasHighIntegrityFilter);
            IEnumerable<bool> possibleArcFaults = GetPossibleValues(ArcFaultList, hasArcFaultFilter);
            // With NumberOfWays = 10 and list values {6, 10, 14, 18}, exact-or-more gives {10, 14,
            // 18} and exact gives {10}. When NumberOfWays is null every comparison is false and
            // the result is empty. The query is deferred, so each Contains call re-reads
            // NumberOfWays and the checkbox.
            IEnumerable<int> possibleNumberOfWays = hasNumberOfWaysFilter
                ? NumberOfWaysList?.Where(item => NumberOfWaysExactOrMore.IsChecked ? item.Value >= NumberOfWays : item.Value == NumberOfWays).Select(item => item.Value)
                : null;
            // An empty way set is turned into null, so a way count that matches no list entry
            // removes the restriction instead of rejecting every product.
            if (!possibleNumberOfWays?.Any() ?? false)
            {
                possibleNumberOfWays = null;
            }

            // A product passes only if every active criterion contains its value; the first
            // criterion that fails falls through to the final false.
            return solution =>
            {
                if (possibleIncomerTypes?.Contains(solution.IdConsumerUnitType) ?? true)
                {
                    if (possibleIncomerCalibers?.Contains(solution.Caliber) ?? true)
                    {
                        if (possibleNumberOfRCCBs?.Contains(solution.NumberRCCB) ?? true)
                        {
                            if (possibleNumberOfWays?.Contains(solution.OutgoingWayCount) ?? true)
                            {
                                // SPD is matched by presence only: any device type other than None
                                // counts as true.
                                if (possibleSpds?.Contains(solution.SurgeProtectionDeviceType != SurgeProtectionDeviceType.None) ?? true)
                                {
                                    if (possibleHighIntegrities?.Contains(solution.IsHighIntegrity) ?? true)
                                    {
                                        return possibleArcFaults?.Contains(solution.IsArcFaultProtectionSuitable) ?? true;
                                    }
                                }
                            }
                        }
                    }
                }

                return false;
            };
        }

        /// <summary>
        /// Toggles whichever checkbox was tapped, including the exact-or-more box, then refreshes
        /// the counts and the enabled states.
        /// </summary>
        private void SelectedOptions(CheckboxItemViewModel viewModel)
        {
            viewModel.IsChecked = !viewModel.IsChecked;
            //If the item was checked before and we unchecked now, we have to test if we need to change the Number of ways value
            if (viewModel == NumberOfWaysExactOrMore && !viewModel.IsChecked)
            {
                // Unchecking exact-or-more turns the way count from a minimum into an exact value.
                // The code therefore collects the way counts still reachable under the other
                // criteria, and if the current count is not among them it takes the smallest. For
                // example, with 10 selected and {12, 16} reachable, NumberOfWays becomes 12.
                IEnumerable<int> numberOfWays = FilteredSolutions
                    .Where(Filter(hasNumberOfWaysFilter: false)).Select(item => item.OutgoingWayCount)
                    .Distinct();
                if (!numberOfWays.Contains(NumberOfWays.Value))
                {
                    //we have to change the number of way value
                    NumberOfWays = numberOfWays.Min();
                }
            }

            UpdateItems();
        }

        /// <summary>
        /// Opens the way-count picker with the current value pre-selected and applies the value
        /// that comes back.
        /// </summary>
        private async Task OnSelectNumberOfWaysAsync()
        {
            IsResetScrollEnabled = false;
            // Marks only the entry equal to NumberOfWays as selected, so the picker opens on the
            // current value; when NumberOfWays is null, no entry is selected.
            NumberOfWaysList.ForEach(item => item.IsSelected = item.Value == NumberOfWays);
            ListPickerResult result = await Mvx.IoCProvider.Resolve<IMvxNavigationService>().Navigate<ListPickerViewModel, ListPickerParameter, ListPickerResult>(new ListPickerParameter
            {
                AvailableValues = NumberOfWaysList,
                Title = Constants.ConsumerUnitPage1NumberOfWays
            });
            // A null result or an unchanged value leaves the state as it is and skips the refresh.
            if (result is null || NumberOfWays == result.Value)
            {
                return;
            }

            NumberOfWays = result.Value;
            UpdateItems();
        }

        /// <summary>
        /// First reports how many products match all criteria. Then, for each group, it recomputes
        /// the reachable values with that group's own filter removed, so other choices in the same
        /// group stay selectable and are not greyed out by the current selection.
        /// </summary>
        private void UpdateItems()
        {
            UpdateSolutions(FilteredSolutions.Where(Filter()).Count());

            IEnumerable<int> possibleIncomerTypes =
                FilteredSolutions.Where(Filter(hasIncomerTypeFilter: false)).Select(item => item.IdConsumerUnitType).Distinct();
            IncomerTypeList.ForEach(item => DisableItemIfNeeded(item, possibleIncomerTypes));

            IEnumerable<decimal> possibleIncomerCalibers =
                FilteredSolutions.Where(Filter(hasIncomerCaliberFilter: false)).Select(item => item.Caliber).Distinct();
            IncomerCaliberList.ForEach(item => DisableItemIfNeeded(item, possibleIncomerCalibers));

            IEnumerable<int> possibleNumberOfRCCBs =
                FilteredSolutions.Where(Filter(hasNumberOfRCCBsFilter: false)).Select(item => item.NumberRCCB).Distinct();
            NumberOfRCCBsList.ForEach(item => DisableItemIfNeeded(item, possibleNumberOfRCCBs));

            IEnumerable<int> possibleNumberOfWays =
                FilteredSolutions.Where(Filter(hasNumberOfWaysFilter: false)).Select(item => item.OutgoingWayCount).Distinct();
            // Way counts are enabled under the same mode as the filter: in exact-or-more mode an
            // entry stays enabled if any reachable count is at least that large.
            NumberOfWaysList.ForEach(item => DisableItemIfNeeded(item, possibleNumberOfWays, NumberOfWaysExactOrMore.IsChecked));

            IEnumerable<bool> possibleSPDs =
                FilteredSolutions.Where(Filter(hasSpdFilter: false)).Select(item => item.SurgeProtectionDeviceType != SurgeProtectionDeviceType.None).Distinct();
            SpdList.ForEach(item => DisableItemIfNeeded(item, possibleSPDs));

            IEnumerable<bool> possibleHightIntegrities =
                FilteredSolutions.Where(Filter(hasHighIntegrityFilter: false)).Select(item => item.IsHighIntegrity).Distinct();
            HighIntegrityList.ForEach(item => DisableItemIfNeeded(item, possibleHightIntegrities));

            IEnumerable<bool> possibleArcFaults =
                FilteredSolutions.Where(Filter(hasArcFaultFilter: false)).Select(item => item.IsArcFaultProtectionSuitable).Distinct();
            ArcFaultList.ForEach(item => DisableItemIfNeeded(item, possibleArcFaults));
        }

        /// <summary>
        /// An option whose tag no longer occurs among the reachable values is disabled, and its
        /// check is cleared so that a hidden selection cannot keep narrowing the results.
        /// </summary>
        private void DisableItemIfNeeded<T>(CheckboxItemViewModel<T> item, IEnumerable<T> list)
        {
            item.IsEnabled = list.Contains(item.Tag);
            if (!item.IsEnabled)
            {
                item.IsChecked = false;
            }
        }

        /// <summary>
        /// With reachable counts {8, 12}, exact-or-more mode keeps entry 6 choosable (8 ≥ 6) but
        /// not entry 14; exact mode keeps only 8 and 12. An entry that cannot be chosen is also
        /// deselected.
        /// </summary>
        private void DisableItemIfNeeded(ListPickerValueModel item, IEnumerable<int> list, bool isExactOrMode)
        {
            item.IsPossibleToChoose = list.Any(number => isExactOrMode ? number >= item.Value : number == item.Value);
            if (!item.IsPossibleToChoose)
            {
                item.IsSelected = false;
            }
        }
    }
}
