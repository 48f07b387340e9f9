using System.Collections.ObjectModel;
using System.Windows.Input;
using DataLayer.Portable.Catalog;
using MvvmCross;
using MvvmCross.Commands;
using RenroFen.Parameters;
using Acr.UserDialogs;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using RenroFen.Extensions;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Linq;
using Message.Portable.Resources;
using RenroFen.ViewModels.Items;
using RenroFen.Services;
using DataLayer.Portable;

namespace RenroFen.ViewModels.Projects.DistributionBoard
{
    /// <summary>
    /// The ViewModel for the productguide, used to select a product to put in your distribution board or to change a product with a product of the same category
    /// </summary>
    public class ProductsGuideViewModel : BaseNavigationViewModel<ProductsGuideParameter, AddProduct>
    {
        #region Fields

        private readonly IProductGuideNodeRepository _productGuideNodeRepository;
        private readonly IMarketFeatureService _marketFeatureService;
        
        private bool _isChangingProductRestricted;
        private ProductGuideNodeType _productType = ProductGuideNodeType.Unknown;
        private List<IProductGuideNode> _productGuideNodes = new List<IProductGuideNode>();
        private IProduct _productToOpen;
        private ObservableCollection<ProductGuideGroupViewModel> _productGuideGroupsAndItems;
        private ObservableCollection<ProductGuideFamilyViewModel> _families;
        private ICommand _selectFamilyCommand;
        private ICommand _selectGroupCommand;
        private ICommand _selectItemCommand;
        private ProductGuideFamilyViewModel _selectedFamily;
        private ICommand _searchCommand;
        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ProductsGuideViewModel" /> class
        /// </summary>
        /// <param name="logProvider">The log provider.</param>
        /// <param name="navigationService">The navigation service.</param>
        /// <param name="userDialogs">The user dialogs.</param>
        /// <param name="analyticsService">The analytics service.</param>
        /// <param name="productGuideNodeRepository">The product guide node repository.</param>
        /// <param name="marketFeatureService">Object with market feature flags</param>
        public ProductsGuideViewModel(IMvxLogProvider logProvider,
            IMvxNavigationService navigationService, IUserDialogs userDialogs, IAnalyticsService analyticsService, 
            IProductGuideNodeRepository productGuideNodeRepository, IMarketFeatureService marketFeatureService) 
            : base(logProvider, navigationService, userDialogs, analyticsService)
        {
            _productGuideNodeRepository = productGuideNodeRepository;
            _marketFeatureService = marketFeatureService;
        }

        #endregion

        #region Properties

        /// <summary>
        /// A group of productguide items per group
        /// </summary>
        public ObservableCollection<ProductGuideGroupViewModel> ProductGuideGroupsAndItems
        {
            get => _productGuideGroupsAndItems;
            set => SetProperty(ref _productGuideGroupsAndItems, value);
        }

        /// <summary>
        /// A list of product families
        /// </summary>
        public ObservableCollection<ProductGuideFamilyViewModel> Families
        {
            get => _families;
            set => SetProperty(ref _families, value);
        }
        
        /// <summary>
        /// The currently selected product family
        /// </summary>
        public ProductGuideFamilyViewModel SelectedFamily
        {
            get => _selectedFamily;
            set => SetProperty(ref _selectedFamily, value);
        }


        /// <summary>
        /// Gets the title for the correct page
        /// </summary>
        public string Title
        {
            get
            {
                // Without a distribution board the screen is used to pick a product size, hence
                // the other title.
                if (!HasDistributionBoard)
                {
                    return AppResources.ProductSizeScreenTitle;
                }

                return AppResources.ProductGuideScreenTitle;
            }
        }

        /// <summary>
        /// Gets whether you can use the search
        /// </summary>
        public bool CanSearch
        {
            // Search is hidden without a distribution board. On the Swedish market it is also
            // hidden while product changing is restricted, because the search screen would not
            // honour the switch filtering done in Initialize.
            get => (HasDistributionBoard && (!_marketFeatureService.IsSwedishMarket || !_isChangingProductRestricted));
        }

        //If the current device has a distribution board or not
        public bool HasDistributionBoard
        {
            get => _marketFeatureService.HasDistributionBoard;
        }
        /// <summary>
        /// <see cref="ICommand" /> to select a family
        /// </summary>
        public ICommand SelectFamilyCommand
        {
            get => _selectFamilyCommand;
            set => SetProperty(ref _selectFamilyCommand, value);
        }
        /// <summary>
        /// <see cref="ICommand" /> to select a product group
        /// </summary>
        public ICommand SelectGroupCommand
        {
            get => _selectGroupCommand;
            set => SetProperty(ref _selectGroupCommand, value);
        }

