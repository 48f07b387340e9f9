/*
 * Outcome of a project structure update. An update counts as performed only when the version it
 * reached is set; the parameterless constructor leaves it null.
 */
using System;

namespace RenroFen.Services
{
    public class ProjectStructureUpdateResult
    {
        public ProjectStructureUpdateResult()
        {            
        }

        public ProjectStructureUpdateResult(Version updatedVersion)
        {
            UpdatedVersion = updatedVersion;
        }

        public Version UpdatedVersion { get; set; }

        public bool IsAnyUpdatePerformed => UpdatedVersion != null;
    }
}
