/*
 * Exposes the rails of a board as a replaceable, mutable list.
 */
using System.Collections.Generic;

namespace DataLayer.Portable.Installation
{
    public interface IRailedBoard
    {
        List<IDistributionRail> DistributionRails { get; set; }
    }
}
