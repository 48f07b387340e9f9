// Stand-in for FFImageLoading.Svg.Forms (not served here): the SVG image view, a CachedImage as 009 uses it.
using FFImageLoading.Forms;

namespace FFImageLoading.Svg.Forms
{
    public class SvgCachedImage : CachedImage
    {
    }
}
