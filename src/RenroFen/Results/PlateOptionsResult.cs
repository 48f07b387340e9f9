/*
 * Returns a plate function id and whether the claw was selected.
 */
namespace RenroFen.Results
{
    public class PlateOptionsResult
    {
        public int IdPlateFunction { get; set; }

        public bool IsClawSelected { get; set; }
    }
}
