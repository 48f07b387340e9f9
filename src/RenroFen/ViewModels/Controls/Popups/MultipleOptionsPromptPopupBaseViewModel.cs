/*
 * Base for popups that offer OK, neutral and cancel choices. The view binds the title and the
 * three button labels and reports the chosen button to the abstract SaveAsync as a
 * DialogOptionType. Subclasses may call Finish to raise Finished with a result. The base leaves
 * every label null, so a subclass must set them, as RemoveContributorPopupViewModel does when its
 * view appears.
 */
using System;
using System.Threading.Tasks;
using MvvmCross.Navigation;
using RenroFen.Models;

namespace RenroFen.ViewModels.Controls.Popups
{
    public abstract class MultipleOptionsPromptPopupBaseViewModel : BaseViewModel
    {
        private string _title;
        private string _subTitle;
        private string _neutralButtonText;
        private string _cancelButtonText;
        private string _okButtonText;

        protected MultipleOptionsPromptPopupBaseViewModel(IMvxNavigationService navigationService)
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

        public string NeutralButtonText
        {
            get { return _neutralButtonText; }
            set
            {
                SetProperty(ref _neutralButtonText, value);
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
        /// Subclasses receive every choice, including cancel, and decide which ones to act on;
        /// RemoveContributorPopupViewModel ignores any value other than Ok and Neutral.
        /// </summary>
        public abstract Task SaveAsync(DialogOptionType optionType);

        protected void Finish(object parameter)
        {
            // Raises Finished only if a handler is attached, and passes the parameter through
            // untouched.
            Finished?.Invoke(this, parameter);
        }
    }
}
