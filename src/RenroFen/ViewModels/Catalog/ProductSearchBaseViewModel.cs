/*
 * Backs a product search screen. While IsFTSPopulated is true, text entered into SearchText is
 * sent trimmed to the search service; from three characters on it starts a background load, and
 * shorter text clears the results and shows the history panels instead. LoadSearchResultsAsync
 * cancels the previous request through the shared _cancellationTokenSource, asks the search
 * service for suggestions, merges them into GenericSearchResultItemViewModel items and sets the
 * flags the view binds to. Subclasses supply submitting, history loading and product navigation by
 * overriding the virtual members, which ViewAppearing and SetupCommands call or wire up.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Acr.UserDialogs;
using DataLayer.Valvovan.Catalog;
using DataLayer.Valvovan.Repository;
using DataLayer.Portable.Preferences;
using MvvmCross.Commands;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using Newtonsoft.Json;
using RenroFen.Extensions;
using RenroFen.Parameters;
using RenroFen.Results;
using RenroFen.Services;
using RenroFen.ViewModels.Items;
using Message.Portable.Resources;
using RenroFen.Attributes;

namespace RenroFen.ViewModels.Catalog
{
    /// <summary>
    /// Navigated to with a ProjectProductSearchParameter, which Prepare stores, and returns an
    /// EmptyResult.
    /// </summary>
    public class ProductSearchBaseViewModel : BaseNavigationViewModel<ProjectProductSearchParameter, EmptyResult>
    {
        private readonly IOptionRepository _optionRepository;
        private readonly ISearchService _searchService;
        private string _searchText;
        /// <summary>
        /// Starts true so the SearchText setter accepts input before ViewAppearing reads the real
        /// value from the option repository.
        /// </summary>
        private bool _isFTSPopulated = true;
        private bool _isSearchInvalid;
        private bool _isLoading;
        private bool _areCurrentSearchResultsEmpty;
        private bool _areLastSearchResultsVisible;
        private bool _areLastViewedProductssVisible;
        private bool _areEnoughSearchCharacters = true;
        /// <summary>
        /// Stays true until a load produces at least one item while enough characters are entered.
        /// </summary>
        private bool _areSearchResultsEmpty = true;
        private ObservableCollection<MvxNotifyPropertyChanged> _searchResults;
        private List<ProductSearchResultTypeViewModel> _resultTypes;
        /// <summary>
        /// Holds the merged list from the latest load that finished without being cancelled.
        /// </summary>
        private List<MvxNotifyPropertyChanged> _allSearchResults;
        private ObservableCollection<CatalogProductItemViewModel> _lastViewedProducts;
        private ObservableCollection<string> _lastSearches;
        /// <summary>
        /// Default selected tab, and the same instance placed first in ResultTypes, which the
        /// SearchText setter restores when the text becomes too short.
        /// </summary>
        private ProductSearchResultTypeViewModel _currentResultType = new ProductSearchResultTypeViewModel()
        {
            IsSelected = true,
            IsProduct = true,
            Text = AppResources.SearchScreenProducts
        };
        private ICommand _showPreviousSearchCommand;
        private ICommand _goToProductPageCommand;
        private ICommand _validateSearchCommand;
        private ICommand _selectResultTypeCommand;
        /// <summary>
        /// Shared by every load: each new load cancels the previous token, so a slower earlier
        /// request cannot publish stale suggestions.
        /// </summary>
        private CancellationTokenSource _cancellationTokenSource;

        public ProductSearchBaseViewModel(IOptionRepository optionRepository, ISearchService searchService, IMvxLogProvider logProvider, IMvxNavigationService navigationService, IUserDialogs userDialogs, IAnalyticsService analyticsService) : base(logProvider, navigationService, userDialogs, analyticsService)
        {
            _optionRepository = optionRepository;
            _searchService = searchService;
            // Called once at construction, before any search can run.
            _searchService.UpdateSearchLanguage();

            // Two tabs: index 0 is the products tab (the _currentResultType instance) and index 1
            // is the other-results tab.
            _resultTypes = new List<ProductSearchResultTypeViewModel>
            {
                _currentResultType,
                new ProductSearchResultTypeViewModel
                {
                    IsSelected = false,
                    Text = AppResources.SearchScreenOtherResults
                }
            };
        }

        public ProjectProductSearchParameter ProjectProductSearchParameter { get; set; }

        public ObservableCollection<CatalogProductItemViewModel> LastViewedProducts
        {
            get => _lastViewedProducts;
            set => SetProperty(ref _lastViewedProducts, value);
        }

        public ObservableCollection<string> LastSearches
        {
            get => _lastSearches;
            set => SetProperty(ref _lastSearches, value);
        }

        public string SearchText
        {
            get => _searchText;
            set
            {
                // While IsFTSPopulated is false the value is ignored entirely: neither the backing
                // field nor the search service changes.
                if (IsFTSPopulated)
                {
                    // The value must be non-null here because it is trimmed before anything else
                    // happens.
                    _searchService.SearchWord = value.Trim();
                    SetProperty(ref _searchText, value);

                    // The length is measured on the untrimmed text: "ab" gives false, while "abc"
                    // and "ab " give true.
                    AreEnoughSearchCharacters = _searchText.Length > 2;

                    if (value.Length >= 3)
                    {
                        // Not awaited, so the setter returns at once and results arrive later;
                        // overlapping loads are resolved by the token cancellation in
                        // LoadSearchResultsAsync.
                        SafeLoadSearchResultsAsync(_searchText);
                    }
                    else
                    {
                        // Below three characters, the results, error and empty flags are reset and
                        // the view returns to the products tab with the history panels shown when
                        // they have items.
                        SearchResults = null;
                        IsSearchInvalid = false;
                        AreSearchResultsEmpty = true;
                        AreCurrentSearchResultsEmpty = false;
                        CurrentResultType = ResultTypes[0];
                        AreLastSearchResultsVisible = LastSearches != null && LastSearches.Any();
                        AreLastViewedProductsVisible = LastViewedProducts != null && LastViewedProducts.Any();
                    }
                }
            }
        }

        public List<ProductSearchResultTypeViewModel> ResultTypes
        {
            get => _resultTypes;
            set => SetProperty(ref _resultTypes, value);
        }

        public bool IsSearchInvalid
        {
            get => _isSearchInvalid;
            set => SetProperty(ref _isSearchInvalid, value);
        }

        public bool IsLoading
        {
            get => _isLoading;
            set => SetProperty(ref _isLoading, value);
        }
        public bool IsFTSPopulated
        {
            get => _isFTSPopulated;
            set => SetProperty(ref _isFTSPopulated, value);
        }

        public ProductSearchResultTypeViewModel CurrentResultType
        {
            get => _currentResultType;
            set => SetProperty(ref _currentResultType, value);
        }

        public bool AreSearchResultsEmpty
        {
            get => _areSearchResultsEmpty;
            set => SetProperty(ref _areSearchResultsEmpty, value);
        }

        public bool AreCurrentSearchResultsEmpty
        {
            get => _areCurrentSearchResultsEmpty;
            set => SetProperty(ref _areCurrentSearchResultsEmpty, value);
        }

        public bool AreLastSearchResultsVisible
        {
            get => _areLastSearchResultsVisible;
            set => SetProperty(ref _areLastSearchResultsVisible, value);
        }

        public bool AreLastViewedProductsVisible
        {
            get => _areLastViewedProductssVisible;
            set => SetProperty(ref _areLastViewedProductssVisible, value);
        }

        public bool AreEnoughSearchCharacters
        {
            get => _areEnoughSearchCharacters;
            set => SetProperty(ref _areEnoughSearchCharacters, value);
        }

        public ObservableCollection<MvxNotifyPropertyChanged> SearchResults
        {
            get => _searchResults;
            set => SetProperty(ref _searchResults, value);
        }

        public ICommand ValidateSearchCommand
        {
            get => _validateSearchCommand;
            set => SetProperty(ref _validateSearchCommand, value);
        }

        public ICommand SelectResultTypeCommand
        {
            get => _selectResultTypeCommand;
            set => SetProperty(ref _selectResultTypeCommand, value);
        }

        public ICommand ShowPreviousSearchCommand
        {
            get => _showPreviousSearchCommand;
            set => SetProperty(ref _showPreviousSearchCommand, value);
        }

        public  ICommand GoToProductPageCommand
        {
            get => _goToProductPageCommand;
            set => SetProperty(ref _goToProductPageCommand, value);
        }

        /// <summary>
        /// The virtual hooks below do nothing here and are meant to be overridden.
        /// </summary>
        public virtual async Task ValidateSearchCommandAsync(MvxNotifyPropertyChanged searchitem) { }

        public virtual void LoadLastSearches() { }
        public virtual  void LoadRecentlyViewedAsync() { }

        public override void Prepare(ProjectProductSearchParameter parameter)
        {
            ProjectProductSearchParameter = parameter;
        }

        public override void ViewAppearing()
        {
            // A closed view does not reload its state.
            if (IsClosed)
            {
                return;
            }

            base.ViewAppearing();


            // Read again on every appearance, so the setter's gate follows the repository.
            IsFTSPopulated = _optionRepository.IsFtsPopulated;

            // Empty text on appearing hides whatever the view shows only once enough characters
            // are entered.
            if (IsFTSPopulated && string.IsNullOrEmpty(SearchText))
            {
                AreEnoughSearchCharacters = false;
            }

            // Runs after IsFTSPopulated is refreshed, so the overrides see the current value.
            LoadLastSearches();
            LoadRecentlyViewedAsync();
        }

        public override void ViewDisappearing()
        {
            // Cleared here so the loading indicator is not still on when the view comes back.
            IsLoading = false;
            base.ViewDisappearing();
        }

        protected override void SetupCommands()
        {
            // The false argument disallows concurrent executions, so a second submit is ignored
            // while a navigation is still running.
            ValidateSearchCommand = new MvxAsyncCommand<MvxNotifyPropertyChanged>(ValidateSearchCommandAsync, CanExecute, false);
            ShowPreviousSearchCommand = new MvxCommand<string>(OnShowPreviousSearch);
            GoToProductPageCommand = new MvxAsyncCommand<string>(OnGoToProductPageAsync, CanExecute, false);

            base.SetupCommands();
        }

        public virtual async Task OnGoToProductPageAsync(string productId) { }

        private void OnShowPreviousSearch(string searchTerm)
        {
            // Goes through the SearchText setter, so picking a previous term runs the same load
            // path as typing it.
            SearchText = searchTerm;
        }

        /// <summary>
        /// Runs without being awaited by the setter; any exception from the load is caught and
        /// discarded, and IsLoading is reset whether the load completes, fails or is cancelled.
        /// </summary>
        private async void SafeLoadSearchResultsAsync(string searchText)
        {
            try
            {
                IsLoading = true;
                // With ConfigureAwait(false), the code after this await may resume off the
                // original synchronization context.
                await LoadSearchResultsAsync(searchText).ConfigureAwait(false);
            }
            catch (Exception)
            {
            }
            finally
            {
                IsLoading = false;
            }
        }

        private async Task LoadSearchResultsAsync(string searchText)
        {
            if (searchText == null)
            {
                return;
            }

            List<MvxNotifyPropertyChanged> allSearchResults = new List<MvxNotifyPropertyChanged>();

            if (searchText != null)
            {
                // Checks the repository directly instead of the cached IsFTSPopulated property.
                if (!_optionRepository.IsFtsPopulated)
                {
                    return;
                }

                // Cancel the previous request before creating this load's source and token.
                this._cancellationTokenSource?.Cancel();
                this._cancellationTokenSource = new CancellationTokenSource();
                var cancellationToken = this._cancellationTokenSource.Token;

                IList<SearchResult> suggestions = null;

                try
                {
                    suggestions = await _searchService.SuggestWordsAsync(searchText, cancellationToken);
                }
                catch (OperationCanceledException)
                {
                    return;
                }
                catch (Exception ex)
                {
                    // Other failures are written to the console and also leave the current results
                    // unchanged.
                    Console.WriteLine(ex);
                    return;
                }

                // Merging example: a suggestion with Reference "AB12" and ProductId 5 followed by
                // one with MatchingWord "ab12" gives a single reference item "AB12" with
                // HasAccessories true, since words are matched case-insensitively against items
                // already added. Suggestions with neither a reference nor a matching word are
                // skipped.
                if (suggestions.IsNotEmpty())
                {
                    foreach (SearchResult searchResult in suggestions)
                    {
                        // A reference takes precedence over a matching word on the same
                        // suggestion.
                        if (!string.IsNullOrEmpty(searchResult.Reference))
                        {
                            allSearchResults.Add(new GenericSearchResultItemViewModel
                            {
                                SearchResult = searchResult.Reference,
                                ProductId = searchResult.ProductId,
                                IsReference = true
                            });
                        }
                        else if (!string.IsNullOrEmpty(searchResult.MatchingWord))
                        {
                            if (allSearchResults.Any(sr => string.Equals(((sr as GenericSearchResultItemViewModel)?.SearchResult), searchResult.MatchingWord, StringComparison.CurrentCultureIgnoreCase)))
                            {
                                (allSearchResults.FirstOrDefault(sr => string.Equals(((sr as GenericSearchResultItemViewModel)?.SearchResult), searchResult.MatchingWord, StringComparison.CurrentCultureIgnoreCase)) as GenericSearchResultItemViewModel).HasAccessories = true;
                            }
                            else
                            {
                                allSearchResults.Add(new GenericSearchResultItemViewModel
                                {
                                    SearchResult = searchResult.MatchingWord,
                                });
                            }
                        }
                    }

                    // If a newer search cancelled this token while the list was being built, this
                    // throws OperationCanceledException; SafeLoadSearchResultsAsync's catch
                    // absorbs it, so the stale list is never published.
                    cancellationToken.ThrowIfCancellationRequested();
                }
            }

            IsSearchInvalid = !allSearchResults.IsNotEmpty();

            // Also true when the text dropped below three characters during the load, so a late
            // result still shows as empty.
            AreSearchResultsEmpty = !allSearchResults.IsNotEmpty() || !AreEnoughSearchCharacters;

            // A new collection is built rather than the current one being cleared.
            SearchResults = new ObservableCollection<MvxNotifyPropertyChanged>();
            if (allSearchResults.IsNotEmpty())
            {
                foreach (MvxNotifyPropertyChanged sr in allSearchResults)
                {
                    SearchResults.Add(sr);
                }
            }

            _allSearchResults = allSearchResults;

            // With no results, SearchResults becomes null and the history panels are shown if they
            // have items; otherwise both panels are hidden.
            if (AreSearchResultsEmpty)
            {
                AreCurrentSearchResultsEmpty = false;
                SearchResults = null;
                AreLastSearchResultsVisible = LastSearches != null && LastSearches.Any();
                AreLastViewedProductsVisible = LastViewedProducts != null && LastViewedProducts.Any();
            }
            else
            {
                AreLastSearchResultsVisible = false;
                AreLastViewedProductsVisible = false;
            }
        }
    }
}
