/*
 * Holds a title and the integer power level for heating.
 */
namespace RenroFen.Parameters
{
    public class HeatingPowerParameter
    {
        public string Title { get; set; }

        public int PowerLevel { get; set; }
    }
}
