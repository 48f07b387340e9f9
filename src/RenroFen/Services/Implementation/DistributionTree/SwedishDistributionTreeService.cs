/*
 * Inherits all Polish distribution tree behaviour unchanged; the constructor only forwards the
 * tree node factory.
 */
using DataLayer.Portable.Installation;

namespace RenroFen.Services.Implementation.DistributionTree
{
    public class SwedishDistributionTreeService : PolishDistributionTreeService
    {
        public SwedishDistributionTreeService(ITreeNodeFactory treeNodeFactory) : base(treeNodeFactory)
        {
        }
    }
}
