/*
 * Carries only the error type for opening a meter board project.
 */
namespace RenroFen.Parameters
{
    public class MeterBoardOpenProjectErrorParameter
    {
        public MeterBoardOpenProjectErrorType ErrorType { get; set; }
    }
}
