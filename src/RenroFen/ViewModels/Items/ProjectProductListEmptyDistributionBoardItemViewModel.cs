namespace RenroFen.ViewModels.Items
{
    using MvvmCross.ViewModels;

    /// <summary>
    /// View model for distribution board placeholder in the distribution board products.
    /// </summary>
    public class ProjectProductListEmptyDistributionBoardItemViewModel : MvxNotifyPropertyChanged
    {
        /// <summary>
        /// Placeholder text and button label are set by the owner and notify on change.
        /// </summary>
        private string _text;
        private string _buttonText;

        public string Text
        {
            get => _text;

            set => SetProperty(ref _text, value);
        }

        public string ButtonText
        {
            get => _buttonText;

            set => SetProperty(ref _buttonText, value);
        }
    }
}
