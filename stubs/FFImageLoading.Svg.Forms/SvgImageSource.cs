// Stand-in for FFImageLoading.Svg.Forms (not served here): an SVG image source from an embedded resource or from markup.
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace FFImageLoading.Svg.Forms
{
    /// <summary>
    /// A stream source whose stream is the SVG document, so CachedImage reads it like any stream.
    /// </summary>
    public class SvgImageSource : StreamImageSource
    {
        /// <summary>
        /// The resource is looked up in the given assembly, else in the caller's.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static SvgImageSource FromResource(string resource, Assembly resolvingAssembly = null)
        {
            var assembly = resolvingAssembly ?? Assembly.GetCallingAssembly();
            return new SvgImageSource
            {
                Stream = _ => Task.FromResult(assembly.GetManifestResourceStream(resource)
                    ?? throw new FileNotFoundException("Embedded resource not found", resource))
            };
        }

        public static SvgImageSource FromSvgString(string svg)
        {
            return new SvgImageSource { Stream = _ => Task.FromResult<Stream>(new MemoryStream(Encoding.UTF8.GetBytes(svg))) };
        }
    }
}
