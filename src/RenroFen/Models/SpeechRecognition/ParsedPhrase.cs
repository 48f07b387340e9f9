/*
 * Holds the ids and labels taken from a spoken phrase, along with a list of locations.
 */
using System.Collections.Generic;

namespace RenroFen.Models.SpeechRecognition
{
    public class ParsedPhrase
    {
        public ParsedPhrase()
        {
            // Starts the location list empty, so callers can add to it without a null check.
            Locations = new List<string>();
        }

        public string IdAppliance { get; set; }
        public string IdCaliber { get; set; }
        public string IdSize { get; set; }
        public string ApplianceLabel { get; set; }
        public string LocationLabel { get; set; }
        public IList<string> Locations { get; set; }
    }
}
