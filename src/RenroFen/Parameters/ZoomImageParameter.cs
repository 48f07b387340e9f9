/*
 * Carries the list of image strings to show zoomed.
 */
using System.Collections.Generic;

namespace RenroFen.Parameters
{
    public class ZoomImageParameter
    {
        public List<string> Images { get; set; }
    }
}
