using DataLayer.Portable.Infrastructure;

namespace DataLayer.Portable.Installation
{
    /// <summary>
    /// Creates the nodes of a distribution tree.
    /// </summary>
    public interface ITreeNodeFactory : IDataObjectFactory<ITreeNode>
    {
    }
}
