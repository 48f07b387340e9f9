/*
 * Reports whether the try again option was selected.
 */
namespace RenroFen.Results
{
    public class MeterBoardOpenProjectErrorResult
    {
        public bool IsTryAgainSelected { get; set; }
    }
}
