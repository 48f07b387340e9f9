/*
 * Declares install checks, downloading and opening for an IExternalProgram, plus opening social
 * media and device settings.
 */
using DataLayer.Portable.Catalog;

namespace RenroFen.Services
{
    public interface IExternalProgramService
    {
        bool IsInstalled(IExternalProgram program);

        void Download(IExternalProgram program);

        void Open(IExternalProgram program);

        void OpenSocialMedia(IExternalProgram program);

        void OpenDeviceSettings();
    }
}
