/*
 * Carries only the product id of the communication box to show.
 */
namespace RenroFen.Parameters
{
    public class CommunicationBoxDetailsParameter
    {
        public int IdProduct { get; set; }
    }
}
