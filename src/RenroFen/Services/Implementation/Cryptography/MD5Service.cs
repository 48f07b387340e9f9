/*
 * Computes MD5 digests of a file or a stream and returns them as Base64 text, 24 characters for
 * the 16-byte hash.
 */
using System;
using System.IO;
using System.Security.Cryptography;

namespace RenroFen.Services.Implementation.Cryptography
{
    public class MD5Service : IMD5Service
    {
        public string ComputeHashForFile(string path)
        {
            string result = null;

            // A missing path returns null instead of throwing, so callers must check for null.
            if (File.Exists(path))
            {
                using (Stream file = File.OpenRead(path))
                {
                    using (MD5 md5 = MD5.Create())
                    {
                        result = Convert.ToBase64String(md5.ComputeHash(file));
                    }
                }
            }

            return result;
        }

        public string ComputeHashForStream(Stream stream)
        {
            string result = null;
            // Rewinding makes the hash cover the whole stream whatever its position, so the stream
            // must support seeking; afterwards it is left at its end.
            stream.Seek(0, SeekOrigin.Begin);

            using (MD5 md5 = MD5.Create())
            {
                result = Convert.ToBase64String(md5.ComputeHash(stream));
            }

            return result;
        }
    }
}
