/*
 * Lists the candidate solutions of the configurator as item view models and lets the user narrow
 * them with a text search. LoadDataAsync turns the filtered solutions into a name-sorted master
 * list, and PerformSearch copies the matching subset into the bound SolutionList. Choosing an item
 * records its product id and runs NextCommand. From then on, CreateFilter restricts later steps to
 * that product while this step is not visible. ClearData drops the selection and the search text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;

using DataLayer.Valvovan.Repository;
using DataLayer.Portable;
using DataLayer.Portable.Catalog;
using DataLayer.Portable.Infrastructure;

using MvvmCross.Commands;
using MvvmCross.ViewModels;

using RenroFen.Extensions;
using RenroFen.Services;
using RenroFen.ViewModels.Items;

namespace RenroFen.ViewModels.Projects.VisionConfigurator
{
    public class VisionSolutionsViewModel : StepBaseViewModel
    {
        private readonly ILocalImageService _imageService;
        private readonly IValvovanProductService _valvovanProductService;
        private readonly IValvovanProductRepository _valvovanProductRepository;
        private readonly IMarketRuleRepository _marketRuleRepository;
        private readonly IMarketFeatureService _marketFeatureService;

        private string _searchText;
        /// <summary>
        /// Master list rebuilt by each LoadDataAsync. The search only filters it into SolutionList
        /// and never changes it.
        /// </summary>
        private List<VisionCabinetProductItemViewModel> _allSolutionList;
        private MvxObservableCollection<VisionCabinetProductItemViewModel> _solutionList;
        /// <summary>
        /// Id of the chosen product, with -1 meaning nothing is selected. CreateFilter relies on
        /// this sentinel.
        /// </summary>
        private int _solutionProductId = -1;
        private ICommand _selectSolutionCommand;
        private ICommand _nextCommand;

        public VisionSolutionsViewModel(ILocalImageService imageService, IValvovanProductService valvovanProductService, IValvovanProductRepository valvovanProductRepository, IMarketRuleRepository marketRuleRepository, IMarketFeatureService marketFeatureService)
        {
            _imageService = imageService;
            _valvovanProductService = valvovanProductService;
            _valvovanProductRepository = valvovanProductRepository;
            _marketRuleRepository = marketRuleRepository;
            _marketFeatureService = marketFeatureService;
        }

        public string SearchText
        {
            get => _searchText;
            // PerformSearch runs on every assignment, including when the value is unchanged or
            // null. It therefore needs LoadDataAsync to have created both lists first.
            set
            {
                SetProperty(ref _searchText, value);
                PerformSearch();
            }
        }

        public MvxObservableCollection<VisionCabinetProductItemViewModel> SolutionList
        {
            get => _solutionList;
            set => SetProperty(ref _solutionList, value);
        }

        public ICommand SelectSolutionCommand
        {
            get => _selectSolutionCommand;
            set => SetProperty(ref _selectSolutionCommand, value);
        }

        public ICommand NextCommand
        {
            get => _nextCommand;
            set => SetProperty(ref _nextCommand, value);
        }

        public override void Initialize()
        {
            SelectSolutionCommand = new MvxCommand<VisionCabinetProductItemViewModel>(OnSelectSolution);
            Title = Message.Portable.Resources.AppResources.VisionConfigurationSolutionsTitle;
            HasNext = false;
            HasSolutions = false;
        }

        public override async Task LoadDataAsync(List<IVisionCabinetProduct> filteredSolutions, Action<int> updateSolutions)
        {
            await base.LoadDataAsync(filteredSolutions, updateSolutions);

            // GetMarketRule is queried once per item, and a missing rule passes true, meaning
            // prices hidden. OrderBy sorts by reference using the default string comparer.
            _allSolutionList = FilteredSolutions
                .Select(item =>
                    new VisionCabinetProductItemViewModel(_valvovanProductService, _valvovanProductRepository, _marketFeatureService, _marketRuleRepository.GetMarketRule()?.HidePrice ?? true)
                    {
                        IdProduct = item.IdProduct,
                        Name = item.Product.Reference,
                        Description = item.Product.LongLabel,
                        ImageSource = _imageService.GetFileName(item.Product.Photo, _imageService.ProductPhoto),
                    })
                .OrderBy(item => item.Name)
                .ToList();

            // A fresh collection replaces the old one before the search refills it from the new
            // master list.
            SolutionList = new MvxObservableCollection<VisionCabinetProductItemViewModel>();
            PerformSearch();
        }

        public override void ClearData()
        {
            // The id is reset before SearchText, whose setter triggers a new search over the
            // existing master list.
            _solutionProductId = -1;
            SearchText = null;
        }

        /// <summary>
        /// The base filter applies while this step is shown or when nothing is chosen. Otherwise
        /// only the chosen product passes; for example, after picking id 42, just solutions with
        /// IdProduct 42 remain.
        /// </summary>
        public override Func<IVisionCabinetProduct, bool> CreateFilter() => IsVisible || _solutionProductId == -1 ? base.CreateFilter() : EqualsSelectedSolutionFilter;

        private bool EqualsSelectedSolutionFilter(IVisionCabinetProduct solution)
        {
            return solution.IdProduct == _solutionProductId;
        }

        private void PerformSearch()
        {
            string search = SearchText?.ToLowerInvariant();

            // The match is a case-insensitive substring test on either Name or Description. A null
            // search keeps every item, and an empty string also keeps every item because
            // Contains("") is true. For example, "ab" matches a reference "XAB-12".
            SolutionList.ReplaceWith(_allSolutionList.Where(item => search == null || item.Name.ToLowerInvariant().Contains(search) || item.Description.ToLowerInvariant().Contains(search)));
        }

        private void OnSelectSolution(VisionCabinetProductItemViewModel solutionItemViewModel)
        {
            // The id is stored before NextCommand runs, so anything that calls CreateFilter during
            // that command already sees the new selection.
            _solutionProductId = solutionItemViewModel.IdProduct;
            NextCommand.Execute(null);
        }
    }
}
