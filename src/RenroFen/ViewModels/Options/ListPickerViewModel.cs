/*
 * Flat picker that shows ListPickerValueModel choices and returns the picked value as a
 * ListPickerResult. Prepare copies the title, values, close option, silent flag, extra-work
 * delegate and an unapply-bindings flag from the parameter. Each appearance logs a ListPicker
 * analytics event carrying the title. Picking a choosable item closes at once or after the
 * delegate returns true. An unchoosable item shows its error message unless silent mode is on.
 */
using System;
using System.Collections.Generic;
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
    public class ListPickerViewModel : BaseViewModel<ListPickerParameter, ListPickerResult>
    {
        private ObservableCollection<ListPickerValueModel> _availableValues;
        private string _title;
        private bool _isSilentModeEnabled;
        private bool _canUseClose;
        private ICommand _itemSelectedCommand;

        public ListPickerViewModel(
            [NotNull] IMvxNavigationService navigationService,
            [NotNull] IUserDialogs userDialogs,
            [NotNull] IAnalyticsService analyticsService)
            : base(
                navigationService,
                userDialogs,
                analyticsService)
        {
        }

        #region Public getter/setter

        public ObservableCollection<ListPickerValueModel> AvailableValues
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

        /// <summary>
        /// Set from the parameter in Prepare and not read anywhere in this class.
        /// </summary>
        public bool IsUnapplyBindingsNeededOnDisappearing { get; set; }

        public ICommand ItemSelectedCommand
        {
            get
            {
                // Created on the first read rather than during setup, then reused. Setting
                // allowConcurrentExecutions to false blocks overlapping selections.
                _itemSelectedCommand = _itemSelectedCommand ??
                    new MvxAsyncCommand<ListPickerValueModel>(
                        OnItemSelectedCommandAsync,
                        CanExecute,
                        allowConcurrentExecutions: false);
                return _itemSelectedCommand;
            }
        }

        public DoExtraWorkAsyncDelegate DoExtraWorkAsync { get; set; }

        #endregion

        #region Override

        public override void Prepare(ListPickerParameter parameter)
        {
            // Copies the values, so the parameter's list and this collection change independently.
            AvailableValues = new ObservableCollection<ListPickerValueModel>(parameter.AvailableValues);
            DoExtraWorkAsync = parameter.DoExtraWorkAsync;
            Title = parameter.Title;
            CanUseClose = parameter.CanUseClose;
            _isSilentModeEnabled = parameter.IsSilentModeEnabled;
            IsUnapplyBindingsNeededOnDisappearing = parameter.IsUnapplyBindingsNeededOnDisappearing;
        }

        public override void ViewAppearing()
        {
            base.ViewAppearing();
            // Runs on every appearance, not only the first, so returning to the picker logs the
            // event again.
            AnalyticsService.TrackEvent("ListPicker", new Dictionary<string, string> { { "Title", Title } });
        }

        #endregion

        private async Task OnItemSelectedCommandAsync(ListPickerValueModel elementClicked)
        {
            if (elementClicked.IsPossibleToChoose)
            {
                if (DoExtraWorkAsync != null)
                {
                    // IsClosing becomes true before the await and returns to false only when the
                    // delegate returns false.
                    IsClosing = true;
                    var isDone = await DoExtraWorkAsync(elementClicked);
                    if (isDone)
                    {
                        // Closing hands the chosen Value back to whoever navigated here.
                        await NavigationService.Close(
                            this,
                            new ListPickerResult { Value = elementClicked.Value });
                    }
                    else
                    {
                        // The picker stays open, so the user can choose again.
                        IsClosing = false;
                    }
                }
                else
                {
                    // With no delegate, the picker closes right away with the chosen value.
                    IsClosing = true;
                    await NavigationService.Close(
                        this,
                        new ListPickerResult { Value = elementClicked.Value });
                }
            }
            else if (!_isSilentModeEnabled)
            {
                // For example, an unchoosable item with silent mode off shows
                // ErrorMessageIfNotChoosable; with silent mode on, nothing happens and the picker
                // stays open.
                await UserDialogs.AlertAsync(elementClicked.ErrorMessageIfNotChoosable);
            }
        }
    }
}
