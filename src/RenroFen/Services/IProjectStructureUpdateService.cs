/*
 * Checks a project model's structure, updates it, and returns a ProjectStructureUpdateResult.
 */
using RenroFen.Models;

namespace RenroFen.Services
{
    public interface IProjectStructureUpdateService
    {
        ProjectStructureUpdateResult CheckAndUpdateStructure(ProjectModel projectModel);
    }
}
