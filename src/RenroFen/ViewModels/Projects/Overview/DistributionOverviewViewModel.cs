/*
 * Drives rendering of the distribution overview picture. Activating the view model runs the load
 * command, which can build a vignette and then renders an SKPicture on a background task.
 * Deactivating or disappearing clears the overview service, and deactivating also cancels pending
 * work. Each load replaces the cancellation token source, and a render that finishes after a newer
 * load has started is discarded. CreateLoadSvgCommand must run before IsViewModelActive becomes
 * true, because the setter uses LoadSvgCommand directly.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Acr.UserDialogs;

using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Logging;
using MvvmCross.Navigation;

using Message.Portable.Resources;


using RenroFen.Results;
using RenroFen.Services;
using RenroFen.ViewModels.Items;
using SkiaSharp;

namespace RenroFen.ViewModels.Projects.Overview
{
    public class DistributionOverviewViewModel : BaseNavigationViewModelResult<EmptyResult>
    {

        private readonly IDistributionOverviewService _distributionOverviewService;
        /// <summary>
        /// Starts true so the view shows the computing state before the first render completes.
        /// </summary>
        private bool _isOverviewDataComputing = true;
        private bool _isViewModelActive;
        private SKPicture _svgPicture;
        private ICommand _loadSvgCommand;
        /// <summary>
        /// Source of the one load that is still allowed to publish its picture; each load replaces
        /// it, and CancelLoadSvg sets it to null.
        /// </summary>
        private CancellationTokenSource _cancellationTokenSource;

        public SKPicture SvgPicture
        {
            get => _svgPicture;
            set => SetProperty(ref _svgPicture, value);
        }

        public bool IsViewModelActive
        {
            get => _isViewModelActive;
            set
            {
                // Assigning the current value again does nothing, so a repeated true does not
                // restart the load.
                if (_isViewModelActive == value)
                    return;
                SetProperty(ref _isViewModelActive, value);
                if (!value)
                {
                    CancelLoadSvg();
                    _distributionOverviewService.Clear();
                    return;
                }

                // Passing true makes the load also build the vignette from the selectable fields.
                if (LoadSvgCommand.CanExecute(null))
                    LoadSvgCommand.Execute(true);
            }
        }

        public bool IsOverviewDataComputing
        {
            get => _isOverviewDataComputing;
            set => SetProperty(ref _isOverviewDataComputing, value);
        }

        public FieldSelectorViewModel FieldSelectorViewModel { get; set; }

        public ICommand LoadSvgCommand
        {
            get => _loadSvgCommand;
            set => SetProperty(ref _loadSvgCommand, value);
        }

        public DistributionOverviewViewModel(IMvxLogProvider logProvider
            , IMvxNavigationService navigationService
            , IUserDialogs userDialogs
            , IAnalyticsService analyticsService
            , IDistributionOverviewService distributionOverviewService
        ) :  base(logProvider
            , navigationService
            , userDialogs
            , analyticsService
        )
        {
            _distributionOverviewService = distributionOverviewService;
        }

        /// <summary>
        /// Runs the appearing lifecycle by hand and then activates the view model, which triggers
        /// the first load.
        /// </summary>
        public void SetupViewModel()
        {
            ViewAppearing();
            ViewAppeared();
            SetupCommands();
            IsViewModelActive = true;
        }

        public override void ViewAppeared()
        {
            if (IsClosed)
                return;
            base.ViewAppeared();
            AnalyticsService.TrackEvent("DistributionOverview");
        }

        public override void ViewDisappearing()
        {
            base.ViewDisappearing();
            _distributionOverviewService.Clear();
        }

        /// <summary>
        /// Создание комманда для отрисовки Svg.
        /// </summary>
        /// <param name="canExecute">Может ли выполнить команда</param>
        public void CreateLoadSvgCommand(Func<bool> canExecute)
        {
            // The command parameter is ignored by the can-execute check; only the supplied
            // delegate decides.
            LoadSvgCommand = new MvxAsyncCommand<bool>(LoadSvgAsync, _ => canExecute());
        }

        /// <summary>
        /// Команда отрисовывающая картинку для дистрибутивора
        /// </summary>
        /// <param name="isCreateVignetteNedded">Признак для отрисовки вигнетки</param>
        public async Task LoadSvgAsync(bool isCreateVignetteNedded = false)
        {
            // Invalidates any running render first, so its result is disposed instead of shown.
            CancelLoadSvg();

            IsOverviewDataComputing = true;

            // The old picture is released before rebuilding, so no picture is shown while the new
            // one is computed.
            SvgPicture?.Dispose();
            SvgPicture = null;

            await Task.Delay(50).ConfigureAwait(false);

            if (isCreateVignetteNedded)
                await _distributionOverviewService.CreateDistributionBoardVignetteAsync(FieldSelectorViewModel?.Fields?.Where(field => field.IsSelectable)).ConfigureAwait(false);

            var newCancellationTokenSource = new CancellationTokenSource();
            _cancellationTokenSource = newCancellationTokenSource;
            // Not awaited: LoadSvgAsync returns once the render is scheduled. The token only stops
            // the task if it is cancelled before the task starts.
            Task.Run(async () =>
                {
                    try
                    {
                        // When some selectable field is unselected, this is the Order of the first
                        // selected selectable field; otherwise it is -1. For example, Order 1
                        // selected and Order 2 unselected give 1, and all selected give -1.
                        var lastSelectedField = FieldSelectorViewModel?.Fields?.Any(item => !item.IsSelected && item.IsSelectable) == true
                            ? FieldSelectorViewModel.Fields.FirstOrDefault(item => item.IsSelected && item.IsSelectable).Order
                            : -1;

                        var newSvgPicture = _distributionOverviewService.CreateSvgPicture(lastSelectedField);

                        // A newer load or a cancel has replaced this source, so this picture is
                        // stale. It is disposed, and IsOverviewDataComputing is left for the newer
                        // load to reset.
                        if (newCancellationTokenSource != _cancellationTokenSource || newCancellationTokenSource.IsCancellationRequested)
                        {
                            newSvgPicture?.Dispose();
                            return;
                        }

                        if (newSvgPicture != null)
                            SvgPicture = newSvgPicture;

                        await Task.Delay(50).ConfigureAwait(false);
                        IsOverviewDataComputing = false;
                    }
                    catch (Exception)
                    {
                        // After an error the alert is shown and IsOverviewDataComputing stays
                        // true.
                        UserDialogs.Alert(AppResources.DistributionOverviewErrorMessage);
                    }
                },
                newCancellationTokenSource.Token).ConfigureAwait(false);
        }

        private void CancelLoadSvg()
        {
            _cancellationTokenSource?.Cancel();
            _cancellationTokenSource = null;
        }
    }
}
