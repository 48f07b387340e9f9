/*
 * Declares opening a file by path with an explicit MIME type.
 */
namespace RenroFen.Services
{
    public interface IFileOpenService
    {
        void Open(string filePath, string mimeType);
    }
}
