/*
 * Declares a validity check on a flag's from and until strings, and text lookup by flag type.
 */
using DataLayer.Valvovan.Catalog;

namespace RenroFen.Services
{
    public interface IValvovanProductFlagService
    {
        bool IsFlagValid(string validFrom, string validUntil);

        string GetFlagText(ValvovanProductFlagType flagType);
    }
}