        /// <summary>
        /// <see cref="ICommand" /> to select a product item
        /// </summary>
        public ICommand SelectItemCommand
        {
            get => _selectItemCommand;
            set => SetProperty(ref _selectItemCommand, value);
        }

        /// <summary>
        /// <see cref="ICommand" /> to search in the productguide
        /// </summary>
        public ICommand SearchCommand
        {
            get => _searchCommand;
            set => SetProperty(ref _searchCommand, value);
        }
        #endregion

        #region Navigation

        /// <summary>
        /// Prepares for navigation
        /// </summary>
        /// <param name="parameter"></param>
        public override void Prepare(ProductsGuideParameter parameter)
        {
            if (parameter != null)
            {
                // Without a parameter the defaults apply: Unknown type, no restriction and no
                // product to open.
                _productType = parameter.ProductType;
                _isChangingProductRestricted = parameter.IsChangingProductRestricted;
                _productToOpen = parameter.ProductToOpen;
            }
        }
        #endregion


        #region Lifecycle

        /// <summary>
        /// Called when the View is starting it's appearing animation
        /// </summary>
        public override void ViewAppearing()
        {
            //When IsClosed is set the view has been closed
            if (IsClosed)
            {
                return;
            }

            base.ViewAppearing();
            // Counts each appearance of the guide, but not once the view is closed.
            AnalyticsService.TrackEvent("Guide", null);
        }
        /// <summary>
        /// Initializes the ViewModel
        /// </summary>
        public override async Task Initialize()
        {
            await base.Initialize();

            //Load the productguide nodes from the (pre-filled) database
            var productGuideNodes = await _productGuideNodeRepository.GetAllByProductTypeAsync(_productType);

            var filteredProductGuideNodes = new List<IProductGuideNode>();
            if (_isChangingProductRestricted)
            {
                var singleNodeForMainSwitchOrRotarySwitch = FindSingleNodeForMainSwitchOrRotarySwitch(productGuideNodes);

                if (singleNodeForMainSwitchOrRotarySwitch != null)
                {
                  
                    // in netherlands only show incoming switch in the 3+1+n
                    if (_marketFeatureService.IsNetherlandsMarket)
                    {
                        // Throws if restricted changing was requested without a ProductToOpen,
                        // because _productToOpen is dereferenced here with no null check.
                        if (_productToOpen.IsMainIncomingSwitch)
                        {
                            var childsOfIncomingSwitches = new Dictionary<int, List<IProductGuideNode>>();
                            // First pass: for each group under the single first-level node, keep
                            // only leaf nodes whose product is a main incoming switch, keyed by
                            // group Id. ToList copies the children so the tree can be changed in
                            // the second pass.
                            foreach (var child in singleNodeForMainSwitchOrRotarySwitch.Children.ToList())
                            {
                                var incomingSwitches = new List<IProductGuideNode>();
                                foreach (var subChild in child.Children.ToList())
                                {
                                    if (subChild.Product != null && subChild.Product.IsMainIncomingSwitch)
                                    {
                                        incomingSwitches.Add(subChild);
                                    }
                                }

                                if (incomingSwitches.Any())
                                {
                                    childsOfIncomingSwitches.Add(child.Id, incomingSwitches);
                                }
                            }

                            // Second pass mutates the repository's node tree in place: groups with
                            // no incoming switch are removed, the others have their children
                            // replaced by the filtered list. Iterating a ToList copy is what makes
                            // Remove legal during the loop. Duplicate group Ids would make the Add
                            // in the first pass throw.
                            foreach (var child in singleNodeForMainSwitchOrRotarySwitch.Children.ToList())
                            {
                                if (!childsOfIncomingSwitches.ContainsKey(child.Id))
                                {
                                    singleNodeForMainSwitchOrRotarySwitch.Children.Remove(child);
                                }
                                else
                                {
                                    singleNodeForMainSwitchOrRotarySwitch.Children.First(item => item.Id == child.Id).Children = childsOfIncomingSwitches[child.Id];
                                }
                            }
                        }
                    }
                    filteredProductGuideNodes.Add(singleNodeForMainSwitchOrRotarySwitch);
                }
            }

            //If there are no product guide nodes to add, just add all of them
            if (!filteredProductGuideNodes.Any())
            {
                filteredProductGuideNodes.AddRange(productGuideNodes);
            }

            CreateFamilies(filteredProductGuideNodes);
            OpenGroupForProduct();
        }

        /// <summary>
        /// Destroys the viewmodel
        /// </summary>
        /// <param name="viewFinishing">If the view is finishing or not</param>
        public override void ViewDestroy(bool viewFinishing = true)
        {
            // As we don't want to jump between parent and child views we will stop
            // the close of the parent views since we're already closed
            base.ViewDestroy(viewFinishing: false);
        }
        #endregion

        #region Overridden methods

