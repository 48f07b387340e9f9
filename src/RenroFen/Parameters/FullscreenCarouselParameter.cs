/*
 * Lists the image file names for a titled carousel and the position to start at.
 */
using System.Collections.Generic;

namespace RenroFen.Parameters
{
    public class FullscreenCarouselParameter
    {
        public string Title { get; set; }

        public IEnumerable<string> ImageFileNames { get; set; }

        public int ImagePosition { get; set; }
    }
}
