/*
 * Carries only the Guid of the project whose contributors are listed.
 */
using System;

namespace RenroFen.Parameters
{
    public class ContributorsListParameter
    {
        public Guid ProjectGuid { get; set; }
    }
}
