/*
 * Base for prompt popups with a single text field. The view binds Title, SubTitle, Input and the
 * button texts, and calls SaveAsync, which passes the current Input to the overridable
 * OnSaveAsync. A false result means the input was rejected, as RoomRenameViewModel returns on a
 * validation error. Subclasses signal completion by calling Finish, which raises Finished with a
 * result object.
 */
using System;
using System.Threading.Tasks;
using MvvmCross.Navigation;

namespace RenroFen.ViewModels.Controls.Popups
{
    public abstract class InputPromptPopupBaseViewModel : BaseViewModel
    {
        private string _title;
        private string _subTitle;
        private string _input;
        private string _cancelButtonText;
        private string _okButtonText;

        protected InputPromptPopupBaseViewModel(IMvxNavigationService navigationService)
            : base(navigationService)
        {
        }

        public event EventHandler<object> Finished;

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

        public string Input
        {
            get { return _input; }
            set
            {
                SetProperty(ref _input, value);
            }
        }

        public string CancelButtonText
        {
            get { return _cancelButtonText; }
            set
            {
                SetProperty(ref _cancelButtonText, value);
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
        /// The default accepts any input, null included, and does not raise Finished; overrides
        /// decide both.
        /// </summary>
        public virtual Task<bool> OnSaveAsync(string input)
        {
            return Task.FromResult(true);
        }

        public Task<bool> SaveAsync()
        {
            // Reads Input at call time, so the value passed is whatever the bound field holds when
            // saving starts.
            return OnSaveAsync(Input);
        }

        protected void Finish(object parameter)
        {
            // Does nothing when no handler is attached; the object argument is whatever result the
            // subclass passes, such as the accepted text.
            Finished?.Invoke(this, parameter);
        }
    }
}
