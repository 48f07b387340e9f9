/*
 * Bindable text row with a grayed flag; both properties raise change notification only when their
 * value differs.
 */
using MvvmCross.ViewModels;

namespace RenroFen.ViewModels.Items
{
    public class GenericLabelItemViewModel : MvxNotifyPropertyChanged
    {
        #region Privates

        private System.String _text;
        /// <summary>
        /// Starts false, so text shows normally by default.
        /// </summary>
        private System.Boolean _isGrayed;

        #endregion

        #region Properties

        public System.String Text
        {
            get => _text;
            set => this.SetProperty(ref _text, value);
        }

        public System.Boolean IsGrayed
        {
            get => _isGrayed;
            set => this.SetProperty(ref _isGrayed, value);
        }

        #endregion
    }
}
