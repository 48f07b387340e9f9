/*
 * Event data carrying the distribution rail model that was added.
 */
using System;

namespace RenroFen.Models.Events
{
    public class NewRailAddedEventArgs : EventArgs
    {
        public DistributionRailModel NewRail { get; set; }
    }
}
