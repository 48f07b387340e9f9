/*
 * Carries the Guids of the conflicting projects to be listed.
 */
using System;
using System.Collections.Generic;

namespace RenroFen.Parameters
{
    public class ProjectConflictListParameter
    {
        public List<Guid> ConflictProjects { get; set; }
    }
}
