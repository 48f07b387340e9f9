/*
 * Carries the Guid and the name of the new project.
 */
using System;

namespace RenroFen.Parameters
{
    public class CreateNewProjectParameter
    {
        public Guid ProjectGuid { get; set; }

        public string ProjectName { get; set; }
    }
}
