/*
 * Returns the synchronized project headers together with a flag that marks a network error.
 */
using System.Collections.Generic;
using DataLayer.Portable.Installation;

namespace RenroFen.Results
{
    public class ProjectSynchronizationResult
    {
        public List<IProjectHeader> ProjectHeaders { get; set; }
        public bool HasNetworkError { get; set; }
    }
}
