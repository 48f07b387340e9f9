/*
 * Runs the screen that names an album, either a new one or an existing one being renamed, and then
 * moves on to adding pictures to it. Prepare decides the mode from the passed Guid: Guid.Empty
 * means a new album with a default name; any other value loads that album's name. The create
 * command validates the trimmed name, makes sure storage write permission is held, creates or
 * renames the album, and navigates to the add-picture screen in a way that differs between iOS and
 * Android. Closing asks for confirmation only in new-album mode.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Acr.UserDialogs;
using DataLayer.Valvovan.Device;
using MvvmCross.Commands;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using RenroFen.Extensions;
using RenroFen.Hints;
using RenroFen.Parameters;
using RenroFen.Results;
using RenroFen.Services;
using Xamarin.Essentials;
using Xamarin.Forms;
using PermissionStatus = Xamarin.Essentials.PermissionStatus;

namespace RenroFen.ViewModels.Showroom
{
    public class CreateNewAlbumViewModel : BaseNavigationViewModel<CreateNewAlbumParameter, EmptyResult>
    {
        private const int ConstantAlbumNameMinLength = 1;
        private const int ConstantAlbumNameMaxLength = 50;
        private readonly IAlbumService _albumService;
        private readonly IAnalyticsService _analyticsService;
        private string _albumName;
        private string _errorMessage;
        private bool _isAlbumNameValid;
        private Guid _albumGuid;
        private ICommand _createAlbumCommand;
        private ICommand _showErrorMessageCommand;
        private CreateNewAlbumPresentationHint _createNewAlbumPresentationHint;

        public CreateNewAlbumViewModel(IMvxLogProvider logProvider,
            IMvxNavigationService navigationService,
            IUserDialogs userDialogs,
            IAnalyticsService analyticsService,
            IAlbumService albumService)
            : base(logProvider, navigationService, userDialogs, analyticsService)
        {
            _albumService = albumService;
            IsAlbumNameValid = true;
            // The hint is reused for each iOS navigation to the add-picture screen.
            _createNewAlbumPresentationHint = new CreateNewAlbumPresentationHint();
            _analyticsService = analyticsService;
        }

        public string AlbumName
        {
            get => _albumName;
            set
            {
                // Every assignment clears the error state and refreshes CanCreateAlbum and the
                // create command's CanExecute, including the trimmed assignment made inside
                // DoCreateCommandAsync before it sets validity again.
                IsAlbumNameValid = true;
                SetProperty(ref _albumName, value);
                RaisePropertyChanged(() => CanCreateAlbum);
                (CreateAlbumCommand as IMvxCommand)?.RaiseCanExecuteChanged();
            }
        }

        public Guid AlbumGuid
        {
            get => _albumGuid;
            set => SetProperty(ref _albumGuid, value);
        }

        public bool IsAlbumNameValid
        {
            get => _isAlbumNameValid;
            set => SetProperty(ref _isAlbumNameValid, value);
        }

        public string ErrorMessage
        {
            get => _errorMessage;
            set => SetProperty(ref _errorMessage, value);
        }

        /// <summary>
        /// Drives whether the create button is enabled.
        /// </summary>
        public bool CanCreateAlbum => !AlbumName.IsNullOrWhiteSpace();

        public ICommand CreateAlbumCommand
        {
            get => _createAlbumCommand;
            set => SetProperty(ref _createAlbumCommand, value);
        }

        public ICommand ShowErrorMessageCommand
        {
            get => _showErrorMessageCommand;
            set => SetProperty(ref _showErrorMessageCommand, value);
        }

        public override async void ViewAppearing()
        {
            if (IsClosed)
            {
                return;
            }

            base.ViewAppearing();
        }

        public override async void Prepare(CreateNewAlbumParameter parameter)
        {
            // Guid.Empty selects new-album mode; this value also decides the close behaviour and
            // whether the create command creates or renames.
            AlbumGuid = parameter.Guid;

            if (AlbumGuid != Guid.Empty)
            {
                AlbumName = await _albumService.GetAlbumNameByGuidAsync(AlbumGuid);
            }
            else
            {
                AlbumName = await _albumService.GetAlbumNameAsync();
            }
        }

        protected override async Task OnCloseCommandAsync()
        {
            // An existing album closes at once; in new-album mode the user must confirm. IsClosing
            // is set before Close in both paths.
            if (AlbumGuid != Guid.Empty)
            {
                IsClosing = true;
                await NavigationService.Close(this);
            }
            else
            {
                if (await UserDialogs.ConfirmAsync(Message.Portable.Resources.AppResources.ShowroomScreenCloseViewQuestion,
                    null,
                    Message.Portable.Resources.AppResources.GlobalYes,
                    Message.Portable.Resources.AppResources.GlobalNo))
                {
                    IsClosing = true;
                    await NavigationService.Close(this);
                }
            }
        }

        protected override void SetupCommands()
        {
            // CanExecute is raised again from the AlbumName setter, so the button state follows
            // the name.
            CreateAlbumCommand = new MvxAsyncCommand(DoCreateCommandAsync, () => { return CanCreateAlbum; });

            ShowErrorMessageCommand = new MvxCommand(OnShowErrorMessage, CanExecute);

            base.SetupCommands();
        }

        private void OnShowErrorMessage()
        {
            // Only flags an error for an empty or whitespace name; otherwise it leaves the current
            // state unchanged.
            if (string.IsNullOrWhiteSpace(AlbumName))
            {
                IsAlbumNameValid = false;
                ErrorMessage = Message.Portable.Resources.AppResources.AlbumNameIsMandatory;
            }
        }

        private async Task DoCreateCommandAsync()
        {
            // The length checks below run on the trimmed name: "   " becomes "" and fails the
            // minimum, while 51 or more characters fail the maximum of 50.
            AlbumName = SanitiseEntry(AlbumName);

            if (AlbumName.Length < ConstantAlbumNameMinLength)
            {
                IsAlbumNameValid = false;
                ErrorMessage = Message.Portable.Resources.AppResources.AlbumNameIsMandatory;
            }
            else if (AlbumName.Length > ConstantAlbumNameMaxLength)
            {
                IsAlbumNameValid = false;
                ErrorMessage = string.Format(Message.Portable.Resources.AppResources.ShowroomScreenAlbumNameErrorText, ConstantAlbumNameMinLength.ToString(), ConstantAlbumNameMaxLength.ToString());
            }
            else
            {
                IsAlbumNameValid = true;

                if (await HasPermissionAsync())
                {
                    // After the first creation AlbumGuid holds the new Guid, so running the
                    // command again renames that album instead of creating a second one.
                    if (AlbumGuid == Guid.Empty)
                    {
                        AlbumGuid = Guid.NewGuid();
                        await _albumService.CreateAlbumAsync(new Album { AlbumName = AlbumName, Guid = AlbumGuid });
                    }
                    else
                    {
                        await _albumService.RenameAlbumAsync(new Album { AlbumName = AlbumName, Guid = AlbumGuid });
                    }

                    var addAlbumPictureParameter = new AddAlbumPictureParameter()
                    {
                        Guid = AlbumGuid,
                        IsFromCreatingAlbum = true
                    };

                    AddAlbumPictureResult result = null;

                    // On iOS the add-picture screen is pushed and awaited for a result. On Android
                    // this screen is replaced, so result stays null and the name refresh below is
                    // skipped.
                    if (Device.RuntimePlatform == Device.iOS)
                    {
                        await NavigationService.ChangePresentation(_createNewAlbumPresentationHint);
                        result = await NavigationService.Navigate<AddAlbumPictureViewModel, AddAlbumPictureParameter, AddAlbumPictureResult>(addAlbumPictureParameter);
                    }
                    else if (Device.RuntimePlatform == Device.Android)
                    {
                        await NavigationService.ReplaceImmediatelyAsync<AddAlbumPictureViewModel, AddAlbumPictureParameter>(addAlbumPictureParameter);
                    }

                    if (result != null)
                    {
                        // A returned album Guid reloads that album's name; an empty Guid clears
                        // the name field.
                        if (result.Guid != System.Guid.Empty)
                        {
                            AlbumName = await _albumService.GetAlbumNameByGuidAsync(result.Guid);
                        }
                        else
                        {
                            AlbumName = string.Empty;
                        }
                    }
                }
                else
                {
                    // When permission is refused, the dialog offers Settings and OK; only Settings
                    // opens the app's settings page.
                    if (await UserDialogs.ConfirmAsync(Message.Portable.Resources.AppResources.AlbumScreenStoragePermissionSettings, null, Message.Portable.Resources.AppResources.GlobalSettings, Message.Portable.Resources.AppResources.GlobalOK))
                    {
                        AppInfo.ShowSettingsUI();
                    }
                }
            }
        }

        private string SanitiseEntry(string entry)
        {
            return string.IsNullOrEmpty(entry) ? string.Empty : entry.Trim();
        }

        private async Task<bool> HasPermissionAsync()
        {
            // Checks first and prompts only when storage write is not already granted; any status
            // other than Granted, including after the prompt, gives false.
            var status = await Permissions.CheckStatusAsync<Permissions.StorageWrite>();
            if (status != PermissionStatus.Granted)
            {
                status = await Permissions.RequestAsync<Permissions.StorageWrite>();
            }

            return status == PermissionStatus.Granted;
        }
    }
}
