// Stand-in for FFImageLoading (not served here): a custom source of image data (008's SVG resolver).
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace FFImageLoading.Work
{
    public interface IDataResolver
    {
        Task<Stream> Resolve(string identifier, TaskParameter parameters, CancellationToken token);
    }
}
