/*
 * Declares repository setup, told through hasDeepValvovan which setup to use.
 */
using System.Collections.Concurrent;

namespace DataLayer.Valvovan.Repository
{
    public interface ISetupValvovanRepository
    {
        void SetupRepository(bool hasDeepValvovan);
    }
}
