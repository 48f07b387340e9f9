/*
 * Contract with one operation that closes the application.
 */
namespace RenroFen.Services
{
    public interface ICloseApplication
    {
        void CloseApplication();
    }
}
