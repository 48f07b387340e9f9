/*
 * Contract with one operation that closes a page.
 */
namespace RenroFen.Services
{
    public interface IClosePage
    {
        void ClosePage();
    }
}
