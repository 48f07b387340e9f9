/*
 * Navigation view model that shows grouped choices and returns the picked value as a
 * ListPickerResult. Prepare copies the title, values, close option, silent flag and optional
 * extra-work delegate from the parameter, and SetupCommands then builds ItemSelectedCommand.
 * Picking a choosable item either closes at once or first awaits the delegate, closing only if it
 * returns true. Picking an unchoosable item shows its error message unless silent mode is on.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Input;
using Acr.UserDialogs;
using JetBrains.Annotations;
using MvvmCross.Commands;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using RenroFen.Messages;
using RenroFen.Models;
using RenroFen.Parameters;
using RenroFen.Results;
using RenroFen.Services;

namespace RenroFen.ViewModels.Options
{
    public class GroupedListPickerViewModel : BaseNavigationViewModel<GroupedListPickerParameter, ListPickerResult>
    {
        private ObservableCollection<GroupedListPickerValueModel> _availableValues;
        private string _title;
        private bool _isSilentModeEnabled;
        private bool _canUseClose;
        private ICommand _itemSelectedCommand;

        public GroupedListPickerViewModel(
            [NotNull] IMvxLogProvider logProvider,
            [NotNull] IMvxNavigationService navigationService,
            [NotNull] IUserDialogs userDialogs,
            [NotNull] IAnalyticsService analyticsService)
            : base(
                logProvider,
                navigationService,
                userDialogs,
                analyticsService)
        {
        }

        #region Public getter/setter

        public ObservableCollection<GroupedListPickerValueModel> AvailableValues
        {
            get => _availableValues;
            set => SetProperty(ref _availableValues, value);
        }

        public string Title
        {
            get => _title;
            set => SetProperty(ref _title, value);
        }

        public bool CanUseClose
        {
            get => _canUseClose;
            set => SetProperty(ref _canUseClose, value);
        }

        public ICommand ItemSelectedCommand
        {
            get => _itemSelectedCommand;
            set => SetProperty(ref _itemSelectedCommand, value);
        }

        public DoExtraWorkAsyncDelegate DoExtraWorkAsync { get; set; }

        #endregion

        #region Override

        public override void Prepare(GroupedListPickerParameter parameter)
        {
            // Copies the incoming values, so later edits to the parameter's list do not reach this
            // picker.
            AvailableValues = new ObservableCollection<GroupedListPickerValueModel>(parameter.AvailableValues);
            DoExtraWorkAsync = parameter.DoExtraWorkAsync;
            Title = parameter.Title;
            CanUseClose = parameter.CanUseClose;
            // Kept private and read only when an unchoosable item is picked.
            _isSilentModeEnabled = parameter.IsSilentModeEnabled;
        }

        protected override void SetupCommands()
        {
            // With allowConcurrentExecutions set to false, a second tap cannot start another
            // selection while one is still awaiting.
            ItemSelectedCommand = new MvxAsyncCommand<ListPickerValueModel>(
                OnItemSelectedCommandAsync, 
                CanExecute, 
                allowConcurrentExecutions: false);
            base.SetupCommands();
        }

        #endregion

        private async Task OnItemSelectedCommandAsync(ListPickerValueModel elementClicked)
        {
            if (elementClicked.IsPossibleToChoose)
            {
                if (DoExtraWorkAsync != null)
                {
                    // IsClosing is set before awaiting the delegate and reset only if the delegate
                    // reports false, so it stays true through a successful close.
                    IsClosing = true;
                    // For example, if the delegate returns false, the picker stays open and
                    // IsClosing goes back to false.
                    var isDone = await DoExtraWorkAsync(elementClicked);
                    if (isDone)
                    {
                        await NavigationService.Close(
                            this,
                            new ListPickerResult { Value = elementClicked.Value });
                    }
                    else
                    {
                        IsClosing = false;
                    }
                }
                else
                {
                    // Without a delegate, the picker closes at once with the chosen value.
                    IsClosing = true;
                    await NavigationService.Close(
                        this,
                        new ListPickerResult { Value = elementClicked.Value });
                }
            }
            else if (!_isSilentModeEnabled)
            {
                // For an unchoosable item, shows that item's own message; in silent mode the tap
                // does nothing.
                await UserDialogs.AlertAsync(elementClicked.ErrorMessageIfNotChoosable);
            }
        }
    }
}
