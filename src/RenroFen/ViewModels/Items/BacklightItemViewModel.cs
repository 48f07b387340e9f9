/*
 * Switch item that owns a list of backlight options and keeps them in step with its own selection.
 * When the selection changes, either through IsSelected or SetIsSelectedSilently, every option is
 * enabled or disabled to match. ItemSelectedCommand makes the options a single choice.
 */
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Windows.Input;
using MvvmCross.Commands;

namespace RenroFen.ViewModels.Items
{
    public class BacklightItemViewModel : GenericSwitchItemViewModel
    {
        private ObservableCollection<BacklightOptionItemViewModel> _backlightOptions;
        private ICommand _itemSelectedCommand;

        #region Getter/Setter

        public ObservableCollection<BacklightOptionItemViewModel> BacklightOptions
        {
            get => _backlightOptions;
            set => SetProperty(ref _backlightOptions, value);
        }

        public override bool IsSelected
        { 
            get => base.IsSelected;
            set
            {
                base.IsSelected = value;
                // Runs after the base setter, so the options see the new IsSelected value.
                UpdateOptions();
            }
        }

        public ICommand ItemSelectedCommand
        {
            get
            {
                // Created on the first read, then the same instance is returned.
                _itemSelectedCommand = _itemSelectedCommand ?? new MvxCommand<GenericRadioItemViewModel>(OnItemSelected);
                return _itemSelectedCommand;
            }
        }

        #endregion

        public override void SetIsSelectedSilently(bool isSelected)
        {
            base.SetIsSelectedSilently(isSelected);
            // Silent updates still refresh the options, so their enabled state follows the switch.
            UpdateOptions();
        }

        private void OnItemSelected(GenericRadioItemViewModel selectedItem)
        {
            // Options are disabled while the parent is unselected. Reaching this point is treated
            // as an error: it asserts in debug builds and is otherwise ignored.
            if (!IsSelected)
            {
                Debug.Assert(false, "Should not be able to select an option while the parent is not selected.");
                return;
            }

            // Clears every option before marking the chosen one, so at most one stays selected.
            foreach (var option in BacklightOptions)
            {
                option.IsSelected = false;
            }

            selectedItem.IsSelected = true;
        }

        private void UpdateOptions()
        {
            // BacklightOptions may not be assigned yet when IsSelected is first set.
            if (BacklightOptions != null)
            {
                foreach (var option in BacklightOptions)
                {
                    option.IsEnabled = IsSelected;
                }
            }
        }
    }
}
