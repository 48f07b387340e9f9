/*
 * Holds one bindable label for an add-entry row; SetProperty raises change notification only when
 * the new value differs.
 */
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using Message.Portable.Resources;

namespace RenroFen.ViewModels.Items
{
    public class GenericAddItemViewModel : MvxNotifyPropertyChanged
    {
        #region Privates

        private System.String _label;

        #endregion

        #region Properties

        public System.String Label
        {
            get => _label;
            set => this.SetProperty(ref _label, value);
        }

        #endregion
    }
}
