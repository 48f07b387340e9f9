/*
 * Identifies a project by its Guid and carries its display name.
 */
using System;

namespace RenroFen.Parameters
{
    public class ContributorsParameter
    {
        public string ProjectName { get; set; }

        public Guid ProjectGuid { get; set; }
    }
}