        /// <summary>
        /// Setups the commands that link to the ViewModels methods
        /// </summary>
        protected override void SetupCommands()
        {
            SelectFamilyCommand = new MvxCommand(() => OnSelectFamilyCommand());
            // Group, item and search commands share CanExecute from the base class, while family
            // selection is always enabled.
            SelectGroupCommand = new MvxCommand<ProductGuideGroupViewModel>(OnSelectGroupCommand, CanExecute);
            SelectItemCommand = new MvxAsyncCommand<ProductGuideItemViewModel>(OnSelectItemCommandAsync, CanExecute);
            SearchCommand = new MvxAsyncCommand(OnSearchCommandAsync, CanExecute);

            base.SetupCommands();
        }

        #endregion

        #region Methods
        
        /// <summary>
        /// Will open the productguide item for the product we want to change, so you don't have to find the product by yourself
        /// </summary>
        private void OpenGroupForProduct()
        {
            //Only open the same page as the product was for when we're changing one
            if (_productToOpen != null && _productGuideNodes.Any())
            {
                //Find the node where the product is for
                var productNode = _productGuideNodes.SelectMany(node => node.Children)
                    .FirstOrDefault(productGuideNode => productGuideNode.IdProduct == _productToOpen.Id);
                if (productNode != null)
                {
                    //Found a node, select the right family so the right ProductGuideGroups get select
                    SelectedFamily = Families.FirstOrDefault(family => family.Family == productNode.ParentNode.ParentNode.Label);

                    //and open the right one
                    OnSelectFamilyCommand(productNode.ParentNode);

                    return;
                }
            }

            //In other cases, open the first screen
            SelectedFamily = Families.FirstOrDefault();
            OnSelectFamilyCommand();
        }

        /// <summary>
        /// Called when a family has been selected
        /// </summary>
        //The parameter is only used in OpenGroupForProduct. In that method it shouldn't jump to the
        //first group of this family, but directly to a given group. Other classes shouldn't use this extra parameter
        private void OnSelectFamilyCommand(IProductGuideNode groupNodeToOpen = null)
        {
            // Exactly one family tab is marked selected. SelectedFamily must be non-null here.
            Families.ForEach(family => family.IsSelected = false);
            SelectedFamily.IsSelected = true;

            //Create a nested list of all the groups and their items for this family
            var productGuideGroups =
                _productGuideNodes.Where(productGuideNode => productGuideNode.ParentNode.Label == SelectedFamily.Family)
                    .Select(productGuideNode => new ProductGuideGroupViewModel { ProductGuideNode = productGuideNode }).ToList();

            foreach (ProductGuideGroupViewModel productGuideGroup in productGuideGroups)
            {
                // Items are shown in their Order value. The product being changed is pre-selected
                // only when there is no distribution board; with a board nothing is pre-selected.
                productGuideGroup.AddRange(productGuideGroup.ProductGuideNode.Children.OrderBy(child => child.Order)
                    .Select(child => new ProductGuideItemViewModel { ProductGuideNode = child, IsSelected = HasDistributionBoard ? false : child.IdProduct == _productToOpen?.Id }));
            }

            ProductGuideGroupsAndItems = new ObservableCollection<ProductGuideGroupViewModel>(productGuideGroups);
            var productGuideGroupViewModel = ProductGuideGroupsAndItems.OfType<ProductGuideGroupViewModel>().FirstOrDefault();
            if (groupNodeToOpen != null)
            {
                // Yields null if the node is not among the current family's groups, and
                // OnSelectGroupCommand would then throw on the null.
                productGuideGroupViewModel = ProductGuideGroupsAndItems.OfType<ProductGuideGroupViewModel>().FirstOrDefault(item => item.ProductGuideNode == groupNodeToOpen);
            }
            OnSelectGroupCommand(productGuideGroupViewModel);
        }

        /// <summary>
        /// Called when an item has been selected
        /// </summary>
        /// <param name="productGuideItemViewModel">The selected item</param>
        private async Task OnSelectItemCommandAsync(ProductGuideItemViewModel productGuideItemViewModel)
        {
            // Throws if the node has no Product, since Reference is read unguarded.
            AnalyticsService.TrackEvent("Guide", new Dictionary<string, string> { { "View", "Guide" }, { "AddProduct", productGuideItemViewModel.ProductGuideNode.Product.Reference } });

            // Set before closing so ViewAppearing skips tracking if the view reappears during the
            // close.
            IsClosing = true;
            // ApplianceId 0 together with a product Id is the result handed back to the caller of
            // this screen.
            await NavigationService.Close(this, new AddProduct { ProductId = productGuideItemViewModel.ProductGuideNode.IdProduct, ApplianceId = 0 });
        }

