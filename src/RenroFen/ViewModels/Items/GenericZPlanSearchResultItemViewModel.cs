/*
 * Bindable row for one project search result, holding the result text, the project GUID, the
 * search text and the last modified date. Each setter goes through SetProperty, which raises
 * PropertyChanged only when the new value differs from the stored one.
 */
using MvvmCross.ViewModels;

namespace RenroFen.ViewModels.Items
{
    public class GenericZPlanSearchResultItemViewModel : MvxNotifyPropertyChanged
    {
        private string _searchResult;
        public string SearchResult
        {
            get => _searchResult;
            set => SetProperty(ref _searchResult, value);
        }

        private string _projectGuid;
        public string ProjectGuid
        {
            get => _projectGuid;
            set => SetProperty(ref _projectGuid, value);
        }

        private string _searchText;
        public string SearchText
        {
            get => _searchText;
            set => SetProperty(ref _searchText, value);
        }

        /// <summary>
        /// The date is kept as a string, so any formatting must be done before it is assigned.
        /// </summary>
        private string _lastModifiedDate;
        public string LastModifiedDate
        {
            get => _lastModifiedDate;
            set => SetProperty(ref _lastModifiedDate, value);
        }
    }
}
