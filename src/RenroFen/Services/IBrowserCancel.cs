/*
 * Contract with a single attempt to cancel a browser operation.
 */
namespace RenroFen.Services
{
    public interface IBrowserCancel
    {
        void TryCancel();
    }
}
