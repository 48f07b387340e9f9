/*
 * Presents an error raised while opening a meter board project and reports the user's choice back
 * to the caller. Prepare turns the error type into a message and decides which buttons are
 * visible. Each command then closes the screen with a MeterBoardOpenProjectErrorResult whose
 * IsTryAgainSelected tells the caller whether to retry. A connection error offers Try Again and
 * Cancel, while project errors offer only choosing another project.
 */
using System.Threading.Tasks;
using System.Windows.Input;
using Message.Portable.Resources;
using MvvmCross.Commands;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using RenroFen.Parameters;
using RenroFen.Results;
using RenroFen.Services;
using RenroFen.ViewModels.Projects.MeterBoard;
using Acr.UserDialogs;

namespace RenroFen.ViewModels.Projects.MeterBoard {
  public class MeterBoardOpenProjectErrorViewModel : BaseNavigationViewModel<MeterBoardOpenProjectErrorParameter, MeterBoardOpenProjectErrorResult> {
    public MeterBoardOpenProjectErrorViewModel(IMvxLogProvider logProvider, IMvxNavigationService navigationService, IUserDialogs userDialogs, IAnalyticsService analyticsService) : base(logProvider, navigationService, userDialogs, analyticsService) {}

    public string Message {
      get => _message;
      set => SetProperty(ref _message, value);
    }

    /// <summary>
    /// The visibility flags start false and are only ever switched on in Prepare.
    /// </summary>
    public bool IsTryAgainVisible {
      get => _isTryAgainVisible;
      set => SetProperty(ref _isTryAgainVisible, value);
    }

    public bool IsCancelVisible {
      get => _isCancelVisible;
      set => SetProperty(ref _isCancelVisible, value);
    }

    public bool IsSelectAnotherProjectVisible {
      get => _isSelectAnotherProjectVisible;
      set => SetProperty(ref _isSelectAnotherProjectVisible, value);
    }

    public ICommand TryAgainCommand {
      get => _tryAgainCommand;
      set => SetProperty(ref _tryAgainCommand, value);
    }

    public ICommand CancelCommand {
      get => _cancelCommand;
      set => SetProperty(ref _cancelCommand, value);
    }

    public ICommand SelectAnotherProjectCommand {
      get => _selectAnotherProjectCommand;
      set => SetProperty(ref _selectAnotherProjectCommand, value);
    }

    /// <summary>
    /// Any type not listed, such as None, falls to default, which leaves Message null and all three
    /// buttons hidden.
    /// </summary>
    public override void Prepare(MeterBoardOpenProjectErrorParameter parameter) {
      switch (parameter.ErrorType) {
        // Only this case offers a retry; the other cases describe a problem with the project
        // itself.
        case MeterBoardOpenProjectErrorType.NoConnection:
          Message = AppResources.MeterboardOpenProjectErrorNoConnection;
          IsTryAgainVisible = true;
          IsCancelVisible = true;
          break;
        case MeterBoardOpenProjectErrorType.ProjectNotFound:
          Message = AppResources.MeterboardOpenProjectErrorProjectNotFound;
          IsSelectAnotherProjectVisible = true;
          break;
        case MeterBoardOpenProjectErrorType.ProjectNotCompatible:
          Message = AppResources.MeterboardOpenProjectErrorProjectNotCompatible;
          IsSelectAnotherProjectVisible = true;
          break;
        case MeterBoardOpenProjectErrorType.ProjectNotSupported:
          Message = AppResources.MeterboardOpenProjectErrorProjectNotSupported;
          IsSelectAnotherProjectVisible = true;
          break;
        default:
          break;
      }
    }

    protected override void SetupCommands() {
      TryAgainCommand = new MvxAsyncCommand(OnTryAgainAsync, CanExecute);
      CancelCommand = new MvxAsyncCommand(OnCancelAsync, CanExecute);
      // Shares the cancel handler, so choosing another project returns IsTryAgainSelected false,
      // and the caller cannot tell it apart from Cancel.
      SelectAnotherProjectCommand = new MvxAsyncCommand(OnCancelAsync, CanExecute);
      base.SetupCommands();
    }

    /// <summary>
    /// The caller awaits this result, and true asks it to run the open attempt again.
    /// </summary>
    private async Task OnTryAgainAsync() => await NavigationService.Close(this, new MeterBoardOpenProjectErrorResult {IsTryAgainSelected = true});

    /// <summary>
    /// False tells the caller to stop; it is the result for both Cancel and Select Another Project.
    /// </summary>
    private async Task OnCancelAsync() => await NavigationService.Close(this, new MeterBoardOpenProjectErrorResult {IsTryAgainSelected = false});

    #region Fields

    private string _message;
    private bool _isTryAgainVisible;
    private bool _isCancelVisible;
    private bool _isSelectAnotherProjectVisible;
    private ICommand _tryAgainCommand;
    private ICommand _cancelCommand;
    private ICommand _selectAnotherProjectCommand;

    #endregion Fields
  }
}
