/*
 * Holds the plate function id and the mechanism function id as a result.
 */
namespace RenroFen.Results
{
    public class MechanismOptionsResult
    {
        public int IdPlateFunction { get; set; }

        public int IdMechanismFunction { get; set; }
    }
}
