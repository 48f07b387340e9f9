/*
 * Gets a photo as a FileResult, picked or taken; check IsCameraAvailable before TakePhotoAsync.
 */
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace RenroFen.Services
{
    public interface IMediaPickerService
    {
        bool IsCameraAvailable { get; }
        Task<FileResult> PickPhotoAsync();
        Task<FileResult> TakePhotoAsync();
    }
}
