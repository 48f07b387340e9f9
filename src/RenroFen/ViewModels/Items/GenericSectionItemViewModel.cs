/*
 * Bindable section header with a title; the generic subclass adds a Tag carrying the value the
 * section stands for.
 */
using MvvmCross.ViewModels;

namespace RenroFen.ViewModels.Items
{
    public class GenericSectionItemViewModel : MvxNotifyPropertyChanged
    {
        #region Privates

        private string _title;

        #endregion

        #region Properties

        public string Title
        {
            get => _title;
            set => this.SetProperty(ref _title, value);
        }

        #endregion
    }

    public class GenericSectionItemViewModel<T> : GenericSectionItemViewModel
    {
        #region Privates

        /// <summary>
        /// Replacing Tag notifies bound views like Title does.
        /// </summary>
        private T _tag;

        #endregion

        #region Properties

        public T Tag
        {
            get => _tag;
            set => this.SetProperty(ref _tag, value);
        }

        #endregion
    }
}
