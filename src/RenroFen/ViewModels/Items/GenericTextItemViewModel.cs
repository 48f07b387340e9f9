/*
 * Bindable text input row with its text, placeholder and input type, each notifying views only
 * when changed.
 */
using MvvmCross.Commands;
using MvvmCross.ViewModels;

namespace RenroFen.ViewModels.Items
{
    public class GenericTextItemViewModel : MvxNotifyPropertyChanged
    {
        #region privates

        private string _text;
        private string _placeholder;
        /// <summary>
        /// Input type is Text unless set, while text and placeholder start null.
        /// </summary>
        private GenericTextItemInputType _inputType = GenericTextItemInputType.Text;

        #endregion



        #region Properties

        public string Text
        {
            get => _text;
            set => this.SetProperty(ref _text, value);
        }

        public string Placeholder
        {
            get => _placeholder;
            set => this.SetProperty(ref _placeholder, value);
        }

        public GenericTextItemInputType InputType
        {
            get => _inputType;
            set => this.SetProperty(ref _inputType, value);
        }

        #endregion
    }
}
