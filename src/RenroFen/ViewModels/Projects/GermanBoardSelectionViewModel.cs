/*
 * A selection screen that takes a board parameter in Prepare and reuses it for two routes:
 * creating a meter board, or opening the board creation mode screen for a new non-meter board.
 * While the view is visible it follows connectivity changes and toggles a no-connection banner,
 * and it stops following them when the view disappears. The meter board route needs Internet
 * access; without it the user gets an alert and stays on this screen. Both commands are built in
 * SetupCommands with the same CanExecute predicate.
 */
namespace RenroFen.ViewModels.Projects {
    using System.Threading.Tasks;
    using MvvmCross.Commands;
    using MvvmCross.Exceptions;
    using MvvmCross.Logging;
    using MvvmCross.Navigation;

    using Acr.UserDialogs;

    using RenroFen.Extensions;
    using RenroFen.Parameters;
    using RenroFen.Results;
    using RenroFen.Services;
    using RenroFen.ViewModels;

    using Xamarin.Essentials;
    using System.Windows.Input;
    using RenroFen.ViewModels.Projects.MeterBoard;
    using System;
    using Message.Portable.Resources;

    public class GermanBoardSelectionViewModel : BaseNavigationViewModel<BoardParameter, EmptyResult> {

        /* --- FIELDS --- */
        private readonly IProjectStateService _projectStateService;
        private ICommand _goToMeterBoardCommand;
        private ICommand _goToBoardsSummaryCommand;
        private bool _isBannerNoConnectionVisible;
        /// <summary>
        /// Stored by Prepare and read by both navigation handlers, so Prepare must run before
        /// either command executes.
        /// </summary>
        private BoardParameter _parameter;

        /* --- CONSTRUCTORS --- */
        public GermanBoardSelectionViewModel(
            IMvxLogProvider logProvider,
            IMvxNavigationService navigationService,
            IUserDialogs userDialogs,
            IAnalyticsService analyticsService,
            IProjectStateService projectStateService) : base(logProvider, navigationService, userDialogs, analyticsService) {

            _projectStateService = projectStateService;
        }



        /* --- PROPERTIES --- */
        public string ProjectName { 
            // Yields null when the state service holds no project.
            get => _projectStateService.Project?.Name; 
        }

        public ICommand GoToMeterBoardCommand {
            get => _goToMeterBoardCommand;
            set => this.SetProperty(ref _goToMeterBoardCommand, value);
        }

        public ICommand GoToBoardsSummaryCommand {
            get => _goToBoardsSummaryCommand;
            set => this.SetProperty(ref _goToBoardsSummaryCommand, value);
        }

        public bool IsBannerNoConnectionVisible {
            get => _isBannerNoConnectionVisible;
            set => this.SetProperty(ref _isBannerNoConnectionVisible, value);
        }


        /* --- METHODS --- */

        public override void Prepare(BoardParameter parameter) {
            _parameter = parameter;
        }

        public override void ViewAppearing() {
            base.ViewAppearing();

            // Any state other than full Internet access, such as local-only or constrained, shows
            // the banner.
            IsBannerNoConnectionVisible = Connectivity.NetworkAccess != NetworkAccess.Internet;
            // Removing before adding keeps a single subscription if ViewAppearing runs twice
            // without a ViewDisappearing in between.
            Connectivity.ConnectivityChanged -= Connectivity_ConnectivityChanged;
            Connectivity.ConnectivityChanged += Connectivity_ConnectivityChanged;
        }

        public override void ViewDisappearing() {
            base.ViewDisappearing();

            // The event is static, so unsubscribing here also stops it from keeping this view
            // model alive.
            Connectivity.ConnectivityChanged -= Connectivity_ConnectivityChanged;
        }

        protected override void SetupCommands() {
            GoToMeterBoardCommand = new MvxAsyncCommand(OnGoToMeterBoardCommandAsync, CanExecute);
            GoToBoardsSummaryCommand = new MvxAsyncCommand(OnGoToBoardsSummaryCommandAsync, CanExecute);

            base.SetupCommands();
        }

        private async Task OnGoToMeterBoardCommandAsync() {
            // Reads connectivity at tap time instead of trusting the banner flag, so a change that
            // has not yet reached the handler still blocks navigation.
            if(Connectivity.NetworkAccess != NetworkAccess.Internet) {
                await UserDialogs.AlertAsync(AppResources.BoardTypeGermanSelectionScreenNoInternetPopupText, AppResources.BoardTypeGermanSelectionScreenNoInternetPopupTitle);
                return;
            }

            // Forwards the received parameter unchanged to the meter board creation screen.
            await NavigationService.ReplaceImmediatelyAsync<MeterBoardCreateViewModel, BoardParameter>(_parameter, false);
        }

        private async Task OnGoToBoardsSummaryCommandAsync() {
            // Copies the node and back-steps hint from the received parameter and marks the node
            // as new and not a meter board.
            await NavigationService.Navigate<BoardCreationModeViewModel, BoardCreationParameter>(new BoardCreationParameter {
                DistributionBoardNode = _parameter.DistributionBoardNode,
                MultipleBackStepsPresentationHint = _parameter.MultipleBackStepsPresentationHint,
                IsNewDistributionBoardNode = true,
                IsMeterBoard = false,
            });
        }

        /// <summary>
        /// Re-reads the static NetworkAccess instead of using the event arguments, applying the
        /// same rule as ViewAppearing.
        /// </summary>
        private void Connectivity_ConnectivityChanged(object sender, ConnectivityChangedEventArgs e) {
            IsBannerNoConnectionVisible = Connectivity.NetworkAccess != NetworkAccess.Internet;
        }
    }
}
