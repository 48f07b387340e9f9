/*
 * Bindable option entry with an icon, title, description and command, each raising change
 * notification. IsVisible starts true, so an entry is visible until a caller sets it to false.
 */
using System.Windows.Input;
using MvvmCross.ViewModels;

namespace RenroFen.ViewModels.Items
{
    public class BoardCreationModeItemViewModel : MvxNotifyPropertyChanged
    {
        private bool _isVisible = true;
        private string _icon;
        private string _title;
        private string _description;
        private ICommand _command;

        #region Getter/Setter

        public bool IsVisible
        {
            get => _isVisible;
            set => SetProperty(ref _isVisible, value);
        }

        public string Icon
        {
            get => _icon;
            set => SetProperty(ref _icon, value);
        }

        public string Title
        {
            get => _title;
            set => SetProperty(ref _title, value);
        }

        public string Description
        {
            get => _description;
            set => SetProperty(ref _description, value);
        }

        /// <summary>
        /// Assigned by whoever creates the entry; this class neither builds nor runs it.
        /// </summary>
        public ICommand Command
        {
            get => _command;
            set => SetProperty(ref _command, value);
        }

        #endregion
    }
}
