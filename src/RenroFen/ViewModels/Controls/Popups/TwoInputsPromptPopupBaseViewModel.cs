/*
 * Base for popups with two labelled text fields. Each field has its own title, placeholder and
 * bound value, alongside the shared title, subtitle and button labels. Saving goes through the
 * abstract SaveAsync, which takes a DoubleInput argument and returns a bool so the subclass can
 * accept or reject the entry. Subclasses end the prompt by calling Finish, which raises Finished
 * with their result.
 */
using System;
using System.Threading.Tasks;
using MvvmCross.Navigation;
using RenroFen.Models;

namespace RenroFen.ViewModels.Controls.Popups
{
    public abstract class TwoInputsPromptPopupBaseViewModel : BaseViewModel
    {
        private string _title;
        private string _subTitle;

        private string _firstInput;
        private string _firstInputPlaceholder;
        private string _firstInputTitle;

        private string _secondInput;
        private string _secondInputPlaceholder;
        private string _secondInputTitle;

        private string _cancelButtonText;
        private string _okButtonText;

        protected TwoInputsPromptPopupBaseViewModel(IMvxNavigationService navigationService)
            : base(navigationService)
        {
        }

        /// <summary>
        /// Raised only through Finish. The sender is this view model, and the payload is whatever
        /// object the subclass passes.
        /// </summary>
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

        public string FirstInputTitle
        {
            get { return _firstInputTitle; }
            set
            {
                SetProperty(ref _firstInputTitle, value);
            }
        }

        public string FirstInputPlaceHolder
        {
            get { return _firstInputPlaceholder; }
            set
            {
                SetProperty(ref _firstInputPlaceholder, value);
            }
        }

        /// <summary>
        /// Holds the first field's value and starts null, since the base gives it no initial value;
        /// the placeholder above is stored separately.
        /// </summary>
        public string FirstInput
        {
            get { return _firstInput; }
            set
            {
                SetProperty(ref _firstInput, value);
            }
        }

        public string SecondInputTitle
        {
            get { return _secondInputTitle; }
            set
            {
                SetProperty(ref _secondInputTitle, value);
            }
        }

        public string SecondInputPlaceHolder
        {
            get { return _secondInputPlaceholder; }
            set
            {
                SetProperty(ref _secondInputPlaceholder, value);
            }
        }

        public string SecondInput
        {
            get { return _secondInput; }
            set
            {
                SetProperty(ref _secondInput, value);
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
        /// Unlike the single-input base, there is no default implementation and no wrapper that
        /// reads FirstInput and SecondInput. Each subclass must work from the DoubleInput it is
        /// given, since nothing in this class builds that argument from the bound fields.
        /// </summary>
        public abstract Task<bool> SaveAsync(DoubleInput doubleInput);

        protected void Finish(object parameter)
        {
            // Does nothing when no handler is attached.
            Finished?.Invoke(this, parameter);
        }
    }
}
