/*
 * Backs the rename-album input popup. ViewAppearing fills the popup labels from app resources and
 * seeds the input with the current AlbumTitle, so AlbumTitle and AlbumGuid must be set before the
 * popup appears. OnSaveAsync trims the entry, keeps it between 1 and 50 characters, and renames
 * the album through the album service. It finishes with the new title and returns true only after
 * a successful rename.
 */
using System;
using System.Threading.Tasks;
using DataLayer.Valvovan.Device;
using MvvmCross.Navigation;
using RenroFen.Services;
using RenroFen.ViewModels.Controls.Popups;

namespace RenroFen.ViewModels.Showroom
{
    public class RenameAlbumViewModel : InputPromptPopupBaseViewModel
    {
        private const int ConstantAlbumTitleMinLength = 1;
        private const int ConstantAlbumTitleMaxLength = 50;

        private readonly IAlbumService _albumService;

        private string _albumTitle;
        private Guid _albumGuid;

        public RenameAlbumViewModel(IMvxNavigationService navigationService, IAlbumService albumService) : base(navigationService)
        {
            _albumService = albumService;
        }

        public string AlbumTitle
        {
            get => _albumTitle;
            set => SetProperty(ref _albumTitle, value);
        }

        public Guid AlbumGuid
        {
            get => _albumGuid;
            set => SetProperty(ref _albumGuid, value);
        }

        public override void ViewAppearing()
        {
            base.ViewAppearing();

            Title = Message.Portable.Resources.AppResources.AlbumRenamePopUpTitle;
            SubTitle = Message.Portable.Resources.AppResources.AlbumRenamePopUpTextBox;
            Input = AlbumTitle;
            OkButtonText = Message.Portable.Resources.AppResources.AlbumRenamePopUpOK;
            CancelButtonText = Message.Portable.Resources.AppResources.GlobalCancel;
        }

        public override async Task<bool> OnSaveAsync(string input)
        {
            // AlbumTitle takes the trimmed input even when it then fails validation.
            AlbumTitle = SanitiseEntry(input);

            if (AlbumTitle.Length < ConstantAlbumTitleMinLength)
            {
                // Validation errors are shown by replacing SubTitle; returning false means no
                // rename is made and Finish is not called.
                SubTitle = Message.Portable.Resources.AppResources.AlbumNameIsMandatory;

                return false;
            }

            if (AlbumTitle.Length > ConstantAlbumTitleMaxLength)
            {
                // For example, a 51-character title fails here and the message is filled with "1"
                // and "50".
                SubTitle = string.Format(Message.Portable.Resources.AppResources.ShowroomScreenAlbumNameErrorText, ConstantAlbumTitleMinLength.ToString(), ConstantAlbumTitleMaxLength.ToString());

                return false;
            }

            await _albumService.RenameAlbumAsync(new Album { AlbumName = AlbumTitle, Guid = AlbumGuid });

            // Passes the trimmed title on as the popup's result.
            Finish(AlbumTitle);

            return true;
        }

        private string SanitiseEntry(string entry)
        {
            return string.IsNullOrEmpty(entry) ? string.Empty : entry.Trim();
        }
    }
}
