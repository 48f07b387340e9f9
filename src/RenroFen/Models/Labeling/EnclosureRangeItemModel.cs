/*
 * Describes an enclosure range by its id and name, along with the rail counts and module counts it
 * can take.
 */
using System.Collections.Generic;

namespace RenroFen.Models.Labeling
{
    public class EnclosureRangeItemModel
    {
        public int Id { get; set; }

        public string Name { get; set; }

        public IEnumerable<int> PossibleRailsCount { get; set; }

        public IEnumerable<int> PossibleModulsCount { get; set; }
    }
}
