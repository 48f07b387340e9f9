/*
 * Data object for one rail, with its position in Order and its product groups, which start as
 * null.
 */
using System.Collections.Generic;
using DataLayer.Portable;
using DataLayer.Portable.Installation;

namespace DataLayer.Storage.Installation
{
    public class DistributionRail : BaseDataObject, IDistributionRail
    {
        public int Order { get; set; }

        public List<IRailProductGroup> RailProductsGroups { get; set; }
    }
}
