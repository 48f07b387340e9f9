/*
 * Shows the consumer unit products that passed the earlier steps and records which one the user
 * picks. Loading maps each product to an item sorted by reference and, depending on market
 * settings, adds price and image from the product catalogue. Picking an item stores its product id
 * and runs NextCommand, after which the filter narrows to that product once the step is no longer
 * visible. ClearData resets the selection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using DataLayer.Valvovan.Repository;
using DataLayer.Portable.Catalog;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using RenroFen.Extensions;
using RenroFen.Services;
using RenroFen.ViewModels.Items;

namespace RenroFen.ViewModels.Projects.ConsumerUnit
{
    public class ConsumerUnitSolutionsViewModel : StepBaseViewModel
    {
        #region Fields

        private readonly IValvovanProductService _valvovanProductService;

        private readonly IValvovanProductRepository _valvovanProductRepository;

        private readonly IMarketRuleRepository _marketRuleRepository;

        private readonly IMarketFeatureService _marketFeatureService;

        /// <summary>
        /// -1 means no product has been picked yet.
        /// </summary>
        private int _solutionProductId = -1;

        private MvxObservableCollection<ConsumerUnitItemViewModel> _solutionList;

        private ICommand _selectSolutionCommand;

        private ICommand _nextCommand;

        #endregion

        #region Constructors

        public ConsumerUnitSolutionsViewModel(IValvovanProductService valvovanProductService, IValvovanProductRepository valvovanProductRepository, IMarketRuleRepository marketRuleRepository, IMarketFeatureService marketFeatureService)
        {
            _valvovanProductService = valvovanProductService;
            _valvovanProductRepository = valvovanProductRepository;
            _marketRuleRepository = marketRuleRepository;
            _marketFeatureService = marketFeatureService;
        }

        #endregion

        #region Properties

        public MvxObservableCollection<ConsumerUnitItemViewModel> SolutionList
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

        public bool IsFilterCreated => _solutionProductId != -1;

        #endregion

        #region Methods

        public override void Initialize()
        {
            SelectSolutionCommand = new MvxCommand<ConsumerUnitItemViewModel>(OnSelectSolution);
            Title = Message.Portable.Resources.AppResources.ConsumerUnitSolutionsTitle;
            HasSearch = false;
            HasNext = false;
            HasSolutions = false;
        }

        public override async Task LoadDataAsync(List<IConsumerUnitProduct> filteredSolutions, Action<int> updateSolutions)
        {
            await base.LoadDataAsync(filteredSolutions, updateSolutions);
            var solutions = await GetSolutionsAsync(filteredSolutions);
            // The list is rebuilt on every load from the solutions passed in.
            SolutionList = new MvxObservableCollection<ConsumerUnitItemViewModel>(solutions);
        }

        public override void ClearData()
        {
            // Returning to -1 makes CreateFilter fall back to the base filter.
            _solutionProductId = -1;
        }

        public override Func<IConsumerUnitProduct, bool> CreateFilter()
        {
            if (IsVisible)
            {
                return base.CreateFilter();
            }

            if (_solutionProductId == -1)
            {
                return base.CreateFilter();
            }

            // The lambda reads the field when it runs, so a later selection or reset changes what
            // an existing filter matches.
            return solutions => solutions.Product.Id == _solutionProductId;
        }

        private void OnSelectSolution(ConsumerUnitItemViewModel solutionItemViewModel)
        {
            _solutionProductId = solutionItemViewModel.IdProduct;
            // NextCommand is not created here, so it must be assigned before any selection is
            // made.
            NextCommand.Execute(null);
        }

        private async Task<List<ConsumerUnitItemViewModel>> GetSolutionsAsync(List<IConsumerUnitProduct> solutions)
        {
            const string ConstantNotFoundImage = "not found";

            // The reference becomes the item name, and later lookups in the catalogue use it.
            var result = solutions.Select(m => new ConsumerUnitItemViewModel
            {
                IdProduct = m.Product.Id,
                Name = m.Product.Reference,
                Description = m.Product.LongLabel
            }).OrderBy(s => s.Name).ToList();

            // Items are enriched one by one with sequential awaits, so load time grows with the
            // number of solutions.
            if (_marketFeatureService.HasDeepValvovan)
            {
                foreach (var item in result)
                {
                    var valvovanProduct = await _valvovanProductRepository.FindByReferenceAsync(item.Name);
                    // Price visibility is checked for each product that is found; items with no
                    // catalogue match keep no price or image.
                    if ((valvovanProduct != null) && await _valvovanProductService.IsPriceVisibleDeepAsync())
                    {
                        item.Price = await _valvovanProductService.GetPriceValue(valvovanProduct, false);
                        var image = await _valvovanProductService.GetImageAsync(valvovanProduct.Id);
                        // The "not found" marker becomes a null image so no broken source is
                        // bound.
                        item.ImageSource = image == ConstantNotFoundImage ? null : image;
                    }
                }
            }
            else if (_marketRuleRepository.GetMarketRule()?.HidePrice == false)
            {
                // Reached only when a market rule exists and HidePrice is false; a missing rule
                // yields null, which does not equal false, so items stay without price or image.
                foreach (var item in result)
                {
                    var valvovanProduct = await _valvovanProductRepository.FindByReferenceAsync(item.Name);
                    if ((valvovanProduct != null) && !await _valvovanProductService.IsObsoleteAsync(valvovanProduct.MarketStatus))
                    {
                        // Obsolete products are skipped, and the price shown is the catalogue
                        // price adjusted for the market.
                        item.Price = _valvovanProductService.GetThePriceAccordingToMarket(valvovanProduct.Price);
                        var image = await _valvovanProductService.GetImageAsync(valvovanProduct.Id);
                        item.ImageSource = image == ConstantNotFoundImage ? null : image;
                    }
                }
            }

            return result;
        }

        #endregion
    }
}