        /// <summary>
        /// Called when a group has been selected
        /// </summary>
        /// <param name="selectedProductGuideGroupViewModel">The selected group</param>
        private void OnSelectGroupCommand(ProductGuideGroupViewModel selectedProductGuideGroupViewModel)
        {
            // Toggle behaviour: selecting an expanded group collapses it, and selecting a
            // collapsed one expands it. All other groups are collapsed first, so at most one group
            // is open.
            var preserveIsExpanded = !selectedProductGuideGroupViewModel.IsExpanded;

            foreach (ProductGuideGroupViewModel productGuideGroupViewModel in ProductGuideGroupsAndItems.OfType<ProductGuideGroupViewModel>())
            {
                productGuideGroupViewModel.IsExpanded = false;
            }
            selectedProductGuideGroupViewModel.IsExpanded = preserveIsExpanded;
        }

        /// <summary>
        /// Opens the ProductsGuideSearchViewModel and, when it returns a product, closes this view with that product
        /// </summary>
        /// <returns>A <see cref="Task" /> to await</returns>
        private async Task OnSearchCommandAsync()
        {
            var product = await NavigationService.Navigate<ProductsGuideSearchViewModel, ProductsGuideSearchParameter, AddProduct>(new ProductsGuideSearchParameter
            {
                ProductType = _productType, 
                ProductToOpen = _productToOpen,
                IsChangingProductRestricted = _isChangingProductRestricted
            });

            // A null result means the search was left without picking a product, and this screen
            // stays open.
            if (product != null)
            {
                // Short pause between the search screen returning and closing this view, so the
                // two navigation transitions do not overlap.
                await Task.Delay(50);

                await NavigationService.Close(this, product);
            }
        }

        /// <summary>
        /// Creates a list of families used in tab bar at the top of the guide
        /// </summary>
        private void CreateFamilies(List<IProductGuideNode> productGuideNodes)
        {
            // Keeps only second-level nodes (family → group) that have at least one child, so
            // empty groups never become tabs. A null Children list is skipped because the
            // comparison with true fails; a null entry in a first-level node's Children is also
            // skipped.
            _productGuideNodes = productGuideNodes.SelectMany(productGuideNodeFirstLevel => productGuideNodeFirstLevel.Children).Where(productGuideNodeSecondLevel => productGuideNodeSecondLevel?.Children?.Any() == true).ToList();

            var allFamilies =
                _productGuideNodes
                    .Select(productGuideNodeSecondLevel => productGuideNodeSecondLevel.ParentNode.Label)
                    .Distinct()
                    .Select(family => new ProductGuideFamilyViewModel { Family = family });

            Families = new ObservableCollection<ProductGuideFamilyViewModel>(allFamilies);
        }

        /// <summary>
        /// Will search for the same type of circuit breaker
        /// </summary>
        /// <param name="productGuideNodesEnumerable">The fist level node</param>
        /// <returns>the first level node</returns>
        private IProductGuideNode FindSingleNodeForMainSwitchOrRotarySwitch(IEnumerable<IProductGuideNode> productGuideNodesEnumerable)
        {
            IProductGuideNode nodeToReturn = null;

            // The returned value is compared against node Ids, so it identifies a second-level
            // (group) node, not a product.
            var secondLevelNodeId = _productGuideNodeRepository.GetParentNodeForProduct(_productToOpen);

            //For rotary switches, main switches and a few other switches, the parent guide node sometimes hasn't been set, so
            //we have to search for one of the space-related products, which does have a guide node to get the right node
            if (secondLevelNodeId == null)
            {
                // Fallback lookup through the first product of the first Space appliance.
                // FindFirstByType returning null, or an appliance without products, would throw or
                // pass null into GetParentNodeForProduct.
                var appliance = Mvx.IoCProvider.Resolve<IApplianceRepository>().FindFirstByType(ApplianceType.Space);
                var space = appliance.Products.FirstOrDefault();
                secondLevelNodeId = _productGuideNodeRepository.GetParentNodeForProduct(space);
            }

            if (secondLevelNodeId == null)
            {
                // Only Swedish vs. anything else is distinguished. Every non-Swedish market is
                // logged as NL.
                var country = _marketFeatureService.IsSwedishMarket ? "SE" : "NL";
                Logger.AddLog("Product Guide",
                    $"Could not find the second level node (category) for the switch/rotary switch. Country is {country}.",
                    true);
            }
            else
            {
                // Returns the first-level node that owns the matching group, or null when none
                // does. The caller then falls back to all nodes.
                nodeToReturn = productGuideNodesEnumerable.FirstOrDefault(firstLevelProductNode => firstLevelProductNode.Children.Any(secondLevelProductNode => secondLevelProductNode.Id == secondLevelNodeId));
            }

            return nodeToReturn;
        }

        #endregion
    }
}
