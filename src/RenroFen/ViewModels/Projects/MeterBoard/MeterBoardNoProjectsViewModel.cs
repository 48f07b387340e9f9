/*
 * Shows the no-projects screen: a bullet list read from a localized resource and two commands that
 * each replace this screen with another one, passing along the BoardParameter stored in Prepare.
 * Closing leads to MeterBoardCreateViewModel, and the Z-plan command leads to
 * MeterBoardConfiguratorViewModel.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Input;
using Acr.UserDialogs;
using Message.Portable.Resources;
using MvvmCross.Commands;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using RenroFen.Extensions;
using RenroFen.Parameters;
using RenroFen.Results;
using RenroFen.Services;
using RenroFen.ViewModels.Projects.MeterBoard;

namespace RenroFen.ViewModels.Projects.MeterBoard {
  public class MeterBoardNoProjectsViewModel : BaseNavigationViewModel<BoardParameter, EmptyResult> {
    public MeterBoardNoProjectsViewModel(IMvxLogProvider logProvider, IMvxNavigationService navigationService, IUserDialogs userDialogs, IAnalyticsService analyticsService) : base(logProvider, navigationService, userDialogs, analyticsService) {}

    /// <summary>
    /// Rebuilt on every read from the resource text, so each read returns a new list; blank or
    /// missing text gives an empty list.
    /// </summary>
    public List<string> Bullets {
      get {
        string text = AppResources.MeterboardNoProjectScreenBullets;

        if (string.IsNullOrWhiteSpace(text))
          return new List<string>();

        // "\r\n" is tried first so a Windows line break counts as one break, and blank lines are
        // dropped, so "A\r\n\r\nB" yields ["A", "B"].
        return Regex.Split(text, "\r\n|\r|\n").Where(line => !string.IsNullOrWhiteSpace(line)).ToList();
      }
    }

    public ICommand OpenZPlanCommand {
      get => _openZPlanCommand;
      set => SetProperty(ref _openZPlanCommand, value);
    }

    /// <summary>
    /// Both navigation handlers pass this stored parameter on unchanged, so Prepare must run before
    /// either command fires.
    /// </summary>
    public override void Prepare(BoardParameter parameter) => _parameter = parameter;

    protected override void SetupCommands() {
      base.SetupCommands();
      OpenZPlanCommand = new MvxAsyncCommand(OnOpenZPlanCommandAsync, CanExecute);
    }

    protected override async System.Threading.Tasks.Task OnCloseCommandAsync() => await NavigationService.ReplaceImmediatelyAsync<MeterBoardCreateViewModel, BoardParameter>(_parameter, true);

    private async System.Threading.Tasks.Task OnOpenZPlanCommandAsync() => await NavigationService.ReplaceImmediatelyAsync<MeterBoardConfiguratorViewModel, BoardParameter>(_parameter, false);

    #region Fields

    private ICommand _openZPlanCommand;
    private BoardParameter _parameter;

    #endregion Fields
  }
}
