/*
 * Loads product guide nodes and their product link rows from SQLite once, builds an in-memory
 * tree, and answers every later query from memory. InitializeAsync must run before the other
 * members, because until then the node lists are empty and the search lists and link rows are
 * null. Root nodes choose their tree through an Order value equal to a ProductGuideNodeType value.
 * First-level nodes are kept per tree, second-level nodes receive sorted children, and third-level
 * children are built from link rows and their products.
 */
using DataLayer.Storage.Infrastructure;
using DataLayer.Portable.Catalog;
using SQLite;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace DataLayer.Storage.Catalog {
	public class ProductGuideNodeRepository : ISqliteRepository<IProductGuideNode>, IProductGuideNodeRepository
	{
        /// <summary>
        /// A parent id of 0 marks a root node.
        /// </summary>
        private const int ConstantNoParent = 0;

        private readonly IProductRepository _productRepository;
		private List<ProductGuideNode> _distributionNodes = new List<ProductGuideNode>();
		private List<ProductGuideNode> _communicationBoxNodes = new List<ProductGuideNode>();
        /// <summary>
        /// Holds a deferred Where query over the loaded node list, so the filter runs again on each
        /// enumeration.
        /// </summary>
        IEnumerable<ProductGuideNode> _levelZeroNodes = new List<ProductGuideNode>();
        private List<ProductGuideNodeProduct> _allProductGuideNodeProducts;

        private List<IProduct> _distributionSearchProducts;
	    private List<IProduct> _communicationBoxSearchProducts;

	    public ProductGuideNodeRepository(IProductRepository productRepository)
	    {
	        _productRepository = productRepository;
	    }

        /// <summary>
        /// Only root nodes are searched, so the id of a deeper node gives null.
        /// </summary>
        public Task<IProductGuideNode> FindByIdAsync(int id) => Task.FromResult<IProductGuideNode>(_levelZeroNodes.FirstOrDefault(node => node.Id == id));

	    public Task<IEnumerable<IProductGuideNode>> GetAllAsync() => Task.FromResult(_levelZeroNodes.Cast<IProductGuideNode>());

		public Task<IEnumerable<IProductGuideNode>> GetAllByProductTypeAsync(ProductGuideNodeType productType)
		    => Task.FromResult((productType == ProductGuideNodeType.CommunicationBox ? _communicationBoxNodes : _distributionNodes).AsEnumerable<IProductGuideNode>());

	    public Task<List<IProduct>> GetSearchListAsync(ProductGuideNodeType productType)
	    {
	        return Task.FromResult(productType == ProductGuideNodeType.CommunicationBox
	            ? _communicationBoxSearchProducts
	            : _distributionSearchProducts);
	    }

	    public bool DoesProductGuideContainAnyNode(ProductGuideNodeType productType)
	        => productType == ProductGuideNodeType.CommunicationBox
	            ? _communicationBoxNodes.Any()
	            : _distributionNodes.Any();


		public async Task InitializeAsync(SQLiteAsyncConnection connection)
		{
		    var allNodes = await connection.Table<ProductGuideNode>().ToListAsync();
		    _allProductGuideNodeProducts = await connection.Table<ProductGuideNodeProduct>().ToListAsync();
		    

            _levelZeroNodes = allNodes.Where(n => n.IdProductGuideNodeParent == ConstantNoParent);

            var levelZeroIds = _levelZeroNodes.Select(item => item.Id);

		    var firstLevelNodes = allNodes.Where(node => levelZeroIds.Contains(node.IdProductGuideNodeParent)).OrderBy(node => node.Order);
		    var firstLevelIds = firstLevelNodes.Select(node => node.Id);

		    var secondLevelNodes = allNodes.Where(node => firstLevelIds.Contains(node.IdProductGuideNodeParent));

		    foreach (var firstLevelNode in firstLevelNodes)
		    {
		        firstLevelNode.Children = secondLevelNodes.Where(item => item.IdProductGuideNodeParent == firstLevelNode.Id)
		            .OrderBy(node => node.Order).ToList<IProductGuideNode>();

                foreach (ProductGuideNode childNode in firstLevelNode.Children)
		        {
		            childNode.ParentNode = firstLevelNode;

		            // Third-level nodes are not read from the node table; they are created from
		            // the link rows.
		            SetThirdLevelChildren(childNode, _allProductGuideNodeProducts);
		        }
            }

            // First throws if no root has the Distribution order, so a distribution root is
            // required, while the communication box root below is optional.
            var distributionTop = _levelZeroNodes.First(n => n.Order == (int)ProductGuideNodeType.Distribution).Id;

            _distributionNodes = firstLevelNodes.Where(n => n.IdProductGuideNodeParent == distributionTop).ToList();
		    _distributionSearchProducts = _productRepository.GetDistributionBoardProducts();

		    var communicationBoxTopNode = _levelZeroNodes.FirstOrDefault(n => n.Order == (int)ProductGuideNodeType.CommunicationBox);

		    // Without a communication box root, both of its lists are set to empty, so later
		    // queries return empty results rather than null.
		    if (communicationBoxTopNode != null)
		    {
		        var communicationBoxTop = communicationBoxTopNode.Id;

		        _communicationBoxNodes = firstLevelNodes.Where(n => n.IdProductGuideNodeParent == communicationBoxTop).ToList();
		        _communicationBoxSearchProducts = _productRepository.GetCommunicationBoxProducts();
		    }
		    else
		    {
		        _communicationBoxNodes = new List<ProductGuideNode>();
		        _communicationBoxSearchProducts = new List<IProduct>();
		    }
		}

        public int? GetParentNodeForProduct(IProduct product)
        {
            var productId = product.Id;

            // Gives the node id of the first link row for this product, or null when the product
            // has no link row.
            return _allProductGuideNodeProducts.FirstOrDefault(node => node.IdProduct == productId)?.IdProductGuideNode;
        }

        private void SetThirdLevelChildren(ProductGuideNode secondLevelNode, List<ProductGuideNodeProduct> allProductsNodes)
		{
			// Link rows whose product is not found or is quote-only are dropped. For example,
			// three rows with one quote-only product give two children sorted by Order. Each
			// child's Id is the link row's id.
			secondLevelNode.Children = allProductsNodes.Where(productNode => productNode.IdProductGuideNode == secondLevelNode.Id)
				.Select(productNode =>
					new ProductGuideNode {
						IdProduct = productNode.IdProduct,
						IdProductGuideNodeParent = secondLevelNode.Id,
						Id = productNode.IdProductGuideNodeProduct,
						Order = productNode.Order,
						ParentNode = secondLevelNode,
						Product = _productRepository.FindById(productNode.IdProduct)
					})
				.Where(guideNode => guideNode.Product != null && guideNode.Product.ProductDisplayMode != ProductDisplayMode.QuoteOnly)
				.OrderBy(guideNode => guideNode.Order)
				.ToList<IProductGuideNode>();
		}
	}
}
