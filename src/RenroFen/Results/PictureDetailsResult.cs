/*
 * Reports the deleted project pictures as a sequence of strings.
 */
using System.Collections.Generic;

namespace RenroFen.Results
{
    public class PictureDetailsResult
    {
        public IEnumerable<string> DeletedProjectPicturesList { get; set; }
    }
}
