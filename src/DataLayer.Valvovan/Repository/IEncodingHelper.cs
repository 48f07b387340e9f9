/*
 * Exposes ASCII and default ANSI encodings and a string normalizer.
 */
using System.Text;

namespace DataLayer.Valvovan.Repository
{
    public interface IEncodingHelper
    {
        Encoding Ascii { get; }
        Encoding DefaultAnsi { get; }
        string NormalizeString(string text);
    }
}
