/*
 * Describes one candidate move of a rail product group from an origin rail index to a destination
 * rail index.
 */
using RenroFen.Models;

namespace RenroFen.Services.Implementation.ApplianceComputing
{
    public class ApplianceComputingElementToOptimize
    {
        public RailProductGroupModel RailProductGroupModelToMove { get; set; }

        public int OriginRailIndex { get; set; }

        public int DestinationRailIndex { get; set; }
    }
}
