/*
 * Backs a popup with a title, a message, a checkbox and an OK button. The view binds the text
 * properties and the two commands: ToggleCommand flips the checkbox state, and SaveCommand hands
 * that state to OnSave, which subclasses override to act on it. The base class holds the checkbox
 * state between toggling and saving, and the subclasses shown here fill in the texts in their
 * constructors.
 */
using System.Windows.Input;
using MvvmCross.Commands;
using MvvmCross.Navigation;

namespace RenroFen.ViewModels.Controls.Popups
{
    public abstract class CheckBoxPopupBaseViewModel : BaseViewModel
    {
        private string _title;
        private string _subTitle;
        private string _message;
        private string _checkBoxText;
        private bool _isCheckboxChecked;
        private string _okButtonText;
        private ICommand _saveCommand;
        private ICommand _toggleCommand;

        protected CheckBoxPopupBaseViewModel(IMvxNavigationService navigationService)
            : base(navigationService)
        {
        }

        public bool IsCheckboxChecked
        {
            get { return _isCheckboxChecked; }
            set
            {
                SetProperty(ref _isCheckboxChecked, value);
            }
        }

        public string Title
        {
            get { return _title; }
            set
            {
                SetProperty(ref _title, value);
            }
        }

        public string SubTitle
        {
            get { return _subTitle; }
            set
            {
                SetProperty(ref _subTitle, value);
            }
        }

        public string Message
        {
            get { return _message; }
            set
            {
                SetProperty(ref _message, value);
            }
        }

        public string CheckBoxText
        {
            get { return _checkBoxText; }
            set
            {
                SetProperty(ref _checkBoxText, value);
            }
        }

        public string OkButtonText
        {
            get { return _okButtonText; }
            set
            {
                SetProperty(ref _okButtonText, value);
            }
        }

        /// <summary>
        /// Created on first read and then cached, so every read returns the same command instance;
        /// SaveCommand below works the same way.
        /// </summary>
        public ICommand ToggleCommand =>
            _toggleCommand ?? (_toggleCommand = new MvxCommand(OnToggleCommand));

        public ICommand SaveCommand =>
            _saveCommand ?? (_saveCommand = new MvxCommand(OnSaveCommand));

        /// <summary>
        /// Receives IsCheckboxChecked as it stands when SaveCommand executes; the base version
        /// ignores it, so a subclass that does not override this does nothing on save.
        /// </summary>
        public virtual void OnSave(bool checkBoxValue)
        {
        }

        private void OnToggleCommand()
        {
            // Goes through the property setter rather than the field, so false becomes true and a
            // second toggle brings back false.
            IsCheckboxChecked = !IsCheckboxChecked;
        }

        private void OnSaveCommand()
        {
            OnSave(IsCheckboxChecked);
        }
    }
}
