/*
 * Event data carrying the deleted distribution rail, which only the constructor sets; the private
 * setter stops handlers from replacing it.
 */
using System;

namespace RenroFen.Models.Events
{
    public class RailDeletedEventArgs : EventArgs
    {
        public RailDeletedEventArgs(DistributionRailModel deletedRail)
        {
            DeletedRail = deletedRail;
        }

        public DistributionRailModel DeletedRail { get; private set; }
    }
}
