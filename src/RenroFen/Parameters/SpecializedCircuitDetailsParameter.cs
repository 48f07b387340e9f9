/*
 * Holds an appliance text, its nullable id and the circuit amperage.
 */
namespace RenroFen.Parameters
{
    public class SpecializedCircuitDetailsParameter
    {
        public string Appliance { get; set; }

        public int? IdAppliance { get; set; }

        public int Amperage { get; set; }
    }
}
