using System.Threading.Tasks;
using DataLayer.Portable.Infrastructure;
using DataLayer.Portable.Installation;

namespace DataLayer.Storage.Installation
{
	public class TreeNodeFactory : ITreeNodeFactory
    {
		#region Constants

        /// <summary>
        /// Depth given to every new node, together with NodeType.Undefined; Children is left null.
        /// </summary>
        private const int ConstantDefaultNodeDepth = -2;

		#endregion

		#region IDataObjectFactory implementation

		public Task<ITreeNode> CreateNewAsync()
        {
			return Task.FromResult<ITreeNode>(new TreeNode
            {
                Depth = ConstantDefaultNodeDepth,
                NodeType = NodeType.Undefined
			});
        }

		#endregion

		#region Methods

        #endregion
    }
}
