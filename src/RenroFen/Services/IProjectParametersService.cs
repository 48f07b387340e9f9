/*
 * Supplies the project parameters through one call that takes no arguments.
 */
using DataLayer.Portable.Installation;

namespace RenroFen.Services
{
    public interface IProjectParametersService
    {
        IProjectParameters GetProjectParameters();
    }
}
