/*
 * Base type for one step of a wizard, holding bindable visibility, title and button flags, plus
 * the list of candidate products and a callback for reporting how many remain. The host calls
 * LoadDataAsync each time the step is shown; it stores both values and reports the list's count at
 * once. UpdateSolutions lets a subclass report a different count later through the same stored
 * callback. CreateFilter is the step's contribution to the filter the host builds across all
 * steps, and by default it accepts every product. Initialize runs from the constructor, so an
 * override runs before the derived constructor's body and cannot rely on fields that body assigns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using DataLayer.Portable.Catalog;
using MvvmCross.ViewModels;

namespace RenroFen.ViewModels.Projects.VisionConfigurator
{
    public abstract class StepBaseViewModel : MvxNotifyPropertyChanged
    {
        #region Variables

        private bool _isVisible;
        private string _title;
        /// <summary>
        /// The Back, Next and Solutions flags start true, and a subclass turns off what it does not
        /// show, usually in Initialize.
        /// </summary>
        private bool _hasBack = true;
        private bool _hasNext = true;
        private bool _hasSolutions = true;
        private bool _hasSelectSolution;
        private List<IVisionCabinetProduct> _filteredSolution;
        /// <summary>
        /// Stays null until the first LoadDataAsync, so UpdateSolutions does nothing before then.
        /// </summary>
        private Action<int> _updateSolutions;
        #endregion

        #region Constructors

        protected StepBaseViewModel()
        {
            Initialize();
        }

        #endregion

        #region Properties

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

        /// <summary>
        /// Null until LoadDataAsync has run at least once.
        /// </summary>
        public List<IVisionCabinetProduct> FilteredSolutions => _filteredSolution;
        #endregion
        #region Methods

        public virtual void Initialize()
        {
            
        }

        public virtual Task LoadDataAsync(List<IVisionCabinetProduct> filteredSolutions, Action<int> updateSolutions)
        {
            _filteredSolution = filteredSolutions;
            _updateSolutions = updateSolutions;
            // filteredSolutions must not be null, because its Count is read here without a check.
            updateSolutions?.Invoke(_filteredSolution.Count);
            return Task.CompletedTask;
        }
        public virtual void ClearData() { }

        /// <summary>
        /// Reports a count through the callback stored by the last LoadDataAsync.
        /// </summary>
        public void UpdateSolutions(int solutions)
        {
            _updateSolutions?.Invoke(solutions);
        }

        /// <summary>
        /// Returns a predicate that accepts every product, so a step that does not override this
        /// never narrows the results.
        /// </summary>
        public virtual Func<IVisionCabinetProduct, bool> CreateFilter()
        {
            return (model) => true;
        }
        #endregion
    }
}
