/*
 * Plain data holder with settable properties and no logic. ProductIds stays null until a caller
 * assigns a list.
 */
using System.Collections.Generic;

namespace DataLayer.Valvovan.Repository
{
    public class SearchResult
    {
        public int? ProductId { get; set; }
        public string Reference { get; set; }
        public string ENumber { get; set; }
        public List<int> ProductIds { get; set; }
        public string MatchingWord { get; set; }
        public string ServiceMatchingWord { get; set; }
    }
}
