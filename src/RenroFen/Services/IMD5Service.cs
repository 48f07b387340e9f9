/*
 * Declares hashing either a file path or a stream, returning the hash as a string.
 */
using System.IO;

namespace RenroFen.Services
{
    public interface IMD5Service
    {
        string ComputeHashForFile(string path);

        string ComputeHashForStream(Stream stream);
    }
}
