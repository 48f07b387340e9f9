/*
 * Returns the appliance text and the amperage of a specialized circuit.
 */
namespace RenroFen.Results
{
    public class SpecializedCircuitDetailsResult
    {
        public string Appliance { get; set; }

        public int Amperage { get; set; }
    }
}
