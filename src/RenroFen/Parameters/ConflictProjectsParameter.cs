/*
 * Carries the Guids of the projects listed as conflicting.
 */
using System;
using System.Collections.Generic;

namespace RenroFen.Parameters
{
    public class ConflictProjectsParameter
    {
        public List<Guid> ConflictProjects { get; set; }
    }
}
