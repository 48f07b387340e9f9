/*
 * Carries only IdKeyProject, which is the Guid of a project.
 */
using System;

namespace RenroFen.Parameters
{
    public class ProjectContributorsParameter
    {
        public Guid IdKeyProject { get; set; }
    }
}
