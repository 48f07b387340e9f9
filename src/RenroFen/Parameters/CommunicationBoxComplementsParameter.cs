/*
 * Bundles a distribution board node with a communication box product and a multimedia enclosure
 * product, both typed as catalog IProduct.
 */
using DataLayer.Portable.Catalog;
using DataLayer.Portable.Installation;
using RenroFen.ViewModels.Items;

namespace RenroFen.Parameters
{
    public class CommunicationBoxComplementsParameter
    {
        public ProjectDistributionBoardNode DistributionBoardNode { get; set; }

        public IProduct CommunicationBox { get; set; }

        public IProduct MultimediaEnclosure { get; set; }
    }
}
