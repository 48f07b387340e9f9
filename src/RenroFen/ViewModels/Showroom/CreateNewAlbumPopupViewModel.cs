/*
 * Drives the "new album" popup shown over the copy-pictures screen. SetupViewModel runs the
 * appearing lifecycle by hand, which loads a default album name, and then rebuilds the commands.
 * When confirmed, the name is trimmed and checked to be 1 to 50 characters long. A valid name
 * hides the popup, creates an album under a fresh Guid, and hands that Guid and name to
 * ParentViewModel.CopyPicturesToAlbumAsync. Cancelling only hides the popup through the parent.
 */
using Acr.UserDialogs;
using DataLayer.Valvovan.Device;
using MvvmCross.Commands;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using RenroFen.Results;
using RenroFen.Services;
using System.Threading.Tasks;
using System.Windows.Input;

namespace RenroFen.ViewModels.Showroom

{
    public class CreateNewAlbumPopupViewModel : BaseNavigationViewModelResult<EmptyResult>
    {
        private const int ConstantAlbumNameMinLength = 1;
        private const int ConstantAlbumNameMaxLength = 50;
        private readonly IAlbumService _albumService;
        private string _albumName;
        private string _errorMessage;
        /// <summary>
        /// Starts true so no error shows before the first validation.
        /// </summary>
        private bool _isAlbumNameValid = true;
        private ICommand _validateNewAlbumCommand;
        private ICommand _closePopupCommand;

        public CreateNewAlbumPopupViewModel(IMvxLogProvider logProvider,
           IMvxNavigationService navigationService,
           IUserDialogs userDialogs,
           IAnalyticsService analyticsService,
           IAlbumService albumService)
           : base(logProvider, navigationService, userDialogs, analyticsService)
        {
            _albumService = albumService;
        }

        /// <summary>
        /// Must be set before either command runs; both commands dereference it to hide the popup,
        /// and the confirm command also uses it to start the copy.
        /// </summary>
        public CopyAlbumPicturesViewModel ParentViewModel { get; set; }

        public override async void ViewAppeared()
        {
            if (IsClosed)
            {
                return;
            }

            base.ViewAppeared();
            // Prefills the entry with a default name from the album service each time the popup is
            // set up.
            AlbumName = await _albumService.GetAlbumNameAsync();
        }

        public void SetupViewModel()
        {
            // Runs the lifecycle in order because the popup is never navigated to; the
            // ViewAppeared call is not awaited, so the default name arrives after SetupViewModel
            // returns.
            ViewAppearing();
            ViewAppeared();
            SetupCommands();
        }

        public ICommand ValidateNewAlbumCommand
        {
            get => _validateNewAlbumCommand;
            set => SetProperty(ref _validateNewAlbumCommand, value);
        }

        public ICommand ClosePopupCommand
        {
            get => _closePopupCommand;
            set => SetProperty(ref _closePopupCommand, value);
        }

        public string AlbumName
        {
            get => _albumName;
            set => SetProperty(ref _albumName, value);
        }

        public string ErrorMessage
        {
            get => _errorMessage;
            set => SetProperty(ref _errorMessage, value);
        }

        public bool IsAlbumNameValid
        {
            get => _isAlbumNameValid;
            set => SetProperty(ref _isAlbumNameValid, value);
        }

        protected override void SetupCommands()
        {
            ValidateNewAlbumCommand = new MvxAsyncCommand(ValidateNewAlbumAsync, CanExecute);
            ClosePopupCommand = new MvxCommand(DoClosePopupCommand);

            base.SetupCommands();
        }

        private void DoClosePopupCommand()
        {
            ParentViewModel.IsCreateNewAlbumPopupVisible = false;
        }

        private async Task ValidateNewAlbumAsync()
        {
            // Trimming runs first, so a name of only spaces becomes empty and fails the minimum
            // check. For example, "  Trip  " becomes "Trip" (4 characters, valid), while a
            // 51-character name fails the maximum check.
            AlbumName = SanitiseEntry(AlbumName);

            if (AlbumName.Length < ConstantAlbumNameMinLength)
            {
                IsAlbumNameValid = false;
                ErrorMessage = Message.Portable.Resources.AppResources.AlbumNameIsMandatory;
            }
            else if (AlbumName.Length > ConstantAlbumNameMaxLength)
            {
                IsAlbumNameValid = false;
                // The error text is filled with the limits as strings, "1" and "50".
                ErrorMessage = string.Format(Message.Portable.Resources.AppResources.ShowroomScreenAlbumNameErrorText, ConstantAlbumNameMinLength.ToString(), ConstantAlbumNameMaxLength.ToString());
            }
            else
            {
                IsAlbumNameValid = true;
                // The popup is hidden before the album is created, so the awaits that follow run
                // with the popup already closed.
                ParentViewModel.IsCreateNewAlbumPopupVisible = false;

                var newGuid = System.Guid.NewGuid();
                await _albumService.CreateAlbumAsync(new Album { AlbumName = AlbumName,Guid = newGuid });

                // Copies into the album just created, using the trimmed name for the close result.
                ParentViewModel.CopyPicturesToAlbumAsync(newGuid, AlbumName);
            }
        }

        private string SanitiseEntry(string entry)
        {
            return string.IsNullOrEmpty(entry) ? string.Empty : entry.Trim();
        }
    }
}
