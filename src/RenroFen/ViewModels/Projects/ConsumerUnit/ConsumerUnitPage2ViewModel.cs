/*
 * Drives one step of a consumer unit product filter. It builds checkbox groups for mounting type,
 * row count and enclosure range, plus height and width sliders, from the full product catalog. It
 * then narrows the solution list that LoadDataAsync supplies. Each checkbox toggle or slider
 * change calls UpdateItems, which reports how many solutions match every current selection. For
 * each group it also works out which options still have matches when that group's own criterion is
 * ignored, and it disables and unchecks the rest. Initialize must run before LoadDataAsync or
 * ClearData, because they use the lists and sliders that Initialize creates.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using DataLayer.Portable.Catalog;
using Message.Portable.Resources;
using MvvmCross;
using MvvmCross.Commands;
using RenroFen.Extensions;
using RenroFen.Models;
using RenroFen.ViewModels.Items;

namespace RenroFen.ViewModels.Projects.ConsumerUnit
{
    public class ConsumerUnitPage2ViewModel : StepBaseViewModel
    {
        private ObservableCollection<CheckboxItemViewModel<MountingType>> _mountingTypeList;
        private ObservableCollection<CheckboxItemViewModel<int>> _numberOfRowsList;
        /// <summary>
        /// Each item's Tag holds every enclosure family id that shares one range label, so a single
        /// checkbox selects several families.
        /// </summary>
        private ObservableCollection<CheckboxItemViewModel<List<int>>> _rangeList;
        private GenericSliderData _heightData;
        private GenericSliderData _widthData;
        /// <summary>
        /// These are the distinct heights and widths of the whole catalog. They give the slider
        /// bounds and the fallback maximum when nothing is selected. Distinct is lazy, so each use
        /// enumerates the catalog again.
        /// </summary>
        private IEnumerable<int> _heightList;
        private IEnumerable<int> _widthList;

        private ICommand _selectCommand;

        public ObservableCollection<CheckboxItemViewModel<MountingType>> MountingTypeList
        {
            get => _mountingTypeList;
            set => SetProperty(ref _mountingTypeList, value);
        }

        public ObservableCollection<CheckboxItemViewModel<int>> NumberOfRowsList
        {
            get => _numberOfRowsList;
            set => SetProperty(ref _numberOfRowsList, value);
        }

        public ObservableCollection<CheckboxItemViewModel<List<int>>> RangeList
        {
            get => _rangeList;
            set => SetProperty(ref _rangeList, value);
        }

        public GenericSliderData HeightData
        {
            get => _heightData;
            set => SetProperty(ref _heightData, value);
        }

        public GenericSliderData WidthData
        {
            get => _widthData;
            set => SetProperty(ref _widthData, value);
        }

        public ICommand SelectCommand
        {
            get => _selectCommand;
            set => SetProperty(ref _selectCommand, value);
        }

        public override void Initialize()
        {
            Title = AppResources.ConsumerUnitPage2Title;

            // The command takes the non-generic CheckboxItemViewModel so that one command serves
            // all three checkbox groups.
            SelectCommand = new MvxCommand<CheckboxItemViewModel>(SelectedOptions);

            // Both helpers block on repository calls synchronously, so Initialize does not return
            // until the catalog is loaded.
            var rangeItems = GetEnclosureFamilyRanges();
            var solutions = GetAllSolutions();

            MountingTypeList = new ObservableCollection<CheckboxItemViewModel<MountingType>>
            {
                new CheckboxItemViewModel<MountingType>
                {
                    Text = AppResources.MountingTypeFlush,
                    Tag = MountingType.Flush
                },
                new CheckboxItemViewModel<MountingType>
                {
                    Text = AppResources.MountingTypeSurface,
                    Tag = MountingType.Surface
                }
            };

            NumberOfRowsList = new ObservableCollection<CheckboxItemViewModel<int>>
            {
                new CheckboxItemViewModel<int>
                {
                    Text = AppResources.ConsumerUnitPage2NumberOfRows1Row,
                    Tag = 1
                },
                new CheckboxItemViewModel<int>
                {
                    Text = AppResources.ConsumerUnitPage2NumberOfRowsDualRow,
                    Tag = 2
                }
            };

            RangeList = new ObservableCollection<CheckboxItemViewModel<List<int>>>(rangeItems);

            // Slider bounds come from the whole catalog, not the filtered list. On an empty
            // catalog, Enumerable.Min and Max throw InvalidOperationException.
            _heightList = solutions.Select(item => item.Height).Distinct();
            HeightData = new GenericSliderData
            {
                Min = _heightList.Min(),
                Max = _heightList.Max(),
                Step = 10,
                UpdateSelectedValue = () =>
                {
                    // UpdateItems reads FilteredSolutions, so slider changes made before
                    // LoadDataAsync has supplied it only store the value.
                    if (FilteredSolutions != null)
                    {
                        UpdateItems(hasToUpdateHeight: true);
                    }
                }
            };

            _widthList = solutions.Select(item => item.Width).Distinct();
            WidthData = new GenericSliderData
            {
                Min = _widthList.Min(),
                Max = _widthList.Max(),
                Step = 50,
                UpdateSelectedValue = () =>
                {
                    if (FilteredSolutions != null)
                    {
                        UpdateItems(hasToUpdateHeight: true, hasToUpdateWidth: true);
                    }
                }
            };
        }

        public override async Task LoadDataAsync(List<IConsumerUnitProduct> filteredSolutions, Action<int> updateSolutions)
        {
            await base.LoadDataAsync(filteredSolutions, updateSolutions);

            // This refreshes the counts and availability against the newly supplied solution list.
            UpdateItems(hasToUpdateHeight: true, hasToUpdateWidth: true);
        }

        public override void ClearData()
        {
            base.ClearData();

            // Options are unchecked, but IsEnabled is left as the last UpdateItems set it. Null
            // slider values make Filter fall back to the catalog maximum.
            MountingTypeList.ForEach(item => item.IsChecked = false);
            NumberOfRowsList.ForEach(item => item.IsChecked = false);
            RangeList.ForEach(item => item.IsChecked = false);
            HeightData.SelectedValue = null;
            WidthData.SelectedValue = null;
        }

        public override Func<IConsumerUnitProduct, bool> CreateFilter()
        {
            // The page's own predicate is returned only while IsVisible is false.
            return IsVisible ? base.CreateFilter() : Filter();
        }

        /// <summary>
        /// Each flag set to false drops that one criterion. UpdateItems uses this to ask what would
        /// match if a group were unconstrained. Selections are captured when the predicate is
        /// built, not when it runs.
        /// </summary>
        private Func<IConsumerUnitProduct, bool> Filter(bool hasMountingTypeFilter = true,
            bool hasNumberOfRowsFilter = true, bool hasRangeFilter = true, bool hasHeightFilter = true,
            bool hasWidthFilter = true)
        {
            // Getting selected values

            var possibleMountingTypes = GetPossibleValues(MountingTypeList, hasMountingTypeFilter);
            // A null result means no restriction, as the predicate treats null as match-all.
            var possibleNumberOfRows = GetPossibleValues(NumberOfRowsList, hasNumberOfRowsFilter);
            // This flattens the chosen ranges' family id lists into one set. For example, ranges
            // tagged [3,7] and [9] give 3, 7, 9.
            var possibleRanges = GetPossibleValues(RangeList, hasRangeFilter)?.SelectMany(item => item);

            // Sliders act as an upper bound. A selected height of 600 keeps only solutions with
            // Height ≤ 600. With no selection, the catalog maximum keeps every height present in
            // the catalog.
            var possibleMaxHeight = hasHeightFilter && HeightData?.SelectedValue != null
                ? HeightData.SelectedValue
                : _heightList?.Max();

            var possibleMaxWidth = hasWidthFilter && WidthData?.SelectedValue != null
                ? WidthData.SelectedValue
                : _widthList?.Max();

            return solution =>
                (
                    possibleMountingTypes == null || possibleMountingTypes.Contains(solution.MountingType)
                ) && (
                    possibleNumberOfRows == null || possibleNumberOfRows.Contains(solution.NumberRow)
                ) && (
                    possibleRanges == null || possibleRanges.Contains(solution.IdEnclosureFamily)
                ) && (
                    !possibleMaxHeight.HasValue ||
                    possibleMaxHeight.Value >= solution.Height // Contains heights less than or equal to selected height
                ) && (
                    !possibleMaxWidth.HasValue ||
                    possibleMaxWidth.Value >= solution.Width // Contains widths less than or equal to selected width
                );
        }

        /// <summary>
        /// The item's state is flipped first, so the refresh below sees the new selection.
        /// </summary>
        private void SelectedOptions(CheckboxItemViewModel viewModel)
        {
            viewModel.IsChecked = !viewModel.IsChecked;

            UpdateItems(hasToUpdateHeight: true, hasToUpdateWidth: true);
        }

        /// <summary>
        /// For example, with Flush checked, mounting types are gathered while ignoring the mounting
        /// filter. Surface therefore stays enabled if any surface solution satisfies the other
        /// selections, and the user can switch to it.
        /// </summary>
        private void UpdateItems(bool hasToUpdateHeight = true, bool hasToUpdateWidth = true)
        {
            // This reports the number of solutions that pass all five criteria to the callback
            // given to LoadDataAsync.
            UpdateSolutions(FilteredSolutions.Count(Filter()));

            // Mounting Types

            var possibleMountingTypes = FilteredSolutions.Where(Filter(hasMountingTypeFilter: false))
                .Select(item => item.MountingType)
                .Distinct();

            MountingTypeList.ForEach(item => DisableItemIfNeeded(item, possibleMountingTypes));

            // Number of Rows

            var possibleNumberOfRows = FilteredSolutions.Where(Filter(hasNumberOfRowsFilter: false))
                .Select(item => item.NumberRow)
                .Distinct();

            NumberOfRowsList.ForEach(item => DisableItemIfNeeded(item, possibleNumberOfRows));

            // Ranges

            var possibleRanges = FilteredSolutions.Where(Filter(hasRangeFilter: false)).Select(item => item.IdEnclosureFamily).Distinct();

            RangeList.ForEach(item => DisableItemIfNeeded(item, possibleRanges));

            // Height

            if (hasToUpdateHeight)
            {
                var possibleHeights = FilteredSolutions.Where(Filter(hasHeightFilter: false))
                    .Select(item => item.Height)
                    .Distinct();

                // MinAvailable is the smallest height that any solution still reaches given the
                // other selections. Min throws if no solution passes them.
                HeightData.MinAvailable = possibleHeights.Min();
            }

            // Width

            if (hasToUpdateWidth)
            {
                var possibleWidths = FilteredSolutions.Where(Filter(hasWidthFilter: false))
                    .Select(item => item.Width)
                    .Distinct();

                WidthData.MinAvailable = possibleWidths.Min();
            }
        }

        private void DisableItemIfNeeded<T>(CheckboxItemViewModel<T> item, IEnumerable<T> list)
        {
            // Disabling also unchecks, so a hidden selection cannot keep restricting the results.
            item.IsEnabled = list.Contains(item.Tag);

            if (!item.IsEnabled)
            {
                item.IsChecked = false;
            }
        }

        private void DisableItemIfNeeded<T>(CheckboxItemViewModel<List<T>> item, IEnumerable<T> list)
        {
            // A range stays enabled while at least one of its enclosure family ids is still among
            // the matching solutions.
            item.IsEnabled = item.Tag.Any(tag => list.Contains(tag));

            if (!item.IsEnabled)
            {
                item.IsChecked = false;
            }
        }

        /// <summary>
        /// Groups enclosure families by their range. If families 3 and 7 both map to one range,
        /// that range yields a single item tagged [3,7]. Iterating by family id keeps each Tag list
        /// ascending, and the items are returned sorted by label.
        /// </summary>
        private IEnumerable<CheckboxItemViewModel<List<int>>> GetEnclosureFamilyRanges()
        {
            var enclosureFamilyRepository = Mvx.IoCProvider.Resolve<IEnclosureFamilyRepository>();
            var enclosureFamilyRangeRepository = Mvx.IoCProvider.Resolve<IEnclosureFamilyRangeEnclosureFamilyRepository>();

            var enclosureFamilies = enclosureFamilyRepository.GetAllAsync().GetAwaiter().GetResult();
            var rangeIds = new Dictionary<int, (string, List<int>)>();

            foreach (var item in enclosureFamilies.OrderBy(item => item.Id))
            {
                var family = enclosureFamilyRangeRepository.GetEnclosureFamilyRange(item.Id);

                // The first family seen for a range creates its entry. Later families with the
                // same range are appended to that entry's id list.
                if (rangeIds.ContainsKey(family.Id))
                {
                    rangeIds[family.Id].Item2.Add(item.Id);
                }
                else
                {
                    rangeIds.Add(family.Id, (family.Label, new List<int> { item.Id }));
                }
            }

            return rangeIds.Select(item => new CheckboxItemViewModel<List<int>> { Text = item.Value.Item1, Tag = item.Value.Item2 })
                .OrderBy(item => item.Text);
        }

        private IEnumerable<IConsumerUnitProduct> GetAllSolutions()
        {
            var repository = Mvx.IoCProvider.Resolve<IConsumerUnitProductRepository>();
            // This blocks on the async call so the result can be used synchronously in Initialize.
            return repository.GetAllAsync().GetAwaiter().GetResult();
        }
    }
}
