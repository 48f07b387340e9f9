/*
 * Adds a manual mode flag on top of the board creation data.
 */
namespace RenroFen.Parameters
{
    public class ConsumerUnitParameter : BoardCreationParameter
    {
        public bool IsManualMode { get; set; }
    }
}
