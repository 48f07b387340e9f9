/*
 * Carries only the id of the help contact to show.
 */
namespace RenroFen.Parameters
{
    public class HelpContactDetailParameter
    {
        public int Id { get; set; }
    }
}
