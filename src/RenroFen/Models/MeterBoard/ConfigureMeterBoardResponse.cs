/*
 * Carries the outcome of configuring a meter board as an error flag and message.
 */
namespace RenroFen.Models.MeterBoard
{ 
    public class ConfigureMeterBoardResponse
    {
        public bool HasError { get; set; }
        public string ErrorMessage { get; set; }
    }
}
