/*
 * Carries only the Guid of the project whose pictures are shown.
 */
using System;

namespace RenroFen.Parameters
{
    public class ProjectPicturesParameter
    {
        public Guid ProjectGuid { get; set; }
    }
}
