/*
 * Holds an album Guid and the picture paths already loaded from the project.
 */
using System;
using System.Collections.Generic;

namespace RenroFen.Parameters
{
    public class AlbumParameter
    {
        public Guid AlbumGuid { get; set; }

        public List<string> PicturePathsLoadedFromProject { get; set; }
    }
}
