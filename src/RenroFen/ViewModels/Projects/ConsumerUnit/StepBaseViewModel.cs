/*
 * Shared state and defaults for each consumer-unit wizard step: visibility and toolbar flags, the
 * product list last handed in, a callback for reporting match counts, and a filter that by default
 * accepts every product.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DataLayer.Portable.Catalog;
using MvvmCross.ViewModels;
using RenroFen.ViewModels.Items;

namespace RenroFen.ViewModels.Projects.ConsumerUnit
{
    public abstract class StepBaseViewModel : MvxNotifyPropertyChanged
    {
        private bool _isVisible;

        private string _title;
        
        /// <summary>
        /// Back, Next, Search and Solutions start enabled; Select Solution stays off until a step
        /// turns it on.
        /// </summary>
        private bool _hasBack = true;
        private bool _hasNext = true;
        private bool _hasSearch = true;
        private bool _hasSolutions = true;
        private bool _hasSelectSolution;
        
        private List<IConsumerUnitProduct> _filteredSolution;
        private Action<int> _updateSolutions;

        /// <summary>
        /// Initialize is virtual and runs inside this constructor, so an override executes before
        /// the derived class's constructor body.
        /// </summary>
        protected StepBaseViewModel()
        {
            Initialize();
        }

        public bool IsVisible
        {
            get => _isVisible;
            set => SetProperty(ref _isVisible, value);
        }

        public string Title
        {
            get => _title;
            set => SetProperty(ref _title, value);
        }

        public bool HasSearch
        {
            get => _hasSearch;
            set => SetProperty(ref _hasSearch, value);
        }

        public bool HasBack
        {
            get => _hasBack;
            set => SetProperty(ref _hasBack, value);
        }

        public bool HasNext
        {
            get => _hasNext;
            set => SetProperty(ref _hasNext, value);
        }

        public bool HasSolutions
        {
            get => _hasSolutions;
            set => SetProperty(ref _hasSolutions, value);
        }

        public bool HasSelectSolution
        {
            get => _hasSelectSolution;
            set => SetProperty(ref _hasSelectSolution, value);
        }

        public List<IConsumerUnitProduct> FilteredSolutions => _filteredSolution;

        public virtual void Initialize() { }

        /// <summary>
        /// Stores the list and callback, then reports the list's count at once; with
        /// ConsumerUnitViewModel's callback, three products produce the plural solutions label.
        /// </summary>
        public virtual Task LoadDataAsync(List<IConsumerUnitProduct> filteredSolutions, Action<int> updateSolutions)
        {
            _filteredSolution = filteredSolutions;
            _updateSolutions = updateSolutions;

            updateSolutions?.Invoke(_filteredSolution.Count);

            return Task.CompletedTask;
        }

        public virtual void ClearData() { }

        /// <summary>
        /// Lets a step report a new count later through the callback saved by LoadDataAsync; before
        /// any load it does nothing.
        /// </summary>
        public void UpdateSolutions(int solutions)
        {
            _updateSolutions?.Invoke(solutions);
        }

        public virtual Func<IConsumerUnitProduct, bool> CreateFilter()
        {
            return model =>
            {
                return true;
            };
        }

        /// <summary>
        /// Returns null when filtering is off or no box is checked, otherwise the tags of checked
        /// items; that sequence is lazy, so it reflects the checkboxes as they are when enumerated.
        /// </summary>
        protected IEnumerable<T> GetPossibleValues<T>(IEnumerable<CheckboxItemViewModel<T>> list, bool hasFilter)
        {
            if (!hasFilter)
            {
                return null;
            }

            var checkedList = list.Where((item) => item.IsChecked).Select(item => item.Tag);

            return !checkedList?.Any() == true ? null : checkedList;
        }
    }
}
