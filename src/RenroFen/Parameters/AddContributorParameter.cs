/*
 * Carries only the Guid of the project that gets a new contributor.
 */
using System;

namespace RenroFen.Parameters
{
    public class AddContributorParameter
    {
        public Guid ProjectGuid { get; set; }
    }
}
